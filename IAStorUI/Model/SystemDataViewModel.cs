/*
 * Presents the storage system (controllers, arrays, volumes and drives) to the UI and keeps it
 * current as the system changes. Events from `StoragePolling` add or remove view models in four
 * keyed `SourceCache`s. DynamicData pipelines built in the constructor filter those caches into
 * read-only collections on the main thread. Most filters depend on `CurrentController` or
 * `CurrentArray` and re-run when these change. The same caches feed the drive-selection counts,
 * the trial-state display and the overall status label. `Initialize` attaches the event handlers,
 * loads the first snapshot on a worker thread and then starts polling; `Dispose` detaches the
 * handlers in the same set.
 */
using Components;
using DynamicData;
using DynamicData.Binding;
using IxraDor;
using Microsoft.Win32;
using ReactiveUI;
using SSI_Managed;
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using Array = SSI_Managed.Array;
using Guid = SSI_Managed.Guid;

namespace IAStorUI.Model
{
    public class SystemDataViewModel : BaseViewModel
    {
        /// <summary>
        /// Arrays whose model reports membership in `CurrentController`; empty while no controller
        /// is current.
        /// </summary>
        private readonly ReadOnlyObservableCollection<ArrayViewModel> arraysUnderCurrentController;

        private readonly ReadOnlyObservableCollection<ArrayViewModel> availableArrays;

        private readonly ReadOnlyObservableCollection<ControllerViewModel> availableControllers;

        private readonly ReadOnlyObservableCollection<DriveViewModel> availableDrives;

        private readonly ReadOnlyObservableCollection<DriveViewModel> availableDrivesToCreate;

        private readonly ReadOnlyObservableCollection<DriveViewModel> availableDrivesToSetAsJournaling;

        private readonly ReadOnlyObservableCollection<VolumeViewModel> availableVolumes;

        private readonly ReadOnlyObservableCollection<DriveViewModel> drivesUnderCurrentController;

        private readonly HelpMediator helpMediator;

        /// <summary>
        /// Drives with `IsDriveSelected` set. The constructor first gives it an empty collection,
        /// then the selection pipeline rebinds it.
        /// </summary>
        private readonly ReadOnlyObservableCollection<DriveViewModel> selectedDrives;

        private readonly ReadOnlyObservableCollection<DriveViewModel> selectedDrivesToCreateVolume;

        private readonly StoragePolling storagePolling;

        private readonly ReadOnlyObservableCollection<VolumeViewModel> volumesUnderCurrentArray;

        /// <summary>
        /// Keyed by array Id, so adding an array with a known Id replaces the existing view model
        /// instead of duplicating it.
        /// </summary>
        private ISourceCache<ArrayViewModel, Guid> arraysSource = new SourceCache<ArrayViewModel, Guid>(array => array.Model.Id);

        /// <summary>
        /// Controllers are keyed by their `ushort` `DeviceId`, not by a Guid like the other caches;
        /// `OnControllerRemoved` must use the same key.
        /// </summary>
        private ISourceCache<ControllerViewModel, ushort> controllersSource = new SourceCache<ControllerViewModel, ushort>(controller => controller.Model.DeviceId);

        private ArrayViewModel currentArray;

        private ControllerViewModel currentController;

        private SystemStatus currentSystemStatus;

        private VolumeViewModel currentVolume;

        private ISourceCache<DriveViewModel, Guid> drivesSource= new SourceCache<DriveViewModel, Guid>(drive => drive.Model.Id);

        private RelayCommand helpButtonClickCommand;

        private bool isCurrentArrayValid;

        private bool isCurrentVolumeValid;

        private StorageManagementBase management;

        private ushort remainingTrialDays;

        private int selectedDrivesCount;

        private int selectedDrivesToCreateCount;

        private string systemStatusSummary = string.Empty;

        private ssi_trial_state trialState = ssi_trial_state.NOT_APPLICABLE;

        private string trialWarningMessage = string.Empty;

        private ISourceCache<VolumeViewModel, Guid> volumesSource=new SourceCache<VolumeViewModel, Guid>(volume => volume.Model.Id);

