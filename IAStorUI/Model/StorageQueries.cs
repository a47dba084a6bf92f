/*
 * Extension predicates and lookups that decide which drives, volumes, arrays and controllers
 * belong together, and which drives may be offered for an action. Most membership tests delegate
 * to the models' IsMember calls, passing dataModel.Management and the controller's model. The
 * other checks compare the SSI_Managed status, usage, type, state and encryption enums.
 * GetRaidLevelsSupportedForMigration combines a volume's controller with that controller's RAID
 * level descriptors to list the levels the volume can migrate to.
 */
using System.Collections.Generic;
using System.Linq;
using IxraDor;

namespace IAStorUI.Model
{
    public static class StorageQueries
    {
        /// <summary>
        /// A drive qualifies only when a controller is given and the drive belongs to it, is in no
        /// array, and is normal, available and of a known type. Unlike IsAvailableForAction, system
        /// drive and encryption state are not checked.
        /// </summary>
        public static bool CanUseDriveForFirstVolumeCreation(this DriveViewModel drive, SystemDataViewModel dataModel, ControllerViewModel controller)
        {
            return controller != null &&
                   drive.Model.IsMemberDrive(dataModel.Management, controller.Model) &&
                   drive.Model.ArrayId.IsEmpty &&
                   drive.Model.Status == SSI_Managed.ssi_drive_status.SSI_DRIVE_STATUS_NORMAL &&
                   drive.Model.Usage == SSI_Managed.ssi_drive_usage.SSI_DRIVE_USAGE_AVAILABLE &&
                   drive.Model.Type != SSI_Managed.ssi_drive_type.SSI_DRIVE_TYPE_NONE;
        }

        public static IEnumerable<DriveViewModel> ControllerMembers(this IEnumerable<DriveViewModel> drives, SystemDataViewModel dataModel, ControllerViewModel controller)
        {
            // Filtering is deferred until enumeration. Controller must then be non-null because
            // its Model is read for every drive.
            return drives.Where(drive => drive.Model.IsMemberDrive(dataModel.Management, controller.Model));
        }

        public static IEnumerable<VolumeViewModel> ControllerMembers(this IEnumerable<VolumeViewModel> volumes, SystemDataViewModel dataModel, ControllerViewModel controller)
        {
            return volumes.Where(volume => volume.Model.IsMemberVolume(dataModel.Management, controller.Model));
        }

        public static IEnumerable<ArrayViewModel> ControllerMembers(this IEnumerable<ArrayViewModel> arrays, SystemDataViewModel dataModel, ControllerViewModel controller)
        {
            return arrays.Where(array => array.Model.IsMemberArray(dataModel.Management, controller.Model));
        }

        public static ControllerViewModel GetDriveController(this IEnumerable<ControllerViewModel> controllers, SystemDataViewModel dataModel, DriveViewModel drive)
        {
            // Returns null when no controller claims the drive.
            return controllers.FirstOrDefault(controller => drive.Model.IsMemberDrive(dataModel.Management, controller.Model));
        }

        /// <summary>
        /// An additionalDrivesCount of -1 means each migration's own minimum is used. Trace: a
        /// 3-drive volume, a migration needing 1 more drive and a target max of 8 give required 4
        /// and after 4. That level is kept if the source level's MinDrivesCount is at most 4.
        /// Passing 0 instead gives after 3, which is below 4, so the level is dropped.
        /// </summary>
        public static IEnumerable<RaidLevelViewModel> GetRaidLevelsSupportedForMigration(this VolumeViewModel volume, SystemDataViewModel dataModel, int additionalDrivesCount = -1)
        {
            // Throws InvalidOperationException, through GetTargetController, if no controller owns
            // the volume.
            ControllerViewModel controller = dataModel.AvailableControllers.GetTargetController(volume.Model.ControllerId, dataModel);

            // A current RAID level that the controller does not describe offers no migrations.
            if (!controller.Model.RaidLevelDescriptors.ContainsKey(volume.Model.RaidLevel))
            {
                return Enumerable.Empty<RaidLevelViewModel>();
            }

            SSI_Managed.RaidLevelDescriptor supportedLevel = controller.Model.RaidLevelDescriptors[volume.Model.RaidLevel];

            // Migrations whose target level the controller does not describe are filtered out
            // before that level's descriptor is looked up. The final First throws if
            // SupportedRaidLevels lacks a target that passed the filters. The query runs only when
            // enumerated.
            return supportedLevel.MigrationDescriptors
                .Where(descriptor => controller.Model.RaidLevelDescriptors.ContainsKey(descriptor.TargetRaidLevel))
                .Select(migrationDescriptor => new
                {
                    migrationDescriptor,
                    targetRaidLevelDescriptor = controller.Model.RaidLevelDescriptors[migrationDescriptor.TargetRaidLevel]
                })
                .Select(e => new
                {
                    e,
                    minimumNumberOfDrivesRequired = volume.DriveCount + e.migrationDescriptor.MinAdditionalDriveCount
                })
                .Select(e => new
                {
                    e,
                    numberOfDrivesAfterMigration = volume.DriveCount + (additionalDrivesCount >= 0
                        ? additionalDrivesCount
                        : e.e.migrationDescriptor.MinAdditionalDriveCount)
                })
                .Where(e => e.e.minimumNumberOfDrivesRequired <= e.e.e.targetRaidLevelDescriptor.MaxDrivesCount
                            && e.numberOfDrivesAfterMigration >= e.e.minimumNumberOfDrivesRequired
                            && e.numberOfDrivesAfterMigration <= e.e.e.targetRaidLevelDescriptor.MaxDrivesCount
                            && !(e.e.minimumNumberOfDrivesRequired < supportedLevel.MinDrivesCount))
                .Select(e => e.e.e.migrationDescriptor)
                .Select(migrationDescriptor => controller.SupportedRaidLevels.First(
                    raidLevelViewModel => raidLevelViewModel.RaidLevel == migrationDescriptor.TargetRaidLevel));
        }

