using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using IAStorUI.Model;
using SSI_Managed;
using Guid = SSI_Managed.Guid;

namespace IAStorUI
{
    /// <summary>
    /// The window's dialogs, as plain message boxes and input windows; each returns what the user chose.
    /// </summary>
    public class DialogProvider : IDialogProvider
    {
        /// <summary>
        /// This must be set before any dialog that reads the current volume, controller or drives
        /// is shown.
        /// </summary>
        public SystemDataViewModel DataModel { get; set; }

        public Task ShowErrorDialogAsync(string title, string message)
        {
            // The box blocks until it is closed, so the returned task is already complete.
            MessageBox.Show(Application.Current?.MainWindow, message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            return Task.CompletedTask;
        }

        /// <summary>
        /// SSI failures show their status text and aggregates show their summary line. Any other
        /// exception shows its message.
        /// </summary>
        public Task ShowErrorDialogAsync(string title, Exception exception) =>
            ShowErrorDialogAsync(title, exception is NativeSsiException ssi ? ssi.Status.ToPrintableMessage() : exception is AggregateException aggregate ? aggregate.ToPrintableMessage() : exception.Message);

        public Task<bool> ShowChangeArrayCacheBaseMessageDialog(bool enable) => Confirm(enable ? "Enable the write cache of the array?" : "Disable the write cache of the array?");

        public Task<bool> ShowChangeVolumeCacheBaseMessageDialog(bool enable) => Confirm(enable ? "Enable the write-back cache of the volume?" : "Disable the write-back cache of the volume?");

        public Task<bool> ShowClearDriveMetadataBaseMessageDialog() => Confirm("Clear the metadata of the selected drives? Their RAID data will be lost.");

        public Task<bool> ShowDeleteBaseMessageDialog() => Confirm("Delete the volume? All its data will be lost.");

        public Task<bool> ShowEjectDriveBaseMessageDialog() => Confirm("Eject the selected drive?");

        public Task<bool> ShowHideNotificationAreaBaseMessageDialog() => Confirm("Hide the notification area icon?");

        public Task<bool> ShowIncreaseSizeBaseMessageDialog(Guid arrayId, string volumeName, string raidLevel) =>
            Confirm($"Increase the size of {raidLevel} volume {volumeName} to use the free space of its array?");

        public Task<bool> ShowInitializeBaseMessageDialog(bool initializeBeforeVerify) =>
            Confirm(initializeBeforeVerify ? "The volume must be initialized before it can be verified. Initialize it now?" : "Initialize the volume?");

        public Task<bool> ShowMarkDriveAsSpareBaseMessageDialog() => Confirm("Mark the selected drives as spares? Their data will be lost.");

        public Task<bool> ShowReadPatrolBaseMessageDialog(bool enable) => Confirm(enable ? "Enable patrol read?" : "Disable patrol read?");

        public Task<bool> ShowResetVolumeToNormalBaseMessageDialog() => Confirm("Reset the volume to normal? Its data may be damaged.");

        public Task<bool> ShowRohiBaseMessageDialog(bool enable) => Confirm(enable ? "Enable the RAID option ROM?" : "Disable the RAID option ROM?");

        public Task<(IEnumerable<Guid> Drives, ssi_strip_size? StripSize)> ShowAddDrivesDialog()
        {
            var volume = DataModel.CurrentVolume;
            // Each drive's disabled status is refreshed against the volume's RAID level to decide
            // whether it is offered. This happens whenever the lazy query is enumerated.
            var candidates = AvailableDrives().Where(drive =>
            {
                DialogHelpers.UpdateDriveDisabledStatus(DataModel, drive, volume.Model.RaidLevel);
                return drive.IsDriveEnabled;
            });
            var dialog = new ChoiceWindow(L10N.IAStorUI.U_1_0_438, L10N.IAStorUI.U_1_0_438, candidates.Select(DriveChoice), multiple: true);
            var chosen = dialog.ShowDialog() == true ? dialog.Chosen<Choice<DriveViewModel>>().Select(choice => choice.Value).ToList() : new List<DriveViewModel>();
            // Choosing nothing and refusing the warning both return no drives and no strip size.
            // The warning appears only for mixed sizes or types. Confirm's task is already
            // complete, so Result does not block.
            if (chosen.Count == 0 ||
                (WarningHelpers.WillVolumeBeMixedSizes(volume.AvailableDrivesForVolume, chosen) || WarningHelpers.WillVolumeBeMixedType(volume.AvailableDrivesForVolume, chosen)) &&
                !Confirm("The volume will have drives of different sizes or types. Add the drives anyway?").Result)
            {
                return Task.FromResult<(IEnumerable<Guid>, ssi_strip_size?)>((Enumerable.Empty<Guid>(), null));
            }

            // Added drives keep the volume's current strip size.
            return Task.FromResult<(IEnumerable<Guid>, ssi_strip_size?)>((chosen.Select(drive => drive.Model.Id), volume.Model.StripSize));
        }

        public Task<(ssi_rwh_policy? Policy, Guid JournalingDrive)> ShowChangeRwhModeDialog()
        {
            var modes = Enum.GetValues(typeof(ssi_rwh_policy)).Cast<ssi_rwh_policy>().Select(mode => new RaidWriteHoleViewModel(mode));
            var mode = new ChoiceWindow(L10N.IAStorUI.U_5_0_4, L10N.IAStorUI.U_5_0_4, modes.Select(model => new Choice<RaidWriteHoleViewModel>(model, model.Name)));
            // A cancelled window or an empty choice returns a null policy.
            if (mode.ShowDialog() != true || mode.Chosen<Choice<RaidWriteHoleViewModel>>().FirstOrDefault() is not { } chosen)
            {
                return Task.FromResult<(ssi_rwh_policy?, Guid)>((null, Guid.Empty));
            }

            var policy = chosen.Value.RwhPolicy;
            // Only the journaling-drive policy needs a drive. Every other policy returns
            // Guid.Empty as the drive.
            if (policy != ssi_rwh_policy.SSI_RWH_JOURNALING_DRIVE)
            {
                return Task.FromResult<(ssi_rwh_policy?, Guid)>((policy, Guid.Empty));
            }

            var drive = ChooseDrive(L10N.IAStorUI.U_5_0_4, DataModel.DrivesUnderCurrentController.Where(StorageQueries.IsAvailableForJournaling));
            // Cancelling the drive choice still returns the policy, with Guid.Empty as the drive.
            return Task.FromResult<(ssi_rwh_policy?, Guid)>((policy, drive?.Model.Id ?? Guid.Empty));
        }

        public Task<(ssi_raid_level? RaidLevel, IEnumerable<Guid> AdditionalDrives, ssi_strip_size? StripSize, string VolumeName)> ShowChangeTypeDialog()
        {
            var volume = DataModel.CurrentVolume;
            var levels = new ChoiceWindow(L10N.IAStorUI.U_1_0_434, L10N.IAStorUI.U_1_0_434,
                volume.GetRaidLevelsSupportedForMigration(DataModel).Select(level => new Choice<RaidLevelViewModel>(level, level.FullName)), initialText: volume.Model.Name);
            // The name is checked only when it was changed. An invalid new name shows its error
            // and cancels the whole change.
            if (levels.ShowDialog() != true || levels.Chosen<Choice<RaidLevelViewModel>>().FirstOrDefault() is not { } level ||
                levels.Text != volume.Model.Name && !IsNameCorrect(levels.Text, L10N.IAStorUI.U_8_0_155))
            {
                return Task.FromResult<(ssi_raid_level?, IEnumerable<Guid>, ssi_strip_size?, string)>((null, Enumerable.Empty<Guid>(), null, null));
            }

            // The list is materialized so that the same view models are offered, then have their
            // selection set and cleared.
            var candidates = AvailableDrives().ToList();
            var drives = new ChoiceWindow(L10N.IAStorUI.U_1_0_438, L10N.IAStorUI.U_1_0_438, candidates.Select(DriveChoice), multiple: true);
            if (drives.ShowDialog() != true)
            {
                return Task.FromResult<(ssi_raid_level?, IEnumerable<Guid>, ssi_strip_size?, string)>((null, Enumerable.Empty<Guid>(), null, null));
            }

            var additional = drives.Chosen<Choice<DriveViewModel>>().Select(choice => choice.Value).ToList();

            // The change is allowed for the drive count that the target RAID level takes, with the drives selected
            // only while it is checked.
            candidates.ForEach(drive => drive.IsDriveSelected = additional.Contains(drive));
            var (allowed, reason) = DialogHelpers.UpdateOkButtonState(DataModel, level.Value.RaidLevel);
            // The selection is cleared whatever the outcome, so the check leaves no drive
            // selected.
            candidates.ForEach(drive => drive.IsDriveSelected = false);
            if (!allowed)
            {
                ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_155, reason);
                return Task.FromResult<(ssi_raid_level?, IEnumerable<Guid>, ssi_strip_size?, string)>((null, Enumerable.Empty<Guid>(), null, null));
            }

            // The new level takes that level's default strip size, not the volume's current one.
            return Task.FromResult<(ssi_raid_level?, IEnumerable<Guid>, ssi_strip_size?, string)>((level.Value.RaidLevel, additional.Select(drive => drive.Model.Id).ToList(), level.Value.DefaultStripSize, levels.Text));
        }