        /// <summary>
        /// `storageManagement` may be null, in which case a fresh `StorageManagementBase` is
        /// created. The order matters: helpers that receive `this` are built before the pipelines,
        /// and the searchers and sub-view-models after them, once the bound collections exist.
        /// </summary>
        public SystemDataViewModel(WindowViewModel model, IDialogProvider dialogProvider, StorageManagementBase storageManagement = null)
        {
            helpMediator = new HelpMediator();

            BreadCrumbItems = new ObservableCollection<BreadCrumbViewModel>();
            this.Model = model;
            DialogProvider = dialogProvider;
            DialogProvider.DataModel = this;
            // Gives `SelectedDrives` a non-null empty value while `DriveActions`,
            // `HelperViewModel` and `NotificationsViewModel` are built. The selection pipeline
            // further down replaces it.
            selectedDrives = new ReadOnlyObservableCollection<DriveViewModel>(new ObservableCollection<DriveViewModel>());
            DriveActions = new DriveActions(this);
            HelperViewModel = new HelperViewModel(this);
            NotificationsData = new NotificationsViewModel(this);

            management = storageManagement ?? new StorageManagementBase();
            // Lets WPF bindings read these management collections while other threads change them,
            // by taking the matching lock. The locks are static, so every instance of this class
            // shares them.
            BindingOperations.EnableCollectionSynchronization(management.Controllers, ControllersLock);
            BindingOperations.EnableCollectionSynchronization(management.Arrays, ArraysLock);
            BindingOperations.EnableCollectionSynchronization(management.Volumes, VolumesLock);
            BindingOperations.EnableCollectionSynchronization(management.Drives, DrivesLock);

            #region Data binding logic

            // Controllers are sorted by `DeviceId` and marshalled to the UI thread. `DisposeMany`
            // disposes a view model when it is removed or replaced in the cache. Each change
            // re-raises `DisplayAvailableControllerItems`, which is computed from the bound list.
            CleanUp.Add(ControllersSource.Connect().Sort(SortExpressionComparer<ControllerViewModel>.Ascending(controller => controller.Model.DeviceId)).ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out availableControllers).DisposeMany()
                .Subscribe(_ => this.RaisePropertyChanged(nameof(DisplayAvailableControllerItems))));

            CleanUp.Add(DrivesSource.Connect().ObserveOn(RxApp.MainThreadScheduler).Bind(out availableDrives).DisposeMany()
                .Subscribe(_ => this.RaisePropertyChanged(nameof(DisplayAvailableDriveItems))));

            CleanUp.Add(VolumesSource.Connect().ObserveOn(RxApp.MainThreadScheduler).Bind(out availableVolumes).DisposeMany()
                .Subscribe());

            CleanUp.Add(ArraysSource.Connect().ObserveOn(RxApp.MainThreadScheduler).Bind(out availableArrays).DisposeMany()
                .Subscribe());

            // `AutoRefreshOnObservable` re-runs the filter for every array each time
            // `CurrentController` changes. A controller switch therefore rebuilds this list
            // without any event from the cache.
            CleanUp.Add(ArraysSource.Connect().AutoRefreshOnObservable(_ => this.WhenPropertyChanged(property => property.CurrentController))
                .Filter(array => CurrentController is not null && array.Model.IsMemberArray(Management, CurrentController.Model)).ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out this.arraysUnderCurrentController).Subscribe(_ => this.RaisePropertyChanged(nameof(IsAnyArrayUnderCurrentControllerAvailable))));

            // Volumes are matched to `CurrentArray` by the volume's `ArrayId`. Re-evaluation
            // happens whenever `CurrentArray` raises a change.
            CleanUp.Add(VolumesSource.Connect().AutoRefreshOnObservable(_ => this.WhenPropertyChanged(property => property.CurrentArray)).
                Filter(volume => CurrentArray is not null && CurrentArray.Model.Id.Equals(volume.Model.ArrayId)).ObserveOn(RxApp.MainThreadScheduler).
                Bind(out volumesUnderCurrentArray).Subscribe());
            