        public static ControllerViewModel GetTargetController(this IEnumerable<ControllerViewModel> controllers, SSI_Managed.Guid controllerId, SystemDataViewModel dataModel)
        {
            // Uses First, so a controllerId that matches no controller throws
            // InvalidOperationException instead of returning null.
            return controllers.First(
                controller =>
                    controllerId.IsControllerMember(
                        dataModel.Management, controller.Model));
        }

        public static bool HasRwhSet(this VolumeViewModel volume)
        {
            // Only the prefer-RWH and journaling-drive policies count as set.
            switch (volume.Model.RwhPolicy)
            {
                case SSI_Managed.ssi_rwh_policy.SSI_RWH_PREFER_RWH:
                case SSI_Managed.ssi_rwh_policy.SSI_RWH_JOURNALING_DRIVE:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsAvailableForAction(this DriveViewModel drive)
        {
            // Stricter than the first-volume check: it also rejects system drives and drives whose
            // encryption status is unlocked.
            return  !drive.Model.SystemDrive && 
                    drive.Model.Usage == SSI_Managed.ssi_drive_usage.SSI_DRIVE_USAGE_AVAILABLE &&
                    drive.Model.Status == SSI_Managed.ssi_drive_status.SSI_DRIVE_STATUS_NORMAL &&
                    drive.Model.Type != SSI_Managed.ssi_drive_type.SSI_DRIVE_TYPE_NONE &&
                    drive.Model.EncryptionStatus != SSI_Managed.ssi_encryption_status.SSI_ENCRYPTION_STATUS_UNLOCKED;
        }

        public static bool IsAvailableForJournaling(this DriveViewModel drive)
        {
            // 1610612736 bytes is 1.5 GiB, the smallest total size accepted here.
            return drive.IsAvailableForAction() && drive.Model.TotalSize >= 1610612736ul;
        }

        public static bool IsFailed(this VolumeViewModel volume)
        {
            return volume.Model.State == SSI_Managed.ssi_volume_state.SSI_VMGR_VOL_STATE_FAILED;
        }

        public static bool IsJournaling(this DriveViewModel drive)
        {
            return drive.Model.Usage == SSI_Managed.ssi_drive_usage.SSI_DRIVE_USAGE_RWH;
        }

        public static bool IsMemberDrive(this DriveViewModel drive, ArrayViewModel array)
        {
            return array != null && drive.Model.IsMemberDrive(array.Model);
        }

        public static bool IsMemberDrive(this DriveViewModel drive, VolumeViewModel volume)
        {
            return volume != null && drive.Model.IsMemberDrive(volume.Model);
        }

        public static bool IsMemberDrive(this DriveViewModel drive, ControllerViewModel controller)
        {
            // Matches by controller friendly name rather than through the management API. With a
            // null controller, the result is true only when the drive's friendly name is also
            // null.
            return drive.ControllerFriendlyName == controller?.ControllerFriendlyName;
        }

        public static bool IsNormal(this VolumeViewModel volume)
        {
            return volume.Model.State == SSI_Managed.ssi_volume_state.SSI_VMGR_VOL_STATE_NORMAL;
        }

        public static bool IsNormal(this DriveViewModel drive)
        {
            return drive.Model.Status == SSI_Managed.ssi_drive_status.SSI_DRIVE_STATUS_NORMAL;
        }

        public static bool IsSpare(this DriveViewModel drive)
        {
            return drive.Model.Usage == SSI_Managed.ssi_drive_usage.SSI_DRIVE_USAGE_SPARE;
        }

        public static bool IsVmdController(this ControllerViewModel controller)
        {
            return controller.Model.Type == SSI_Managed.ssi_controller_type.SSI_CTRLR_TYPE_VMD;
        }
    }
}