        public Task<(string VolumeName, ssi_raid_level RaidLevel, ssi_strip_size StripSize)> ShowCreateAdditionalVolumeDialog()
        {
            // The levels whose drive range takes the array's drives.
            var driveCount = DataModel.DrivesUnderCurrentController.Count(drive => StorageQueries.IsMemberDrive(drive, DataModel.CurrentArray));
            // For example, an array of 4 drives offers only levels whose minimum is at most 4 and
            // whose maximum is at least 4.
            var levels = DataModel.CurrentController.SupportedRaidLevels.Where(level => driveCount >= level.RaidLevelDescriptor.MinDrivesCount && driveCount <= level.RaidLevelDescriptor.MaxDrivesCount);
            var dialog = new ChoiceWindow(L10N.IAStorUI.U_1_0_450, L10N.IAStorUI.U_1_0_450,
                levels.Select(level => new Choice<RaidLevelViewModel>(level, level.FullName)), initialText: string.Empty);
            // This is returned on any cancel. Its empty name and Unknown values mean that nothing
            // was chosen.
            var none = Task.FromResult((string.Empty, ssi_raid_level.SSI_RAID_LEVEL_Unknown, ssi_strip_size.SSI_STRIP_SIZE_Unknown));
            if (dialog.ShowDialog() != true || dialog.Chosen<Choice<RaidLevelViewModel>>().FirstOrDefault() is not { } level ||
                !IsNameCorrect(dialog.Text, L10N.IAStorUI.U_8_0_149))
            {
                return none;
            }

            // The strip sizes that the RAID level's descriptor supports, its default chosen beforehand.
            var stripSize = level.Value.DefaultStripSize;
            // A level that lists no sizes keeps its default without asking the user.
            if (level.Value.SupportedStripSizes.Any())
            {
                var sizes = level.Value.SupportedStripSizes.Select(size => new Choice<StripSizeViewModel>(size, size.Name)).ToList();
                // The default is preselected when it is among the listed sizes.
                var sizeDialog = new ChoiceWindow(L10N.IAStorUI.U_1_0_450, L10N.IAStorUI.UT_1_0_44, sizes, selected: sizes.FirstOrDefault(size => size.Value.StripSize == stripSize));
                if (sizeDialog.ShowDialog() != true || sizeDialog.Chosen<Choice<StripSizeViewModel>>().FirstOrDefault() is not { } size)
                {
                    return none;
                }

                stripSize = size.Value.StripSize;
            }

            return Task.FromResult((dialog.Text, level.Value.RaidLevel, stripSize));
        }

