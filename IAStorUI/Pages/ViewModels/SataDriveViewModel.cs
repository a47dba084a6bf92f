/*
 * Presents a SATA drive on top of DriveViewModel, reads SATA-specific details from the model cast
 * to SataDrive, and keeps Location in step with the drive's SCSI address.
 */
using System;
using System.Globalization;
using System.Reactive.Linq;
using L10N;
using ReactiveUI;
using SSI_Managed;
using IxraDor.DataConverters;
using static L10N.IAStorUI;
using DriveConverters = IxraDor.DataConverters.DriveConverters;

namespace IAStorUI.Pages.ViewModels
{
    public class SataDriveViewModel : DriveViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SataDriveViewModel"/> class.
        /// </summary>
        /// <param name="dataModel">The data model.</param>
        /// <param name="drive">The drive.</param>
        public SataDriveViewModel(SystemDataViewModel dataModel, Drive drive)
            : base(dataModel, drive)
        {
            // The subscription rebuilds Location on every ScsiAddress change and is kept in
            // CleanUp. For example, controller name "C", host 0 and bus 2 give "C: 0, " followed
            // by the I_3_0_2 text and ": 2".
            this.CleanUp.Add(
                this.WhenAnyValue(property => property.Model.ScsiAddress)
                    .Select(
                        scsi => string.Format(
                            "{0}: {1}, {2}: {3}",
                            this.ControllerFriendlyName,
                            scsi.Host,
                            I_3_0_2,
                            scsi.Bus)
                            .ToString(CultureInfo.CurrentCulture))
                    .BindTo(this, property => property.Location));
        }

        /// <inheritdoc />
        public override string CommandQueuing
        {
            get => DriveConverters.GetCommandQueuingTypeDisplay(this.SataModel);
        }

        /// <inheritdoc />
        public override string NegotiatedLinkRate
        {
            get => DriveConverters.GetNegotiatedLinkRateDisplay(
                DriveConverters.LinkSpeedForSataDrive(this.SataModel.NegotiatedLinkRate));
        }

        /// <summary>
        /// Gets the sata model.
        /// </summary>
        public SataDrive SataModel
        {
            // The cast throws InvalidCastException if Model is not a SataDrive, so every SATA
            // getter needs a SataDrive model.
            get => (SataDrive)this.Model;
        }

        /// <inheritdoc />
        public override string Type
        {
            // The SSD flag picks one of two fixed labels, which are not localized.
            get => this.SataModel.IsSsd ? "SATA SSD" : "SATA HDD";
        }
    }
}
