/*
 * Declares the dialogs that the storage actions go through. Confirmations answer with a bool,
 * input dialogs with the user's choices in tuples or single values, and error dialogs with a plain
 * Task to await.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SSI_Managed;
using Guid = SSI_Managed.Guid;

namespace IAStorUI.Model
{
    /// <summary>
    /// Shows the window's dialogs: errors, the confirmations of the storage actions and the input dialogs; each returns
    /// what the user chose (a cancelled dialog returns <c>false</c>, <c>null</c>, empty or <see cref="Guid.Empty"/>).
    /// </summary>
    public interface IDialogProvider
    {
        /// <summary>
        /// A settable property, so the system data the provider works with can be assigned after it
        /// is built.
        /// </summary>
        SystemDataViewModel DataModel { get; set; }

        Task ShowErrorDialogAsync(string title, string message);

        Task ShowErrorDialogAsync(string title, Exception exception);

        /// <summary>
        /// The argument passes whether the change enables or disables the cache.
        /// </summary>
        Task<bool> ShowChangeArrayCacheBaseMessageDialog(bool enable);

        Task<bool> ShowChangeVolumeCacheBaseMessageDialog(bool enable);

        Task<bool> ShowClearDriveMetadataBaseMessageDialog();

        Task<bool> ShowDeleteBaseMessageDialog();

        Task<bool> ShowEjectDriveBaseMessageDialog();

        Task<bool> ShowHideNotificationAreaBaseMessageDialog();

        Task<bool> ShowIncreaseSizeBaseMessageDialog(Guid arrayId, string volumeName, string raidLevel);

        Task<bool> ShowInitializeBaseMessageDialog(bool initializeBeforeVerify);

        Task<bool> ShowMarkDriveAsSpareBaseMessageDialog();

        Task<bool> ShowReadPatrolBaseMessageDialog(bool enable);

        Task<bool> ShowResetVolumeToNormalBaseMessageDialog();

        Task<bool> ShowRohiBaseMessageDialog(bool enable);

        /// <summary>
        /// A nullable strip size or RAID level marks a choice that can be left unmade, and the Guid
        /// sequences list the ids of the chosen drives.
        /// </summary>
        Task<(IEnumerable<Guid> Drives, ssi_strip_size? StripSize)> ShowAddDrivesDialog();

        Task<(ssi_rwh_policy? Policy, Guid JournalingDrive)> ShowChangeRwhModeDialog();

        Task<(ssi_raid_level? RaidLevel, IEnumerable<Guid> AdditionalDrives, ssi_strip_size? StripSize, string VolumeName)> ShowChangeTypeDialog();

        /// <summary>
        /// Unlike the tuple from ShowChangeTypeDialog, its RAID level and strip size are not
        /// nullable.
        /// </summary>
        Task<(string VolumeName, ssi_raid_level RaidLevel, ssi_strip_size StripSize)> ShowCreateAdditionalVolumeDialog();

        Task<Guid> ShowRebuildDialog();

        Task<DriveViewModel> ShowSelectDriveToKeepDataDialog();

        Task<(bool PerformAction, bool Repair)> ShowVerifyRepairDialog();

        Task<string> ShowVolumeRenameDialog(string volumeName);
    }
}
