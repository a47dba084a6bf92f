/*
 * Keeps a live, UI-bound model of the storage controllers, arrays, volumes and drives reported by
 * polling. Polling add and remove events feed four keyed DynamicData source caches. The
 * constructor turns each cache into read-only collections that the UI binds to, some filtered by
 * the current controller or array; these filters are re-run when that selection, or certain drive
 * properties, change. The same pipelines also drive the trial state and message, the overall
 * status summary and the drive-selection counts. The breadcrumb methods rebuild or trim the
 * navigation trail as the current controller, array, volume or wizard page changes. Initialize
 * subscribes to the polling events, loads the initial inventory on a background thread and then
 * starts polling; Dispose removes those subscriptions.
 */
using IxraDor;
using IAStorUI.Helpers;
using IAStorUI.Pages.ViewModels.Base;
using SSI_Managed;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using static IxraDor.ManagementExtensions;
using L10N;
using Components;
using IAStorUI.Data;
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using Array = SSI_Managed.Array;
using Guid = SSI_Managed.Guid;

namespace IAStorUI.Pages.ViewModels
{
    public class SystemDataViewModel : BaseViewModel
    {
        private readonly ReadOnlyObservableCollection<ArrayViewModel> arraysUnderCurrentController;
        private readonly ReadOnlyObservableCollection<ArrayViewModel> availableArrays;
        private readonly ReadOnlyObservableCollection<ControllerViewModel> availableControllers;
        private readonly ReadOnlyObservableCollection<DriveViewModel> availableDrives;
        private readonly ReadOnlyObservableCollection<DriveViewModel> availableDrivesToCreate;
        private readonly ReadOnlyObservableCollection<DriveViewModel> availableDrivesToSetAsJournaling;
        private readonly ReadOnlyObservableCollection<VolumeViewModel> availableVolumes;
        private readonly ReadOnlyObservableCollection<DriveViewModel> drivesUnderCurrentController;
        private readonly HelpMediator helpMediator;
        private readonly ReadOnlyObservableCollection<DriveViewModel> selectedDrives;
        private readonly ReadOnlyObservableCollection<DriveViewModel> selectedDrivesToCreateVolume;
        private readonly StoragePolling storagePolling;
        private readonly ReadOnlyObservableCollection<VolumeViewModel> volumesUnderCurrentArray;
        /// <summary>
        /// These locks are static, so every instance shares them. They are handed to
        /// EnableCollectionSynchronization so that WPF takes the same lock as other threads when it
        /// reads the management collections.
        /// </summary>
        private static readonly object ArraysLock = new object();
        private static readonly object ControllersLock = new object();
        private static readonly object DrivesLock = new object();
        private static readonly object VolumesLock = new object();
        /// <summary>
        /// Keyed by array Id, so AddOrUpdate with an Id already present replaces that entry instead
        /// of adding a second one.
        /// </summary>
        private DynamicData.ISourceCache<ArrayViewModel, Guid> arraysSource;
        /// <summary>
        /// Keyed by the ushort DeviceId rather than a Guid, which is why OnControllerRemoved
        /// removes by controller.DeviceId.
        /// </summary>
        private DynamicData.ISourceCache<ControllerViewModel, ushort> controllersSource;
        private ArrayViewModel currentArray;
        private ControllerViewModel currentController;
        private SystemStatus currentSystemStatus;
        private VolumeViewModel currentVolume;
        private bool displayAvailableControllerItems;
        private bool displayAvailableDriveItems;
        private bool displayTrialState;
        private DynamicData.ISourceCache<DriveViewModel, Guid> drivesSource;
        private RelayCommand helpButtonClickCommand;
        private bool isAnyArrayUnderCurrentControllerAvailable;
        private bool isCurrentArrayValid;
        private bool isCurrentVolumeValid;
        private StorageManagementBase management;
        private ushort remainingTrialDays;
        private int selectedDrivesCount;
        private int selectedDrivesToCreateCount;
        private string systemStatusSummary;
        private ssi_trial_state trialState;
        private string trialWarningMessage;
        private DynamicData.ISourceCache<VolumeViewModel, Guid> volumesSource;

