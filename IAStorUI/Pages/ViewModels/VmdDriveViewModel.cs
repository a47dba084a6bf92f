using System.Globalization;
using IxraDor.DataConverters;
using SSI_Managed;

namespace IAStorUI.Pages.ViewModels
{
    /// <summary>
    ///     View model representing a VMD drive.
    ///     Handles NVMe Drive properties.
    /// </summary>
    public class VmdDriveViewModel : NvmeDriveViewModel
    {
        /// <summary>
        ///     Constructor for the view model.
        /// </summary>
        /// <param name="dataModel">Associated view model for the system.</param>
        /// <param name="drive">Drive being queried.</param>
        public VmdDriveViewModel(SystemDataViewModel dataModel, Drive drive) : base(dataModel, drive)
        {
        }

        /// <summary>
        ///     Gets the Command Queuing state of the drive.
        /// </summary>
        /// <returns>Returns the view of command queuing.</returns>
        public override string CommandQueuing =>
            DriveConverters.GetCommandQueuingTypeDisplay(false, null);

        /// <summary>
        ///     Gets the drive's PCH connection state.
        /// </summary>
        public override bool IsPchConnected => VmdModel.PchAttached;

        /// <summary>
        ///     Gets the drive's negotiated PCIe link rate.
        /// </summary>
        /// <returns>String displaying the PCIe version and Lane Width.</returns>
        public override string NegotiatedLinkRate =>
            DriveConverters.GetNegotiatedLinkRateDisplay(
                DriveConverters.LinkSpeedForNvmeDrive(VmdModel.NegotiatedLinkRate), null
            );

        /// <summary>
        ///     Gets the physical slot number of the drive.
        /// </summary>
        public override string PhysicalSlotNumber =>
            VmdModel.PhysicalSlotNumber.ToString(CultureInfo.CurrentCulture);

        /// <summary>
        ///     Gets the drive's root port offset.
        /// </summary>
        public override string RootPortOffset =>
            VmdModel.RootPortOffset.ToString(CultureInfo.CurrentCulture);

        /// <summary>
        ///     Gets the number of the socket to which the drive belongs.
        /// </summary>
        public override string SocketNumber => VmdModel.SocketNumber.ToString(CultureInfo.CurrentCulture);

        /// <summary>
        ///     Gets the number of the VMD controller connected to the drive.
        /// </summary>
        public override string VmdControllerNumber =>
            VmdModel.VmdControllerNumber.ToString(CultureInfo.CurrentCulture);

        /// <summary>
        ///     Gets the VMD Drive model to with which this view model is associated.
        /// </summary>
        public VmdDrive VmdModel => (VmdDrive) Model;
    }
}
