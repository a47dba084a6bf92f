namespace IAStorUI.Model
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Reactive.Disposables;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using DynamicData;
    using DynamicData.Binding;
    using L10N;
    using ReactiveUI;
    using SSI_Managed;
    using IxraDor.DataConverters;
    using Guid = SSI_Managed.Guid;

    /// <summary>
    /// Create volume view model class.
    /// </summary>
    public class CreateVolumeViewModel : BaseViewModel, IDataErrorInfo, IActivatableViewModel
    {
        /// <summary>
        /// Default value that will be assigned to volume percent size.
        /// </summary>
        private const double DefaultVolumePercentageValue = 95.0;

        /// <summary>
        /// Tolerance delta value for comparing the volume percentage.
        /// </summary>
        public static readonly double ToleranceDeltaValue = 0.001;

        /// <summary>
        /// Backing field to store whether the volume should be added to an existing data volume array or not.
        /// </summary>
        private bool addVolumeToExistingArray;

        /// <summary>
        /// Backing field for the create volume command.
        /// </summary>
        private RelayCommandAsync createVolumeCommand;

        /// <summary>
        /// Backing field that layer determines the width of the container on the creation workflow's name selection page.
        /// </summary>
        private bool displayArraySelection;

        /// <summary>
        /// Backing field that layer determines the visibility of the warning control on the creation workflow's name selection page.
        /// </summary>
        private bool displayConfigureVolumeVisibilityWarning;

        /// <summary>
        /// Backing field that determines coercion warning.
        /// </summary>
        private bool displayVolumeSizeCoercionWarning;

        /// <summary>
        /// Backing field that determines whether the volume creation pane is enabled or not.
        /// </summary>
        private bool enabled;

        /// <summary>
        /// Backing field that determines what the state of the Enable Spanning VMD checkbox is.
        /// </summary>
        private bool enableSpanningVmd;

        /// <summary>
        /// Backing field that stores the displayed volume percentage.
        /// </summary>
        private string displayVolumePercentageValue = string.Empty;

        /// <summary>
        /// Backing field for enabling volume cache.
        /// </summary>
        private bool enableVolumeCache = false;

        /// <summary>
        /// Backing field that indicates whether the new volume should be initialized or not.
        /// </summary>
        private bool initializeVolume;

        /// <summary>
        /// Backing field used to store the drive upon which RAID 5 data should be kept.
        /// </summary>
        private DriveViewModel keepDataDrive;

        /// <summary>
        /// Backing field that determines whether disk partition information should be carried over to the new volume.
        /// </summary>
        private bool keepDataSelected;

        /// <summary>
        /// Backing field that determines if Next button can be enabled when moving to Advanced options.
        /// </summary>
        private bool nextButtonToAdvancedPageEnabled;

        /// <summary>
        /// Backing field that stores the reason the Next button might be disabled.
        /// </summary>
        private string nextButtonToAdvancedPageDisabledReason = string.Empty;

        /// <summary>
        /// Backing field that stores the reason the Next button might be disabled.
        /// </summary>
        private string nextButtonToConfirmPageDisabledReason = string.Empty;

        /// <summary>
        /// Backing field that indicates whether the deleting data should be proceeded or not.
        /// </summary>
        private bool proceedWithDeletingData;

        /// <summary>
        /// Backing field that determines reported total size of the new volume.
        /// </summary>
        private string totalSize = string.Empty;

        /// <summary>
        /// Backing field for array selection command.
        /// </summary>
        private RelayCommandAsync selectDriveToKeepDataCommand;

        /// <summary>
        /// Backing field that stores the selected array.
        /// </summary>
        private ArrayViewModel selectedArray;

        /// <summary>
        /// Backing field that stores the list of drives that will be erased once a new volume is created.
        /// </summary>
        private ReadOnlyObservableCollection<DriveViewModel> selectedDrivesWithDataLoss;

        /// <summary>
        /// Backing field that stores the selected RAID Write Hole mode.
        /// </summary>
        private RaidWriteHoleViewModel selectedRaidWriteHoleMode;

        /// <summary>
        /// Backing field that determines the size of the strip to be used by the volume.
        /// </summary>
        private StripSizeViewModel selectedStripSize;

        /// <summary>
        /// Backing field that determines the percentage of the drive that should be allocated to the new volume.
        /// </summary>
        private double volumePercentSize = DefaultVolumePercentageValue;

        /// <summary>
        /// Backing field that determines the volume name.
        /// </summary>
        private string name = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateVolumeViewModel" /> class.
        /// </summary>
        /// <param name="dataModel">An instance of <see cref="SystemDataViewModel" /> containing information about the current system.</param>
        /// <exception cref="ArgumentNullException" />
        public CreateVolumeViewModel(SystemDataViewModel dataModel)
        {
            // The activator must exist before WhenActivated is called. Subscriptions below live
            // only while the view model is active and are disposed together on deactivation.
            this.Activator = new ViewModelActivator();

            // A null dataModel throws ArgumentNullException.
            this.DataModel = dataModel ?? throw new ArgumentNullException(nameof(dataModel));

            this.AvailableArraysForSecondVolume = new ObservableCollection<ArrayViewModel>();

            this.WhenActivated(disposable =>
            {
                // The RAID level list is rebuilt before the dependent refresh, because that
                // refresh reads SelectedRaidLevel from SupportedRaidLevels. It also unselects all
                // drives and resets spanning and cache.
                this.WhenPropertyChanged(property => property.DataModel.CurrentController)
                    .Subscribe(propertyValue =>
                    {
                        this.UpdateSupportedRaidLevels(propertyValue.Value.SupportedRaidLevels);

                        /* at least recomputes selected RAID level properties dependencies */
                        this.RefreshPropertiesDependentOnSelectedRaidLevel();
                    })
                    .DisposeWith(disposable);

                // WhenAnyValue emits the current values on subscribe, so this refresh also runs
                // once on each activation.
                this.WhenAnyValue(property => property.DataModel.SelectedDrivesToCreateVolumeCount, property => property.DataModel.SelectedDrivesCount)
                    .Subscribe(_ => this.RefreshPropertiesDependentOnSelectedDriveCount())
                    .DisposeWith(disposable);

                this.WhenAnyValue(property => property.SelectedRaidWriteHoleMode.RwhPolicy)
                    .Subscribe(_ => this.RefreshPropertiesDependentOnSelectedJournalingDrive())
                    .DisposeWith(disposable);

                // The warning is shown when at least one selected drive is not visible before
                // boot.
                this.WhenAnyValue(property => property.DataModel.SelectedDrivesToCreateVolume)
                    .Select(this.AllDrivesPrebootVisible)
                    .BindTo(this, property => property.DisplayConfigureVolumeVisibilityWarning)
                    .DisposeWith(disposable);

                // The VolumePercentage setter has no equality check, so every assignment reaches
                // this refresh.
                this.WhenAnyValue(property => property.VolumePercentage)
                    .Subscribe(_ => this.RefreshPropertiesDependentOnSelectedVolumePercentage())
                    .DisposeWith(disposable);

                /* responds to change of array list to enable or disable array selection pane */
                this.WhenAnyValue(property => property.DataModel.ArraysUnderCurrentController.Count, property => property.DataModel.AvailableVolumes.Count)
                    .Subscribe(_ => this.UpdateArraySelectionVisibility())
                    .DisposeWith(disposable);

                // AutoRefresh re-evaluates the filter when either flag changes on a drive already
                // in the source. Without it, toggling a drive would not move it in or out of the
                // list.
                this.DataModel.DrivesSource.Connect()
                    .AutoRefresh(drive => drive.IsDriveToCreateSelected)
                    .AutoRefresh(drive => drive.IsDriveToKeepDataSelected)
                    .Filter(drive => drive.IsDriveToCreateSelected && !drive.IsDriveToKeepDataSelected && drive.Model.ContainsPartition && !drive.Model.SystemDrive)
                    .Bind(out this.selectedDrivesWithDataLoss)
                    .Subscribe(_ =>
                    {
                        // These properties are computed from the filtered list, so they are raised
                        // on every change to it.
                        this.RaisePropertyChanged(nameof(this.SelectedDrivesWithDataLoss));
                        this.RaisePropertyChanged(nameof(this.DisplayKeepDataOption));
                        this.RaisePropertyChanged(nameof(this.DisplayAdvancedConfigurationPane));
                        this.RaisePropertyChanged(nameof(this.DisplayDataLossConfirmation));
                    })
                    .DisposeWith(disposable);
            });
        }

        /// <summary>
        /// Gets a value indicating whether the performance warning is displayed or not.
        /// </summary>
        public static bool DisplayNvmeConfigureVolumePerformanceWarning => false;

        /// <summary>
        /// Gets the collection of valid RAID levels on the system.
        /// </summary>
        public ObservableCollection<RaidLevelViewModel> SupportedRaidLevels { get; } = new ();

        /// <summary>
        /// Gets object that coordinates initialization (with <see cref="WhenActivated" />) and
        /// deactivation (with <see cref="IDisposable" />) of internal processes in response to the view model being activated and deactivated.
        /// </summary>
        public ViewModelActivator Activator { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the volume should be added to an existing data volume array or not.
        /// </summary>
        public bool AddVolumeToExistingArray
        {
            get
            {
                return this.addVolumeToExistingArray;
            }

            set
            {
                if (this.addVolumeToExistingArray == value)
                {
                    return;
                }

                this.addVolumeToExistingArray = value;
                this.RaisePropertyChanged(nameof(this.AddVolumeToExistingArray));
                this.RaisePropertyChanged(nameof(this.NextButtonToConfirmPageEnabled));
                this.RaisePropertyChanged(nameof(this.NextButtonFromSelectTypePageEnabled));
                this.RaisePropertyChanged(nameof(this.NextButtonToConfirmPageEnabled));
                this.RaisePropertyChanged(nameof(this.AllowToModifySize));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the volume size can be updated or not.
        /// </summary>
        public bool AllowToModifySize
        {
            // The size is fixed when adding to an existing array or keeping data.
            // CreateVolumeAsync then sends 0.
            get { return !this.AddVolumeToExistingArray && !this.KeepDataSelected; }
        }

        /// <summary>
        /// Gets a value indicating whether the drives for journaling are available or not.
        /// </summary>
        public bool AreDrivesForJournalingAvailable => this.DataModel.AvailableDrivesToSetAsJournalingDrive.Count > 0;

        /// <summary>
        /// Gets an observable collection of available arrays that would result in the creation of a second volume.
        /// </summary>
        public ObservableCollection<ArrayViewModel> AvailableArraysForSecondVolume { get; }

        /// <summary>
        /// Gets a value indicating whether the volume should be bootable or not.
        /// </summary>
        public bool BootableVolume => this.DataModel.SelectedDrivesToCreateVolume.All(drive => drive.Model.ControllerId.Equals(this.DataModel.SelectedDrivesToCreateVolume.First().Model.ControllerId));

        /// <summary>
        /// Gets the create volume command.
        /// </summary>
        public RelayCommandAsync CreateVolumeCommand => this.createVolumeCommand ?? (this.createVolumeCommand = new RelayCommandAsync(this.CreateVolumeAsync, this.CanCreateVolume));

        /// <summary>
        /// Gets a value indicating whether the advanced configuration should be displayed.
        /// </summary>
        public bool DisplayAdvancedConfigurationPane => this.DisplayEnableSpanningVolume || this.DisplayKeepDataOption;

        /// <summary>
        /// Gets or sets a value indicating whether the selecting
        /// array configuration should be displayed.
        /// </summary>
        public bool DisplayArraySelection
        {
            get => this.displayArraySelection;
            set => this.RaiseAndSetIfChanged(ref this.displayArraySelection, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the warning about drives not visible before boot should be displayed or not.
        /// </summary>
        public bool DisplayConfigureVolumeVisibilityWarning
        {
            // The getter recomputes the value on every read. The stored field only serves the
            // setter's change notification.
            get => this.displayConfigureVolumeVisibilityWarning = this.AllDrivesPrebootVisible(this.DataModel.SelectedDrivesToCreateVolume);
            set => this.RaiseAndSetIfChanged(ref this.displayConfigureVolumeVisibilityWarning, value);
        }

        /// <summary>
        /// Gets a value indicating whether the data loss confirmation checkbox should be displayed or not.
        /// </summary>
        public bool DisplayDataLossConfirmation => this.SelectedDrivesWithDataLoss != null && this.SelectedDrivesWithDataLoss.Any();

        /// <summary>
        /// Gets a value indicating whether the Enable Spanning VMD checkbox should be displayed.
        /// </summary>
        public bool DisplayEnableSpanningVolume => StorageQueries.IsVmdController(this.DataModel.CurrentController);

        /// <summary>
        /// Gets a value indicating whether the journaling drive should be selected.
        /// </summary>
        public bool DisplayJournalingDriveSelection
        {
            // A null write hole mode counts as not journaling.
            get => this.SelectedRaidWriteHoleMode?.RwhPolicy == ssi_rwh_policy.SSI_RWH_JOURNALING_DRIVE;
        }

        /// <summary>
        /// Gets a value indicating whether the journaling drive warning should be displayed or not.
        /// </summary>
        public bool DisplayJournalingDriveWarning => !this.AreDrivesForJournalingAvailable;

        /// <summary>
        /// Gets a value indicating whether the keep data option should be displayed.
        /// </summary>
        public bool DisplayKeepDataOption
        {
            get
            {
                // The option shows whenever drives would lose data or a keep-data drive is set.
                // Otherwise it shows only if some available drive is flagged for keep data.
                return (this.SelectedDrivesWithDataLoss == null || !this.SelectedDrivesWithDataLoss.Any()) && this.KeepDataDrive == null
                        ? this.DataModel.AvailableDrivesToCreate.Any(drive => drive.IsDriveToKeepDataSelected)
                        : true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the media warning should be displayed.
        /// </summary>
        public bool DisplayMediaWarning
        {
            get
            {
                // The casts require every selected drive on an AHCI controller to be a
                // SataDriveViewModel. The warning shows when SSDs and non-SSDs are mixed.
                if (this.DataModel.CurrentController?.Model.Type == ssi_controller_type.SSI_CNTR_TYPE_AHCI &&
                    this.DataModel.SelectedDrivesToCreateVolumeCount >= 2)
                {
                    SataDriveViewModel firstDrive = (SataDriveViewModel)this.DataModel.SelectedDrivesToCreateVolume[0];
                    return this.DataModel.SelectedDrivesToCreateVolume.Any(drive => ((SataDriveViewModel)drive).SataModel.IsSsd != firstDrive.SataModel.IsSsd);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the RAID write hole mode selection should be displayed or not.
        /// </summary>
        public bool DisplayRaidWriteHoleModeSelection => this.DataModel.CreateVolume.SelectedRaidLevel?.RaidLevel == ssi_raid_level.SSI_RAID_LEVEL_5;

        /// <summary>
        /// Gets a value indicating whether the size warning should be displayed.
        /// </summary>
        public bool DisplaySizeWarning
        {
            get
            {
                if (this.DataModel.SelectedDrivesToCreateVolumeCount < 2)
                {
                    return false;
                }
                else
                {
                    // Both values come from the same selection of at least two drives, so the
                    // maximum is never below the minimum.
                    ulong minimumSize = this.MinimumSizeDrive;
                    ulong maximumSize = this.DataModel.SelectedDrivesToCreateVolume.Select(drive => drive.Model.TotalSize).Max();
                    // For example, drives of 800 GB and 1000 GB give 200 * 100 / 1000 = 20%, which
                    // is above 10%, so the warning is shown. The division is floating point, so an
                    // all-zero maximum gives NaN and no warning.
                    return (double)(maximumSize - minimumSize) * 100 / maximumSize > 10.0;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the volume size coercion warning should be displayed or not.
        /// </summary>
        public bool DisplayVolumeSizeCoercionWarning
        {
            get => this.displayVolumeSizeCoercionWarning;
            protected set => this.RaiseAndSetIfChanged(ref this.displayVolumeSizeCoercionWarning, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the volume creation pane is enabled or not.
        /// </summary>
        public bool Enabled
        {
            get => this.enabled;
            set => this.RaiseAndSetIfChanged(ref this.enabled, value);
        }

        /// <summary>
        /// Gets a value indicating whether the initialize checkbox is enabled or disabled.
        /// </summary>
        public bool EnableInitializeCheckBox
        {
            // Initialize is disabled for RAID 1, when keeping data, and for RAID 5 with five or
            // more drives.
            get => this.DataModel.CreateVolume.SelectedRaidLevel?.RaidLevel != ssi_raid_level.SSI_RAID_LEVEL_1 && !this.KeepDataSelected && (this.DataModel.CreateVolume.SelectedRaidLevel?.RaidLevel != ssi_raid_level.SSI_RAID_LEVEL_5 || this.DataModel.SelectedDrivesToCreateVolumeCount < 5);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Enable Spanning VMD checkbox is checked or not.
        /// </summary>
        public bool EnableSpanningVmd
        {
            get
            {
                return this.enableSpanningVmd;
            }

            set
            {
                if (this.enableSpanningVmd == value)
                {
                    return;
                }

                this.RaiseAndSetIfChanged(ref this.enableSpanningVmd, value);
                // Spanning changes the cross-host rule in UpdateDrivesAvailability. The early
                // return above runs that update only on a real change.
                this.UpdateDrivesAvailability();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Enable Spanning VMD checkbox is enabled or not.
        /// </summary>
        public bool EnableSpanningVmdCheckBox
        {
            get
            {
                /*
                 * Enable Spanning should be enabled by default or
                 * when there are no selected drives but VMD is the only available controller.
                 * If VMD is not a controller, there is no need for enabling spanning, it should be disabled.
                 */
                if (this.DataModel.CurrentController != null && !StorageQueries.IsVmdController(this.DataModel.CurrentController))
                {
                    return false;
                }

                if (!(this.DataModel.SelectedDrivesToCreateVolume.Count > 0))
                {
                    return true;
                }

                // The SCSI host number identifies the controller. The checkbox is enabled only
                // while all selected drives share the first drive's host.
                byte firstSelectedDriveControllerNumber = this.DataModel.SelectedDrivesToCreateVolume[0].Model.ScsiAddress.Host;

                var differentControllers = from selectedDrive in this.DataModel.SelectedDrivesToCreateVolume
                                           where selectedDrive.Model.ScsiAddress.Host != firstSelectedDriveControllerNumber
                                           select new { };

                return !differentControllers.Any();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the volume cache is enabled.
        /// </summary>
        public bool EnableVolumeCache
        {
            get => this.enableVolumeCache;
            set => this.RaiseAndSetIfChanged(ref this.enableVolumeCache, value);
        }

        /// <summary>
        /// Gets a value indicating whether the volume cache checkbox is enabled or not.
        /// </summary>
        public bool EnableVolumeCacheCheckBox
        {
            get => !StorageQueries.IsVmdController(this.DataModel.CurrentController);
        }

        /// <summary>
        /// Gets the error message for the property.
        /// </summary>
        public string Error
        {
            // Per-property errors come from the indexer, so this always returns empty.
            get => string.Empty;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the new volume should be initialized or not.
        /// </summary>
        public bool InitializeVolume
        {
            get => this.initializeVolume;
            set => this.RaiseAndSetIfChanged(ref this.initializeVolume, value);
        }

        /// <summary>
        /// Gets or sets the drive upon which RAID 5 data should be kept.
        /// </summary>
        public DriveViewModel KeepDataDrive
        {
            get => this.keepDataDrive;
            set
            {
                if (ReferenceEquals(this.keepDataDrive, value))
                {
                    return;
                }

                this.keepDataDrive = value;
                this.RaisePropertyChanged(nameof(this.KeepDataDrive));
                this.RaisePropertyChanged(nameof(this.NextButtonToAdvancedPageEnabled));
                this.RaisePropertyChanged(nameof(this.DisplayKeepDataOption));
                this.RaisePropertyChanged(nameof(this.DisplayAdvancedConfigurationPane));
                this.RaisePropertyChanged(nameof(this.DisplayDataLossConfirmation));
                this.RaisePropertyChanged(nameof(this.SelectedDriveLocation));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Keep Data option is enabled or not.
        /// </summary>
        public bool KeepDataEnabled
        {
            // Keep data is allowed only when no selected drive is a system drive.
            get => this.DataModel.SelectedDrivesToCreateVolume.All(drive => !drive.Model.SystemDrive);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the option to keep existing RAID 5 data should be selected.
        /// </summary>
        public bool KeepDataSelected
        {
            get
            {
                return this.keepDataSelected;
            }

            set
            {
                if (this.keepDataSelected == value)
                {
                    return;
                }

                // KeepDataUnselected shares this field, so both names are raised.
                this.keepDataSelected = value;
                this.RaisePropertyChanged(nameof(this.KeepDataSelected));
                this.RaisePropertyChanged(nameof(this.KeepDataUnselected));
                this.RaisePropertyChanged(nameof(this.EnableInitializeCheckBox));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the option to keep existing RAID 5 data should not be selected.
        /// </summary>
        public bool KeepDataUnselected
        {
            // This is the inverse view of the same field. Setting it to false turns keep data on.
            get => !this.keepDataSelected;
            set => this.RaiseAndSetIfChanged(ref this.keepDataSelected, !value);
        }

        /// <summary>
        /// Gets the number of bytes the drive with least space available on controller.
        /// </summary>
        public ulong MinimumSizeDrive => this.DataModel.SelectedDrivesToCreateVolume.Any() ? this.DataModel.SelectedDrivesToCreateVolume.Min(drive => drive.Model.TotalSize) : ulong.MaxValue;

        /// <summary>
        /// Gets a value indicating whether the native Next button should be enabled or not on the RAID level selection page.
        /// </summary>
        public bool NextButtonFromSelectTypePageEnabled
        {
            get
            {
                return this.SelectedRaidLevel != null &&
                    ((this.SelectedRaidLevel.IsSupportedForRaidCreation &&
                        this.DataModel.CurrentController.AvailableDriveCount >= this.SelectedRaidLevel.RaidLevelDescriptor.MinDrivesCount) ||
                        (this.SelectedRaidLevel.IsSupportedForMatrix &&
                         this.SelectedArray != null &&
                         this.AddVolumeToExistingArray));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the reason the Next button might be disabled.
        /// </summary>
        public string NextButtonToAdvancedPageDisabledReason
        {
            get => this.nextButtonToAdvancedPageDisabledReason;
            set => this.RaiseAndSetIfChanged(ref this.nextButtonToAdvancedPageDisabledReason, value);
        }

        /// <summary>
        /// Gets a value indicating whether the native Next button should be enabled or not on the name selection page.
        /// </summary>
        public bool NextButtonToAdvancedPageEnabled
        {
            get
            {
                // Reading this property changes NextButtonToAdvancedPageDisabledReason as a side
                // effect.
                if (this.SelectedRaidLevel == null)
                {
                    return false;
                }

                // When keep data is on, a keep-data drive must be chosen before going on.
                if (this.keepDataSelected && this.KeepDataDrive == null)
                {
                    this.NextButtonToAdvancedPageDisabledReason = IAStorUI.U_8_0_115;
                    return false;
                }

                // The reason is cleared before the drive count check, so a reason written by
                // UpdateDriveCountSupport survives.
                this.NextButtonToAdvancedPageDisabledReason = string.Empty;
                this.nextButtonToAdvancedPageEnabled = this.UpdateDriveCountSupport(this.SelectedRaidLevel, this.DataModel.SelectedDrivesToCreateVolumeCount);
                return this.nextButtonToAdvancedPageEnabled;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the reason the Next button might be disabled.
        /// </summary>
        public string NextButtonToConfirmPageDisabledReason
        {
            get => this.nextButtonToConfirmPageDisabledReason;
            set => this.RaiseAndSetIfChanged(ref this.nextButtonToConfirmPageDisabledReason, value);
        }

        /// <summary>
        /// Gets a value indicating whether the native Next button should be enabled or not on the advanced configuration page.
        /// </summary>
        public bool NextButtonToConfirmPageEnabled
        {
            get
            {
                // The journaling policy needs a journaling drive to be chosen.
                if (this.SelectedRaidWriteHoleMode?.RwhPolicy == ssi_rwh_policy.SSI_RWH_JOURNALING_DRIVE && !this.DataModel.SelectedDrives.Any())
                {
                    this.NextButtonToConfirmPageDisabledReason = IAStorUI.U_8_0_89;
                    return false;
                }

                // An invalid name disables the button without a reason here. The message comes
                // from the indexer instead.
                if (this.DataModel.HelperViewModel.IsVolumeNameCorrect(this.VolumeName) != VolumeNameValidation.Ok)
                {
                    return false;
                }

                this.NextButtonToConfirmPageDisabledReason = string.Empty;

                // Adding to an existing array skips the drive count check, because the members
                // come from the array.
                return this.AddVolumeToExistingArray || (this.SelectedRaidLevel != null && this.UpdateDriveCountSupport(this.SelectedRaidLevel, this.DataModel.SelectedDrivesToCreateVolumeCount));
            }
        }

        /// <summary>
        /// Gets the number of member drives to be displayed in the Confirm page denotation.
        /// </summary>
        public int NumberOfMemberDrives => this.AddVolumeToExistingArray && this.SelectedArray != null ? this.DataModel.AvailableDrives.Count(drive => StorageQueries.IsMemberDrive(drive, this.selectedArray)) : this.DataModel.SelectedDrivesToCreateVolumeCount;

        /// <summary>
        /// Gets or sets a value indicating whether the deleting data should be proceeded or not.
        /// </summary>
        public bool ProceedWithDeletingData
        {
            get => this.DataModel.CreateVolume.proceedWithDeletingData;
            set => this.RaiseAndSetIfChanged(ref this.proceedWithDeletingData, value);
        }

        /// <summary>
        /// Gets the command responsible for selecting new controller on the create volume page.
        /// </summary>
        public RelayCommand SelectControllerCommand
        {
            // Each read creates a new command instance.
            get => new RelayCommand((selectedController) => this.SelectController((ControllerViewModel)selectedController));
        }

        /// <summary>
        /// Gets the select command for a drive to keep data.
        /// </summary>
        public RelayCommandAsync SelectDriveToKeepDataCommand => this.selectDriveToKeepDataCommand ?? (this.selectDriveToKeepDataCommand = new RelayCommandAsync(this.SelectDriveToKeepDataAsync, this.CanSelectDriveToKeepData));

        /// <summary>
        /// Gets or sets the selected array.
        /// </summary>
        public ArrayViewModel SelectedArray
        {
            get
            {
                return this.selectedArray;
            }

            set
            {
                if (this.selectedArray == value)
                {
                    return;
                }

                this.selectedArray = value;
                this.RaisePropertyChanged(nameof(this.SelectedArray));
                this.RaisePropertyChanged(nameof(this.NumberOfMemberDrives));
            }
        }

        /// <summary>
        /// Gets the location of the selected drive to keep data.
        /// </summary>
        public string SelectedDriveLocation
        {
            // This is empty when no keep-data drive is set.
            get => this.KeepDataDrive?.Location ?? string.Empty;
        }

        /// <summary>
        /// Gets the list of drives that will be erased once a new volume is created.
        /// </summary>
        public ReadOnlyObservableCollection<DriveViewModel> SelectedDrivesWithDataLoss
        {
            get => this.selectedDrivesWithDataLoss;
        }

        /// <summary>
        /// Gets the selected RAID level.
        /// </summary>
        public RaidLevelViewModel SelectedRaidLevel => this.SupportedRaidLevels.FirstOrDefault(raidLevel => raidLevel.IsSelected);

        /// <summary>
        /// Gets or sets a value indicating the selected RAID write hole mode.
        /// </summary>
        public RaidWriteHoleViewModel SelectedRaidWriteHoleMode
        {
            get
            {
                return this.selectedRaidWriteHoleMode;
            }

            set
            {
                if (this.selectedRaidWriteHoleMode == value)
                {
                    return;
                }

                this.selectedRaidWriteHoleMode = value;
                this.RaisePropertyChanged(nameof(this.SelectedRaidWriteHoleMode));
                this.RefreshPropertiesDependentOnSelectedJournalingDrive();
            }
        }

        /// <summary>
        /// Gets or sets the strip size.
        /// </summary>
        public StripSizeViewModel SelectedStripSize
        {
            get
            {
                return this.selectedStripSize;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref this.selectedStripSize, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the volume is the system one or not.
        /// </summary>
        public bool SystemVolume => this.DataModel.SelectedDrivesToCreateVolume.Any(drive => drive.Model.SystemDrive);

        /// <summary>
        /// Gets or sets total size of the new volume.
        /// </summary>
        public string TotalSize
        {
            // The value is recomputed from VolumePercentage on every read. The setter is used only
            // for notification.
            get => this.totalSize = this.GetNewVolumeSize(this.VolumePercentage).GetDisplayTotalSize();
            set => this.RaiseAndSetIfChanged(ref this.totalSize, value);
        }

        /// <summary>
        /// Gets or sets the volume name.
        /// </summary>
        public string VolumeName
        {
            get
            {
                return this.name;
            }

            set
            {
                if (this.name == value)
                {
                    return;
                }

                this.name = value;
                this.RaisePropertyChanged(nameof(this.VolumeName));
                // The Next button depends on name validation, so it is raised with the name.
                this.RaisePropertyChanged(nameof(this.NextButtonToConfirmPageEnabled));
            }
        }

        /// <summary>
        /// Gets or sets the percentage of the smallest drive to be allocated to the new volume.
        /// </summary>
        public double VolumePercentage
        {
            get
            {
                return this.volumePercentSize;
            }

            set
            {
                // Every assignment raises, even if the value is the same.
                this.volumePercentSize = value;
                this.RaisePropertyChanged(nameof(this.VolumePercentage));
                this.VolumePercentageDisplay = this.VolumePercentage.GetDisplayVolumePercentage();

                // Only values above 95 show the coercion warning. For example, 95 shows none and
                // 95.5 shows it.
                if (this.VolumePercentage > DefaultVolumePercentageValue)
                {
                    this.DisplayVolumeSizeCoercionWarning = true;
                }
                else
                {
                    this.DisplayVolumeSizeCoercionWarning = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets the percentage of the smallest drive to be allocated to the new volume.
        /// </summary>
        public string VolumePercentageDisplay
        {
            get => this.displayVolumePercentageValue;
            set => this.RaiseAndSetIfChanged(ref this.displayVolumePercentageValue, value);
        }

        /// <summary>
        /// Gets data model containing system information.
        /// </summary>
        private SystemDataViewModel DataModel { get; }

        /// <summary>
        /// Validates provided data input and returns a message about status in case of error.
        /// </summary>
        /// <param name="columnName">Property name of validated member.</param>
        /// <returns>Error message or <see cref="string.Empty" /> if validation passes.</returns>
        public string this[string columnName]
        {
            get
            {
                // Only VolumeName is validated. The literal must match the property name.
                if (columnName == "VolumeName")
                {
                    return VolumeValidation.VolumeNameValidationToString(this.DataModel.HelperViewModel.IsVolumeNameCorrect(this.VolumeName));
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Clear keep data options.
        /// </summary>
        public void ClearKeepDataOptions()
        {
            // Both values are reset before the drive flags, and the dependent properties are
            // raised again afterwards. The setters notify while only one of them has changed.
            this.KeepDataDrive = null;
            this.KeepDataSelected = false;
            foreach (DriveViewModel drive in this.DataModel.SelectedDrivesToCreateVolume)
            {
                drive.IsDriveToKeepDataSelected = false;
                // Every selected drive can be picked as the keep-data drive again.
                drive.IsDriveToKeepDataEnabled = true;
            }

            this.RaisePropertyChanged(nameof(this.NextButtonToAdvancedPageEnabled));
            this.RaisePropertyChanged(nameof(this.AllowToModifySize));
            this.RaisePropertyChanged(nameof(this.EnableInitializeCheckBox));
        }

        /// <summary>
        /// Creates the volume with the selected configuration.
        /// </summary>
        /// <returns>Async task with no result.</returns>
        public async Task CreateVolumeAsync()
        {
            // volumeId stays Empty if creation throws, so the cache step is skipped.
            Guid volumeId = Guid.Empty;

            try
            {
                // Size stays 0 when keeping data or when adding to an existing array, since the
                // size cannot be edited in those cases.
                ulong size = 0;

                // The query is lazy, so membership is evaluated when the management layer
                // enumerates it.
                var managementDrives = this.AddVolumeToExistingArray && this.SelectedArray != null ? this.DataModel.AvailableDrives.Where(drive => StorageQueries.IsMemberDrive(drive, this.SelectedArray)).Select(drive => drive.Model.Id) : this.DataModel.SelectedDrivesToCreateVolume.Select(drive => drive.Model.Id);

                if (!(this.AddVolumeToExistingArray && this.SelectedArray != null) && !this.KeepDataSelected)
                {
                    // The size is computed in bytes and converted to MiB, so 1,073,741,824 bytes
                    // become 1024 MiB.
                    size = this.GetNewVolumeSize(this.VolumePercentage).ConvertBytesToMebiBytes();
                    // A percentage within 0.001 of 100 is sent as 0, the same value used when the
                    // size is not editable.
                    if (Math.Abs(this.VolumePercentage - 100.0) < ToleranceDeltaValue)
                    {
                        size = 0;
                    }
                }

                string volumeName = this.VolumeName;
                var managementController = this.DataModel.CurrentController.Model;
                // Strip size and RAID level are dereferenced without checks. CanCreateVolume
                // guards the command by requiring both.
                var stripSize = this.SelectedStripSize.StripSize;
                var raidLevel = this.SelectedRaidLevel.RaidLevel;
                // Levels without a write hole mode selection fall back to the OFF policy.
                var rwhPolicy = ssi_rwh_policy.SSI_RWH_OFF;
                if (this.SelectedRaidWriteHoleMode != null)
                {
                    rwhPolicy = this.SelectedRaidWriteHoleMode.RwhPolicy;
                }

                var initialize = this.InitializeVolume;
                var keepExistingData = this.keepDataSelected;
                var keepExistingDriveId = this.KeepDataDrive?.Model.Id ?? Guid.Empty;
                // The first entry of SelectedDrives is used as the journaling drive.
                // NextButtonToConfirmPageEnabled requires it when the journaling write hole policy
                // is selected.
                var journalingDriveId = this.DataModel.SelectedDrives.Count > 0 ? this.DataModel.SelectedDrives[0].Model.Id : Guid.Empty;

                (ssi_status status, volumeId) = this.DataModel.Management.CreateVolume(
                    ref managementController,
                    ref managementDrives,
                    ref volumeName,
                    stripSize,
                    raidLevel,
                    size,
                    initialize,
                    keepExistingData,
                    rwhPolicy,
                    ref keepExistingDriveId,
                    ref journalingDriveId);

                if (status == ssi_status.SSI_STATUS_SUCCESS)
                {
                    // The dialog must run on the UI thread. When there is no main MetroWindow, no
                    // message is shown.
                    await CurrentDispatcher.Invoke(async () =>
                    {
                        var window = Application.Current?.MainWindow as MahApps.Metro.Controls.MetroWindow;

                        if (window != null)
                        {
                            // The success message depends on whether a keep-data drive was set.
                            await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(window, IAStorUI.UD_1_0_401, this.KeepDataDrive != null ? IAStorUI.UD_1_0_185 : IAStorUI.UD_1_0_402, MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative, new MahApps.Metro.Controls.Dialogs.MetroDialogSettings { AffirmativeButtonText = IAStorUI.U_1_0_122 });
                        }
                    });
                }
            }
            catch (NativeSsiException ex)
            {
                // The printable message depends on whether keep data was selected. Exception types
                // other than these two propagate and skip the navigation below.
                await CurrentDispatcher.Invoke(() => this.DataModel.DialogProvider.ShowErrorDialogAsync(IAStorUI.U_8_0_149, ex.Status.ToPrintableMessage(this.keepDataSelected)));
            }
            catch (NativeVrocException)
            {
                await CurrentDispatcher.Invoke(() => this.DataModel.DialogProvider.ShowErrorDialogAsync(IAStorUI.U_8_0_149, IAStorUI.U_8_0_140));
            }

            // The cache policy is applied only for a volume id returned by creation and only when
            // the checkbox is set. A failure here shows an error but leaves the created volume in
            // place.
            if (this.EnableVolumeCache && !volumeId.IsEmpty)
            {
                CurrentDispatcher.Invoke(() =>
                    {
                        try
                        {
                            var managementController = this.DataModel.CurrentController.Model;
                            this.DataModel.Management.SetVolumeCachePolicyFromManagedGuid(ref managementController, ref volumeId, ssi_volume_cache_policy.SSI_VOLUME_CACHE_POLICY_WB_BACK_PROTECTED);
                        }
                        catch (NativeVrocException ex)
                        {
                            this.DataModel.DialogProvider.ShowErrorDialogAsync(IAStorUI.U_8_0_153, ex);
                        }
                    });
            }

            // Navigation to Home also happens after the error dialogs of the two caught exception
            // types.
            this.DataModel.Model.ChangeHamburgerPageIndex(HamburgerSelectedIndex.Home.GetHashCode(), this.DataModel.Model.ControllerInformation, false, false);
        }

        /// <summary>
        /// Initializes default values.
        /// </summary>
        public void InitializeDefaults()
        {
            this.EnableSpanningVmd = false;
            this.VolumePercentage = DefaultVolumePercentageValue;
            this.InitializeVolume = false;
            this.EnableVolumeCache = false;
            this.VolumeName = this.DataModel.GetNextName();
            this.SelectedArray = null;
            this.AddVolumeToExistingArray = false;
            this.DataModel.HelperViewModel.CleanAllSelectedItems();
            // KeepDataDrive is cleared before KeepDataSelected, so the final notifications reflect
            // both being reset.
            this.KeepDataDrive = null;
            this.KeepDataSelected = false;
            this.ProceedWithDeletingData = false;
            this.RaisePropertyChanged(nameof(this.DisplayKeepDataOption));

            // First throws InvalidOperationException when no controller supports any RAID level.
            // UpdateCreationAvailability reports that case through Enabled.
            ControllerViewModel defaultControllerToBeDisplayed = this.DataModel.AvailableControllers.First(controller => controller.SupportedRaidLevels.Any(level => level.IsSupported));
            // While the view model is active, assigning CurrentController rebuilds the RAID level
            // list through the subscription.
            this.DataModel.CurrentController = defaultControllerToBeDisplayed;

            this.RaisePropertyChanged(nameof(this.DisplayEnableSpanningVolume));
            this.RaisePropertyChanged(nameof(this.DisplayAdvancedConfigurationPane));

            // The controller's first supported level is marked selected directly after the
            // controller switch.
            defaultControllerToBeDisplayed.IsSelected = true;
            RaidLevelViewModel defaultSelectedRaidLevelViewModel = defaultControllerToBeDisplayed.SupportedRaidLevels.First(level => level.IsSupported);
            defaultSelectedRaidLevelViewModel.IsSelected = true;
            this.RaisePropertyChanged(nameof(this.SupportedRaidLevels));
            // This is null when the default level has no write hole modes.
            this.SelectedRaidWriteHoleMode = defaultSelectedRaidLevelViewModel.SupportedRwhModes.FirstOrDefault();
        }

        /// <summary>
        /// Refreshes display options that depend on other properties being set.
        /// </summary>
        public void RefreshPropertiesDependentOnSelectedDriveCount()
        {
            this.RaisePropertyChanged(nameof(this.TotalSize));
            this.RaisePropertyChanged(nameof(this.DisplaySizeWarning));
            this.RaisePropertyChanged(nameof(this.NextButtonToAdvancedPageEnabled));
            this.RaisePropertyChanged(nameof(this.DisplayMediaWarning));
            this.RaisePropertyChanged(nameof(this.EnableSpanningVmdCheckBox));
            this.RaisePropertyChanged(nameof(this.DisplayJournalingDriveSelection));
            this.RaisePropertyChanged(nameof(this.NextButtonToConfirmPageEnabled));
            this.RaisePropertyChanged(nameof(this.SystemVolume));
            this.RaisePropertyChanged(nameof(this.BootableVolume));
            this.RaisePropertyChanged(nameof(this.KeepDataEnabled));
            this.RaisePropertyChanged(nameof(this.NumberOfMemberDrives));

            // ValidateKeepData runs before UpdateDrivesAvailability because it may set or clear
            // KeepDataDrive, and the availability rules for size and for the system drive read
            // that drive.
            this.ValidateKeepData();
            this.UpdateDrivesAvailability();
            this.UpdateDrivesForJournalingDriveAvailability();
            // On VMD with RAID 5, the default strip size depends on the drive count, so it is
            // recomputed here.
            if (this.DataModel.CurrentController?.Model.Type == ssi_controller_type.SSI_CNTR_TYPE_VMD &&
                   this.SelectedRaidLevel?.RaidLevel == ssi_raid_level.SSI_RAID_LEVEL_5)
            {
                this.SetStripSize();
            }

            // This overrides the user's choice on every drive count change. Only RAID 5 with five
            // or more drives is initialized: four drives give false and five give true. It matches
            // EnableInitializeCheckBox, which locks the checkbox in exactly that case.
            this.InitializeVolume = this.DataModel.CreateVolume.SelectedRaidLevel?.RaidLevel == ssi_raid_level.SSI_RAID_LEVEL_5 && !(this.DataModel.SelectedDrivesToCreateVolumeCount < 5);
        }

        /// <summary>
        /// Refreshes display options that depend on other properties being set.
        /// </summary>
        public void RefreshPropertiesDependentOnSelectedVolumePercentage()
        {
            // Both properties depend on the volume percentage.
            this.RaisePropertyChanged(nameof(this.TotalSize));
            this.RaisePropertyChanged(nameof(this.DisplaySizeWarning));
        }

        /// <summary>
        /// Refreshes display options that depend on other properties being set.
        /// </summary>
        public void RefreshPropertiesDependentOnSelectedJournalingDrive()
        {
            this.RaisePropertyChanged(nameof(this.DisplayJournalingDriveSelection));
            this.RaisePropertyChanged(nameof(this.NextButtonToConfirmPageEnabled));
            this.RaisePropertyChanged(nameof(this.SelectedRaidWriteHoleMode));
            this.RaisePropertyChanged(nameof(this.DisplayJournalingDriveSelection));
            this.RaisePropertyChanged(nameof(this.DisplayRaidWriteHoleModeSelection));
            this.UpdateDrivesForJournalingDriveAvailability();
        }

        /// <summary>
        /// Refreshes display options that depend on other properties being set.
        /// </summary>
        public void RefreshPropertiesDependentOnSelectedRaidLevel()
        {
            // The current write hole mode is kept only if the new level supports it. Otherwise the
            // level's first mode is used, or null. The != true test also resets the mode when no
            // level is selected.
            if (this.SelectedRaidLevel?.SupportedRwhModes.Contains(this.SelectedRaidWriteHoleMode) != true)
            {
                this.SelectedRaidWriteHoleMode = this.SelectedRaidLevel?.SupportedRwhModes.FirstOrDefault();
            }

            this.RaisePropertyChanged(nameof(this.SelectedRaidLevel));
            this.RaisePropertyChanged(nameof(this.NextButtonFromSelectTypePageEnabled));
            this.RaisePropertyChanged(nameof(this.SelectedRaidWriteHoleMode));
            this.RaisePropertyChanged(nameof(this.DisplayJournalingDriveSelection));
            this.RaisePropertyChanged(nameof(this.DisplayRaidWriteHoleModeSelection));
            this.RaisePropertyChanged(nameof(this.NextButtonToAdvancedPageEnabled));

            // RAID 1 is never initialized, which matches EnableInitializeCheckBox.
            if (this.SelectedRaidLevel?.RaidLevel == ssi_raid_level.SSI_RAID_LEVEL_1)
            {
                this.InitializeVolume = false;
            }

            this.RaisePropertyChanged(nameof(this.EnableInitializeCheckBox));

            // SetStripSize dereferences SelectedRaidLevel, so it needs this guard.
            if (this.SelectedRaidLevel != null)
            {
                this.SetStripSize();
            }

            this.RaisePropertyChanged(nameof(this.InitializeVolume));
            // Changing the level resets spanning, cache and the drive selection, and rebuilds the
            // array list. Unselecting drives triggers the drive count refresh.
            this.EnableSpanningVmd = false;
            this.EnableVolumeCache = false;
            this.DataModel.UnselectAllDrives();
            this.UpdateArraySelectionVisibility();
        }

        /// <summary>
        /// Selects the Keep Data option.
        /// </summary>
        public void SelectKeepDataOption()
        {
            /*
             * Driven by business logic choosing Keep Data means that
             * it is required for the user to select which drive should keep the data.
             * We cannot leave Next button enabled because when user tries to press Next button
             * with no drive selected the native wizard will not provide the hook to execute the code to
             * handle missing information.
             */
            this.RaisePropertyChanged(nameof(this.NextButtonToAdvancedPageEnabled));
            this.RaisePropertyChanged(nameof(this.AllowToModifySize));

            /*
             * Keep Data Selected mean that it is not possible to initialize
             */
            this.InitializeVolume = false;
        }

        /// <summary>
        /// Sets the strip size combo box values.
        /// </summary>
        public void SetStripSize()
        {
            // The default comes from the level, drive count and controller. Requires
            // SelectedRaidLevel to be non-null.
            ssi_strip_size defaultStripSize = StorageHelpers.GetDefaultStripSize(this.SelectedRaidLevel, this.DataModel.SelectedDrivesToCreateVolumeCount, this.DataModel.CurrentController).StripSize;

            // If the default is not in the level's list, the first supported size is used. The
            // result is null if the list is empty.
            this.SelectedStripSize = this.SelectedRaidLevel.SupportedStripSizes.FirstOrDefault(stripSize => stripSize.StripSize == defaultStripSize) ?? this.SelectedRaidLevel.SupportedStripSizes.FirstOrDefault();
        }

        /// <summary>
        /// Updates the visibility of array configuration page.
        /// </summary>
        public void UpdateArraySelectionVisibility()
        {
            List<ArrayViewModel> availableArrays = new List<ArrayViewModel>();

            this.DisplayArraySelection = false;

            // With no level, no controller or no arrays, the selection stays hidden and the
            // collection is left as it was.
            if (this.SelectedRaidLevel == null || this.DataModel.CurrentController == null || this.DataModel.CurrentController.ArrayCount == 0)
            {
                return;
            }

            foreach (ArrayViewModel array in this.DataModel.ArraysUnderCurrentController)
            {
                VolumeViewModel[] volumes = this.DataModel.AvailableVolumes.Where(volume => volume.Model.ArrayId.Equals(array.Model.Id)).ToArray();

                // An array qualifies only if it has room for another volume and all its volumes
                // are normal and return true from CanIncreaseSize.
                if (volumes.Length >= array.MaxVolumesPerArray || volumes.Any(volume => !StorageQueries.IsNormal(volume)) || volumes.Any(volume => !volume.CanIncreaseSize()))
                {
                    continue;
                }

                ControllerViewModel targetController = StorageQueries.GetTargetController(this.DataModel.AvailableControllers, array.Model.ControllerId, this.DataModel);

                // On advanced SKU VMD controllers, arrays that hold the system volume are
                // excluded.
                if (targetController.Model.Type == ssi_controller_type.SSI_CNTR_TYPE_VMD && ((VmdController)targetController.Model).SkuMode == ssi_sku_mode.SSI_SKU_MODE_ADVANCED && volumes.Any(volume => volume.Model.SystemVolume))
                {
                    continue;
                }

                int driveCountOfArray = this.DataModel.AvailableDrives.Count(drive => StorageQueries.IsMemberDrive(drive, array));

                // The comparisons are lifted to int?, so a null descriptor makes both false and
                // the array is skipped.
                if (!(driveCountOfArray >= this.SelectedRaidLevel.RaidLevelDescriptor?.MinDrivesCount) || !(driveCountOfArray <= this.SelectedRaidLevel.RaidLevelDescriptor?.MaxDrivesCount))
                {
                    continue;
                }

                this.DisplayArraySelection = true;
                availableArrays.Add(array);
            }

            CurrentDispatcher.Invoke(() =>
            {
                this.AvailableArraysForSecondVolume.Clear();
                this.AvailableArraysForSecondVolume.AddRange(availableArrays);
            });

            // This becomes the first qualifying array, or null when none qualify.
            this.SelectedArray = this.AvailableArraysForSecondVolume.FirstOrDefault();
            this.RaisePropertyChanged(nameof(this.NextButtonFromSelectTypePageEnabled));
        }

        /// <summary>
        /// Updates the availability of creation by enabling create button or showing the reason of it being disabled.
        /// </summary>
        public void UpdateCreationAvailability()
        {
            // Enabled becomes true only if some controller supports at least one RAID level.
            this.Enabled = false;

            foreach (ControllerViewModel controller in this.DataModel.AvailableControllers)
            {
                if (!controller.SupportedRaidLevels.Any(level => level.IsSupported))
                {
                    continue;
                }

                this.Enabled = true;
                break;
            }

            this.RaisePropertyChanged(nameof(this.NextButtonFromSelectTypePageEnabled));
        }

        /// <summary>
        /// Updates the drives available for volume.
        /// </summary>
        public void UpdateDrivesAvailability()
        {
            // With nothing selected, only the advanced SKU system drive rule applies.
            if (this.DataModel.SelectedDrivesToCreateVolumeCount == 0)
            {
                foreach (DriveViewModel availableDrive in this.DataModel.AvailableDrivesToCreate)
                {
                    availableDrive.IsDriveToCreateEnabled = true;

                    var enabledReasonBuilder = new StringBuilder();

                    enabledReasonBuilder.AppendLine(IAStorUI.U_8_0_81);

                    if (StorageQueries.IsVmdController(this.DataModel.CurrentController) && availableDrive.Model.SystemDrive && ((VmdController)this.DataModel.CurrentController.Model).SkuMode == ssi_sku_mode.SSI_SKU_MODE_ADVANCED)
                    {
                        availableDrive.IsDriveToCreateEnabled = false;
                        enabledReasonBuilder.AppendLine(IAStorUI.U_8_0_171);
                    }

                    if (!availableDrive.IsDriveToCreateEnabled)
                    {
                        availableDrive.CreateDisabledReason = enabledReasonBuilder.ToString();
                    }
                }

                return;
            }

            // The first selected drive is the reference that every other candidate is compared
            // against for host, block size, encryption and vendor.
            var equalController = this.DataModel.SelectedDrivesToCreateVolume[0];

            foreach (DriveViewModel availableDrive in this.DataModel.AvailableDrivesToCreate)
            {
                // Each drive is re-enabled first and the rules below only disable it, so a drive
                // is enabled only if it passes every rule. Each failing rule appends its own line
                // under the heading line.
                availableDrive.IsDriveToCreateEnabled = true;

                var enabledReasonBuilder = new StringBuilder();

                enabledReasonBuilder.AppendLine(IAStorUI.U_8_0_81);

                // A drive smaller than the keep-data drive cannot join, because the kept data must
                // fit on every member.
                if (this.KeepDataDrive != null && availableDrive.Model.TotalSize < this.KeepDataDrive.Model.TotalSize)
                {
                    availableDrive.IsDriveToCreateEnabled = false;
                    enabledReasonBuilder.AppendLine(IAStorUI.U_8_0_84);
                }

                if (StorageQueries.IsVmdController(this.DataModel.CurrentController) && availableDrive.Model.SystemDrive && ((VmdController)this.DataModel.CurrentController.Model).SkuMode == ssi_sku_mode.SSI_SKU_MODE_ADVANCED)
                {
                    availableDrive.IsDriveToCreateEnabled = false;
                    enabledReasonBuilder.AppendLine(IAStorUI.U_8_0_171);
                }

                // Without a keep-data drive, a system drive larger than the smallest selected
                // drive is disabled.
                if (this.KeepDataDrive == null && availableDrive.Model.SystemDrive && this.DataModel.SelectedDrivesToCreateVolume.Count > 0 && availableDrive.Model.TotalSize > this.DataModel.SelectedDrivesToCreateVolume.Select(selectedDrive => selectedDrive.Model.TotalSize).Min())
                {
                    availableDrive.IsDriveToCreateEnabled = false;
                    enabledReasonBuilder.AppendLine(IAStorUI.U_8_0_116);
                }

                // A drive on a different SCSI host can join only when spanning is enabled. It
                // never can when either it or the reference drive is a system drive.
                if (equalController.Model.ScsiAddress.Host != availableDrive.Model.ScsiAddress.Host && (!this.EnableSpanningVmd || availableDrive.Model.SystemDrive || equalController.Model.SystemDrive))
                {
                    availableDrive.IsDriveToCreateEnabled = false;
                    enabledReasonBuilder.AppendLine(IAStorUI.U_8_0_82);
                }

                if (equalController.Model.LogicalBlockSize != availableDrive.Model.LogicalBlockSize)
                {
                    availableDrive.IsDriveToCreateEnabled = false;
                    enabledReasonBuilder.AppendLine(IAStorUI.U_8_0_83);
                }

                if (equalController.Model.EncryptionStatus != availableDrive.Model.EncryptionStatus)
                {
                    availableDrive.IsDriveToCreateEnabled = false;
                    enabledReasonBuilder.AppendLine(IAStorUI.U_8_6_11);
                }

                // On an advanced SKU VMD controller with NVMe drives on both sides, a system drive
                // may only be combined with drives whose VendorId is 0x8086. The check is made in
                // both directions.
                if (StorageQueries.IsVmdController(this.DataModel.CurrentController) && ((VmdController)this.DataModel.CurrentController.Model).SkuMode == ssi_sku_mode.SSI_SKU_MODE_ADVANCED && equalController.Model.Type == ssi_drive_type.SSI_DEVICE_NVME && availableDrive.Model.Type == ssi_drive_type.SSI_DEVICE_NVME)
                {
                    if (((VmdDrive)availableDrive.Model).VendorId != 0x8086 && equalController.Model.SystemDrive)
                    {
                        availableDrive.IsDriveToCreateEnabled = false;
                        enabledReasonBuilder.AppendLine(IAStorUI.UD_5_2_6);
                    }

                    if (((VmdDrive)equalController.Model).VendorId != 0x8086 && availableDrive.Model.SystemDrive)
                    {
                        availableDrive.IsDriveToCreateEnabled = false;
                        enabledReasonBuilder.AppendLine(IAStorUI.UD_5_2_6);
                    }
                }

                if (!availableDrive.IsDriveToCreateEnabled)
                {
                    availableDrive.CreateDisabledReason = enabledReasonBuilder.ToString();
                }

                // This runs after the reason is written, so a drive with IsDriveSelected is
                // disabled for creation without any reason text.
                if (availableDrive.IsDriveSelected)
                {
                    availableDrive.IsDriveToCreateEnabled = false;
                }
            }
        }

        /// <summary>
        /// Updates the drives available for journaling drive.
        /// </summary>
        public void UpdateDrivesForJournalingDriveAvailability()
        {
            // With no journaling drive chosen, a candidate must match the first selected member
            // drive's host (unless spanning is on) and its block size. It must also match the
            // selection's encryption status.
            if (this.DataModel.SelectedDrives.Count == 0)
            {
                foreach (DriveViewModel availableDrive in this.DataModel.AvailableDrivesToSetAsJournalingDrive)
                {
                    availableDrive.IsDriveEnabled = true;

                    var enabledReasonBuilder = new StringBuilder();

                    enabledReasonBuilder.AppendLine(IAStorUI.U_8_0_81);

                    if (!this.EnableSpanningVmd && this.DataModel.SelectedDrivesToCreateVolumeCount != 0 && this.DataModel.SelectedDrivesToCreateVolume[0].Model.ScsiAddress.Host != availableDrive.Model.ScsiAddress.Host)
                    {
                        availableDrive.IsDriveEnabled = false;
                        enabledReasonBuilder.AppendLine(IAStorUI.U_8_0_82);
                    }

                    if (this.DataModel.SelectedDrivesToCreateVolumeCount != 0 && this.DataModel.SelectedDrivesToCreateVolume[0].Model.LogicalBlockSize != availableDrive.Model.LogicalBlockSize)
                    {
                        availableDrive.IsDriveEnabled = false;
                        enabledReasonBuilder.AppendLine(IAStorUI.U_8_0_83);
                    }

                    if (availableDrive.Model.EncryptionStatus != this.DataModel.SelectedDrivesEncryptionStatus())
                    {
                        availableDrive.IsDriveEnabled = false;
                        enabledReasonBuilder.AppendLine(IAStorUI.U_8_6_11);
                    }

                    if (!availableDrive.IsDriveEnabled)
                    {
                        availableDrive.ActionDisabledReason = enabledReasonBuilder.ToString();
                    }
                }

                return;
            }

            // Once a journaling drive is chosen, only the chosen drive stays enabled. At most one
            // can be picked, and it can still be unselected.
            foreach (DriveViewModel availableDrive in this.DataModel.AvailableDrivesToSetAsJournalingDrive)
            {
                availableDrive.IsDriveEnabled = availableDrive.IsDriveSelected;
            }
        }

        /// <summary>
        /// Checks if there is a need to reset Keep Data options because
        /// the selected disk is not valid anymore.
        /// </summary>
        public void ValidateKeepData()
        {
            // Drive equality with a null KeepDataDrive never matches, so with no keep-data drive
            // the options are cleared on every call.
            if (!this.DataModel.SelectedDrivesToCreateVolume.Any(drive => drive.Equals(this.KeepDataDrive)))
            {
                this.KeepDataSelected = false;
                this.ClearKeepDataOptions();
            }

            // A selected system drive always becomes the keep-data drive, and keep data is
            // switched on for it.
            DriveViewModel systemDrive = this.DataModel.SelectedDrivesToCreateVolume.FirstOrDefault(drive => drive.Model.SystemDrive);

            // When the system drive is already the keep-data drive, nothing more is done, so the
            // notifications are not raised again.
            if (systemDrive == null || ReferenceEquals(this.KeepDataDrive, systemDrive))
            {
                return;
            }

            this.KeepDataSelected = true;
            this.KeepDataDrive = systemDrive;
            this.RaisePropertyChanged(nameof(this.EnableInitializeCheckBox));
            this.SelectKeepDataOption();
        }

        /// <summary>
        /// Determines if Next button can be enabled when moving to Confirm page.
        /// </summary>
        /// <returns>True if data is valid, false otherwise.</returns>
        protected bool CanCreateVolume()
        {
            // Creation also requires the data loss confirmation to be accepted whenever it is
            // shown.
            return this.DataModel.CurrentController?.Model != null && this.SelectedStripSize?.StripSize != null && this.SelectedRaidLevel?.RaidLevel != null &&
                (this.AddVolumeToExistingArray || this.UpdateDriveCountSupport(this.SelectedRaidLevel, this.DataModel.SelectedDrivesToCreateVolumeCount)) &&
                (!this.DisplayDataLossConfirmation || this.ProceedWithDeletingData);
        }

        private bool AllDrivesPrebootVisible(ReadOnlyObservableCollection<DriveViewModel> driveList)
        {
            // All over an empty selection is true, so no warning is shown with no drives.
            bool allVisible = driveList.All(disk => disk.Model.PreBootVisible);

            return !allVisible;
        }

        private bool CanSelectDriveToKeepData()
        {
            // The keep-data drive picker is available only when drives are selected, keep data is
            // on and no system drive is selected. A system drive is assigned automatically by
            // ValidateKeepData instead.
            return this.DataModel.SelectedDrivesToCreateVolumeCount > 0 && this.KeepDataSelected && this.DataModel.SelectedDrivesToCreateVolume.All(drive => !drive.Model.SystemDrive);
        }

        /// <summary>
        /// Estimates the size of the new volume.
        /// </summary>
        /// <param name="volumeSizePercentage">Percentage of the drive to be used as volume.</param>
        /// <returns>The estimated size of the new volume in bytes.</returns>
        private ulong GetNewVolumeSize(double volumeSizePercentage)
        {
            // With no drives, MinimumSizeDrive is ulong.MaxValue. A null level gives 0. For
            // example, a smallest drive of 500,000,000,000 bytes at 95% passes 475,000,000,000
            // bytes per drive to EstimateVolumeSize along with the drive count.
            return this.SelectedRaidLevel?.EstimateVolumeSize((uint)this.DataModel.SelectedDrivesToCreateVolumeCount, (ulong)Math.Round(this.MinimumSizeDrive * volumeSizePercentage / 100)) ?? 0;
        }

        /// <summary>
        /// Selects controller on the volume launch page.
        /// </summary>
        /// <param name="selectedController">Controller to be selected.</param>
        private void SelectController(ControllerViewModel selectedController)
        {
            // Drives are unselected before the controller changes. The controller change then
            // rebuilds the RAID level list through the subscription.
            this.DataModel.UnselectAllDrives();
            this.DataModel.CurrentController = selectedController;
            this.KeepDataDrive = null;
            this.KeepDataSelected = false;
            this.ProceedWithDeletingData = false;

            this.RaisePropertyChanged(nameof(this.DisplayKeepDataOption));
            this.RaisePropertyChanged(nameof(this.DisplayEnableSpanningVolume));
            this.RaisePropertyChanged(nameof(this.DisplayAdvancedConfigurationPane));
            this.RaisePropertyChanged(nameof(this.EnableSpanningVmdCheckBox));
            this.EnableSpanningVmd = false;
            this.RaisePropertyChanged(nameof(this.EnableVolumeCacheCheckBox));
            this.EnableVolumeCache = false;
        }

        /// <summary>
        /// Disk selection for the drive to keep data.
        /// </summary>
        /// <returns>Async task with no result.</returns>
        private async Task SelectDriveToKeepDataAsync()
        {
            try
            {
                await CurrentDispatcher.Invoke(async () =>
                {
                    // A null result clears the keep-data drive through the setter, which raises
                    // its dependents.
                    this.KeepDataDrive = await this.DataModel.DialogProvider.ShowSelectDriveToKeepDataDialog();
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Determines from the drive count whether the RAID level is supported.
        /// </summary>
        /// <param name="raidLevel">The RAID Level to check.</param>
        /// <param name="driveCount">The drive count to check.</param>
        /// <returns>True, if the check is successful. False, if not.</returns>
        private bool UpdateDriveCountSupport(RaidLevelViewModel raidLevel, int driveCount)
        {
            // A level without a descriptor is rejected without setting a reason.
            if (raidLevel.RaidLevelDescriptor == null)
            {
                return false;
            }

            // Every failing branch writes NextButtonToAdvancedPageDisabledReason, even when
            // another property is doing the checking. The success path leaves the reason as it
            // was, so callers clear it first.
            if (driveCount < raidLevel.RaidLevelDescriptor.MinDrivesCount)
            {
                this.NextButtonToAdvancedPageDisabledReason = string.Format(CultureInfo.CurrentCulture, IAStorUI.U_8_0_31, raidLevel.RaidLevelDescriptor.MinDrivesCount);
                return false;
            }

            if (driveCount > raidLevel.RaidLevelDescriptor.MaxDrivesCount)
            {
                this.NextButtonToAdvancedPageDisabledReason = string.Format(CultureInfo.CurrentCulture, IAStorUI.U_8_0_32, raidLevel.RaidLevelDescriptor.MaxDrivesCount);
                return false;
            }

            // For example, with a descriptor of min 2, max 4 and EvenDriveCount, three drives pass
            // the range checks but fail the parity check here.
            if (raidLevel.RaidLevelDescriptor.OddDriveCount && driveCount % 2 != 1)
            {
                this.NextButtonToAdvancedPageDisabledReason = IAStorUI.U_8_0_87;
                return false;
            }

            // When neither parity flag applies, any count within the range passes.
            if (!raidLevel.RaidLevelDescriptor.EvenDriveCount || driveCount % 2 == 0)
            {
                return true;
            }

            this.NextButtonToAdvancedPageDisabledReason = IAStorUI.U_8_0_88;
            return false;
        }

        /// <summary>
        /// Updates the available RAID levels.
        /// </summary>
        /// <param name="updatedRaidLevelViewModels">A list of the new RAID levels.</param>
        private void UpdateSupportedRaidLevels(IReadOnlyCollection<RaidLevelViewModel> updatedRaidLevelViewModels)
        {
            // The previous selection is captured before the flags are cleared, because
            // SelectedRaidLevel is derived from the IsSelected flags.
            RaidLevelViewModel previouslySelectedRaidLevel = this.SelectedRaidLevel;

            foreach (RaidLevelViewModel updatedRaidLevelViewModel in updatedRaidLevelViewModels)
            {
                // All flags in the new list are cleared first, so that at most one level ends up
                // selected.
                updatedRaidLevelViewModel.IsSelected = false;
            }

            // With no previous selection, the first supported level is chosen. If none is
            // supported, nothing is selected.
            if (previouslySelectedRaidLevel == null)
            {
                var firstSupportedRaidLevel = updatedRaidLevelViewModels.FirstOrDefault(raidLevel => raidLevel.IsSupported);

                if (firstSupportedRaidLevel != null)
                {
                    firstSupportedRaidLevel.IsSelected = true;
                }
            }
            else
            {
                // The same RAID level is kept if the new controller lists it and supports it.
                // Otherwise the first supported level is chosen. If the new list lacks the level
                // entirely, nothing is selected.
                var matchingRaidLevel = updatedRaidLevelViewModels.FirstOrDefault(raidLevel => raidLevel.RaidLevel == previouslySelectedRaidLevel.RaidLevel);

                if (matchingRaidLevel != null)
                {
                    if (!matchingRaidLevel.IsSupported)
                    {
                        matchingRaidLevel = updatedRaidLevelViewModels.FirstOrDefault(raidLevel => raidLevel.IsSupported);
                    }

                    if (matchingRaidLevel != null)
                    {
                        matchingRaidLevel.IsSelected = true;
                    }
                }
            }

            // The bound collection is replaced on the dispatcher because the view observes it.
            CurrentDispatcher.Invoke(() =>
            {
                this.SupportedRaidLevels.Clear();
                this.SupportedRaidLevels.AddRange(updatedRaidLevelViewModels);
            });
            this.RaisePropertyChanged(nameof(this.SupportedRaidLevels));
            this.RaisePropertyChanged(nameof(this.NextButtonFromSelectTypePageEnabled));
        }
    }
}
