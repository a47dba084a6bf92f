/*
 * Presents a SATA drive. Two reactive pipelines set Location and ServiceLabel, and both are kept
 * in CleanUp. Location and the SATA-only displays blank out for placeholder entries, and the drive
 * type text depends on whether the model reports an SSD.
 */
using System.Globalization;
using System.Reactive.Linq;
using ReactiveUI;
using SSI_Managed;
using IxraDor.DataConverters;

namespace IAStorUI.Model
{
    using L10N;

    public class SataDriveViewModel : DriveViewModel
    {

        public SataDriveViewModel(SystemDataViewModel dataModel, Drive drive) : base(dataModel, drive)
        {
            // Status is combined in only to re-run the selector, which re-reads IsPlaceholder,
            // whenever Status changes; the Location text itself uses only the host and bus of
            // ScsiAddress. When IsPlaceholder is true, UT_1_0_58 takes the place of both the host
            // and the bus.
            CleanUp.Add(this.WhenAnyValue(property => property.Model.ScsiAddress).CombineLatest(this.WhenAnyValue(property => property.Model.Status)).Select(latest =>
                IsPlaceholder
                    ? string.Format(CultureInfo.CurrentCulture, IAStorUI.U_8_0_178, ControllerFriendlyName, IAStorUI.UT_1_0_58, IAStorUI.I_3_0_2, IAStorUI.UT_1_0_58)
                    : string.Format(CultureInfo.CurrentCulture, IAStorUI.U_8_0_178, ControllerFriendlyName, latest.Item1.Host, IAStorUI.I_3_0_2, latest.Item1.Bus)).BindTo(this, property => property.Location));

            // ServiceLabel copies Model.ServiceLabel, or an empty string while IsPlaceholder is
            // true.
            CleanUp.Add(this.WhenAnyValue(property => property.Model.ServiceLabel).Select(_ => IsPlaceholder ? string.Empty : Model.ServiceLabel).BindTo(this, property => property.ServiceLabel));
        }

        public override string CommandQueuing => IsPlaceholder ? string.Empty : DriveConverters.GetCommandQueuingTypeDisplay(SataModel);

        public override string NegotiatedLinkRate => IsPlaceholder ? string.Empty :DriveConverters.GetNegotiatedLinkRateDisplay(DriveConverters.LinkSpeedForSataDrive(SataModel.NegotiatedLinkRate));

        /// <summary>
        /// A direct cast, so a Model that is not a SataDrive throws InvalidCastException on first
        /// use.
        /// </summary>
        public SataDrive SataModel => (SataDrive)Model;

        public override string Type => SataModel.IsSsd ? "SATA SSD" : "SATA HDD";

    }
}
