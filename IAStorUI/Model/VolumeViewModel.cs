/*
 * Presents one storage volume to the UI and keeps the display in step with the underlying Volume.
 * The constructor wires reactive subscriptions that turn the model's fields into display strings.
 * It also keeps a filtered live list of the volume's member drives, and it recomputes which
 * actions apply whenever the volume's state, size, RAID level or membership changes. Each user
 * action follows the same path: a dialog from DataModel.DialogProvider, a call into
 * DataModel.Management with the parent controller and the volume id, a background poll of
 * DataModel.AvailableVolumes until the refreshed volume shows the expected result, and an error
 * dialog on failure. The Can... predicates gate the lazily built commands, feed the
 * Is...Applicable flags through UpdateVolumeAvailableActions, and pick the tooltip text. Each
 * command's IsExecuteInProgress flag is read by IsAnyActionInProgress, so while one action runs,
 * every predicate that checks it returns false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Components;
using Components.Interfaces;
using DynamicData;
using DynamicData.Binding;
using IxraDor;
using IxraDor.DataConverters;
using IxraDor.Interfaces;
using ReactiveUI;
using SSI_Managed;
using Array = SSI_Managed.Array;
using Guid = SSI_Managed.Guid;
using Strings = L10N.IAStorUI;

namespace IAStorUI.Model
{
    /// <summary>
    ///     Volume View Model.
    ///     ROM Page Model for a storage volume or RAIDGROUP.
    /// </summary>
    public class VolumeViewModel : BaseViewModel, IBreadCrumbViewModel, IVolumeViewModel
    {
        /// <summary>
        /// Holds a live, main-thread list of the drives that StorageQueries.IsMemberDrive matches
        /// for this volume. The constructor assigns it through DynamicData's Bind, so the field is
        /// readonly but its contents follow the drive source.
        /// </summary>
        private readonly ReadOnlyObservableCollection<DriveViewModel> availableDrivesForVolume;
        /// <summary>
        /// Command fields start null and are built on the first read of their properties. Each
        /// property therefore returns one instance, and that instance's IsExecuteInProgress flag
        /// persists across runs.
        /// </summary>
        private RelayCommandAsync addDrivesCommand;
        private RelayCommandAsync cancelCommand;
        private RelayCommandAsync changeCacheStateCommand;
        private RelayCommandAsync changeRwhModeCommand;
        private RelayCommandAsync changeTypeCommand;
        private RelayCommandAsync deleteCommand;
        /// <summary>
        /// Display strings start empty rather than null. The constructor's bindings replace them as
        /// soon as they subscribe, because WhenAnyValue emits the current value on subscription.
        /// </summary>
        private string dataStripSize = string.Empty;
        /// <summary>
        /// Holds the count of matching member drives, pushed by the QueryWhenChanged subscription.
        /// Its setter also notifies the properties derived from the drive list.
        /// </summary>
        private int driveCount;
        private RelayCommandAsync increaseSizeCommand;
        private RelayCommandAsync initializeCommand;
        private bool isAddDriveApplicable;
        private bool isCancelVerifyApplicable;
        private bool isChangeTypeApplicable;
        private bool isDeleteApplicable;

        private bool isIncreaseSizeApplicable;
        private bool isInitializationApplicable;

        // Enable/disable the buttons/menu actions based on the volume state.
        private bool isMarkAsNormalApplicable;
        private bool isRaidWriteHoleEnabled;
        private bool isRebuildApplicable;
        private bool isRenameApplicable;

        private bool isRwhApplicable;

        private bool isVerifyApplicable;
        private string logicalSectorSize = string.Empty;
        private string raidLevel = string.Empty;
        private string raidWriteCachePolicy = string.Empty;
        private RelayCommandAsync rebuildCommand;
        private RelayCommandAsync renameCommand;
        private RelayCommandAsync resetVolumeToNormalCommand;
        private bool showCancelButton;
        private bool showVolumeStateIcon;
        private string status = string.Empty;
        private string systemVolume = string.Empty;
        private string totalSize = string.Empty;
        private string type = string.Empty;
        private RelayCommandAsync verifyCommand;
        private string writeCacheEnabled = string.Empty;

        #region Constructors

        /// <summary>
        /// Both arguments are required, and a null throws ArgumentNullException before any
        /// subscription is made. Every subscription's disposable is added to CleanUp.
        /// </summary>
        public VolumeViewModel(SystemDataViewModel dataModel, Volume volume)
        {
            DataModel = dataModel ?? throw new ArgumentNullException(nameof(dataModel));
            Model = volume ?? throw new ArgumentNullException(nameof(volume));

            // The breadcrumb starts with the current name, and a binding at the end of the
            // constructor keeps its DisplayName in step with Model.Name.
            BreadCrumbModel = new BreadCrumbViewModel(Model.Name, DataModel.Model.ChangePageCommand, DataModel.Model.VolumeInformation);

            // AutoRefresh re-runs the membership filter when a drive's ShowVolumes, ArrayId or
            // Status changes. A drive that moves between arrays or changes status thus joins or
            // leaves the list without the source collection itself changing. The two subscriptions
            // below both use this pipeline.
            var filterForAvailableDrives = DataModel.DrivesSource.Connect()
                .AutoRefresh(drive => drive.ShowVolumes)
                .AutoRefresh(drive => drive.Model.ArrayId)
                .AutoRefresh(drive => drive.Model.Status).Filter(drive => StorageQueries.IsMemberDrive(drive, this));

            // Change sets are moved to the main thread before binding. After each one,
            // IsVolumeFirstInMatrixArray is re-raised because it reads the first member drive.
            CleanUp.Add(filterForAvailableDrives.ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out availableDrivesForVolume).Subscribe(_ => this.RaisePropertyChanged(nameof(IsVolumeFirstInMatrixArray))));

            // QueryWhenChanged yields the filtered count after each change. For example, a third
            // member drive appearing sets DriveCount from 2 to 3.
            CleanUp.Add(filterForAvailableDrives.QueryWhenChanged(drive => drive.Count).ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, property => property.DriveCount));

            // Each Model property below is mapped through a display converter and bound to a
            // string property on this view model.
            CleanUp.Add(this.WhenAnyValue(property => property.Model.CachePolicy)
                .Select(cachePolicy => cachePolicy.GetVolumeCacheDisplay()).BindTo(this, property => property.IsWriteCacheEnabled));

            CleanUp.Add(this.WhenAnyValue(property => property.Model.RwhPolicy)
                .Select(rwhPolicy => rwhPolicy.RaidWriteHoleDisplay()).BindTo(this, property => property.RaidWriteHolePolicy));

            CleanUp.Add(this.WhenAnyValue(property => property.Model.SystemVolume)
                .Select(systemVolume => systemVolume.GetSystemVolumeDisplay()).BindTo(this, property => property.SystemVolume));

            CleanUp.Add(this.WhenAnyValue(property => property.Model.Size)
                .Select(size => size.GetDisplayTotalSize()).BindTo(this, property => property.TotalSize));

            CleanUp.Add(this.WhenAnyValue(property => property.Model.StripSize)
                .Select(stripSize => stripSize.GetStripSizeVolumeDisplay()).BindTo(this, property => property.DataStripSize));

            // Both State and MigrationProgress target Status. Status's setter discards the passed
            // value and recomputes from Model, so a change in either one refreshes the text.
            CleanUp.Add(this.WhenAnyValue(property => property.Model.State).BindTo(this, property => property.Status));

            CleanUp.Add(this.WhenAnyValue(property => property.Model.MigrationProgress).BindTo(this, property => property.Status));

            // Update states of associated actions on changes to volume properties or availability of associated drives
            CleanUp.Add(this.WhenAnyValue(property => property.Model.State, property => property.Model.Size,
                    property => property.Model.RaidLevel, property => property.Model.RwhPolicy, property => property.Model.Initialized,
                    property => property.Model.Migrating, property => property.Model.NumberOfDrives)
                .Subscribe(_ =>
                {
                    // The current array's actions are refreshed too, since they depend on this
                    // volume. The null-conditional skips that step when DataModel has no current
                    // array.
                    UpdateVolumeAvailableActions();
                    DataModel.CurrentArray?.UpdateArrayAvailableActions();
                }));

            // Runs UpdateVolumeAvailableActions when the property is observed; WhenAnyValue emits
            // the current collection reference on subscription.
            CleanUp.Add(this.WhenAnyValue(property => property.AvailableDrivesForVolume).Subscribe(_ => UpdateVolumeAvailableActions()));
            // Cancel-button and state-icon visibility are both computed from Model.State by
            // VolumeConverters.
            CleanUp.Add(this.WhenAnyValue(property => property.Model.State).Select(VolumeConverters.GetVolumeCanCancelAction)
                .BindTo(this, property => property.ShowCancelButton));
            CleanUp.Add(this.WhenAnyValue(property => property.Model.State).Select(VolumeConverters.GetVolumeShowStateIcon)
                .BindTo(this, property => property.ShowVolumeStateIcon));

            CleanUp.Add(this.WhenAnyValue(property => property.Model.LogicalBlockSize).Select(logicalBlockSize =>
                logicalBlockSize.GetSectorSizeDisplay()).BindTo(this, property => property.LogicalSectorSize));

            // When the member count changes, the controller that claims this volume re-evaluates
            // its RAID-level support. FirstOrDefault with ?. skips this when no controller in
            // AvailableControllers claims the volume.
            CleanUp.Add(this.WhenAnyValue(property => property.DriveCount).Subscribe(_ =>
                DataModel.AvailableControllers.FirstOrDefault(controller => Model.IsMemberVolume(DataModel.Management, controller.Model))?
                    .UpdateRaidLevelSupport()));

            // The RAID-level stream is shared by two bindings: one for the display string and one
            // for the Raid5 check.
            var raidLevelObservable = this.WhenAnyValue(property => property.Model.RaidLevel);

            CleanUp.Add(raidLevelObservable.Select(raidLevel => raidLevel.GetVolumeRaidLevelDisplay())
                .BindTo(this, property => property.RaidLevel));

            // IsRaidWriteHoleEnabled is true for Raid5 volumes alone, matching the Raid5 condition
            // in CanChangeRwhMode.
            CleanUp.Add(raidLevelObservable.Select(raidLevel => raidLevel == ssi_raid_level.Raid5)
                .BindTo(this, property => property.IsRaidWriteHoleEnabled));

            // Keeps the breadcrumb label in step with renames done by RenameAsync or
            // ChangeTypeAsync.
            CleanUp.Add(this.WhenAnyValue(property => property.Model.Name)
                .BindTo(this, property => property.BreadCrumbModel.DisplayName));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Created lazily, with CanAddDrives as the can-execute predicate.
        /// </summary>
        public RelayCommandAsync AddDrivesCommand => addDrivesCommand ??= new RelayCommandAsync(AddDrivesAsync, CanAddDrives);

        /// <summary>
        /// The tooltip text depends on CanAddDrives at the moment it is read, and unavailable
        /// actions share one fallback string. RefreshVolumeTooltips re-raises this and the other
        /// tooltip properties.
        /// </summary>
        public string AddDrivesTooltip => CanAddDrives() ? Strings.U_1_0_438 : Strings.U_8_0_98;

        public ReadOnlyObservableCollection<DriveViewModel> AvailableDrivesForVolume => availableDrivesForVolume;

        public BreadCrumbViewModel BreadCrumbModel { get; }

        public RelayCommandAsync CancelCommand => cancelCommand ??= new RelayCommandAsync(CancelAsync, CanCancel);

        public RelayCommandAsync ChangeCacheStateCommand =>
            changeCacheStateCommand ??= new RelayCommandAsync(ChangeCacheStateAsync, CanChangeVolumeCachePolicy);

        public RelayCommandAsync ChangeRwhModeCommand =>
            changeRwhModeCommand ??= new RelayCommandAsync(ChangeRwhModeAsync, CanChangeRwhMode);

        public string ChangeRwhModeTooltip => CanChangeRwhMode() ? Strings.U_5_0_4 : Strings.U_8_0_98;

        public RelayCommandAsync ChangeTypeCommand => changeTypeCommand ??= new RelayCommandAsync(ChangeTypeAsync, CanChangeType);

        public string ChangeVolumeTypeTooltip => CanChangeType() ? Strings.U_1_0_434 : Strings.U_8_0_98;

        public string DataStripSize
        {
            get => dataStripSize;
            protected set => this.RaiseAndSetIfChanged(ref dataStripSize, value);
        }

        public RelayCommandAsync DeleteCommand => deleteCommand ??= new RelayCommandAsync(DeleteAsync, CanDelete);

        public string DeleteTooltip => CanDelete() ? Strings.U_1_0_444 : Strings.U_8_0_98;

        public int DriveCount
        {
            get => driveCount;
            // The setter is written by hand so that PhysicalSectorSize and IsBootable, which are
            // both computed from the member drives, are re-read by bindings whenever the count
            // changes.
            set
            {
                if (driveCount == value) return;
                driveCount = value;
                this.RaisePropertyChanged();
                this.RaisePropertyChanged(nameof(PhysicalSectorSize));
                this.RaisePropertyChanged(nameof(IsBootable));
            }
        }

        public RelayCommandAsync IncreaseSizeCommand =>
            increaseSizeCommand ??= new RelayCommandAsync(IncreaseSizeAsync, CanIncreaseSize);

        public string IncreaseSizeTooltip => CanIncreaseSize() ? Strings.U_1_0_437 : Strings.U_8_0_98;

        public RelayCommandAsync InitializeCommand => initializeCommand ??= new RelayCommandAsync(InitializeAsync, CanInitialize);

        public string InitializeTooltip => CanInitialize() ? Strings.U_1_0_442 : Strings.U_8_0_98;

        public bool IsAddDriveApplicable
        {
            get => isAddDriveApplicable;
            protected set => this.RaiseAndSetIfChanged(ref isAddDriveApplicable, value);
        }

        public bool IsAnyActionInProgress
        {
            get
            {
                // ORs the IsExecuteInProgress flag of the command properties. Reading this
                // property builds any command not yet created, because each property creates its
                // command on first access.
                var actionInProgress = RenameCommand.IsExecuteInProgress || ChangeTypeCommand.IsExecuteInProgress ||
                                       ChangeCacheStateCommand.IsExecuteInProgress || IncreaseSizeCommand.IsExecuteInProgress ||
                                       InitializeCommand.IsExecuteInProgress || RebuildCommand.IsExecuteInProgress ||
                                       ResetVolumeToNormalCommand.IsExecuteInProgress || AddDrivesCommand.IsExecuteInProgress ||
                                       CancelCommand.IsExecuteInProgress || ChangeRwhModeCommand.IsExecuteInProgress ||
                                       ChangeTypeCommand.IsExecuteInProgress || DeleteCommand.IsExecuteInProgress ||
                                       RenameCommand.IsExecuteInProgress || VerifyCommand.IsExecuteInProgress;
                return actionInProgress;
            }
        }

        /// <summary>
        /// True when the volume is not failed, has at least one member drive, and every member
        /// drive reports the same ControllerId as the first. Drives on controllers A, A and B give
        /// false. No drives also gives false, and the Count check runs before First().
        /// </summary>
        public bool IsBootable => !StorageQueries.IsFailed(this) && AvailableDrivesForVolume.Count > 0 &&
            AvailableDrivesForVolume.All(drive => drive.Model.ControllerId.Equals(AvailableDrivesForVolume.First().Model.ControllerId));

        public bool IsCancelVerifyApplicable
        {
            get => isCancelVerifyApplicable;
            protected set => this.RaiseAndSetIfChanged(ref isCancelVerifyApplicable, value);
        }

        public bool IsChangeTypeApplicable
        {
            get => isChangeTypeApplicable;
            protected set => this.RaiseAndSetIfChanged(ref isChangeTypeApplicable, value);
        }

        public bool IsDeleteApplicable
        {
            get => isDeleteApplicable;
            protected set => this.RaiseAndSetIfChanged(ref isDeleteApplicable, value);
        }

        public bool IsIncreaseSizeApplicable
        {
            get => isIncreaseSizeApplicable;
            protected set => this.RaiseAndSetIfChanged(ref isIncreaseSizeApplicable, value);
        }

        public bool IsInitializationApplicable
        {
            get => isInitializationApplicable;
            protected set => this.RaiseAndSetIfChanged(ref isInitializationApplicable, value);
        }

        public bool IsMarkAsNormalApplicable
        {
            get => isMarkAsNormalApplicable;
            protected set => this.RaiseAndSetIfChanged(ref isMarkAsNormalApplicable, value);
        }

        public bool IsRaidWriteHoleEnabled
        {
            get => isRaidWriteHoleEnabled;
            protected set => this.RaiseAndSetIfChanged(ref isRaidWriteHoleEnabled, value);
        }

        public bool IsRebuildApplicable
        {
            get => isRebuildApplicable;
            protected set => this.RaiseAndSetIfChanged(ref isRebuildApplicable, value);
        }

        public bool IsRenameApplicable
        {
            get => isRenameApplicable;
            protected set => this.RaiseAndSetIfChanged(ref isRenameApplicable, value);
        }

        public bool IsRwhApplicable
        {
            get => isRwhApplicable;
            protected set => this.RaiseAndSetIfChanged(ref isRwhApplicable, value);
        }

        public bool IsVerifyApplicable
        {
            get => isVerifyApplicable;
            protected set => this.RaiseAndSetIfChanged(ref isVerifyApplicable, value);
        }

        /// <summary>
        /// True when this volume is at index 0 in the first member drive's VolumesOnDrive and that
        /// drive hosts exactly two volumes. With no member drives, FirstOrDefault gives null, so
        /// null == 0 is false. The &amp;&amp; then short-circuits before First() runs.
        /// </summary>
        public bool IsVolumeFirstInMatrixArray => AvailableDrivesForVolume.FirstOrDefault()?.VolumesOnDrive.IndexOf(this) == 0 &&
                                                  AvailableDrivesForVolume.First().VolumesOnDrive.Count == 2;

        /// <summary>
        /// Holds display text from GetVolumeCacheDisplay, not a flag; its name is kept as it
        /// stands.
        /// </summary>
        public string IsWriteCacheEnabled
        {
            get => writeCacheEnabled;
            protected set => this.RaiseAndSetIfChanged(ref writeCacheEnabled, value);
        }

        public string LogicalSectorSize
        {
            get => logicalSectorSize;
            protected set => this.RaiseAndSetIfChanged(ref logicalSectorSize, value);
        }

        public string MarkAsNormalTooltip => CanResetVolumeToNormal()
            ? Strings.U_1_0_431
            : Strings.U_8_0_98;

        public Volume Model { get; }

        /// <summary>
        /// Looked up on each read by matching the array Id to Model.ArrayId; it is null if
        /// DataModel holds no such array.
        /// </summary>
        public ArrayViewModel ParentArray => DataModel.AvailableArrays.FirstOrDefault(array => array.Model.Id.Equals(Model.ArrayId));

        /// <summary>
        /// Found on each read by asking Model.IsMemberVolume about every controller. The first
        /// match wins, and the result is null when none matches.
        /// </summary>
        public ControllerViewModel ParentController => DataModel.AvailableControllers.FirstOrDefault(controller =>
            Model.IsMemberVolume(DataModel.Management, controller.Model));

        /// <summary>
        /// Formats the largest physical block size among the member drives for the current culture.
        /// A value of 0 is formatted when there are no member drives.
        /// </summary>
        public string PhysicalSectorSize => GetVolumePhysicalSectorSize().GetSectorSizeDisplay(CultureInfo.CurrentCulture);

        public string RaidLevel
        {
            get => raidLevel;
            // The setter notifies IsRwhApplicable and IsInitializationApplicable along with
            // itself, so their bindings re-read after a RAID-level change.
            set
            {
                if (raidLevel == value) return;
                raidLevel = value;
                this.RaisePropertyChanged();
                this.RaisePropertyChanged(nameof(IsRwhApplicable));
                this.RaisePropertyChanged(nameof(IsInitializationApplicable));
            }
        }

        public string RaidWriteHolePolicy
        {
            get => raidWriteCachePolicy;
            protected set => this.RaiseAndSetIfChanged(ref raidWriteCachePolicy, value);
        }

        public RelayCommandAsync RebuildCommand => rebuildCommand ??= new RelayCommandAsync(RebuildAsync, CanRebuild);

        public string RebuildTooltip => CanRebuild() ? Strings.U_1_0_430 : Strings.U_8_0_98;

        public RelayCommandAsync RenameCommand => renameCommand ??= new RelayCommandAsync(RenameAsync, CanRename);

        public string RenameVolumeTooltip => CanRename() ? Strings.U_1_0_432 : Strings.U_8_0_98;

        public RelayCommandAsync ResetVolumeToNormalCommand =>
            resetVolumeToNormalCommand ??= new RelayCommandAsync(ResetVolumeToNormalAsync, CanResetVolumeToNormal);

        /// <summary>
        /// Unlike most display properties, this has a public setter. The shown code sets it only
        /// through the constructor's State binding.
        /// </summary>
        public bool ShowCancelButton
        {
            get => showCancelButton;
            set => this.RaiseAndSetIfChanged(ref showCancelButton, value);
        }

        public bool ShowVolumeStateIcon
        {
            get => showVolumeStateIcon;
            set => this.RaiseAndSetIfChanged(ref showVolumeStateIcon, value);
        }

        /// <summary>
        /// False when the parent controller is a VMD controller, mirroring the controller check in
        /// CanEnableWriteCache.
        /// </summary>
        public bool ShowWriteBackCache => !StorageQueries.IsVmdController(ParentController);

        public string Status
        {
            get => status;
            protected set
            {
                // just saying value = status.GetVolumeStatusDisplay() will always result in MigrationProgress.HasValue true
                value = Model.GetVolumeStatusDisplay();
                // Because the value is recomputed from Model, the State and MigrationProgress
                // bindings both end here. An unchanged result stops before any notification.
                if (status == value) return;
                status = value;
                this.RaisePropertyChanged();
                // IsBootable reads the failed state, so it must be re-read whenever the status
                // text changes.
                this.RaisePropertyChanged(nameof(IsBootable));
                // The data model's status label and every tooltip's Can... check depend on the
                // volume state, so both are refreshed on each real change.
                DataModel.UpdateStatusLabel();
                RefreshVolumeTooltips();
            }
        }

        public string SystemVolume
        {
            get => systemVolume;
            protected set => this.RaiseAndSetIfChanged(ref systemVolume, value);
        }

        public string TotalSize
        {
            get => totalSize;
            protected set
            {
                // Only a real change notifies. The tooltips are then re-raised because size
                // changes can alter which actions are available.
                if (totalSize == value) return;
                totalSize = value;
                this.RaisePropertyChanged();
                RefreshVolumeTooltips();
            }
        }

        public string Type
        {
            get => type;
            protected set
            {
                // Same pattern as TotalSize: only a real change notifies and refreshes the
                // tooltips.
                if (type == value) return;
                type = value;
                this.RaisePropertyChanged();
                RefreshVolumeTooltips();
            }
        }

        public RelayCommandAsync VerifyCommand => verifyCommand ??= new RelayCommandAsync(VerifyAsync, CanVerify);

        public string VerifyTooltip => CanVerify() ? Strings.U_1_0_443 : Strings.U_8_0_98;

        /// <summary>
        /// Supplies the shared collections, the management layer and the dialog provider used by
        /// every action.
        /// </summary>
        private SystemDataViewModel DataModel { get; }

        #endregion

        #region Methods

        /// <summary>
        ///     Determine if a volume is in a busy (e.g. verify/rebuild in progress) state.
        ///     <param name="volume">The volume to check.</param>
        /// </summary>
        public static bool IsVolumeBusy(IVolume volume)
        {
            // Relies on enum ordering: any State from INITIALIZE through MIGRATE inclusive counts
            // as busy. For a null volume, ?. yields null, which fails the pattern, so null is not
            // busy.
            return volume?.State is >= ssi_volume_state.INITIALIZE and <= ssi_volume_state.MIGRATE;
        }

        /// <summary>
        /// Asks for drives and a new strip size, then calls ChangeRaidLayout with the volume's
        /// current RAID level, so only the layout and membership change. Success is taken to be any
        /// member volume of the parent array entering MIGRATE.
        /// </summary>
        public virtual Task AddDrivesAsync()
        {
            return CurrentDispatcher.Invoke(async () => {
                try
                {
                    // The tuple's strip size is nullable. A null strip size or an empty drive list
                    // ends the flow before any change, and the finally block still resets the flag
                    // and refreshes the actions.
                    var (drivesToBeAdded, newStripSize) = await DataModel.DialogProvider.ShowAddDrivesDialog();

                    if (newStripSize is null || !drivesToBeAdded.Any())
                        return;

                    // The flag is set only after the dialog, so a cancelled dialog does not mark
                    // the command busy. From here on, IsAnyActionInProgress makes the gated
                    // actions unavailable.
                    AddDrivesCommand.IsExecuteInProgress = true;

                    // The controller and the volume id are copied into locals because the
                    // management call takes them by ref.
                    var managementController = ParentController.Model;
                    // ParentArray's model is captured before the layout change, and its member
                    // volumes are polled afterwards.
                    var managementArray = ParentArray.Model;
                    var managementVolume = Model.Id;

                    DataModel.Management.ChangeRaidLayout(ref managementController, ref managementVolume,
                        newStripSize.Value, Model.RaidLevel, ref drivesToBeAdded);

                    // The poll runs on a thread-pool task. Its check throws
                    // StorageNotUpdatedException until some volume of the array reports MIGRATE,
                    // and RetryUtility.Execute repeats the check with UxConfiguration.RetryTimeout
                    // and 10 as arguments.
                    await Task.Run(async () => {
                        try
                        {
                            // ToArray takes the member volume list once, before the retries start.
                            var affectedVolumes = managementArray.GetArrayMemberVolumes(DataModel.Management).ToArray();

                            RetryUtility.Execute(
                                () => {
                                    if (affectedVolumes.Any(volume => volume.State == ssi_volume_state.MIGRATE)) return;
                                    throw new StorageNotUpdatedException();
                                }, UxConfiguration.RetryTimeout, 10);
                        }
                        catch (AggregateException e)
                        {
                            // An AggregateException from the retry utility is reported through the
                            // dispatcher as an error dialog.
                            await CurrentDispatcher.Invoke(() =>
                                DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_156, e));
                        }
                    }).ConfigureAwait(false);
                }
                catch (NativeSsiException e)
                {
                    // Errors from the management call are split by type. A NativeSsiException is
                    // passed to the dialog, while NativeVrocException and any other exception show
                    // a fixed message.
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_151, e));
                }
                catch (NativeVrocException)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_151, Strings.U_8_0_140));
                }
                catch (Exception)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_151, Strings.U_8_0_140));
                }
                finally
                {
                    // Runs on every exit path, including cancel and error, so the busy flag does
                    // not stay set. The actions are then recomputed against the new state.
                    AddDrivesCommand.IsExecuteInProgress = false;
                    UpdateVolumeAvailableActions();
                }
            });
        }

        /// <summary>
        /// Requires no running action, a volume that is not busy, and at least one drive that
        /// belongs to the parent controller, is free for an action and matches the volume's
        /// encryption status. For that drive, every volume of DataModel.CurrentArray must also be
        /// normal and have DriveCount below its RAID level's MaxDrivesCount on its controller. For
        /// example, a level that allows 4 drives with DriveCount at 4 gives false.
        /// </summary>
        public bool CanAddDrives()
        {
            return !IsAnyActionInProgress && !IsVolumeBusy(Model) &&
                DataModel.AvailableDrives.Any(drive => StorageQueries.IsMemberDrive(drive, ParentController) &&
                    StorageQueries.IsAvailableForAction(drive) && GetVolumeEncryptionStatus() == drive.Model.EncryptionStatus &&
                    DataModel.AvailableVolumes.Where(volume => volume.Model.ArrayId.Equals(DataModel.CurrentArray?.Model.Id)).All(volume =>
                        StorageQueries.IsNormal(volume) &&
                        DriveCount < StorageQueries.GetTargetController(DataModel.AvailableControllers, volume.Model.ControllerId,
                            DataModel).Model.RaidLevelDescriptors[volume.Model.RaidLevel].MaxDrivesCount
                        && DataModel.AvailableDrives.Any(availableDrive => StorageQueries.IsMemberDrive(availableDrive, ParentController))));
        }

        public bool CanCancel()
        {
            // Cancel is gated only on no action running; the volume state is not checked here.
            return !IsAnyActionInProgress;
        }

        /// <summary>
        /// Cancels a verify without a confirmation dialog. Unlike the other actions, it starts with
        /// Task.Run instead of CurrentDispatcher.Invoke. Success means the volume is still listed
        /// and is no longer in VERIFY or VERIFY_AND_FIX.
        /// </summary>
        public virtual Task CancelAsync()
        {
            return Task.Run(async () => {
                try
                {
                    var managementController = ParentController.Model;

                    var managementVolume = Model.Id;

                    CancelCommand.IsExecuteInProgress = true;

                    DataModel.Management.CancelVerifyVolume(ref managementController, ref managementVolume);

                    await Task.Run(async () => {
                        try
                        {
                            RetryUtility.Execute(() => {
                                var volume = DataModel.AvailableVolumes.FirstOrDefault(volumeViewModel => volumeViewModel.Model.Id.Equals(managementVolume));

                                // A volume missing from AvailableVolumes also counts as not yet
                                // updated, so the check throws and asks for another attempt.
                                if (volume == null || volume.Model.State is ssi_volume_state.VERIFY or ssi_volume_state.VERIFY_AND_FIX)
                                    throw new StorageNotUpdatedException();
                            }, UxConfiguration.RetryTimeout, 10);
                        }
                        catch (AggregateException e)
                        {
                            await CurrentDispatcher.Invoke(() =>
                                DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_152, e));
                        }
                    }).ConfigureAwait(false);
                }
                catch (NativeSsiException e)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_152, e));
                }
                catch (NativeVrocException)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_152,
                            Strings.U_8_0_140));
                }
                catch (Exception)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_152,
                            Strings.U_8_0_140));
                }
                finally
                {
                    CancelCommand.IsExecuteInProgress = false;
                    UpdateVolumeAvailableActions();
                }
            });
        }

        public bool CanChangeRwhMode()
        {
            // The RWH mode can be changed on Raid5 volumes alone, and only when no action runs and
            // the volume is not busy.
            return !IsAnyActionInProgress && !IsVolumeBusy(Model) && Model.RaidLevel == ssi_raid_level.Raid5;
        }

        public bool CanChangeType()
        {
            // Needs ParentArray to hold exactly this one volume; a null array fails the == 1
            // comparison. It also needs a normal, idle volume, a supported migration target other
            // than the current level, SKU support, and drives from
            // CanChangeTypeWithCurrentStorage. The cheaper checks come first, so the drive scans
            // run only when they pass.
            return !IsAnyActionInProgress && ParentArray?.AvailableVolumesForArray.Count == 1 && !IsVolumeBusy(Model) &&
                   StorageQueries.IsNormal(this) &&
                   this.GetRaidLevelsSupportedForMigration(DataModel).Any(level => level.RaidLevel != Model.RaidLevel) &&
                   IsChangeTypeSupportedBySku() && CanChangeTypeWithCurrentStorage();
        }

        public bool CanChangeTypeWithCurrentStorage()
        {
            // Looks up each candidate target's migration descriptor on the parent controller. If
            // any target needs zero additional drives, enoughSpace becomes false and the method
            // returns true without scanning drives; otherwise a matching free drive is required.
            // Targets needing 0 and 2 drives give true. Targets needing 1 and 2 give true only if
            // a free member drive with the same encryption status exists.
            var raidLevelsToMigrate = this.GetRaidLevelsSupportedForMigration(DataModel).Where(level => level.RaidLevel != Model.RaidLevel);

            var enoughSpace = true;

            foreach (var raidLevelToMigrate in raidLevelsToMigrate)
            {
                // Descriptors come from the parent controller's entry for the current RAID level
                // and are searched for the one whose TargetRaidLevel matches.
                var migrationDescriptor = ParentController.Model.RaidLevelDescriptors[Model.RaidLevel].MigrationDescriptors
                    .FirstOrDefault(descriptor => descriptor.TargetRaidLevel.Equals(raidLevelToMigrate.RaidLevel));

                // The cast turns a missing descriptor into an empty int? instead of an exception.
                // Such targets are skipped, just like those that need extra drives.
                var additionalDrivesNeeded = (int?)migrationDescriptor?.MinAdditionalDriveCount;

                if (!additionalDrivesNeeded.HasValue || additionalDrivesNeeded != 0) continue;

                enoughSpace = false;
            }

            return !enoughSpace || DataModel.AvailableDrives.Any(drive => StorageQueries.IsMemberDrive(drive, ParentController) &&
                    StorageQueries.IsAvailableForAction(drive) && GetVolumeEncryptionStatus() == drive.Model.EncryptionStatus);
        }

        public bool CanChangeVolumeCachePolicy()
        {
            // A cache policy change needs only a normal volume; IsAnyActionInProgress is not
            // consulted here.
            return StorageQueries.IsNormal(this);
        }

        public bool CanDelete()
        {
            // A system volume cannot be deleted; the volume state is not checked.
            return !IsAnyActionInProgress && !Model.SystemVolume;
        }

        public bool CanDisableWriteCache()
        {
            // Write cache counts as enabled under both EnabledManaged and Enabled.
            return !IsAnyActionInProgress && (Model.CachePolicy == ssi_volume_cache_policy.EnabledManaged ||
                   Model.CachePolicy == ssi_volume_cache_policy.Enabled);
        }

        public bool CanEnableWriteCache()
        {
            // Enabling requires the Disabled policy and a parent controller that is not a VMD
            // controller.
            return !IsAnyActionInProgress && Model.CachePolicy == ssi_volume_cache_policy.Disabled &&
                   !StorageQueries.IsVmdController(ParentController);
        }

        public bool CanIncreaseSize()
        {
            // Needs an idle, normal volume and a parent array FreeSize of at least 32 × 1024 ×
            // 1024 = 33,554,432. A null array counts as 0 free, which fails the check.
            return !IsAnyActionInProgress && !IsVolumeBusy(Model) && StorageQueries.IsNormal(this) && (ParentArray?.Model.FreeSize ?? 0) >=
                   32UL * 1024 * 1024;
        }

        public bool CanInitialize()
        {
            // Excludes Raid1 volumes and volumes that are already initialized.
            return !IsAnyActionInProgress && StorageQueries.IsNormal(this) && Model.RaidLevel != ssi_raid_level.Raid1 && !Model.Initialized;
        }

        public bool CanRebuild()
        {
            // A rebuild requires the DEGRADED state plus a free drive on the parent controller
            // whose encryption status matches the volume's.
            return !IsAnyActionInProgress && !IsVolumeBusy(Model) && Model.State == ssi_volume_state.DEGRADED &&
                   DataModel.AvailableDrives.Any(drive => StorageQueries.IsMemberDrive(drive, ParentController) &&
                                                StorageQueries.IsAvailableForAction(drive) &&
                                                GetVolumeEncryptionStatus() == drive.Model.EncryptionStatus);
        }

        public bool CanRename()
        {
            return !IsAnyActionInProgress && StorageQueries.IsNormal(this);
        }

        public bool CanResetVolumeToNormal()
        {
            // Applies to a failed volume whose member drives all report normal. With no member
            // drives, All is true, so only the failed state and the idle check decide.
            return !IsAnyActionInProgress && StorageQueries.IsFailed(this) &&
                   DataModel.AvailableDrives.Where(drive => StorageQueries.IsMemberDrive(drive, this))
                       .All(drive => StorageQueries.IsNormal(drive));
        }

        public bool CanVerify()
        {
            // Verify is offered for normal, non-Raid1 volumes when no action runs.
            return !IsAnyActionInProgress && StorageQueries.IsNormal(this) && Model.RaidLevel != ssi_raid_level.Raid1;
        }

        /// <summary>
        /// Toggles the write cache after the user confirms: Disabled becomes EnabledManaged, and
        /// any other policy becomes Disabled. The poll waits until the refreshed volume shows the
        /// requested policy.
        /// </summary>
        public virtual Task ChangeCacheStateAsync()
        {
            return CurrentDispatcher.Invoke(async () => {
                try
                {
                    // The direction is fixed before the dialog, so the dialog, the management call
                    // and the poll all use the same enable value.
                    var enable = Model.CachePolicy == ssi_volume_cache_policy.Disabled;

                    if (!await DataModel.DialogProvider.ShowChangeVolumeCacheBaseMessageDialog(enable))
                        return;

                    ChangeCacheStateCommand.IsExecuteInProgress = true;

                    var managementController = ParentController.Model;

                    var managementVolume = Model.Id;

                    DataModel.Management.SetVolumeCachePolicy(ref managementController, ref managementVolume, enable
                        ? ssi_volume_cache_policy.EnabledManaged
                        : ssi_volume_cache_policy.Disabled);

                    await Task.Run(async () => {
                        try
                        {
                            RetryUtility.Execute(() => {
                                var volume = DataModel.AvailableVolumes.FirstOrDefault(volumeViewModel => volumeViewModel.Model.Id.Equals(managementVolume));

                                if (volume == null || (enable ? volume.Model.CachePolicy != ssi_volume_cache_policy.EnabledManaged
                                    : volume.Model.CachePolicy != ssi_volume_cache_policy.Disabled))
                                {
                                    throw new StorageNotUpdatedException();
                                }
                            }, UxConfiguration.RetryTimeout, 10);
                        }
                        catch (AggregateException e)
                        {
                            await CurrentDispatcher.Invoke(() =>
                                DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_156, e));
                        }
                    }).ConfigureAwait(false);
                }
                catch (NativeSsiException e)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_153, e));
                }
                catch (NativeVrocException)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_153, Strings.U_8_0_140));
                }
                catch (Exception)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_153, Strings.U_8_0_140));
                }
                finally
                {
                    ChangeCacheStateCommand.IsExecuteInProgress = false;
                    UpdateVolumeAvailableActions();
                }
            });
        }

        /// <summary>
        /// Changes the volume's RWH policy through SetVolumeRaidWriteHolePolicy. It then polls
        /// until the refreshed volume's policy and JournalingDriveId both equal the requested
        /// values.
        /// </summary>
        public virtual Task ChangeRwhModeAsync()
        {
            return CurrentDispatcher.Invoke(async () => {
                try
                {
                    var (rwhPolicy, journalingDrive) = await DataModel.DialogProvider.ShowChangeRwhModeDialog();

                    // && binds tighter than ||, so the Guid.Empty check applies only to the
                    // journaling-drive policy. A missing policy, or that policy without a drive,
                    // ends the flow with no change.
                    if (!rwhPolicy.HasValue || rwhPolicy == ssi_rwh_policy.SSI_RWH_JOURNALING_DRIVE && journalingDrive.Equals(Guid.Empty))
                        return;

                    ChangeRwhModeCommand.IsExecuteInProgress = true;

                    var managementController = ParentController.Model;

                    var managementVolume = Model.Id;

                    DataModel.Management.SetVolumeRaidWriteHolePolicy(ref managementController, ref managementVolume, rwhPolicy.Value, ref journalingDrive);

                    await Task.Run(async () => {
                        try
                        {
                            RetryUtility.Execute(() => {
                                var volume = DataModel.AvailableVolumes.FirstOrDefault(volumeViewModel =>
                                    volumeViewModel.Model.Id.Equals(managementVolume));

                                // For policies other than the journaling drive, the id to match is
                                // whatever the dialog returned, so JournalingDriveId must equal it
                                // as well.
                                if (volume == null || volume.Model.RwhPolicy != rwhPolicy ||
                                    !volume.Model.JournalingDriveId.Equals(journalingDrive))
                                {
                                    throw new StorageNotUpdatedException();
                                }
                            }, UxConfiguration.RetryTimeout, 10);
                        }
                        catch (AggregateException e)
                        {
                            await CurrentDispatcher.Invoke(() =>
                                DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_154, e));
                        }
                    }).ConfigureAwait(false);
                }
                catch (NativeSsiException e)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_154, e));
                }
                catch (NativeVrocException)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_154, Strings.U_8_0_140));
                }
                catch (Exception)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_154, Strings.U_8_0_140));
                }
                finally
                {
                    ChangeRwhModeCommand.IsExecuteInProgress = false;
                    UpdateVolumeAvailableActions();
                }
            });
        }

        /// <summary>
        /// Migrates the volume to another RAID level, optionally with extra drives and a new strip
        /// size. It renames the volume first if the dialog returned a different name.
        /// </summary>
        public virtual Task ChangeTypeAsync()
        {
            return CurrentDispatcher.Invoke(async () => {
                try
                {
                    var (newRaidLevel, additionalDrives, stripSize, newVolumeName) = await DataModel.DialogProvider.ShowChangeTypeDialog();

                    // The level, the strip size and the name are all required; any one of them
                    // missing is treated as a cancel.
                    if (!newRaidLevel.HasValue || !stripSize.HasValue || string.IsNullOrEmpty(newVolumeName))
                        return;

                    ChangeTypeCommand.IsExecuteInProgress = true;

                    var managementController = ParentController.Model;
                    var managementVolume = Model.Id;

                    // The rename runs before the layout change. If the rename throws, the layout
                    // call is skipped and the error is reported with the change-type message.
                    if (newVolumeName != Model.Name)
                        DataModel.Management.RenameVolume(ref managementController, ref managementVolume, ref newVolumeName);

                    var stripSizeValue = stripSize.Value;
                    DataModel.Management.ChangeRaidLayout(ref managementController, ref managementVolume, stripSizeValue, newRaidLevel.Value,
                        ref additionalDrives);

                    await Task.Run(async () => {
                        try
                        {
                            // The poll passes 30 as the retry argument, against 10 in the other
                            // actions, and succeeds once the refreshed volume reports the new
                            // RaidLevel.
                            RetryUtility.Execute(() => {
                                var volume = DataModel.AvailableVolumes.FirstOrDefault(volumeViewModel => volumeViewModel.Model.Id.Equals(managementVolume));

                                if (volume == null || volume.Model.RaidLevel != newRaidLevel)
                                    throw new StorageNotUpdatedException();
                            }, UxConfiguration.RetryTimeout, 30);
                        }
                        catch (AggregateException e)
                        {
                            await CurrentDispatcher.Invoke(() =>
                                DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_155, e));
                        }
                    }).ConfigureAwait(false);
                }
                catch (NativeSsiException e)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_155, e));
                }
                catch (NativeVrocException)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_155, Strings.U_8_0_140));
                }
                catch (Exception)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_155, Strings.U_8_0_140));
                }
                finally
                {
                    ChangeTypeCommand.IsExecuteInProgress = false;
                    UpdateVolumeAvailableActions();
                }
            });
        }

        public void ChangeView()
        {
            // Switches to the Home hamburger index while keeping the volume information page.
            // GetHashCode on the enum value yields its underlying integer.
            DataModel.Model.ChangeHamburgerPageIndex(HamburgerSelectedIndex.Home.GetHashCode(), DataModel.Model.VolumeInformation, false, false);
        }

        /// <summary>
        /// Decides from the placeholder member drives of the same array whether removing
        /// selectedDrive would fail the volume. No placeholder gives false, and two or more give
        /// true. With one, slots 0–1 and 2–3 form two groups, and a selected drive in the group
        /// opposite the missing slot gives false. For example, missing 1 with selected 3 gives
        /// false, while missing 1 with selected 0 gives true.
        /// </summary>
        public bool CheckIfDriveRemoveFailsVolume(DriveViewModel selectedDrive)
        {
            var placeholders = AvailableDrivesForVolume.Where(drive => drive.IsPlaceholder && drive.Model.ArrayId.Equals(Model.ArrayId)).ToArray();

            if (placeholders.Length == 0)
                return false;

            if (placeholders.Length >= 2)
                return true;

            var missingLocation = placeholders.First().Model.VolumeLocation0;
            var leftSideDrive = selectedDrive.Model.VolumeLocation0;

            if (missingLocation is 0 or 1 && leftSideDrive is 2 or 3)
                return false;

            // Covers the mirrored case, selected in 0–1 with missing in 2–3, for false. Every
            // other pair, including same-group pairs and locations outside 0–3, returns true.
            return !(leftSideDrive is 0 or 1 && missingLocation is 2 or 3);
        }

        /// <summary>
        /// After confirmation and the delete call, this waits until no volume with this id remains
        /// in AvailableVolumes. Its finally block resets only the busy flag.
        /// </summary>
        public virtual Task DeleteAsync()
        {
            return CurrentDispatcher.Invoke(async () => {
                try
                {
                    if (!await DataModel.DialogProvider.ShowDeleteBaseMessageDialog())
                        return;

                    DeleteCommand.IsExecuteInProgress = true;

                    var managementController = ParentController.Model;
                    var managementVolume = Model.Id;

                    DataModel.Management.DeleteVolume(ref managementController, ref managementVolume);
                    // Navigation to the Home page happens right after the delete call and before
                    // the poll confirms the removal.
                    DataModel.Model.ChangeHamburgerPageIndex(HamburgerSelectedIndex.Home.GetHashCode(), DataModel.Model.Home, false, false);

                    await Task.Run(async () => {
                        try
                        {
                            RetryUtility.Execute(() => {
                                if (DataModel.AvailableVolumes.Any(volume => volume.Model.Id.Equals(managementVolume))) throw new StorageNotUpdatedException();
                            }, UxConfiguration.RetryTimeout, 10);
                        }
                        catch (AggregateException e)
                        {
                            await CurrentDispatcher.Invoke(() =>
                                DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_156, e));
                        }
                    }).ConfigureAwait(false);
                }
                catch (NativeSsiException e)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_156, e));
                }
                catch (NativeVrocException)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_156, Strings.U_8_0_140));
                }
                catch (Exception)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_156, Strings.U_8_0_140));
                }
                finally
                {
                    DeleteCommand.IsExecuteInProgress = false;
                }
            });
        }

        public ssi_encryption_status GetVolumeEncryptionStatus()
        {
            // Reports LOCKED when any drive that is a member of ParentArray is locked, and
            // UNENCRYPTED otherwise, so other drive statuses map to unencrypted here. The Can...
            // checks compare this result with each candidate drive's status.
            return DataModel.AvailableDrives.Any(drive => StorageQueries.IsMemberDrive(drive, ParentArray) &&
                                                drive.Model.EncryptionStatus == ssi_encryption_status.SSI_ENCRYPTION_STATUS_LOCKED)
                ? ssi_encryption_status.SSI_ENCRYPTION_STATUS_LOCKED
                : ssi_encryption_status.SSI_ENCRYPTION_STATUS_UNENCRYPTED;
        }

        public uint GetVolumePhysicalSectorSize()
        {
            // Uses the largest PhysicalBlockSize, so mixed drives of 512 and 4096 give 4096. With
            // no drives the result is 0.
            return AvailableDrivesForVolume.Count > 0
                ? AvailableDrivesForVolume.Max(driveViewModel => driveViewModel.Model.PhysicalBlockSize)
                : 0;
        }

        /// <summary>
        /// Expands the volume after confirmation, passing 0 as the size argument. Success is judged
        /// by the refreshed volume no longer passing CanIncreaseSize.
        /// </summary>
        public virtual Task IncreaseSizeAsync()
        {
            return CurrentDispatcher.Invoke(async () => {
                try
                {
                    if (!await DataModel.DialogProvider.ShowIncreaseSizeBaseMessageDialog(Model.ArrayId, Model.Name, RaidLevel))
                        return;

                    IncreaseSizeCommand.IsExecuteInProgress = true;

                    var managementController = ParentController.Model;
                    var managementVolume = Model.Id;

                    DataModel.Management.ExpandVolume(ref managementController, ref managementVolume, 0);

                    await Task.Run(async () => {
                        try
                        {
                            RetryUtility.Execute(() => {
                                var volume = DataModel.AvailableVolumes.FirstOrDefault(volumeViewModel => volumeViewModel.Model.Id.Equals(managementVolume));

                                // The poll inverts CanIncreaseSize: while the volume could still
                                // be expanded, the change is treated as not yet applied.
                                if (volume == null || volume.CanIncreaseSize()) throw new StorageNotUpdatedException();
                            }, UxConfiguration.RetryTimeout, 10);
                        }
                        catch (AggregateException e)
                        {
                            await CurrentDispatcher.Invoke(() =>
                                DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_157, e));
                        }
                    }).ConfigureAwait(false);
                }
                catch (NativeSsiException e)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_157, e));
                }
                catch (NativeVrocException)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_157, Strings.U_8_0_140));
                }
                catch (Exception)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_157, Strings.U_8_0_140));
                }
                finally
                {
                    IncreaseSizeCommand.IsExecuteInProgress = false;
                }
            });
        }

        /// <summary>
        /// Starts initialization after the dialog, passing false where VerifyAsync passes true. It
        /// then waits for the refreshed volume to reach the INITIALIZE state.
        /// </summary>
        public virtual Task InitializeAsync()
        {
            return CurrentDispatcher.Invoke(async () => {
                try
                {
                    if (!await DataModel.DialogProvider.ShowInitializeBaseMessageDialog(false))
                        return;

                    InitializeCommand.IsExecuteInProgress = true;

                    var managementController = ParentController.Model;
                    var managementVolume = Model.Id;

                    DataModel.Management.InitializeVolume(ref managementController, ref managementVolume);

                    await Task.Run(async () => {
                        try
                        {
                            RetryUtility.Execute(() => {
                                var volume = DataModel.AvailableVolumes.FirstOrDefault(volumeViewModel => volumeViewModel.Model.Id.Equals(managementVolume));

                                if (volume == null || volume.Model.State != ssi_volume_state.INITIALIZE) throw new StorageNotUpdatedException();
                            }, UxConfiguration.RetryTimeout, 10);
                        }
                        catch (AggregateException e)
                        {
                            await CurrentDispatcher.Invoke(() =>
                                DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_158, e));
                        }
                    }).ConfigureAwait(false);
                }
                catch (NativeSsiException e)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_158, e));
                }
                catch (NativeVrocException)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_158, Strings.U_8_0_140));
                }
                catch (Exception)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_158, Strings.U_8_0_140));
                }
                finally
                {
                    InitializeCommand.IsExecuteInProgress = false;
                    UpdateVolumeAvailableActions();
                }
            });
        }

        /// <summary>
        /// The dialog returns one drive id, and Guid.Empty means cancel. Success is the refreshed
        /// volume reaching the REBUILD state.
        /// </summary>
        public virtual Task RebuildAsync()
        {
            return CurrentDispatcher.Invoke(async () => {
                try
                {
                    var rebuildDriveGuid = await DataModel.DialogProvider.ShowRebuildDialog();

                    if (rebuildDriveGuid.Equals(Guid.Empty)) return;

                    // The single id is wrapped in a one-element sequence because RebuildVolume
                    // takes a ref IEnumerable of ids.
                    IEnumerable<Guid> drivesUsedToRebuild = new[] { rebuildDriveGuid };

                    RebuildCommand.IsExecuteInProgress = true;

                    var managementController = ParentController.Model;
                    var managementVolume = Model.Id;

                    DataModel.Management.RebuildVolume(ref managementController, ref managementVolume, ref drivesUsedToRebuild);

                    await Task.Run(async () => {
                        try
                        {
                            RetryUtility.Execute(() => {
                                var volume = DataModel.AvailableVolumes.FirstOrDefault(volumeViewModel => volumeViewModel.Model.Id.Equals(managementVolume));

                                if (volume == null || volume.Model.State != ssi_volume_state.REBUILD) throw new StorageNotUpdatedException();
                            }, UxConfiguration.RetryTimeout, 10);
                        }
                        catch (AggregateException e)
                        {
                            await CurrentDispatcher.Invoke(() =>
                                DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_159, e));
                        }
                    }).ConfigureAwait(false);
                }
                catch (NativeSsiException e)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_159, e));
                }
                catch (NativeVrocException)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_159, Strings.U_8_0_140));
                }
                catch (Exception)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_159, Strings.U_8_0_140));
                }
                finally
                {
                    RebuildCommand.IsExecuteInProgress = false;
                    UpdateVolumeAvailableActions();
                }
            });
        }

        /// <summary>
        /// A null or empty name from the dialog cancels. Success is the refreshed volume carrying
        /// exactly the new name.
        /// </summary>
        public virtual Task RenameAsync()
        {
            return CurrentDispatcher.Invoke(async () => {
                try
                {
                    var newVolumeName = await DataModel.DialogProvider.ShowVolumeRenameDialog(Model.Name);

                    if (string.IsNullOrEmpty(newVolumeName)) return;

                    RenameCommand.IsExecuteInProgress = true;

                    var managementController = ParentController.Model;
                    var managementVolume = Model.Id;

                    DataModel.Management.RenameVolume(ref managementController, ref managementVolume, ref newVolumeName);

                    await Task.Run(async () => {
                        try
                        {
                            RetryUtility.Execute(() => {
                                var volume = DataModel.AvailableVolumes.FirstOrDefault(volumeViewModel => volumeViewModel.Model.Id.Equals(managementVolume));

                                if (volume == null || volume.Model.Name != newVolumeName) throw new StorageNotUpdatedException();
                            }, UxConfiguration.RetryTimeout, 10);
                        }
                        catch (AggregateException e)
                        {
                            await CurrentDispatcher.Invoke(() =>
                                DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_160, e));
                        }
                    }).ConfigureAwait(false);
                }
                catch (NativeSsiException e)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_160, e));
                }
                catch (NativeVrocException)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_160, Strings.U_8_0_140));
                }
                catch (Exception)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_160, Strings.U_8_0_140));
                }
                finally
                {
                    RenameCommand.IsExecuteInProgress = false;
                }
            });
        }

        public virtual Task ResetVolumeToNormalAsync()
        {
            return CurrentDispatcher.Invoke(async () => {
                try
                {
                    if (!await DataModel.DialogProvider.ShowResetVolumeToNormalBaseMessageDialog())
                        return;

                    ResetVolumeToNormalCommand.IsExecuteInProgress = true;

                    var managementController = ParentController.Model;
                    var managementVolume = Model.Id;

                    // RestoreVolumeToNormal does not restore the volume to normal state. MarkVolumeAsNormal(...) restores the volume to normal state.
                    DataModel.Management.MarkVolumeAsNormal(ref managementController, ref managementVolume);

                    await Task.Run(async () => {
                        try
                        {
                            RetryUtility.Execute(() => {
                                var volume = DataModel.AvailableVolumes.FirstOrDefault(volumeViewModel => volumeViewModel.Model.Id.Equals(managementVolume));

                                // By precedence, this throws when the volume is missing, or when
                                // it is Raid1 and not normal. A found volume of any other RAID
                                // level passes the check at once.
                                if (volume == null || volume.Model.RaidLevel == ssi_raid_level.Raid1 && !StorageQueries.IsNormal(volume))
                                    throw new StorageNotUpdatedException();
                            }, UxConfiguration.RetryTimeout, 10);
                        }
                        catch (AggregateException e)
                        {
                            await CurrentDispatcher.Invoke(() =>
                                DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_161, e));
                        }
                    }).ConfigureAwait(false);
                }
                catch (NativeSsiException e)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_161, e));
                }
                catch (NativeVrocException)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_161,
                            Strings.U_8_0_140));
                }
                catch (Exception)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_161,
                            Strings.U_8_0_140));
                }
                finally
                {
                    ResetVolumeToNormalCommand.IsExecuteInProgress = false;
                }
            });
        }

        public void SetCurrent()
        {
            // Sets the controller, array and volume on DataModel in one dispatcher call, so the
            // current selection points at this volume and its parents together.
            CurrentDispatcher.Invoke(() => {
                DataModel.CurrentController = ParentController;
                DataModel.CurrentArray = ParentArray;
                DataModel.CurrentVolume = this;
            });
        }

        /// <summary>
        /// Copies each Can... predicate into its Is...Applicable flag, and the setters notify only
        /// for flags that differ. It is called when watched Model properties change and after most
        /// actions finish. The cache-policy and write-cache predicates have no flag here.
        /// </summary>
        public void UpdateVolumeAvailableActions()
        {
            IsIncreaseSizeApplicable = CanIncreaseSize();
            IsRwhApplicable = CanChangeRwhMode();
            IsVerifyApplicable = CanVerify();
            IsInitializationApplicable = CanInitialize();
            IsMarkAsNormalApplicable = CanResetVolumeToNormal();
            IsRebuildApplicable = CanRebuild();
            IsChangeTypeApplicable = CanChangeType();
            IsDeleteApplicable = CanDelete();
            IsRenameApplicable = CanRename();
            IsCancelVerifyApplicable = CanCancel();
            IsAddDriveApplicable = CanAddDrives();
        }

        /// <summary>
        /// Chooses between initialization and verify. A non-Raid1 volume that is not initialized
        /// gets the initialize dialog and InitializeVolume. Otherwise the verify dialog supplies
        /// the repair choice passed to VerifyVolume.
        /// </summary>
        public virtual Task VerifyAsync()
        {
            return CurrentDispatcher.Invoke(async () => {
                try
                {
                    var shouldVolumeBeInitialized = Model.RaidLevel != ssi_raid_level.Raid1 && !Model.Initialized;

                    var repair = false;

                    // check if volume is uninitialized raid5/raid10, and show initialization specific dialog content
                    bool performAction;
                    if (!shouldVolumeBeInitialized)
                        (performAction, repair) = await DataModel.DialogProvider.ShowVerifyRepairDialog();
                    else
                        performAction = await DataModel.DialogProvider.ShowInitializeBaseMessageDialog(true);

                    if (!performAction) return;

                    VerifyCommand.IsExecuteInProgress = true;

                    var managementController = ParentController.Model;
                    var managementVolume = Model.Id;

                    if (shouldVolumeBeInitialized)
                        DataModel.Management.InitializeVolume(ref managementController, ref managementVolume);
                    else
                        DataModel.Management.VerifyVolume(ref managementController, ref managementVolume, repair);

                    await Task.Run(async () => {
                        try
                        {
                            RetryUtility.Execute(() => {
                                var volume = DataModel.AvailableVolumes.FirstOrDefault(volumeViewModel => volumeViewModel.Model.Id.Equals(managementVolume));

                                // The expected state is INITIALIZE when initializing,
                                // VERIFY_AND_FIX when repair was chosen, and VERIFY otherwise. For
                                // example, an initialized Raid5 volume with repair true waits for
                                // VERIFY_AND_FIX.
                                if (volume == null || (shouldVolumeBeInitialized ? volume.Model.State != ssi_volume_state.INITIALIZE : repair
                                    ? volume.Model.State != ssi_volume_state.VERIFY_AND_FIX
                                    : volume.Model.State != ssi_volume_state.VERIFY))
                                {
                                    throw new StorageNotUpdatedException();
                                }
                            }, UxConfiguration.RetryTimeout, 10);
                        }
                        catch (AggregateException e)
                        {
                            await CurrentDispatcher.Invoke(() =>
                                DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_162, e));
                        }
                    }).ConfigureAwait(false);
                }
                catch (NativeSsiException e)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_162, e));
                }
                catch (NativeVrocException)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_162, Strings.U_8_0_140));
                }
                catch (Exception)
                {
                    await CurrentDispatcher.Invoke(() =>
                        DataModel.DialogProvider.ShowErrorDialogAsync(Strings.U_8_0_162, Strings.U_8_0_140));
                }
                finally
                {
                    VerifyCommand.IsExecuteInProgress = false;
                    UpdateVolumeAvailableActions();
                }
            });
        }

        /// <summary>
        ///     PSF SKU limits conversion of PSF system disks. Other SKU can support but is not intended.
        /// </summary>
        /// <returns>True if target change SKU is supported.</returns>
        private bool IsChangeTypeSupportedBySku()
        {
            // Only a system volume on a VMD controller is restricted; every other case passes.
            if (!Model.SystemVolume || !StorageQueries.IsVmdController(ParentController)) return true;

            // The cast relies on IsVmdController having returned true above. The PSF, RSTe and
            // RSTe_SATA modes block the change.
            var skuMode = ((VmdController)ParentController.Model).SkuMode;
            return skuMode != ssi_sku_mode.PSF && skuMode != ssi_sku_mode.RSTe && skuMode != ssi_sku_mode.RSTe_SATA;
        }

        /// <summary>
        /// Tooltip properties are computed from the Can... predicates and have no backing field, so
        /// they are re-raised by name for bindings to re-read. This runs from the Status, TotalSize
        /// and Type setters.
        /// </summary>
        private void RefreshVolumeTooltips()
        {
            this.RaisePropertyChanged(nameof(RenameVolumeTooltip));
            this.RaisePropertyChanged(nameof(ChangeVolumeTypeTooltip));
            this.RaisePropertyChanged(nameof(IncreaseSizeTooltip));
            this.RaisePropertyChanged(nameof(AddDrivesTooltip));
            this.RaisePropertyChanged(nameof(ChangeRwhModeTooltip));
            this.RaisePropertyChanged(nameof(DeleteTooltip));
            this.RaisePropertyChanged(nameof(VerifyTooltip));
            this.RaisePropertyChanged(nameof(InitializeTooltip));
            this.RaisePropertyChanged(nameof(MarkAsNormalTooltip));
            this.RaisePropertyChanged(nameof(RebuildTooltip));
        }

        #endregion
    }
}