            // Candidates for the journaling drive are drives on the current controller that are
            // not picked for volume creation and that `IsAvailableForJournaling` accepts. Picking
            // or unpicking a drive for creation changes `SelectedDrivesToCreateVolumeCount`, which
            // refreshes this filter. Usage, status and array changes on a drive refresh it too.
            CleanUp.Add(DrivesSource.Connect()
                .AutoRefreshOnObservable(_ => this.WhenPropertyChanged(property => property.SelectedDrivesToCreateVolumeCount))
                .AutoRefreshOnObservable(_ => this.WhenPropertyChanged(property => property.CurrentController))
                .AutoRefresh(drive => drive.Model.Usage).AutoRefresh(drive => drive.Model.Status).AutoRefresh(drive => drive.Model.ArrayId)
                .Filter(drive => CurrentController != null && drive.Model.IsMemberDrive(Management, CurrentController.Model) && !drive.IsDriveToCreateSelected && drive.IsAvailableForJournaling())
                .ObserveOn(RxApp.MainThreadScheduler).Bind(out availableDrivesToSetAsJournaling)
                .Subscribe(_ => UpdateSelectedDrivesByAvailability()));

            // Drives offered for creating the first volume are decided by
            // `CanUseDriveForFirstVolumeCreation` with the current controller. The filter is
            // refreshed on a controller switch or on any change to a drive's usage, status or
            // array.
            CleanUp.Add(DrivesSource.Connect()
                .AutoRefreshOnObservable(_ => this.WhenPropertyChanged(property => property.CurrentController))
                .AutoRefresh(drive => drive.Model.Usage).AutoRefresh(drive => drive.Model.Status)
                .AutoRefresh(drive => drive.Model.ArrayId)
                .Filter(drive => drive.CanUseDriveForFirstVolumeCreation(this, CurrentController))
                .ObserveOn(RxApp.MainThreadScheduler).Bind(out availableDrivesToCreate)
                .Subscribe(_ => UpdateSelectedDrivesByAvailability()));

