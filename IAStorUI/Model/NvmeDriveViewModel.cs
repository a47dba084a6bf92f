using System;
using System.Globalization;
using IxraDor.DataConverters;
using ReactiveUI;
using IAStorUI.Model;
using SSI_Managed;
using L10N;

namespace IAStorUI.Model
{
    /// <summary>
    /// ViewModel wrapper for an NVMe drive.
    /// </summary>
    public class NvmeDriveViewModel : DriveViewModel
    {
        /// <summary>
        /// Pass an NvmeDrive as drive: NvmeModel casts Model to NvmeDrive, so any other Drive type
        /// throws InvalidCastException when IsPchConnected or NegotiatedLinkRate is read.
        /// </summary>
        public NvmeDriveViewModel(
            SystemDataViewModel  dataModel,
            Drive                drive) : base(dataModel, drive)
        {
            // WhenAnyValue emits once at subscription, so Location is set during construction. It
            // then rebuilds Location when the ScsiAddress object is replaced or its Target
            // changes. A change to Host alone does not trigger an update.
            CleanUp.Add(
                this.WhenAnyValue(property => property.Model.ScsiAddress,
                                  property => property.Model.ScsiAddress.Target)
                    .Subscribe(_ => Location = string.Format(CultureInfo.CurrentCulture, L10N.IAStorUI.U_8_0_178,
                                                             ControllerFriendlyName,
                                                             Model.ScsiAddress.Host,
                                                             L10N.IAStorUI.I_3_0_2,
                                                             Model.ScsiAddress.Target)));
        }

        /// <summary>
        /// Gets the command queuing settings.
        /// </summary>
        public override string CommandQueuing
            => DriveConverters.GetCommandQueuingTypeDisplay(false, null);


        /// <summary>
        /// Gets a value indicating whether or not the Pch is connected.
        /// </summary>
        public override bool IsPchConnected => NvmeModel.PchAttached;

        /// <summary>
        /// Gets the text representing the negotiated link rate.
        /// </summary>
        public override string NegotiatedLinkRate
            => DriveConverters.GetNegotiatedLinkRateDisplay(DriveConverters.LinkSpeedForNvmeDrive(NvmeModel.NegotiatedLinkRate), null);


        /// <summary>
        /// Gets the NVMe drive model.
        /// </summary>
        public NvmeDrive NvmeModel => (NvmeDrive)Model;

        /// <summary>
        /// Gets the type of drive.
        /// </summary>
        public override string Type => "NVMe* SSD";
    }
}