        /// <summary>
        /// A null storageManagement creates a fresh StorageManagementBase. The source caches must
        /// exist before the pipelines below connect to them. StoragePolling and Initialize come
        /// last, so no polling event can reach a cache whose pipelines are not yet bound.
        /// </summary>
        public SystemDataViewModel(WindowViewModel model, IDialogProvider dialogProvider, StorageManagementBase storageManagement = null)
        {
            helpMediator = new HelpMediator();
            arraysSource = new DynamicData.SourceCache<ArrayViewModel, Guid>(array => array.Model.Id);
            controllersSource = new DynamicData.SourceCache<ControllerViewModel, ushort>(controller => controller.Model.DeviceId);
            drivesSource = new DynamicData.SourceCache<DriveViewModel, Guid>(drive => drive.Model.Id);
            systemStatusSummary = string.Empty;
            trialState = ssi_trial_state.ssi_ts_started_ended;
            trialWarningMessage = string.Empty;
            volumesSource = new DynamicData.SourceCache<VolumeViewModel, Guid>(volume => volume.Model.Id);
            Model = model;
            BreadCrumbItems = new ObservableCollection<BreadCrumbViewModel>();
            DialogProvider = dialogProvider;
            // The dialog provider is given this instance as its data model, so dialogs it opens
            // can reach the system data.
            DialogProvider.DataModel = this;
            // Gives SelectedDrives a non-null empty collection; the selected-drives pipeline
            // further down rebinds the field to its own collection.
            selectedDrives = new ReadOnlyObservableCollection<DriveViewModel>(new ObservableCollection<DriveViewModel>());
            DriveActions = new DriveActions(this);
            HelperViewModel = new HelperViewModel(this);
            NotificationsData = new NotificationsViewModel(this);
            management = storageManagement ?? new StorageManagementBase();
            // Without these registrations, WPF would reject changes made to the bound management
            // collections from non-UI threads.
            BindingOperations.EnableCollectionSynchronization(management.Controllers, ControllersLock);
            BindingOperations.EnableCollectionSynchronization(management.Arrays, ArraysLock);
            BindingOperations.EnableCollectionSynchronization(management.Volumes, VolumesLock);
            BindingOperations.EnableCollectionSynchronization(management.Drives, DrivesLock);
            // Controllers are sorted by ascending DeviceId and marshalled to the UI thread before
            // Bind, so the bound collection only changes on that thread. DisposeMany disposes view
            // models as they leave the cache. Every change set re-evaluates whether there is any
            // controller to display.
            CleanUp.Add(ControllersSource.Connect()
                .Sort(SortExpressionComparer<ControllerViewModel>.Ascending(controller => controller.Model.DeviceId), SortOptimisations.None)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out availableControllers)
                .DisposeMany()
                .Subscribe(_ => DisplayAvailableControllerItems = availableControllers.Count > 0));
            // Unsorted drive list. The non-empty flag is refreshed the same way as for
            // controllers.
            CleanUp.Add(DrivesSource.Connect()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out availableDrives)
                .DisposeMany()
                .Subscribe(_ => DisplayAvailableDriveItems = availableDrives.Count > 0));
            // The empty Subscribe is what activates the pipeline; without it, Bind would never
            // fill availableVolumes.
            CleanUp.Add(VolumesSource.Connect()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out availableVolumes)
                .DisposeMany()
                .Subscribe());
            CleanUp.Add(ArraysSource.Connect()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out availableArrays)
                .DisposeMany()
                .Subscribe());
            // The filter reads CurrentController, which is not a property of the array.
            // AutoRefreshOnObservable re-evaluates every array whenever CurrentController raises a
            // change, and while no controller is selected the list is empty. This pipeline has no
            // DisposeMany; disposal is left to the unfiltered arrays pipeline above.
            CleanUp.Add(ArraysSource.Connect()
                .AutoRefreshOnObservable(array => this.WhenPropertyChanged(property => property.CurrentController))
                .Filter(array => CurrentController != null && array.Model.IsMemberArray(Management, CurrentController.Model))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out arraysUnderCurrentController)
                .Subscribe(_ => IsAnyArrayUnderCurrentControllerAvailable = arraysUnderCurrentController.Count != 0));
            // Same pattern, keyed to CurrentArray: a volume passes only when its ArrayId equals
            // the current array's Id.
            CleanUp.Add(VolumesSource.Connect()
                .AutoRefreshOnObservable(volume => this.WhenPropertyChanged(property => property.CurrentArray))
                .Filter(volume => CurrentArray != null && CurrentArray.Model.Id.Equals(volume.Model.ArrayId))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out volumesUnderCurrentArray)
                .Subscribe());
            // Candidate journaling drives must belong to the current controller, must not be
            // picked for volume creation, and must be a used spare of at least 1610612736 in
            // TotalSize that is not the system drive. IsDriveToCreateSelected is not watched
            // directly. Its effect arrives through SelectedDrivesToCreateVolumeCount, which the
            // create-selection pipeline updates. Each change set also clears selections that are
            // no longer allowed.
            CleanUp.Add(DrivesSource.Connect()
                .AutoRefreshOnObservable(drive => this.WhenPropertyChanged(property => property.SelectedDrivesToCreateVolumeCount))
                .AutoRefreshOnObservable(drive => this.WhenPropertyChanged(property => property.CurrentController))
                .AutoRefresh(drive => drive.Model.Usage)
                .AutoRefresh(drive => drive.Model.Status)
                .AutoRefresh(drive => drive.Model.ArrayId)
                .Filter(drive => CurrentController != null &&
                                 drive.Model.IsMemberDrive(Management, CurrentController.Model) &&
                                 !drive.IsDriveToCreateSelected &&
                                 drive.Model.Status == ssi_drive_status.ssi_ds_used &&
                                 drive.Model.Usage == ssi_drive_usage.ssi_du_spare &&
                                 drive.Model.TotalSize >= 1610612736ul &&
                                 !drive.Model.SystemDrive)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out availableDrivesToSetAsJournaling)
                .Subscribe(_ => UpdateSelectedDrivesByAvailability()));
            // The rules for first-volume creation live in StorageQueries. The filter is re-run
            // when the controller or a drive's usage, status or array membership changes.
            CleanUp.Add(DrivesSource.Connect()
                .AutoRefreshOnObservable(drive => this.WhenPropertyChanged(property => property.CurrentController))
                .AutoRefresh(drive => drive.Model.Usage)
                .AutoRefresh(drive => drive.Model.Status)
                .AutoRefresh(drive => drive.Model.ArrayId)
                .Filter(drive => StorageQueries.CanUseDriveForFirstVolumeCreation(drive, this, CurrentController))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out availableDrivesToCreate)
                .Subscribe(_ => UpdateSelectedDrivesByAvailability()));
            // Every drive of the current controller, with no further conditions; empty while no
            // controller is selected.
            CleanUp.Add(DrivesSource.Connect()
                .AutoRefreshOnObservable(drive => this.WhenPropertyChanged(property => property.CurrentController))
                .Filter(drive => CurrentController != null && drive.Model.IsMemberDrive(Management, CurrentController.Model))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out drivesUnderCurrentController)
                .Subscribe());
            // Only VMD-type controllers pass the filter, so the cast to VmdController in Transform
            // holds for every item. Each TrialState change on any such controller is converted and
            // written to this.TrialState, so with several VMD controllers the latest change wins.
            CleanUp.Add(ControllersSource.Connect()
                .Filter(controller => controller.Model.Type == ssi_controller_type.ssi_ct_vmd)
                .Transform(property => (VmdController)property.Model)
                .WhenPropertyChanged(property => property.TrialState)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(TrialConverters.TrialStateConverter)
                .BindTo(this, property => property.TrialState));
            // Same path as the trial state, for RemainingTrialDays.
            CleanUp.Add(ControllersSource.Connect()
                .Filter(controller => controller.Model.Type == ssi_controller_type.ssi_ct_vmd)
                .Transform(property => (VmdController)property.Model)
                .WhenPropertyChanged(property => property.RemainingTrialDays)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(TrialConverters.TrialDaysConverter)
                .BindTo(this, property => property.RemainingTrialDays));
            // WhenAnyValue also emits the current values on subscription, so the message and flag
            // are set once during construction. The trial banner shows only in the evaluation and
            // ended states.
            CleanUp.Add(this.WhenAnyValue(property => property.TrialState, property => property.RemainingTrialDays)
                .Subscribe(_ =>
                {
                    UpdateTrialMessage();
                    DisplayTrialState = TrialState is ssi_trial_state.ssi_ts_evaluation or ssi_trial_state.ssi_ts_ended;
                }));
            // The status summary is recomputed initially and whenever the number of volumes or
            // drives changes.
            CleanUp.Add(this.WhenAnyValue(property => property.AvailableVolumes.Count, property => property.AvailableDrives.Count)
                .Subscribe(_ => UpdateStatusLabel()));
            // Marking or unmarking a drive moves it in or out of SelectedDrives. The count setter
            // also raises IsAnyDriveSelected.
            CleanUp.Add(DrivesSource.Connect()
                .AutoRefresh(drive => drive.IsDriveSelected)
                .Filter(drive => drive.IsDriveSelected)
                .Bind(out selectedDrives)
                .Subscribe(_ => SelectedDrivesCount = SelectedDrives.Count));
            // The count set here is the trigger that makes the journaling pipeline exclude drives
            // just picked for volume creation.
            CleanUp.Add(DrivesSource.Connect()
                .AutoRefresh(drive => drive.IsDriveToCreateSelected)
                .Filter(drive => drive.IsDriveToCreateSelected)
                .Bind(out selectedDrivesToCreateVolume)
                .Subscribe(_ => SelectedDrivesToCreateVolumeCount = SelectedDrivesToCreateVolume.Count));
            DrivesSearcher = new DrivesSearcher(this);
            NotificationsSearcher = new NotificationSearcher(this);
            CreateVolume = new CreateVolumeViewModel(this);
            SystemReport = new SystemReportViewModel(this);
            Preferences = new PreferencesViewModel();
            Scheduler = new SchedulerViewModel();
            // The source caches and the other listed objects are disposed together with this view
            // model through CleanUp.
            CleanUp.Add(new IDisposable[] { DrivesSearcher, drivesSource, volumesSource, arraysSource, controllersSource, helpMediator });
            storagePolling = new StoragePolling(ref management);
            // Initialize is async void, so the constructor returns before the initial inventory
            // has been loaded.
            Initialize();
        }

        public DynamicData.ISourceCache<ArrayViewModel, Guid> ArraysSource
        {
            get => arraysSource;
            set => this.RaiseAndSetIfChanged(ref arraysSource, value);
        }

        public ReadOnlyObservableCollection<ArrayViewModel> ArraysUnderCurrentController => arraysUnderCurrentController;

        public ReadOnlyObservableCollection<ArrayViewModel> AvailableArrays => availableArrays;

        public ReadOnlyObservableCollection<ControllerViewModel> AvailableControllers => availableControllers;

        public ReadOnlyObservableCollection<DriveViewModel> AvailableDrives => availableDrives;

        public ReadOnlyObservableCollection<DriveViewModel> AvailableDrivesToCreate => availableDrivesToCreate;

        public ReadOnlyObservableCollection<DriveViewModel> AvailableDrivesToSetAsJournalingDrive => availableDrivesToSetAsJournaling;

        public ReadOnlyObservableCollection<VolumeViewModel> AvailableVolumes => availableVolumes;
        public ObservableCollection<BreadCrumbViewModel> BreadCrumbItems { get; }

        public DynamicData.ISourceCache<ControllerViewModel, ushort> ControllersSource
        {
            get => controllersSource;
            set => this.RaiseAndSetIfChanged(ref controllersSource, value);
        }

        public CreateVolumeViewModel CreateVolume { get; }

        /// <summary>
        /// UpdateBreadCrumb runs before the field changes, because it needs the old array to find
        /// the crumbs to trim. IsCurrentArrayValid becomes true on every assignment, including
        /// null.
        /// </summary>
        public ArrayViewModel CurrentArray
        {
            get => currentArray;
            set
            {
                UpdateBreadCrumb(CurrentArray, value, Model.ArrayInformation);
                currentArray = this.RaiseAndSetIfChanged(ref currentArray, value);
                IsCurrentArrayValid = true;
            }
        }

        public ControllerViewModel CurrentController
        {
            get => currentController;
            set
            {
                // The parameterless call first rebuilds the trail for the current page; the second
                // call then swaps the controller crumb. Both run even when the value is unchanged.
                // PropertyChanged, which re-runs the controller-filtered pipelines, is raised only
                // on a real change.
                UpdateBreadCrumb();
                UpdateBreadCrumb(CurrentController, value, Model.ControllerInformation);
                if (currentController == value)
                    return;
                currentController = value;
                this.RaisePropertyChanged(nameof(CurrentController));
            }
        }

        public SystemStatus CurrentSystemStatus
        {
            get => currentSystemStatus;
            set => this.RaiseAndSetIfChanged(ref currentSystemStatus, value);
        }

        public VolumeViewModel CurrentVolume
        {
            get => currentVolume;
            set
            {
                // With no array selected, the volume's owning array is selected first, so the
                // trail holds an array crumb before the volume crumb. First throws if that array
                // is not among ArraysUnderCurrentController.
                if (CurrentArray == null && value != null)
                    CurrentArray = ArraysUnderCurrentController.First(arrayViewModel => arrayViewModel.Model.Id.Equals(value.Model.ArrayId));
                UpdateBreadCrumb(CurrentVolume, value, Model.VolumeInformation);
                currentVolume = this.RaiseAndSetIfChanged(ref currentVolume, value);
                IsCurrentVolumeValid = true;
            }
        }

        public IDialogProvider DialogProvider { get; }

        public bool DisplayAvailableControllerItems
        {
            get => displayAvailableControllerItems;
            set => this.RaiseAndSetIfChanged(ref displayAvailableControllerItems, value);
        }

        public bool DisplayAvailableDriveItems
        {
            get => displayAvailableDriveItems;
            set => this.RaiseAndSetIfChanged(ref displayAvailableDriveItems, value);
        }

        public bool DisplayTrialState
        {
            get => displayTrialState;
            set => this.RaiseAndSetIfChanged(ref displayTrialState, value);
        }

        public DriveActions DriveActions { get; }

        public DrivesSearcher DrivesSearcher { get; }

        public DynamicData.ISourceCache<DriveViewModel, Guid> DrivesSource
        {
            get => drivesSource;
            set => this.RaiseAndSetIfChanged(ref drivesSource, value);
        }

        public ReadOnlyObservableCollection<DriveViewModel> DrivesUnderCurrentController => drivesUnderCurrentController;

        /// <summary>
        /// Created on first access and always executable; the command parameter is passed to the
        /// help launcher as a string.
        /// </summary>
        public RelayCommand HelpButtonClickCommand => helpButtonClickCommand ??= new RelayCommand(HelpButtonClickExecute, _ => true);

        public HelperViewModel HelperViewModel { get; }

        public bool IsAnyArrayUnderCurrentControllerAvailable
        {
            get => isAnyArrayUnderCurrentControllerAvailable;
            set => this.RaiseAndSetIfChanged(ref isAnyArrayUnderCurrentControllerAvailable, value);
        }

        /// <summary>
        /// Computed on each read; its change notification comes from the SelectedDrivesCount
        /// setter.
        /// </summary>
        public bool IsAnyDriveSelected => SelectedDrives.Count > 0;

        public bool IsCurrentArrayValid
        {
            get => isCurrentArrayValid;
            set => this.RaiseAndSetIfChanged(ref isCurrentArrayValid, value);
        }

        public bool IsCurrentVolumeValid
        {
            get => isCurrentVolumeValid;
            set => this.RaiseAndSetIfChanged(ref isCurrentVolumeValid, value);
        }

        public StorageManagementBase Management
        {
            get => management;
            // Raises no change notification. Filters that read Management see the new value only
            // when something else makes them re-evaluate.
            set => management = value;
        }

        public WindowViewModel Model { get; set; }
        public NotificationsViewModel NotificationsData { get; }
        public NotificationSearcher NotificationsSearcher { get; }

        public PreferencesViewModel Preferences { get; }

        public ushort RemainingTrialDays
        {
            get => remainingTrialDays;
            set => this.RaiseAndSetIfChanged(ref remainingTrialDays, value);
        }

        public SchedulerViewModel Scheduler { get; }

        public ReadOnlyObservableCollection<DriveViewModel> SelectedDrives => selectedDrives;

        public int SelectedDrivesCount
        {
            get => selectedDrivesCount;
            set
            {
                // An equal count raises nothing. Otherwise both SelectedDrivesCount and
                // IsAnyDriveSelected are raised.
                if (value == selectedDrivesCount)
                {
                    return;
                }

                selectedDrivesCount = value;
                this.RaisePropertyChanged();
                this.RaisePropertyChanged(nameof(IsAnyDriveSelected));
            }
        }

        public ReadOnlyObservableCollection<DriveViewModel> SelectedDrivesToCreateVolume => selectedDrivesToCreateVolume;

        public int SelectedDrivesToCreateVolumeCount
        {
            get => selectedDrivesToCreateCount;
            set => this.RaiseAndSetIfChanged(ref selectedDrivesToCreateCount, value);
        }

        public SystemReportViewModel SystemReport { get; }

        public string SystemStatusSummary
        {
            get => systemStatusSummary;
            set => this.RaiseAndSetIfChanged(ref systemStatusSummary, value);
        }

        public ssi_trial_state TrialState
        {
            get => trialState;
            set => this.RaiseAndSetIfChanged(ref trialState, value);
        }

        public string TrialWarningMessage
        {
            get => trialWarningMessage;
            set => this.RaiseAndSetIfChanged(ref trialWarningMessage, value);
        }

        public DynamicData.ISourceCache<VolumeViewModel, Guid> VolumesSource
        {
            get => volumesSource;
            set => this.RaiseAndSetIfChanged(ref volumesSource, value);
        }

        public ReadOnlyObservableCollection<VolumeViewModel> VolumesUnderCurrentArray => volumesUnderCurrentArray;

        /// <summary>
        /// Tries Volume_0000, Volume_0001 and so on, and returns the first name that no volume in
        /// Management.Volumes uses. For example, with Volume_0000 and Volume_0001 taken, it returns
        /// Volume_0002. If every name up to Volume_9998 is taken, the loop ends and the last
        /// candidate tried, Volume_9998, is returned.
        /// </summary>
        public string GetNextName()
        {
            var volumeName = string.Empty;
            for (var i = 0; i < 9999; i++)
            {
                volumeName = string.Format(CultureInfo.InvariantCulture, "Volume_{0:0000}", i); 
                if (Management.Volumes.Values.All(volume => volume.Name != volumeName))
                    break;
            }
            return volumeName;
        }

        public System.Collections.Generic.IEnumerable<DriveViewModel> SelectedDrivesUnderCurrentController(ControllerViewModel controller)
        {
            // A drive matches when it is selected and its ControllerId equals the controller's Id.
            // Failing that, it matches when ControllerId maps through ControllerGuidToDeviceId to
            // the controller's DeviceId; the lookup runs only when the Id comparison fails. The
            // query is lazy and is re-run on each enumeration.
            return (from drive in AvailableDrives where drive.IsDriveSelected && (controller.Model.Id.Equals(drive.Model.ControllerId) || controller.Model.DeviceId.Equals(Management.ControllerGuidToDeviceId[drive.Model.ControllerId])) select drive);
        }

        /// <summary>
        /// Clearing the two selection flags flows through the selection pipelines, which brings
        /// both selection counts back to zero.
        /// </summary>
        public void UnselectAllDrives()
        {
            foreach (var driveViewModel in AvailableDrives)
            {
                driveViewModel.IsDriveToCreateEnabled = true;
                driveViewModel.IsDriveToKeepDataEnabled = true;
                driveViewModel.IsDriveEnabled = true;
                driveViewModel.IsDriveToCreateSelected = false;
                driveViewModel.IsDriveSelected = false;
                driveViewModel.IsDriveToKeepDataSelected = false;
            }
        }

        /// <summary>
        /// Rebuilds the trail for the volume-creation wizard from the current page. The options
        /// crumb is left out when adding to an existing array. For example, the confirm page
        /// without AddVolumeToExistingArray yields four crumbs: top, options, advanced and confirm.
        /// Any other page leaves the trail empty.
        /// </summary>
        public void UpdateBreadCrumb()
        {
            var topBreadCrumb = new BreadCrumbViewModel(L10N.IAStorUI.U_1_0_200, Model.ChangePageCommand, Model.CreateVolume);
            var optionBreadCrumb = new BreadCrumbViewModel(L10N.IAStorUI.U_8_0_14, Model.ChangePageCommand, Model.SelectDrivesToCreateVolume);
            var advancedBreadCrumb = new BreadCrumbViewModel(L10N.IAStorUI.U_1_0_210, Model.ChangePageCommand, Model.Advanced);
            var confirmBreadCrumb = new BreadCrumbViewModel(L10N.IAStorUI.U_1_0_230, Model.ChangePageCommand, Model.ConfirmVolumeCreation);
            BreadCrumbItems.Clear();

            if (Model.CurrentPage == Model.CreateVolume)
            {
                BreadCrumbItems.Add(topBreadCrumb);
            }
            else if (Model.CurrentPage == Model.SelectDrivesToCreateVolume)
            {
                BreadCrumbItems.Add(topBreadCrumb);
                BreadCrumbItems.Add(optionBreadCrumb);
            }
            else if (Model.CurrentPage == Model.Advanced)
            {
                BreadCrumbItems.Add(topBreadCrumb);

                if (!Model.SystemData.CreateVolume.AddVolumeToExistingArray)
                {
                    BreadCrumbItems.Add(optionBreadCrumb);
                }

                BreadCrumbItems.Add(advancedBreadCrumb);
            }
            else if (Model.CurrentPage == Model.ConfirmVolumeCreation)
            {
                BreadCrumbItems.Add(topBreadCrumb);
                if (!Model.SystemData.CreateVolume.AddVolumeToExistingArray)
                {
                    BreadCrumbItems.Add(optionBreadCrumb);
                }

                BreadCrumbItems.Add(advancedBreadCrumb);
                BreadCrumbItems.Add(confirmBreadCrumb);
            }
        }

        /// <summary>
        /// Adds no crumbs on the creation start page. A parent page of ConfirmVolumeCreation
        /// restarts the trail, and an empty trail is seeded with the home crumb.
        /// </summary>
        public void UpdateBreadCrumb(IBreadCrumbViewModel currentViewModel, IBreadCrumbViewModel newViewModel, IPageViewModel parentPage)
        {
            if (Model.CurrentPage == Model.CreateVolume)
                return;

            if (Model.ParentPage == Model.ConfirmVolumeCreation)
            {
                BreadCrumbItems.Clear();
            }

            if (BreadCrumbItems.Count == 0)
            {
                var breadCrumbViewModel = new BreadCrumbViewModel(L10N.IAStorUI.U_8_0_4, Model.ChangePageCommand, Model.Home);
                BreadCrumbItems.Add(breadCrumbViewModel);
            }

            if (currentViewModel != null)
            {
                // The old item's crumb and everything after it are removed. For example, with
                // [Home, ControllerA, Array1] and ControllerA at index 1, removal stops at a count
                // of 1, leaving [Home]. An index of -1 means the crumb is not in the trail, and
                // nothing is removed.
                var index = BreadCrumbItems.IndexOf(currentViewModel.BreadCrumbModel);
                while (BreadCrumbItems.Count > index && index >= 0)
                {
                    BreadCrumbItems.RemoveAt(BreadCrumbItems.Count - 1);
                }

                // A null new value only trims the trail; nothing is appended.
                if (newViewModel is null)
                {
                    return;
                }

                // The crumb records which information page it leads back to before it is appended.
                newViewModel.BreadCrumbModel.ParentPage = parentPage;
                BreadCrumbItems.Add(newViewModel.BreadCrumbModel);
            }
            else if (newViewModel != null)
            {
                newViewModel.BreadCrumbModel.ParentPage = parentPage;
                BreadCrumbItems.Add(newViewModel.BreadCrumbModel);
            }
        }

        /// <summary>
        /// The checks run in order of severity: any failed volume or drive gives Error; otherwise
        /// any degraded or rebuilding volume, or offline or failed-requested drive, gives Warning;
        /// otherwise Ok. On empty collections the result is Ok.
        /// </summary>
        public void UpdateStatusLabel()
        {
            if (AvailableVolumes.Any(volume => volume.Model.State == ssi_volume_state.ssi_vs_failed) ||
                AvailableDrives.Any(drive => drive.Model.Status == ssi_drive_status.ssi_ds_failed))
            {
                SystemStatusSummary = L10N.IAStorUI.U_1_0_356;
                CurrentSystemStatus = SystemStatus.Error;
            }
            else if (AvailableVolumes.Any(volume => volume.Model.State is ssi_volume_state.ssi_vs_degraded or ssi_volume_state.ssi_vs_rebuild) ||
                     AvailableDrives.Any(drive => drive.Model.Status == ssi_drive_status.ssi_ds_offline || drive.Model.Status == ssi_drive_status.ssi_ds_failed_requested))
            {
                SystemStatusSummary = L10N.IAStorUI.U_1_0_355;
                CurrentSystemStatus = SystemStatus.Warning;
            }
            else
            {
                SystemStatusSummary = L10N.IAStorUI.U_1_0_354;
                CurrentSystemStatus = SystemStatus.Ok;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches the polling handlers before the base disposes the caches, so later polling
            // events no longer feed disposed caches.
            storagePolling.ControllerAddedEvent -= OnControllerAdded;
            storagePolling.ControllerRemovedEvent -= OnControllerRemoved;
            storagePolling.ArrayAddedEvent -= OnArrayAdded;
            storagePolling.ArrayRemovedEvent -= OnArrayRemoved;
            storagePolling.VolumeAddedEvent -= OnVolumeAdded;
            storagePolling.VolumeRemovedEvent -= OnVolumeRemoved;
            storagePolling.DriveAddedEvent -= OnDriveAdded;
            storagePolling.DriveRemovedEvent -= OnDriveRemoved;
            base.Dispose(disposing);
        }

        private void HelpButtonClickExecute(object parameter)
        {
            helpMediator.Launch(parameter as string);
        }

        /// <summary>
        /// Handlers are attached before the inventory load, so events raised during or after
        /// loading reach the caches. The four Set*Info calls run on a thread-pool thread in order:
        /// controllers, arrays, volumes, then drives. Because of ConfigureAwait(false), StartAsync
        /// is called from that background thread and is not awaited.
        /// </summary>
        private async void Initialize()
        {
            storagePolling.ControllerAddedEvent += OnControllerAdded;
            storagePolling.ControllerRemovedEvent += OnControllerRemoved;
            storagePolling.ArrayAddedEvent += OnArrayAdded;
            storagePolling.ArrayRemovedEvent += OnArrayRemoved;
            storagePolling.VolumeAddedEvent += OnVolumeAdded;
            storagePolling.VolumeRemovedEvent += OnVolumeRemoved;
            storagePolling.DriveAddedEvent += OnDriveAdded;
            storagePolling.DriveRemovedEvent += OnDriveRemoved;
            await Task.Run(() =>
            {
                Management.SetAllControllersInfo();
                Management.SetAllArraysInfo();
                Management.SetAllVolumesInfo();
                Management.SetAllDrivesInfo();
            }).ConfigureAwait(false);
            storagePolling.PollingManager.StartAsync().Forget();
        }

        private void OnArrayAdded(Array array)
        {
            // A repeated Id replaces the existing view model in the cache; the DisposeMany stage
            // of the unfiltered pipeline disposes the replaced one.
            ArraysSource.AddOrUpdate(new ArrayViewModel(this, array));
        }

        private void OnArrayRemoved(Array array)
        {
            ArraysSource.RemoveKey(array.Id);
        }

        private void OnControllerAdded(Controller controller)
        {
            ControllersSource.AddOrUpdate(new ControllerViewModel(this, controller));
        }

        private void OnControllerRemoved(Controller controller)
        {
            ControllersSource.RemoveKey(controller.DeviceId);
        }

        private void OnDriveAdded(Drive drive)
        {
            // Drive view models come from DriveViewModel.Create rather than a constructor; a drive
            // already in the cache is replaced, keyed by its Id.
            DrivesSource.AddOrUpdate(DriveViewModel.Create(this, drive));
        }

        private void OnDriveRemoved(Drive drive)
        {
            DrivesSource.RemoveKey(drive.Id);
        }

        private void OnVolumeAdded(Volume volume)
        {
            VolumesSource.AddOrUpdate(new VolumeViewModel(this, volume));
        }

        private void OnVolumeRemoved(Volume volume)
        {
            VolumesSource.RemoveKey(volume.Id);
        }

        /// <summary>
        /// Called after the journaling and creation lists change. A drive stays picked for creation
        /// only while it is in availableDrivesToCreate. A drive stays marked for journaling only
        /// while it is in availableDrivesToSetAsJournaling.
        /// </summary>
        private void UpdateSelectedDrivesByAvailability()
        {
            foreach (var driveViewModel in AvailableDrives)
            {
                if (driveViewModel.IsDriveToCreateSelected && !availableDrivesToCreate.Contains(driveViewModel))
                {
                    driveViewModel.IsDriveToCreateSelected = false;
                }
                if (driveViewModel.IsDriveSelected && !availableDrivesToSetAsJournaling.Contains(driveViewModel))
                {
                    driveViewModel.IsDriveSelected = false;
                }
            }
        }

        private void UpdateTrialMessage()
        {
            // The ended message takes no arguments. The evaluation message is formatted with
            // RemainingTrialDays. Every other state clears the message.
            TrialWarningMessage = TrialState switch
            {
                ssi_trial_state.ssi_ts_ended => string.Format(CultureInfo.CurrentCulture, L10N.IAStorUI.UH_5_2_1),
                ssi_trial_state.ssi_ts_evaluation => string.Format(CultureInfo.CurrentCulture, L10N.IAStorUI.UH_5_2_0, RemainingTrialDays),
                _ => string.Empty
            };
        }
    }
}
