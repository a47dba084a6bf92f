/*
 * Treats an optical SATA device as a SATA drive with blank queuing and link-rate displays, a fixed
 * size text and the type "ATAPI".
 */
using SSI_Managed;

namespace IAStorUI.Model
{
    using L10N;

    public class SataOpticalDriveViewModel : SataDriveViewModel
    {
        public SataOpticalDriveViewModel(SystemDataViewModel dataModel, Drive drive) : base(dataModel, drive)
        {
        }

        public override string CommandQueuing => string.Empty;

        public override string NegotiatedLinkRate => string.Empty;

        public override string TotalSize => IAStorUI.UT_4_3_5;

        public override string Type => "ATAPI";

    }
}
