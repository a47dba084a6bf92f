/*
 * WPF value converters, data extensions and dialog helpers used by the storage views. The three
 * converters turn a drive status, volume state or trial state into a theme resource, either a
 * brush key rendered as a string or an icon, and each has a fallback for values it does not
 * recognise. DataExtensions packs booleans into an int and unpacks them again. DialogHelpers
 * checks whether a drive may join the current volume and whether a RAID migration dialog may be
 * confirmed, using the controller's descriptors and the current selection in SystemDataViewModel.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using SSI_Managed;

namespace IAStorUI.Model
{
    /// <summary>
    /// Picks a theme resource from the bound value. Failed, offline and remote drives each get
    /// their own resource, and failed or initialising volumes get their own as well. Any other
    /// state, and any other value type including null, falls through to the same default resource.
    /// </summary>
    public class StatusToBrushConverter : IValueConverter
    {
        public object Convert(
          object value,
          Type targetType,
          object parameter,
          CultureInfo culture)
        {
            switch (value)
            {
                case ssi_drive_status ssiDriveStatus:
                  switch (ssiDriveStatus)
                  {
                      case ssi_drive_status.SSI_DRIVE_FAILED:
                          return System.Windows.Application.Current.TryFindResource("IntelCoralShade1").ToString();
                      case ssi_drive_status.SSI_DRIVE_OFFLINE:
                          return System.Windows.Application.Current.TryFindResource("IntelMoss").ToString();
                      case ssi_drive_status.SSI_DRIVE_REMOTE:
                          return System.Windows.Application.Current.TryFindResource("IntelDaisy").ToString();
                      default:
                          return System.Windows.Application.Current.TryFindResource("IntelBlack").ToString();
                  }
                case ssi_volume_state ssiVolumeState:
                  switch (ssiVolumeState)
                  {
                      case ssi_volume_state.volume_failed:
                          return System.Windows.Application.Current.TryFindResource("IntelCoralShade1").ToString();
                      case ssi_volume_state.volume_normal_init:
                          return System.Windows.Application.Current.TryFindResource("IntelDaisy").ToString();
                      default:
                          return System.Windows.Application.Current.TryFindResource("IntelBlack").ToString();
                  }
                default:
                  return System.Windows.Application.Current.TryFindResource("IntelBlack").ToString();
            }
        }

        /// <summary>
        /// One-way only: the converter cannot map a resource back to a status.
        /// </summary>
        public object ConvertBack(
          object value,
          Type targetType,
          object parameter,
          CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Returns an icon resource for a drive or volume state. When the lookup returns null, or the
    /// state has no icon, it returns an empty string instead.
    /// </summary>
    public class StatusToIconConverter : IValueConverter
    {
        public object Convert(
          object value,
          Type targetType,
          object parameter,
          CultureInfo culture)
        {
            switch (value)
            {
                case ssi_drive_status ssiDriveStatus:
                    switch (ssiDriveStatus)
                    {
                        case ssi_drive_status.SSI_DRIVE_FAILED:
                            return System.Windows.Application.Current.TryFindResource("ErrorIcon") ?? string.Empty;
                        case ssi_drive_status.SSI_DRIVE_OFFLINE:
                            return System.Windows.Application.Current.TryFindResource("NormalIcon") ?? string.Empty;
                        case ssi_drive_status.SSI_DRIVE_REMOTE:
                            return System.Windows.Application.Current.TryFindResource("WarningIcon") ?? string.Empty;
                        // Every other drive status shows no icon.
                        default:
                            return string.Empty;
                    }
                case ssi_volume_state ssiVolumeState:
                    switch (ssiVolumeState)
                    {
                        case ssi_volume_state.volume_failed:
                            return System.Windows.Application.Current.TryFindResource("ErrorIcon") ?? string.Empty;
                        case ssi_volume_state.volume_normal_init:
                            return System.Windows.Application.Current.TryFindResource("WarningIcon") ?? string.Empty;
                        default:
                            return string.Empty;
                    }
                default:
                  return string.Empty;
            }
        }

        public object ConvertBack(
          object value,
          Type targetType,
          object parameter,
          CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Only the warning and show-alert trial states get their own resource. Any other state, or a
    /// value that is not an ssi_trial_state, falls through to the default resource.
    /// </summary>
    public class TrialStateToBrushConverter : IValueConverter
    {
        public object Convert(
          object value,
          Type targetType,
          object parameter,
          CultureInfo culture)
        {
            if (value is ssi_trial_state)
                switch ((ssi_trial_state) value)
                {
                    case ssi_trial_state.SSI_TRIAL_STATE_WARNING:
                        return System.Windows.Application.Current.TryFindResource("IntelCoralShade1").ToString();
                    case ssi_trial_state.SSI_TRIAL_STATE_SHOW_ALERT:
                        return System.Windows.Application.Current.TryFindResource("IntelDaisy").ToString();
                }
            return System.Windows.Application.Current.TryFindResource("IntelBlack").ToString();
        }

        public object ConvertBack(
          object value,
          Type targetType,
          object parameter,
          CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public static class DataExtensions
    {
        /// <summary>
        /// Element i of source ends up in bit (Length - 1 - i), so the last element is bit 0. For
        /// example, [true, false, true] sets bits 2 and 0 and returns 5. An empty array returns 0.
        /// With 32 elements, a true first element sets bit 31 and makes the result negative.
        /// </summary>
        public static int BitPackBooleans(this bool[] source)
        {
            var packed = 0;
            var position = 32 - source.Length;
            // The check runs after position is computed but before any shifting, so more than 32
            // flags throws instead of shifting by a negative count.
            if (source.Length > 32)
                throw new ArgumentOutOfRangeException(nameof(source));
            foreach (var flag in source)
            {
                if (flag)
                    packed |= 1 << 31 - position;
                ++position;
            }

            return packed;
        }

        /// <summary>
        /// Always returns 32 entries, with index i holding bit i, so index 0 is the lowest bit. For
        /// example, 5 gives true at indexes 0 and 2. A packed array of n elements comes back in
        /// that bit order, padded with false.
        /// </summary>
        public static bool[] BitUnpackBooleans(this int value)
        {
            var flags = new bool[32];
            for (var index = 0; index < 32; ++index)
                flags[index] = (value & 1 << index) != 0;
            return flags;
        }
    }

    public class DialogHelpers
    {
        /// <summary>
        /// Sets drive.IsDriveEnabled and drive.ActionDisabledReason for adding this drive to the
        /// current volume. Each failing check disables the drive and appends its own localized
        /// line, so the reason lists every failure under a header line.
        /// </summary>
        public static void UpdateDriveDisabledStatus(
          SystemDataViewModel dataModel,
          DriveViewModel drive,
          ssi_raid_level? raidLevel = null)
        {
            // Resets both fields first so that a result from an earlier call does not carry over.
            drive.IsDriveEnabled = true;
            drive.ActionDisabledReason = string.Empty;
            // With no available drives there is nothing to compare against, so the drive stays
            // enabled. Returning here also keeps Min() below from throwing on an empty sequence.
            if (!dataModel.CurrentVolume.AvailableDrivesForVolume.Any())
                return;
            var stringBuilder = new System.Text.StringBuilder();
            stringBuilder.AppendLine(L10N.IAStorUI.U_8_0_81);
            // For example, available drives of 500 and 1000 units give a minimum of 500, so a
            // drive of 400 is disabled below.
            var minDriveSize = dataModel.CurrentVolume.AvailableDrivesForVolume.Select(memberDrive => memberDrive.Model.TotalSize).Min();
            // For the system volume on a VMD controller, the drive must sit on the same SCSI host
            // as the first available drive. Under one SKU mode it must also have the listed vendor
            // ID. Both checks cast the models to their VMD types.
            if (StorageQueries.IsVmdController(dataModel.CurrentController) && dataModel.CurrentVolume.Model.SystemVolume)
            {
                if (dataModel.CurrentVolume.AvailableDrivesForVolume.First().Model.ScsiAddress.Host != drive.Model.ScsiAddress.Host)
                {
                    drive.IsDriveEnabled = false;
                    stringBuilder.AppendLine(L10N.IAStorUI.U_8_0_114);
                }
                if (((VmdController) dataModel.CurrentController.Model).SkuMode == ssi_sku_mode.SSI_SKU_ES2_AUIO && ((VmdDrive) drive.Model).VendorId != 0x8086)
                {
                    drive.IsDriveEnabled = false;
                    stringBuilder.AppendLine(L10N.IAStorUI.UD_5_2_6);
                }
            }
            if (drive.Model.TotalSize < minDriveSize)
            {
                drive.IsDriveEnabled = false;
                stringBuilder.AppendLine(L10N.IAStorUI.U_8_0_122);
            }
            // Logical block size and encryption status must match the current volume.
            if (!drive.Model.LogicalBlockSize.Equals(dataModel.CurrentVolume.Model.LogicalBlockSize))
            {
                drive.IsDriveEnabled = false;
                stringBuilder.AppendLine(L10N.IAStorUI.U_8_0_118);
            }
            if (dataModel.CurrentVolume.GetVolumeEncryptionStatus() != drive.Model.EncryptionStatus)
            {
                drive.IsDriveEnabled = false;
                stringBuilder.AppendLine(L10N.IAStorUI.U_8_6_12);
            }

            // The reason is assigned only when some check failed, so the header line alone is
            // never shown.
            if (!drive.IsDriveEnabled)
                drive.ActionDisabledReason = stringBuilder.ToString();
        }

        /// <summary>
        /// Returns (canConfirm, message) for migrating the current volume to targetRaidLevel. The
        /// message is empty when confirming is allowed, and also when the target is not offered at
        /// all.
        /// </summary>
        public static Tuple<bool, string> UpdateOkButtonState(
          SystemDataViewModel dataModel,
          ssi_raid_level targetRaidLevel)
        {
            // The supported levels depend on how many drives are currently selected, so the answer
            // changes as the selection changes.
            var raidLevels = StorageQueries.GetRaidLevelsSupportedForMigration(dataModel.CurrentVolume, dataModel, dataModel.SelectedDrives.Count).ToArray();
            var raidLevel = raidLevels.FirstOrDefault(raidLevelViewModel => raidLevelViewModel.RaidLevel == targetRaidLevel);
            if (raidLevel == null)
                return Tuple.Create(false, string.Empty);
            // The migration rule comes from the controller's descriptor for the volume's current
            // RAID level, not from the target level.
            var migrationDescriptor = dataModel.CurrentController.Model.RaidLevelDescriptors[dataModel.CurrentVolume.Model.RaidLevel].MigrationDescriptors.FirstOrDefault(descriptor => descriptor.TargetRaidLevel.Equals(targetRaidLevel));
            if (migrationDescriptor == null)
                return Tuple.Create(false, string.Empty);
            // The error text is formatted with the target level's MinDrivesCount.
            if (dataModel.SelectedDrives.Count < migrationDescriptor.MinAdditionalDriveCount)
                return Tuple.Create(false, string.Format(CultureInfo.CurrentCulture, L10N.IAStorUI.U_8_0_31, raidLevel.RaidLevelDescriptor.MinDrivesCount.ToString()));
            // Counts existing plus newly selected drives. For example, 2 existing plus 3 selected
            // is 5, which exceeds a maximum of 4, so the dialog cannot be confirmed.
            return dataModel.SelectedDrives.Count + dataModel.CurrentVolume.DriveCount > raidLevel.RaidLevelDescriptor.MaxDrivesCount ? Tuple.Create(false, string.Format(CultureInfo.CurrentCulture, L10N.IAStorUI.U_8_0_113, raidLevel.RaidLevelDescriptor.MaxDrivesCount.ToString())) : Tuple.Create(true, string.Empty);
        }
    }
}
