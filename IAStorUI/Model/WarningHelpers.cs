/*
 * Warning checks for adding drives to a volume, one by capacity and one by SSD versus non-SSD SATA
 * drives. Both need a non-empty existing list.
 */
using System.Collections.Generic;
using System.Linq;
using SSI_Managed;

namespace IAStorUI.Model;

public class WarningHelpers
{
    public static bool WillVolumeBeMixedSizes(IEnumerable<DriveViewModel> drivesInVolume, IEnumerable<DriveViewModel> additionalDrives)
    {
        var sortedExisting = drivesInVolume.OrderBy(drive => drive.Model.TotalSize).ToList();
        var sortedAdditional = additionalDrives.OrderBy(drive => drive.Model.TotalSize).ToList();

        if (!sortedAdditional.Any())
        {
            return false;
        }

        var leastCapacityDrive = sortedExisting.First();
        var maxCapacityDrive = sortedAdditional.Last();

        // True when the largest added drive has zero size, or when it exceeds the smallest
        // existing drive by more than 10% of its own size. For example, 1000 versus 900 gives
        // exactly 10, so false, while 1000 versus 890 gives 11, so true.
        return maxCapacityDrive.Model.TotalSize == 0 || ((double)maxCapacityDrive.Model.TotalSize - leastCapacityDrive.Model.TotalSize) * 100.0 / maxCapacityDrive.Model.TotalSize > 10;
    }

    public static bool WillVolumeBeMixedType(IEnumerable<DriveViewModel> drivesInVolume, IEnumerable<DriveViewModel> additionalDrives)
    {
        var sortedExisting = drivesInVolume.ToList();
        var sortedAdditional = additionalDrives.ToList();

        var firstDrive = sortedExisting.First();

        // The casts below need every drive in both lists to be a SataDriveViewModel.
        if (firstDrive.Model.Type != ssi_drive_type.SSI_ATA_DEVICE || !sortedAdditional.Any())
        {
            return false;
        }

        var isFirstDriveSsd = ((SataDriveViewModel)firstDrive).SataModel.IsSsd;

        return sortedExisting.All((drive) => ((SataDriveViewModel)drive).SataModel.IsSsd == isFirstDriveSsd)
                   && sortedAdditional.Any((drive) => ((SataDriveViewModel)drive).SataModel.IsSsd != isFirstDriveSsd);
    }
}
