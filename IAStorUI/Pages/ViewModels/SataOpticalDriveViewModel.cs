using System;
using L10N;
using SSI_Managed;
using static L10N.IAStorUI;

namespace IAStorUI.Pages.ViewModels
{
    public class SataOpticalDriveViewModel : SataDriveViewModel
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="SataOpticalDriveViewModel"/> class.
        /// </summary>
        /// <param name="dataModel">The data model.</param>
        /// <param name="drive">The drive.</param>
        public SataOpticalDriveViewModel(SystemDataViewModel dataModel, Drive drive)
            : base(dataModel, drive)
        {
        }

        /// <inheritdoc />
        public override string CommandQueuing
        {
            // Optical drives show command queuing and link rate blank instead of using the base
            // values.
            get => string.Empty;
        }

        /// <inheritdoc />
        public override string NegotiatedLinkRate
        {
            get => string.Empty;
        }

        /// <inheritdoc />
        public override string TotalSize
        {
            // The size is a fixed localized string, not read from the drive.
            get => UT_4_3_5;
        }

        /// <inheritdoc />
        public override string Type
        {
            // The type label is constant for every optical drive.
            get => "ATAPI";
        }
    }
}