            // All drives belonging to the current controller, with no further conditions.
            CleanUp.Add(DrivesSource.Connect().AutoRefreshOnObservable(_ => this.WhenPropertyChanged(property => property.CurrentController))
                .Filter(drive => CurrentController != null && drive.Model.IsMemberDrive(Management, CurrentController.Model))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out drivesUnderCurrentController).Subscribe());

            #endregion

            #region Trial state

            // Only controllers whose model is a `VmdController` take part. `WhenPropertyChanged`
            // emits on each `TrialState` change of any such controller, so with several
            // controllers the latest change from any of them is what gets bound.
            CleanUp.Add(ControllersSource.Connect().Filter(controller => controller.IsVmdController()).Transform(property => (VmdController)property.Model)
                .WhenPropertyChanged(property => property.TrialState)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(TrialConverters.TrialStateConverter)
                .BindTo(this, property => property.TrialState));

            CleanUp.Add(ControllersSource.Connect().Filter(controller => controller.IsVmdController()).Transform(property => (VmdController)property.Model)
                .WhenPropertyChanged(property => property.RemainingTrialDays)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(TrialConverters.TrialDaysConverter)
                .BindTo(this, property => property.RemainingTrialDays));

            // Fires once on subscription and again when either trial value changes. It keeps
            // `TrialWarningMessage` and `DisplayTrialState` in step with the bound values.
            CleanUp.Add(this.WhenAnyValue(property => property.TrialState, property => property.RemainingTrialDays)
                .Subscribe(_ =>
                {
                    UpdateTrialMessage();
                    this.RaisePropertyChanged(nameof(this.DisplayTrialState));
                }));

            // The status label is recomputed each time the number of available volumes or drives
            // changes.
            CleanUp.Add(this.WhenAnyValue(property => property.AvailableVolumes.Count, property => property.AvailableDrives.Count)
                .Subscribe(_ => UpdateStatusLabel()));

            #endregion

            // Keeps `SelectedDrivesCount` equal to the number of drives with `IsDriveSelected`
            // set. The count's setter also raises `IsAnyDriveSelected`.
            CleanUp.Add(DrivesSource.Connect().AutoRefresh(drive => drive.IsDriveSelected).Filter(drive => drive.IsDriveSelected)
                .Bind(out selectedDrives).Subscribe(_ => SelectedDrivesCount = SelectedDrives.Count));

            // Its count feeds `SelectedDrivesToCreateVolumeCount`, which in turn refreshes the
            // journaling-drive filter above.
            CleanUp.Add(DrivesSource.Connect().AutoRefresh(drive => drive.IsDriveToCreateSelected).Filter(drive => drive.IsDriveToCreateSelected).Bind(out selectedDrivesToCreateVolume)
                .Subscribe(_ => SelectedDrivesToCreateVolumeCount = SelectedDrivesToCreateVolume.Count));

            DrivesSearcher = new DrivesSearcher(this);
            NotificationsSearcher = new NotificationSearcher(this);
            CreateVolume = new CreateVolumeViewModel(this);
            SystemReport = new SystemReportViewModel(this);
            Preferences = new PreferencesViewModel(this);
            Scheduler = new SchedulerViewModel();

            CleanUp.Add(DrivesSearcher);
            CleanUp.Add(drivesSource);
            CleanUp.Add(volumesSource);
            CleanUp.Add(arraysSource);
            CleanUp.Add(controllersSource);
            CleanUp.Add(helpMediator);
            CleanUp.Add(Scheduler);

            // Polling receives the `management` field by reference.
            storagePolling = new StoragePolling(ref management);

            // `Initialize` is `async void`, so the constructor returns once the initial load is
            // handed to a worker thread.
            Initialize();
        }

        public ISourceCache<ArrayViewModel, Guid> ArraysSource
        {
            get { return this.arraysSource; }
            set { this.RaiseAndSetIfChanged(ref arraysSource, value); }
        }

        /// <summary>
        /// This and the other read-only collections below expose the pipeline outputs; their
        /// contents change only through the source caches.
        /// </summary>
        public ReadOnlyObservableCollection<ArrayViewModel> ArraysUnderCurrentController => this.arraysUnderCurrentController;

        public ReadOnlyObservableCollection<ArrayViewModel> AvailableArrays => this.availableArrays;

        public ReadOnlyObservableCollection<ControllerViewModel> AvailableControllers => this.availableControllers;

        public ReadOnlyObservableCollection<DriveViewModel> AvailableDrives => this.availableDrives;

        public ReadOnlyObservableCollection<DriveViewModel> AvailableDrivesToCreate => this.availableDrivesToCreate;

        public ReadOnlyObservableCollection<DriveViewModel> AvailableDrivesToSetAsJournalingDrive => this.availableDrivesToSetAsJournaling;

        public ReadOnlyObservableCollection<VolumeViewModel> AvailableVolumes => this.availableVolumes;

        public ObservableCollection<BreadCrumbViewModel> BreadCrumbItems { get; }

        public ISourceCache<ControllerViewModel, ushort> ControllersSource
        {
            get { return this.controllersSource; }
            set { this.RaiseAndSetIfChanged(ref controllersSource, value); }
        }

        public bool ShowServiceLabelColumnInDataGrid
        {
            // Computed on each read; not raised as changed anywhere in this class.
            get { return AvailableDrives.Any(drive => !string.IsNullOrEmpty(drive.Model.ServiceLabel)); }
        }

        public CreateVolumeViewModel CreateVolume { get; }

        public ArrayViewModel CurrentArray
        {
            get => this.currentArray;
            set
            {
                // The breadcrumb is updated before the field changes, so it can find and trim the
                // crumb of the array being replaced. `IsCurrentArrayValid` is set to true on every
                // assignment, including null.
                this.UpdateBreadCrumb(CurrentArray, value, this.Model.ArrayInformation);
                this.RaiseAndSetIfChanged(ref this.currentArray, value);
                this.IsCurrentArrayValid = true;
            }
        }

        public ControllerViewModel CurrentController
        {
            get => this.currentController;
            set
            {
                // The wizard breadcrumb is rebuilt and then trimmed for the controller change.
                // Both happen before the equality check, so assigning the same controller still
                // resets the breadcrumb.
                this.UpdateBreadCrumb();
                this.UpdateBreadCrumb(CurrentController, value, this.Model.ControllerInformation);
                if (this.currentController == value)
                {
                    return;
                }

                this.currentController = value;
                // Raising this change is what refreshes the filters that depend on the current
                // controller.
                this.RaisePropertyChanged();
            }
        }

        public SystemStatus CurrentSystemStatus
        {
            get => this.currentSystemStatus;
            set { this.RaiseAndSetIfChanged(ref this.currentSystemStatus, value); }
        }

        public VolumeViewModel CurrentVolume
        {
            get => this.currentVolume;
            set
            {
                // A volume chosen with no array selected pulls in its parent array first. `First`
                // throws if no array under the current controller has that Id.
                if (CurrentArray == null && value != null)
                {
                    CurrentArray = ArraysUnderCurrentController.First(arrayViewModel => arrayViewModel.Model.Id.Equals(value.Model.ArrayId));
                }

                this.UpdateBreadCrumb(CurrentVolume, value, this.Model.VolumeInformation);
                this.RaiseAndSetIfChanged(ref this.currentVolume, value);
                this.IsCurrentVolumeValid = true;
            }
        }

        public IDialogProvider DialogProvider { get; }

        public bool DisplayAvailableControllerItems => this.AvailableControllers.Any();

        public bool DisplayAvailableDriveItems => this.AvailableDrives.Any();

        /// <summary>
        /// True only for an active or expired trial; every other state hides the trial display.
        /// </summary>
        public bool DisplayTrialState => this.TrialState == ssi_trial_state.TRIAL_ACTIVE ||
                                         this.TrialState == ssi_trial_state.TRIAL_EXPIRED;

        public DriveActions DriveActions { get; }

        public DrivesSearcher DrivesSearcher { get; }

        public ISourceCache<DriveViewModel, Guid> DrivesSource
        {
            get { return this.drivesSource; }
            set { this.RaiseAndSetIfChanged(ref drivesSource, value); }
        }

        public ReadOnlyObservableCollection<DriveViewModel> DrivesUnderCurrentController => this.drivesUnderCurrentController;

        /// <summary>
        /// Created on first use and always executable; a parameter that is not a string reaches the
        /// help mediator as null.
        /// </summary>
        public RelayCommand HelpButtonClickCommand => helpButtonClickCommand ??= new RelayCommand(HelpButtonClickExecute, _ => true);

        public HelperViewModel HelperViewModel { get; }

        public bool IsAnyArrayUnderCurrentControllerAvailable => this.arraysUnderCurrentController.Any();

        public bool IsAnyDriveSelected => SelectedDrives.Any();

        /// <summary>
        /// With nothing picked, the status is unencrypted; otherwise the first picked drive's
        /// encryption status is returned.
        /// </summary>
        public ssi_encryption_status SelectedDrivesEncryptionStatus() =>
            !selectedDrivesToCreateVolume.Any() ? ssi_encryption_status.SSI_ENCRYPTION_STATUS_UNENCRYPTED : SelectedDrivesToCreateVolume.FirstOrDefault()!.Model.EncryptionStatus;

        public bool IsCurrentArrayValid
        {
            get => this.isCurrentArrayValid;
            set { this.RaiseAndSetIfChanged(ref this.isCurrentArrayValid, value); }
        }

        public bool IsCurrentVolumeValid
        {
            get => this.isCurrentVolumeValid;
            set { this.RaiseAndSetIfChanged(ref this.isCurrentVolumeValid, value); }
        }

        public StorageManagementBase Management
        {
            get => management;
            set => management = value;
        }

        public WindowViewModel Model { get; set; }

        public NotificationsViewModel NotificationsData { get; }

        public NotificationSearcher NotificationsSearcher { get; }

        public PreferencesViewModel Preferences { get; }

        public ushort RemainingTrialDays
        {
            get => this.remainingTrialDays;
            set { this.RaiseAndSetIfChanged(ref this.remainingTrialDays, value); }
        }

        public SchedulerViewModel Scheduler { get; }

        public ReadOnlyObservableCollection<DriveViewModel> SelectedDrives => this.selectedDrives;

        public int SelectedDrivesCount
        {
            get => selectedDrivesCount;
            set
            {
                if (value == selectedDrivesCount)
                {
                    return;
                }

                selectedDrivesCount = value;
                this.RaisePropertyChanged();
                this.RaisePropertyChanged(nameof(this.IsAnyDriveSelected));
            }
        }

        public ReadOnlyObservableCollection<DriveViewModel> SelectedDrivesToCreateVolume => this.selectedDrivesToCreateVolume;

        public int SelectedDrivesToCreateVolumeCount
        {
            get => this.selectedDrivesToCreateCount;
            set { this.RaiseAndSetIfChanged(ref this.selectedDrivesToCreateCount, value); }
        }

        public SystemReportViewModel SystemReport { get; }


        public string SystemStatusSummary
        {
            get => this.systemStatusSummary;
            set { this.RaiseAndSetIfChanged(ref this.systemStatusSummary, value); }
        }

        public ssi_trial_state TrialState
        {
            get => this.trialState;
            set { this.RaiseAndSetIfChanged(ref this.trialState, value); }
        }

        public string TrialWarningMessage
        {
            get => this.trialWarningMessage;
            set { this.RaiseAndSetIfChanged(ref this.trialWarningMessage, value); }
        }

        public ISourceCache<VolumeViewModel, Guid> VolumesSource
        {
            get { return this.volumesSource; }
            set { this.RaiseAndSetIfChanged(ref volumesSource, value); }
        }

        public ReadOnlyObservableCollection<VolumeViewModel> VolumesUnderCurrentArray => this.volumesUnderCurrentArray;

        /// <summary>
        /// Returns the first generated name not used by any volume in `Management.Volumes`. The
        /// `00` format pads to at least two digits: index 0 gives a suffix of 00, 7 gives 07 and
        /// 123 gives 123. Names are checked in index order, so gaps are filled first.
        /// </summary>
        public string GetNextName()
        {
            var volumeName = string.Empty;

            for (var volumeIndex = 0; volumeIndex < 9999; ++volumeIndex)
            {
                volumeName = string.Format(CultureInfo.InvariantCulture, "VrocVolume{0:00}", volumeIndex);

                if (Management.Volumes.Values.All(volume => volume.Name != volumeName))
                {
                    break;
                }
            }

            return volumeName;
        }

        /// <summary>
        /// A drive counts if it is selected and either its `ControllerId` equals the controller's
        /// Id or that Guid maps to the controller's `DeviceId`. The `||` short-circuits, so the map
        /// lookup happens only when the Ids differ.
        /// </summary>
        public IEnumerable<DriveViewModel> SelectedDrivesUnderCurrentController(ControllerViewModel controller) =>
            this.AvailableDrives.Where(drive => drive.IsDriveSelected && (controller.Model.Id.Equals(drive.Model.ControllerId) ||
                                                                          controller.Model.DeviceId.Equals(
                                                                              Management.ControllerGuidToDeviceId[
                                                                                  drive.Model.ControllerId])));

        public void UnselectAllDrives()
        {
            // Clearing the checkboxes triggers the selection pipelines, which then update both
            // selected-drive counts.
            foreach (var drive in AvailableDrives)
            {
                drive.ClearCheckboxes();
            }
        }

        /// <summary>
        /// Rebuilds the breadcrumb for the volume-creation pages from scratch according to
        /// `Model.CurrentPage`. Any other page leaves the list empty.
        /// </summary>
        public void UpdateBreadCrumb()
        {
            BreadCrumbViewModel startDataVolume = new BreadCrumbViewModel(L10N.IAStorUI.U_1_0_200, Model.ChangePageCommand, Model.CreateVolume);
            BreadCrumbViewModel driveSelectionVolume = new BreadCrumbViewModel(L10N.IAStorUI.U_8_0_14, Model.ChangePageCommand, Model.SelectDrivesToCreateVolume);
            BreadCrumbViewModel advancedOptions = new BreadCrumbViewModel(L10N.IAStorUI.U_1_0_210, Model.ChangePageCommand, Model.Advanced);
            BreadCrumbViewModel confirmVolumeCreation = new BreadCrumbViewModel(L10N.IAStorUI.U_1_0_230, Model.ChangePageCommand, Model.ConfirmVolumeCreation);

            this.BreadCrumbItems.Clear();
            if (Model.CurrentPage == Model.CreateVolume)
            {
                this.BreadCrumbItems.Add(startDataVolume);
            }
            else if (Model.CurrentPage == Model.SelectDrivesToCreateVolume)
            {
                this.BreadCrumbItems.Add(startDataVolume);
                this.BreadCrumbItems.Add(driveSelectionVolume);
            }
            else if (Model.CurrentPage == Model.Advanced)
            {
                this.BreadCrumbItems.Add(startDataVolume);
                // When a volume is added to an existing array, the drive-selection step does not
                // appear in the trail.
                if (!Model.SystemData!.CreateVolume.AddVolumeToExistingArray)
                {
                    this.BreadCrumbItems.Add(driveSelectionVolume);
                }
                this.BreadCrumbItems.Add(advancedOptions);
            }
            else if (Model.CurrentPage == Model.ConfirmVolumeCreation)
            {
                this.BreadCrumbItems.Add(startDataVolume);
                if (!Model.SystemData!.CreateVolume.AddVolumeToExistingArray)
                {
                    this.BreadCrumbItems.Add(driveSelectionVolume);
                }
                this.BreadCrumbItems.Add(advancedOptions);
                this.BreadCrumbItems.Add(confirmVolumeCreation);
            }
        }

        /// <summary>
        /// Keeps a hierarchy trail (home, then controller, array, volume) in which replacing one
        /// level drops it and every level below. It is skipped on the create-volume start page. A
        /// trail left over from the confirmation page is discarded.
        /// </summary>
        public void UpdateBreadCrumb(IBreadCrumbViewModel currentViewModel, IBreadCrumbViewModel newViewModel, IPageViewModel parentPage)
        {
            if (Model.CurrentPage == Model.CreateVolume)
            {
                return;
            }

            if (Model.ParentPage == Model.ConfirmVolumeCreation)
            {
                this.BreadCrumbItems.Clear();
            }

            // The home crumb is always re-added first whenever the trail is empty.
            if (!BreadCrumbItems.Any())
            {
                BreadCrumbViewModel systemInformationLabel = new BreadCrumbViewModel(
                    L10N.IAStorUI.U_8_0_4,
                    this.Model.ChangePageCommand,
                    this.Model.Home);
                this.BreadCrumbItems.Add(systemInformationLabel);
            }

            if (currentViewModel != null)
            {
                // For example, with the trail [home, controller, array, volume], changing the
                // array finds the array at index 2. The loop removes from the end until two items
                // remain, and the new array's crumb is then appended. If the old crumb is not in
                // the trail, the index is -1 and nothing is removed.
                int currentViewModelIndex = this.BreadCrumbItems.IndexOf(currentViewModel.BreadCrumbModel);
                while (BreadCrumbItems.Count > currentViewModelIndex && currentViewModelIndex >= 0)
                {
                    this.BreadCrumbItems.RemoveAt(this.BreadCrumbItems.Count - 1);
                }

                // A null new value only trims the trail, which happens when a selection is
                // cleared.
                if (newViewModel is null)
                {
                    return;
                }

                // The crumb records which page it returns to before it is added.
                newViewModel.BreadCrumbModel.ParentPage = parentPage;
                this.BreadCrumbItems.Add(newViewModel.BreadCrumbModel);
            }
            else if (newViewModel != null)
            {
                newViewModel.BreadCrumbModel.ParentPage = parentPage;
                this.BreadCrumbItems.Add(newViewModel.BreadCrumbModel);
            }
        }

        /// <summary>
        /// The checks run from most to least severe, so any failed volume or drive gives Error even
        /// if warnings also exist. Degraded or uninitialized volumes and rebuilding or disconnected
        /// drives give Warning; anything else is Ok.
        /// </summary>
        public void UpdateStatusLabel()
        {
            // Status: Error (red)
            if (AvailableVolumes.Any(volume => volume.IsFailed()) ||
                this.AvailableDrives.Any(drive => drive.Model.Status == ssi_drive_status.FAILED))
            {
                SystemStatusSummary = L10N.IAStorUI.U_1_0_356;
                this.CurrentSystemStatus = SystemStatus.Error;
            }
            // Status: Warning (yellow)
            else if (this.AvailableVolumes.Any(volume =>
                         volume.Model.State == ssi_volume_state.DEGRADED || volume.Model.State == ssi_volume_state.NEED_INITIALIZE) ||
                     this.AvailableDrives.Any(drive => drive.Model.Status == ssi_drive_status.REBUILD || drive.Model.Status == ssi_drive_status.NOT_CONNECTED))
            {
                SystemStatusSummary = L10N.IAStorUI.U_1_0_355;
                this.CurrentSystemStatus = SystemStatus.Warning;
            }
            // Status: Ok (green)
            else
            {
                SystemStatusSummary = L10N.IAStorUI.U_1_0_354;
                this.CurrentSystemStatus = SystemStatus.Ok;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // These are the same handlers `Initialize` attaches, detached before the polling
                // object is disposed.
                this.storagePolling.ControllerAddedEvent -= OnControllerAdded;
                this.storagePolling.ControllerRemovedEvent -= OnControllerRemoved;
                this.storagePolling.ArrayAddedEvent -= OnArrayAdded;
                this.storagePolling.ArrayRemovedEvent -= OnArrayRemoved;
                this.storagePolling.VolumeAddedEvent -= OnVolumeAdded;
                this.storagePolling.VolumeRemovedEvent -= OnVolumeRemoved;
                this.storagePolling.DriveAddedEvent -= OnDriveAdded;
                this.storagePolling.DriveRemovedEvent -= OnDriveRemoved;

                this.storagePolling.Dispose();
            }

            base.Dispose(disposing);
        }

        private void HelpButtonClickExecute(object parameter)
        {
            helpMediator.Launch(parameter as string);
        }

        /// <summary>
        /// Handlers are attached first, then all four kinds of data are loaded on a worker thread
        /// in the order controllers, arrays, volumes, drives. Polling starts only after that load
        /// completes. Because of `ConfigureAwait(false)`, polling is started from a thread-pool
        /// continuation.
        /// </summary>
        private async void Initialize()
        {
            this.storagePolling.ControllerAddedEvent += OnControllerAdded;
            this.storagePolling.ControllerRemovedEvent += OnControllerRemoved;
            this.storagePolling.ArrayAddedEvent += OnArrayAdded;
            this.storagePolling.ArrayRemovedEvent += OnArrayRemoved;
            this.storagePolling.VolumeAddedEvent += OnVolumeAdded;
            this.storagePolling.VolumeRemovedEvent += OnVolumeRemoved;
            this.storagePolling.DriveAddedEvent += OnDriveAdded;
            this.storagePolling.DriveRemovedEvent += OnDriveRemoved;

            await Task.Run(() =>
            {
                this.Management.SetAllControllersInfo();
                this.Management.SetAllArraysInfo();
                this.Management.SetAllVolumesInfo();
                this.Management.SetAllDrivesInfo();
            }).ConfigureAwait(false);

            // Starts polling without waiting for the polling loop to finish.
            storagePolling.PollingManager.StartAsync().Forget();
        }

        /// <summary>
        /// Static lock objects used for WPF collection synchronization of the management
        /// collections.
        /// </summary>
        private static readonly object ArraysLock = new object();

        private static readonly object ControllersLock = new object();

        private static readonly object DrivesLock = new object();

        private static readonly object VolumesLock = new object();

        private void OnArrayAdded(Array array)
        {
            // A new view model is built for each report. An existing entry with the same Id is
            // replaced, and `DisposeMany` disposes the old one.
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
            // Removal uses `DeviceId`, the key this cache was built with.
            ControllersSource.RemoveKey(controller.DeviceId);
        }

        private void OnDriveAdded(Drive drive)
        {
            // Drive view models are built through the `Create` factory, unlike the other three
            // kinds.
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
        /// Removes picks that are no longer allowed: a create-volume pick when the drive left
        /// `availableDrivesToCreate`, and a journaling pick when it left
        /// `availableDrivesToSetAsJournaling`. Resetting the flags feeds back through the selection
        /// pipelines to the counts. `Contains` scans the list, so the cost grows with drive count
        /// squared.
        /// </summary>
        private void UpdateSelectedDrivesByAvailability()
        {
            foreach (DriveViewModel drive in this.AvailableDrives)
            {
                if (drive.IsDriveToCreateSelected && !availableDrivesToCreate.Contains(drive))
                {
                    drive.IsDriveToCreateSelected = false;
                }

                if (drive.IsDriveSelected && !availableDrivesToSetAsJournaling.Contains(drive))
                {
                    drive.IsDriveSelected = false;
                }
            }
        }

        private void UpdateTrialMessage()
        {
            // An expired trial uses a message with no arguments. An active trial inserts
            // `RemainingTrialDays`. Any other state clears the message.
            TrialWarningMessage = TrialState switch
                                      {
                ssi_trial_state.TRIAL_EXPIRED => string.Format(CultureInfo.CurrentCulture, L10N.IAStorUI.UH_5_2_1),
                ssi_trial_state.TRIAL_ACTIVE => string.Format(CultureInfo.CurrentCulture, L10N.IAStorUI.UH_5_2_0, RemainingTrialDays),
                _ => string.Empty
            };
        }
    }
}