        /// <summary>
        /// Returns Guid.Empty when the user cancels or picks no drive.
        /// </summary>
        public Task<Guid> ShowRebuildDialog() =>
            Task.FromResult(ChooseDrive(L10N.IAStorUI.U_1_0_430, AvailableDrives())?.Model.Id ?? Guid.Empty);

        /// <summary>
        /// Returns null when the user cancels or picks no drive.
        /// </summary>
        public Task<DriveViewModel> ShowSelectDriveToKeepDataDialog() =>
            Task.FromResult(ChooseDrive(L10N.IAStorUI.U_8_0_115, DataModel.SelectedDrivesToCreateVolume));

        public Task<(bool PerformAction, bool Repair)> ShowVerifyRepairDialog()
        {
            var answer = MessageBox.Show(Application.Current?.MainWindow, "Repair the errors that the verification finds?", L10N.IAStorUI.U_1_0_443, MessageBoxButton.YesNoCancel);
            // Cancel skips the action. Yes runs the action with repair, and No runs it without
            // repair.
            return Task.FromResult((answer != MessageBoxResult.Cancel, answer == MessageBoxResult.Yes));
        }

        public Task<string> ShowVolumeRenameDialog(string volumeName)
        {
            var dialog = new ChoiceWindow(L10N.IAStorUI.U_1_0_432, L10N.IAStorUI.U_1_0_432, Enumerable.Empty<object>(), initialText: volumeName);
            if (dialog.ShowDialog() != true)
            {
                // An empty string means no rename, both on cancel and on an invalid name.
                return Task.FromResult(string.Empty);
            }

            return Task.FromResult(IsNameCorrect(dialog.Text, L10N.IAStorUI.U_8_0_160) ? dialog.Text : string.Empty);
        }

