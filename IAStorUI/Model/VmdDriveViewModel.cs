using System;
using System.Globalization;
using System.Reactive.Linq;
using IxraDor;
using IxraDor.DataConverters;
using ReactiveUI;
using SSI_Managed;

namespace IAStorUI.Model
{
    /// <summary>
    /// Extends the base <c>DriveViewModel</c> class with
    /// VMD attached drive specific functionality.
    /// </summary>
    public class VmdDriveViewModel : DriveViewModel
    {
        /// <summary>
        /// Parameterized class constructor.  Initializes a new instance of
        /// the <c>VmdDriveViewModel</c> class.
        /// </summary>
        /// <param name="dataModel">Reference to the model data.</param>
        /// <param name="drive">Reference to the instance drive being modeled.</param>
        public VmdDriveViewModel(SystemDataViewModel dataModel, Drive drive) : base(dataModel, drive)
        {
            // combinatorial logic for updating location label
            CleanUp.Add(this.WhenAnyValue(property => property.Model.ScsiAddress,
                                          property => property.Model.ScsiAddress.Target)
                            .CombineLatest(this.WhenAnyValue(property => property.Model.Status))
                            .Select(_ => IsPlaceholder ?
                                         string.Format(CultureInfo.CurrentCulture,
                                                       L10N.IAStorUI.U_8_0_178,
                                                       this.ControllerFriendlyName,
                                                       L10N.IAStorUI.UT_1_0_58,
                                                       L10N.IAStorUI.I_3_0_2,
                                                       L10N.IAStorUI.UT_1_0_58) :
                                         string.Format(CultureInfo.CurrentCulture,
                                                       L10N.IAStorUI.U_8_0_178,
                                                       this.ControllerFriendlyName,
                                                       this.Model.ScsiAddress.Host,
                                                       L10N.IAStorUI.I_3_0_2,
                                                       this.Model.ScsiAddress.Target))
                            .BindTo(this, property => property.Location));

            // Placeholder drives get an empty service label instead of the model's value. Only a
            // change of Model.ServiceLabel re-runs this pipeline, and IsPlaceholder is read at
            // that moment.
            CleanUp.Add(this.WhenAnyValue(property => property.Model.ServiceLabel)
                            .Select(_ => IsPlaceholder ?
                                         string.Empty :
                                         this.Model.ServiceLabel)
                            .BindTo(this, property => property.ServiceLabel));

        } // VmdDriveViewModel

        /// <summary>
        /// Command queuing label getter.  Provides a friendly display representation of
        /// whether or not the selected drive model supports command queuing.
        /// </summary>
        public override string CommandQueuing
        {
            // Non-placeholder drives always get the display for a false queuing flag. Nothing is
            // read from the model here.
            get => IsPlaceholder ?
                   string.Empty :
                   DriveConverters.GetCommandQueuingTypeDisplay(false);
        }

        /// <summary>
        /// PCH connectivity display indicator getter.  Provides a friendly display
        /// representation of whether or not the selected drive model is connected
        /// to the platform controller hub (PCH.)
        /// </summary>
        public override string IsPchConnected
        {
            // VmdModel is only read when the drive is not a placeholder, because the conditional
            // short-circuits. Placeholders show an empty string.
            get => IsPlaceholder ?
                   string.Empty :
                   DriveConverters.GetPchConnectedDisplay(this.VmdModel.PchAttached);
        }

        /// <summary>
        /// Negotiated link rate display string getter.  Provides a friendly display
        /// representation of the drive's negotiated link rate.
        /// </summary>
        public override string NegotiatedLinkRate
        {
            // A zero link width leaves the per-lane speed from LinkSpeedForNvmeDrive unscaled, so
            // the display is never multiplied down to zero. Otherwise the speed is multiplied by
            // the width. For example, a per-lane value of 8 with a width of 4 passes 32 to the
            // display converter.
            get => IsPlaceholder ?
                   string.Empty :
                   DriveConverters.GetNegotiatedLinkRateDisplay(this.VmdModel.NegotiatedLinkWidth == 0 ?
                                                                DriveConverters.LinkSpeedForNvmeDrive(this.VmdModel.NegotiatedLinkRate) :
                                                                DriveConverters.LinkSpeedForNvmeDrive(this.VmdModel.NegotiatedLinkRate) *
                                                                this.VmdModel.NegotiatedLinkWidth);
        }

        /// <summary>
        /// Platform controller hub socket display indicator getter.  Provides a friendly
        /// display representation of the physical PCH socket number to which the device
        /// is connected if applicable.
        /// </summary>
        public override string PhysicalSlotNumber
        {
            // Placeholders show an empty string. Otherwise the slot number is formatted with the
            // current culture, as the other numeric fields here are.
            get => IsPlaceholder ?
                   string.Empty :
                   this.VmdModel.PhysicalSlotNumber.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// PCIe root port offset display indicator getter.  Provides a friendly
        /// display representation of the port offset an endpoint is connected to
        /// on the PCIe switch.
        /// </summary>
        public override string RootPortOffset
        {
            // Placeholders show an empty string. Otherwise the offset is formatted with the
            // current culture.
            get => IsPlaceholder ?
                   string.Empty :
                   this.VmdModel.RootPortOffset.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Platform CPU socket index display indicator getter.  Provides a friendly
        /// display representation of the physical socket number to which the device
        /// is connected.
        /// </summary>
        public override string SocketNumber
        {
            // The whole VMD model is passed to the converter along with the current culture.
            // Placeholders skip it and show an empty string.
            get => IsPlaceholder ?
                   string.Empty :
                   DriveConverters.GetSocketNumberDisplay(this.VmdModel, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// PCIe VMD controller index display indicator getter.  Provides a friendly
        /// display representation of the VMD controller on which the drive resides.
        /// </summary>
        public override string VmdControllerNumber
        {
            // Placeholders show an empty string. Otherwise the controller index is formatted with
            // the current culture.
            get => IsPlaceholder ?
                   string.Empty :
                   this.VmdModel.VmdControllerNumber.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Gets a <c><see cref="VmdDrive"/></c> interface reference to the drive model.
        /// </summary>
        public VmdDrive VmdModel => (VmdDrive) Model;

        /// <summary>
        /// Connected drive model type string value getter.  Provides a friendly display
        /// representation of the drive type.
        /// </summary>
        public override string Type => "NVMe* SSD";

    } // VmdDriveViewModel

} // IAStorUI.Model

// eof "VmdDriveViewModel.cs"
