/*
 * Presents one storage array to the UI: it turns the array model's name, sizes and write-cache
 * flag into display strings, keeps a live list of the volumes that belong to the array, and
 * exposes commands for adding drives, increasing size, creating another volume, toggling the write
 * cache and jumping to the drives page. The constructor wires every reactive subscription into
 * CleanUp, and size changes recompute the three applicability flags through
 * UpdateArrayAvailableActions. Adding drives and increasing size are passed on to the first member
 * volume. Creating a volume and changing the cache both follow the same sequence: a dialog on the
 * dispatcher, a call into DataModel.Management, then a background poll with RetryUtility until
 * refreshed data shows the change, with an error dialog if the poll gives up.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows;
using Components;
using DynamicData;
using DynamicData.Binding;
using IxraDor;
using IxraDor.DataConverters;
using IxraDor.Interfaces;
using L10N;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using ReactiveUI;
using SSI_Managed;
using Array = SSI_Managed.Array;
using Guid = SSI_Managed.Guid;

namespace IAStorUI.Model
{
    public class ArrayViewModel : BaseViewModel, IArrayViewModel, IBreadCrumbViewModel
    {
        #region Constants

        /// <summary>
        /// 33554432 bytes is 32 × 1024 × 1024, that is 32 MiB.
        /// </summary>
        public const double MinFreeSpaceRequiredForExpansionByte = 33554432d;

        #endregion

        #region Fields

        /// <summary>
        /// Filled only by the Bind call in the constructor, so it always holds the filtered member
        /// volumes, with changes applied on the main-thread scheduler.
        /// </summary>
        private readonly ReadOnlyObservableCollection<VolumeViewModel> availableVolumesForArray;

        /// <summary>
        /// Created lazily on the first read of AddDrivesCommand, with CanAddDrives as its
        /// can-execute check; the other command fields follow the same pattern.
        /// </summary>
        private RelayCommandAsync
            addDrivesCommand;

        private RelayCommandAsync changeCacheStateCommand;

        private RelayCommandAsync createAdditionalVolumeCommand;

        /// <summary>
        /// The display strings start empty and get their first value as soon as the constructor's
        /// WhenAnyValue bindings emit, which happens when they subscribe.
        /// </summary>
        private string freeSize = string.Empty;

        private RelayCommandAsync
            increaseSizeCommand;

        private bool isAddDriveApplicable;

        private bool isCreateAdditionalVolumeApplicable;

        private bool isIncreaseSizeApplicable;

        private string name = string.Empty;

        private RelayCommandAsync showVolumeDriveCommand;

        private string totalSize = string.Empty;

        private string writeCacheEnabled = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Throws ArgumentNullException for a null data model or array; the bread crumb receives
        /// the array name as it is at construction time.
        /// </summary>
        public ArrayViewModel(SystemDataViewModel dataModel, Array array)
        {
            DataModel = dataModel ??
                        throw new ArgumentNullException(nameof(dataModel));

            Model = array ??
                    throw new ArgumentNullException(nameof(array));

            BreadCrumbModel = new BreadCrumbViewModel(Model.Name,
                                                      DataModel.Model.ChangePageCommand,
                                                      DataModel.Model.ArrayInformation);

            // AutoRefresh on State and RwhPolicy makes DynamicData re-check the membership filter
            // and emit a change when either property of any volume changes. Because
            // AllMembersNormal and AnyVolumeWithRwh are computed getters with no change
            // notification of their own, they are raised by hand on every change set.
            CleanUp.Add(DataModel.VolumesSource
                                 .Connect()
                                 .AutoRefresh(volume => volume.Model.State)
                                 .AutoRefresh(volume => volume.Model.RwhPolicy)
                                 .Filter(volume => volume.Model.IsMemberVolume(Model))
                                 .ObserveOn(RxApp.MainThreadScheduler)
                                 .Bind(out availableVolumesForArray)
                                 .Subscribe(_ =>
                                            {
                                                this.RaisePropertyChanged(nameof(AllMembersNormal));
                                                this.RaisePropertyChanged(nameof(AnyVolumeWithRwh));
                                            }));

            // The raw boolean is mapped to a display string by ArrayConverters before it reaches
            // IsWriteCacheEnabled, so that property is text, not a bool.
            CleanUp.Add(this.WhenAnyValue(property => property.Model.WriteCacheEnabled)
                            .Select(writeCacheEnabled => ArrayConverters.GetWriteCacheDisplay(writeCacheEnabled))
                            .BindTo(this,
                                    property => property.IsWriteCacheEnabled));

            CleanUp.Add(this.WhenAnyValue(property => property.Model.Name)
                            .BindTo(this,
                                    property => property.Name));

            CleanUp.Add(this.WhenAnyValue(property => property.Model.TotalSize)
                            .Select(totalSize => ArrayConverters.GetDisplayTotalSize(totalSize))
                            .BindTo(this,
                                    property => property.TotalSize));

            CleanUp.Add(this.WhenAnyValue(property => property.Model.FreeSize)
                            .Select(freeSize => ArrayConverters.GetDisplayFreeSize(freeSize))
                            .BindTo(this,
                                    property => property.FreeSize));

            // Fires once on subscription and again whenever either size changes, keeping
            // IsIncreaseSizeApplicable, IsCreateAdditionalVolumeApplicable and
            // IsAddDriveApplicable current; changes to the member volume list do not pass through
            // this subscription.
            CleanUp.Add(this.WhenAnyValue(property => property.Model.TotalSize,
                                          property => property.Model.FreeSize)
                            .Subscribe(_ => UpdateArrayAvailableActions()));
        }

        #endregion

        #region Properties

        public RelayCommandAsync AddDrivesCommand
            => addDrivesCommand ??= new RelayCommandAsync(AddDrivesAsync,
                                                          CanAddDrives);

        /// <summary>
        /// Evaluated on each read: U_1_0_438 when drives can be added, otherwise U_8_0_98, which
        /// the other tooltips share as their unavailable text.
        /// </summary>
        public string AddDrivesTooltip => CanAddDrives() ? L10N.IAStorUI.U_1_0_438 : L10N.IAStorUI.U_8_0_98;

        /// <summary>
        /// All returns true on an empty collection, so an array with no member volumes reports
        /// every member as normal.
        /// </summary>
        public bool AllMembersNormal =>
            AvailableVolumesForArray.All(volume => StorageQueries.IsNormal(volume));

        /// <summary>
        /// True when any member volume prefers RWH; CanChangeArrayCache uses this to block cache
        /// changes.
        /// </summary>
        public bool AnyVolumeWithRwh =>
            AvailableVolumesForArray.Any(volume => volume.Model.RwhPolicy
                                                    is ssi_rwh_policy.SSI_RWH_PREFER_RWH);

        public ReadOnlyObservableCollection<VolumeViewModel> AvailableVolumesForArray
            => availableVolumesForArray;

        public BreadCrumbViewModel BreadCrumbModel { get; }

        public RelayCommandAsync ChangeCacheStateCommand
            => changeCacheStateCommand ??= new RelayCommandAsync(SetWriteCacheAsync,
                                                                 CanChangeArrayCache);

        public RelayCommandAsync CreateAdditionalVolumeCommand
            => createAdditionalVolumeCommand ??= new RelayCommandAsync(CreateAdditionalVolumeAsync,
                                                                       CanCreateAdditionalVolume);

        public string CreateAdditionalVolumeTooltip => CanCreateAdditionalVolume()
                                                           ? L10N.IAStorUI.U_1_0_450
                                                           : L10N.IAStorUI.U_8_0_98;

        public string FreeSize
        {
            get => freeSize;
            protected set => this.RaiseAndSetIfChanged(ref freeSize, value);
        }

        public RelayCommandAsync IncreaseSizeCommand
            => increaseSizeCommand ??= new RelayCommandAsync(IncreaseSizeAsync,
                                                             CanIncreaseSize);

        public string IncreaseSizeTooltip => CanIncreaseSize() ? L10N.IAStorUI.U_1_0_437 : L10N.IAStorUI.U_8_0_98;

        public bool IsAddDriveApplicable
        {
            get => isAddDriveApplicable;
            protected set => this.RaiseAndSetIfChanged(ref isAddDriveApplicable, value);
        }

        public bool IsCreateAdditionalVolumeApplicable
        {
            get => isCreateAdditionalVolumeApplicable;
            protected set => this.RaiseAndSetIfChanged(ref isCreateAdditionalVolumeApplicable, value);
        }

        public bool IsIncreaseSizeApplicable
        {
            get => isIncreaseSizeApplicable;
            protected set => this.RaiseAndSetIfChanged(ref isIncreaseSizeApplicable, value);
        }

        public string IsWriteCacheEnabled
        {
            get => writeCacheEnabled;
            protected set => this.RaiseAndSetIfChanged(ref writeCacheEnabled, value);
        }

        /// <summary>
        /// First throws InvalidOperationException when no controller claims this array, unlike
        /// ParentController, which returns null in that case.
        /// </summary>
        public int MaxVolumesPerArray => DataModel.AvailableControllers.First(controller => Model.IsMemberArray(DataModel.Management, controller.Model)).Model.MaxVolumesPerArray;

        public Array Model { get; }

        public string Name
        {
            get => name;
            protected set => this.RaiseAndSetIfChanged(ref name, value);
        }

        /// <summary>
        /// Null when no available controller reports this array as a member; callers below
        /// dereference .Model directly.
        /// </summary>
        public ControllerViewModel ParentController
            => DataModel.AvailableControllers
                        .FirstOrDefault(controller => Model.IsMemberArray(DataModel.Management,
                                                                          controller.Model));

        public RelayCommandAsync ShowVolumeDriveCommand
            => showVolumeDriveCommand ??= new RelayCommandAsync(ShowVolumeDriveAsync);

        public string TotalSize
        {
            get => totalSize;
            protected set => this.RaiseAndSetIfChanged(ref totalSize, value);
        }

        private SystemDataViewModel DataModel { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns navigation to the Home page with the array information view selected.
        /// </summary>
        public void ChangeView()
            => DataModel.Model.ChangeHamburgerPageIndex((int)HamburgerSelectedIndex.Home,
                                                        DataModel.Model.ArrayInformation);

        /// <summary>
        /// Runs the whole flow through CurrentDispatcher so the dialogs open on the UI thread;
        /// every failure ends in an error dialog rather than an exception to the caller.
        /// </summary>
        public async Task CreateAdditionalVolumeAsync() => await CurrentDispatcher.Invoke(async () =>
        {
            try
            {
                (string newVolumeName,
                    ssi_raid_level newVolumeRaidLevel,
                    ssi_strip_size newVolumeStripSize) = await DataModel.DialogProvider.ShowCreateAdditionalVolumeDialog();

                // A volume is created only when the dialog returned a non-empty name and a known
                // RAID level.
                bool HasRequiredParameters()
                    => !string.IsNullOrEmpty(newVolumeName) && newVolumeRaidLevel != ssi_raid_level.SSI_RAID_LEVEL_Unknown;

                // Example: RAID 5 with an unknown strip size picks up the parent controller's
                // default RAID 5 strip size and returns true; RAID 1 with an unknown strip size
                // returns false, so nothing is created; any known strip size returns true
                // unchanged.
                bool SetStripSizeWhenNecessary()
                {
                    if (newVolumeStripSize == ssi_strip_size.SSI_STRIP_SIZE_Unknown)
                    {
                        if (newVolumeRaidLevel != ssi_raid_level.SSI_RAID_LEVEL_5)
                        {
                            return false;
                        }

                        newVolumeStripSize = ParentController.Model.RaidLevelDescriptors[ssi_raid_level.SSI_RAID_LEVEL_5]
                                                             .DefaultStripSize;
                    }

                    return true;
                }

                // Short-circuit order matters: the strip-size default is only looked up after the
                // name and RAID level have passed.
                if (HasRequiredParameters() && SetStripSizeWhenNecessary())
                {
                    // While this flag is set, CanCreateAdditionalVolume returns false; the finally
                    // block clears it on every path, including the early return after a failed
                    // create.
                    CreateAdditionalVolumeCommand.IsExecuteInProgress = true;

                    Controller managementController = ParentController.Model;
                    // Member drives of this array under the current controller, passed as a
                    // deferred LINQ query, so membership is evaluated when CreateVolume enumerates
                    // it.
                    System.Collections.Generic.IEnumerable<Guid> managementDrives = DataModel.DrivesUnderCurrentController.Where(drive => StorageQueries.IsMemberDrive(drive,
                                                                                                                                                                        this))
                                                                                            .Select(drive => drive.Model.Id);
                    // Both ids go in as Guid.Empty by reference, and their values are not read
                    // after the call.
                    Guid keepExistingDriveId = Guid.Empty;
                    Guid journalingDriveId = Guid.Empty;
                    (ssi_status status,
                        Guid _) = DataModel.Management.CreateVolume(ref managementController,
                                                                    ref managementDrives,
                                                                    ref newVolumeName,
                                                                    newVolumeStripSize,
                                                                    newVolumeRaidLevel,
                                                                    default,
                                                                    default,
                                                                    default,
                                                                    ssi_rwh_policy.SSI_RWH_OFF,
                                                                    ref keepExistingDriveId,
                                                                    ref journalingDriveId);
                    // On success a confirmation dialog appears only if the main window is a
                    // MetroWindow; the poll below runs either way.
                    if (status.IsSuccess())
                    {
                        await CurrentDispatcher.Invoke(async () =>
                        {
                            MetroWindow mainWindow = Application.Current?.MainWindow as MetroWindow;
                            if (mainWindow is not null)
                            {
                                await DialogManager.ShowMessageAsync(mainWindow,
                                                                     L10N.IAStorUI.UD_1_0_401,
                                                                     L10N.IAStorUI.UD_1_0_402,
                                                                     MessageDialogStyle.Affirmative,
                                                                     new MetroDialogSettings
                                                                     {
                                                                         AffirmativeButtonText = L10N.IAStorUI.U_1_0_122
                                                                     });
                            }
                        });
                    }
                    else
                    {
                        await CurrentDispatcher.Invoke(async () => await DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_123,
                                                                                                                       status.ToPrintableMessage()));
                        // Returning here skips the poll for a volume that was never created.
                        return;
                    }

                    // The store agent refreshes the data periodically.
                    // To wait until the expected volume is found until be considered as timeout.
                    await Task.Run(async () =>
                    {
                        // Matches by exact, case-sensitive name; throwing
                        // StorageNotUpdatedException is what tells RetryUtility to try again.
                        void CheckExpectedVolume()
                        {
                            if (!DataModel.AvailableVolumes.Any(volume => volume.Model.Name.Equals(newVolumeName)))
                            {
                                throw new StorageNotUpdatedException();
                            }
                        }
                        // When RetryUtility gives up, the failure arrives here as an
                        // AggregateException and becomes the timeout dialog U_8_0_156.
                        try
                        {
                            RetryUtility.Execute(CheckExpectedVolume,
                                                 UxConfiguration.RetryTimeout,
                                                 30);
                        }
                        catch (AggregateException e)
                        {
                            // Show the timeout error message instead the dialog.
                            await CurrentDispatcher.Invoke(async () => await DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_156,
                                                                                                                           e));
                        }
                    })
                          .ConfigureAwait(false);
                }
            }
            catch (NativeSsiException e)
            {
                // Native SSI errors show the exception's own details, while VROC errors and any
                // other exception share the generic message U_8_0_140, all under the same title
                // U_8_0_123.
                await CurrentDispatcher.Invoke(async () => await DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_123,
                                                                                                               e));
            }
            catch (NativeVrocException)
            {
                await CurrentDispatcher.Invoke(async () => await DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_123,
                                                                                                               L10N.IAStorUI.U_8_0_140));
            }
            catch (Exception)
            {
                await CurrentDispatcher.Invoke(async () => await DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_123,
                                                                                                               L10N.IAStorUI.U_8_0_140));
            }
            finally
            {
                // Also runs when the dialog input was rejected and the flag was never set, in
                // which case clearing it changes nothing.
                CreateAdditionalVolumeCommand.IsExecuteInProgress = false;
            }
        });

        /// <summary>
        /// Toggles the array's write cache after the user confirms, then waits for refreshed data
        /// to show the new state.
        /// </summary>
        public async Task SetWriteCacheAsync() => await CurrentDispatcher.Invoke(async () =>
        {
            try
            {
                // The target state is the opposite of the current one, read before the dialog: a
                // cache that is enabled now gives enable = false, so the request disables it.
                bool enable = !Model.WriteCacheEnabled;

                if (await DataModel.DialogProvider
                                   .ShowChangeArrayCacheBaseMessageDialog(enable))
                {
                    ChangeCacheStateCommand.IsExecuteInProgress = true;

                    // If ParentController is null, this line throws a NullReferenceException,
                    // which the general catch below turns into the generic error dialog.
                    Controller controller = ParentController.Model;
                    // Copied into locals because SetArrayCachePolicy takes the controller and the
                    // id by reference.
                    Guid arrayId = Model.Id;
                    DataModel.Management.SetArrayCachePolicy(ref controller,
                                                             ref arrayId,
                                                             enable);

                    // The store agent refreshes the data periodically,
                    // to wait until the expected new drive size it's found until being considered as timeout.
                    await Task.Run(async () =>
                    {
                        void CheckExpectedValue()
                        {
                            // Looks the array up again by Id in DataModel.AvailableArrays instead
                            // of reading this instance, and treats a missing array the same as an
                            // unchanged flag.
                            ArrayViewModel array = DataModel.AvailableArrays.FirstOrDefault(array => array.Model.Id.Equals(arrayId));

                            if ((array is null) ||
                                (array.Model.WriteCacheEnabled != enable))
                            {
                                throw new StorageNotUpdatedException();
                            }
                        }
                        try
                        {
                            RetryUtility.Execute(CheckExpectedValue,
                                                 UxConfiguration.RetryTimeout,
                                                 10);
                        }
                        catch (AggregateException e)
                        {
                            // Show the timeout error message instead the dialog.
                            await CurrentDispatcher.Invoke(async () => await DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_156,
                                                                                                                           e));
                        }
                    })
                          .ConfigureAwait(false);
                }
            }
            catch (NativeSsiException e)
            {
                // The same three-way error handling as volume creation, but under the cache-change
                // title U_8_0_146.
                await CurrentDispatcher.Invoke(async () => await DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_146,
                                                                                                               e));
            }
            catch (NativeVrocException)
            {
                await CurrentDispatcher.Invoke(async () => await DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_146,
                                                                                                               L10N.IAStorUI.U_8_0_140));
            }
            catch (Exception)
            {
                await CurrentDispatcher.Invoke(async () => await DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_146,
                                                                                                               L10N.IAStorUI.U_8_0_140));
            }
            finally
            {
                ChangeCacheStateCommand.IsExecuteInProgress = false;
            }
        });

        /// <summary>
        /// Sets the drives search text to this array's name so the Drives page opens filtered to
        /// it, then switches the hamburger menu to that page; both steps run on the thread pool
        /// through Task.Run.
        /// </summary>
        public async Task ShowVolumeDriveAsync() => await Task.Run(() =>
                                                                   {
                                                                       DataModel.DrivesSearcher
                                                                                .SearchText = Model.Name;

                                                                       DataModel
                                                                           .Model
                                                                           .ChangeHamburgerPageIndex((int)HamburgerSelectedIndex.Drives,
                                                                                                     DataModel.Model.Drives);
                                                                   });

        /// <summary>
        /// CanCreateAdditionalVolume calls CanIncreaseSize itself, so the create flag can only be
        /// true when the increase flag is true.
        /// </summary>
        public void UpdateArrayAvailableActions()
        {
            IsIncreaseSizeApplicable = CanIncreaseSize();
            IsCreateAdditionalVolumeApplicable = CanCreateAdditionalVolume();
            IsAddDriveApplicable = CanAddDrives();
        }

        /// <summary>
        /// The command's can-execute check, CanAddDrives, requires at least one volume, which keeps
        /// First from throwing when run through the command; CurrentVolume is set before passing
        /// the work on to that volume.
        /// </summary>
        private Task AddDrivesAsync()
        {
            // When there are multiple volumes for the same array, then this logic will be always using the first,
            // to add drives to the array.
            DataModel.CurrentVolume = AvailableVolumesForArray.First();

            return AvailableVolumesForArray.First().AddDrivesAsync();
        }

        /// <summary>
        /// False for an array with no volumes; otherwise every member volume must allow adding
        /// drives.
        /// </summary>
        private bool CanAddDrives()
            => AvailableVolumesForArray.Any() && AvailableVolumesForArray.All(volume => volume.CanAddDrives());

        /// <summary>
        /// Cache changes are blocked while any member volume uses the RWH policy.
        /// </summary>
        private bool CanChangeArrayCache()
            => !AnyVolumeWithRwh;

        /// <summary>
        /// Reading CreateAdditionalVolumeCommand here creates the command if it does not exist yet.
        /// Example: with MaxVolumesPerArray 2, one volume gives 1 &lt; 2 and creation may be
        /// allowed, while two volumes give 2 &lt; 2, which is false.
        /// </summary>
        private bool CanCreateAdditionalVolume()
            => CreateAdditionalVolumeCommand.IsExecuteInProgress is false &&
               CanIncreaseSize() &&
               AvailableVolumesForArray.Count < MaxVolumesPerArray;

        /// <summary>
        /// The null check short-circuits first, so MaxVolumesPerArray, whose First call can throw,
        /// is only evaluated when the array has at least one volume.
        /// </summary>
        private bool CanIncreaseSize()
        {
            // When there are multiple volumes for the same array, then this logic will be always using the first,
            // to check if increase size is available.
            VolumeViewModel firstVolume = AvailableVolumesForArray.FirstOrDefault();
            return firstVolume is not null && AvailableVolumesForArray.Count < MaxVolumesPerArray
                                           && firstVolume.CanIncreaseSize();
        }

        /// <summary>
        /// Only reached through IncreaseSizeCommand, whose CanIncreaseSize check requires a first
        /// volume, so First has an element to return.
        /// </summary>
        private Task IncreaseSizeAsync()
        {
            // When there are multiple volumes for the same array, then this logic will be always using the first volume,
            // to expand the array.
            return AvailableVolumesForArray.First().IncreaseSizeAsync();
        }

        #endregion
    }
}