        // Shows the name rule's message when the name breaks it.
        private bool IsNameCorrect(string volumeName, string title)
        {
            var validation = DataModel.HelperViewModel.IsVolumeNameCorrect(volumeName);
            if (validation != VolumeNameValidation.Ok)
            {
                ShowErrorDialogAsync(title, validation.VolumeNameValidationToString());
            }

            return validation == VolumeNameValidation.Ok;
        }

        /// <summary>
        /// Only OK confirms. Closing the box counts as Cancel.
        /// </summary>
        private static Task<bool> Confirm(string message) =>
            Task.FromResult(MessageBox.Show(Application.Current?.MainWindow, message, L10N.IAStorUI.ProductName, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK);

        private static object DriveChoice(DriveViewModel drive) => new Choice<DriveViewModel>(drive, $"{drive.Model.ModelNumber} {drive.Model.SerialNumber} ({drive.Location})");

        // The drives of the volume's controller that an action on the volume can take.
        private IEnumerable<DriveViewModel> AvailableDrives() => DataModel.DrivesUnderCurrentController.Where(drive =>
            StorageQueries.IsAvailableForAction(drive) && drive.Model.EncryptionStatus == DataModel.CurrentVolume.GetVolumeEncryptionStatus());

        private static DriveViewModel ChooseDrive(string title, IEnumerable<DriveViewModel> drives)
        {
            var dialog = new ChoiceWindow(title, title, drives.Select(DriveChoice));
            // Returns null on cancel or when the window returns no choice.
            return dialog.ShowDialog() == true ? dialog.Chosen<Choice<DriveViewModel>>().FirstOrDefault()?.Value : null;
        }

        /// <summary>
        /// Pairs an offered item with its display text. The typed value comes back through Chosen.
        /// </summary>
        private sealed class Choice<T>
        {
            public Choice(T value, string text)
            {
                Value = value;
                Text = text;
            }

            public T Value { get; }

            public string Text { get; }

            /// <summary>
            /// Lets the choice appear as its text wherever it is displayed through ToString.
            /// </summary>
            public override string ToString() => Text;
        }
    }
}
