/*
 * A wizard-style view model that gathers the settings for a new RAID volume: the controller, RAID
 * level, member drives, keep-data drive, journaling drive, strip size, size percentage and name.
 * It then creates the volume through DataModel.Management. Reactive subscriptions made on
 * activation watch the shared SystemDataViewModel and drive flags, and call the Refresh* and
 * Update* methods. Those methods raise change notifications for computed properties and
 * re-evaluate which drives can be picked. Several computed getters also write disabled-reason
 * strings as a side effect, so reading an Enabled property can change the text the UI shows.
 * CreateVolumeAsync reads the gathered state, creates the volume, then optionally enables cache
 * and initializes the new volume before navigating home.
 */
using DynamicData;
using DynamicData.Binding;
using IxraDor.CommunicationPipeline.Data.Dispatcher;
using IxraDor.DataConverters;
using IAStorUI.Helpers;
using IAStorUI.Validation;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using ReactiveUI;
using SSI_Managed;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using Guid = SSI_Managed.Guid;
using UIResources = L10N.IAStorUI;

namespace IAStorUI.Pages.ViewModels
{
    /// <summary>
    /// Create Volume page View Model
    /// </summary>
    public class CreateVolumeViewModel : BaseViewModel, IDataErrorInfo, IActivatableViewModel
    {
        /// <summary>
        /// Tolerance used when comparing the double VolumePercentage to 100. For example, 99.9995
        /// counts as 100 and 99.9 does not.
        /// </summary>
        public static readonly double ToleranceDeltaValue = 0.001;
        /// <summary>
        /// Starting size percentage; any percentage above it turns on the size-coercion warning.
        /// </summary>
        private const double DefaultVolumePercentageValue = 95;
        private bool addVolumeToExistingArray;
        private RelayCommandAsync createVolumeCommand;
        private bool displayArraySelection;
        private bool displayConfigureVolumeVisibilityWarning;
        private bool displayJournalingDriveSelection;
        private bool displayVolumeSizeCoercionWarning;
        private bool enabled;
        private bool enableSpanningVmd;
        private bool enableVolumeCache;
        private bool initializeVolume;
        private DriveViewModel keepDataDrive;
        private bool keepDataSelected;
        private bool nextButtonToAdvancedPageEnabled;
        private bool proceedWithDeletingData;
        private RelayCommandAsync selectDriveToKeepDataCommand;
        private ArrayViewModel selectedArray;
        private ReadOnlyObservableCollection<DriveViewModel> selectedDrivesWithDataLoss;
        private RaidWriteHoleViewModel selectedRaidWriteHoleMode;
        private StripSizeViewModel selectedStripSize;
        private string displayVolumePercentageValue = string.Empty;
        private string name = string.Empty;
        private string nextButtonToAdvancedPageDisabledReason = string.Empty;
        private string nextButtonToConfirmPageDisabledReason = string.Empty;
        private string totalSize = string.Empty;
        /// <summary>
        /// Percentage of the smallest selected drive's capacity fed into the size estimate; starts
        /// at the default.
        /// </summary>
        private double volumePercentSize = DefaultVolumePercentageValue;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataModel">Model of application</param>
        public CreateVolumeViewModel(SystemDataViewModel dataModel)
        {
            // Activator must exist before WhenActivated is called, because the subscriptions below
            // are tied to its activation lifetime.
            Activator = new ViewModelActivator();
            DataModel = dataModel ?? throw new ArgumentNullException(nameof(dataModel));
            AvailableArraysForSecondVolume = new ObservableCollection<ArrayViewModel>();

            // Every subscription is handed to the disposable callback, so all of them are torn
            // down when the view deactivates and rebuilt on the next activation.
            this.WhenActivated(
              disposable =>
              {
                  // The true argument asks for the current value at subscription time. The
                  // RAID-level list is therefore filled as soon as the view activates, and again
                  // each time the current controller changes.
                  disposable(
                      this.WhenPropertyChanged(property => property.DataModel.CurrentController, true).Subscribe(propertyValue =>
                      {
                          UpdateSupportedRaidLevels(propertyValue.Value.SupportedRaidLevels);
                          RefreshPropertiesDependentOnSelectedRaidLevel();
                      }));

                  // Either the create-volume selection count or the general selected count
                  // changing refreshes size, warnings, drive availability and the Next buttons.
                  disposable(
                      this.WhenAnyValue(property => property.DataModel.SelectedDrivesToCreateVolumeCount, property => property.DataModel.SelectedDrivesCount).
                      Subscribe(_ => RefreshPropertiesDependentOnSelectedDriveCount()));

                  // Each change of write-hole policy re-evaluates journaling-drive availability.
                  // The journaling-drive picker shows only for the partial policy.
                  disposable(
                      this.WhenAnyValue(property => property.SelectedRaidWriteHoleMode.RwhPolicy).Subscribe(_ =>
                       {
                           RefreshPropertiesDependentOnSelectedJournalingDrive();
                           DisplayJournalingDriveSelection = SelectedRaidWriteHoleMode.RwhPolicy == ssi_rwh_policy.SSI_RWH_POLICY_PARTIAL;
                       }));

                  // Pushes the visibility-warning result into the property each time the
                  // selected-drive collection instance changes. The getter also recomputes it on
                  // every read.
                  disposable(
                      this.WhenAnyValue(property => property.DataModel.SelectedDrivesToCreateVolume).Select(AllDrivesPrebootVisible).
                      BindTo(this, property => property.DisplayConfigureVolumeVisibilityWarning));

                  // The array picker is rebuilt whenever the number of arrays or volumes changes,
                  // since array eligibility depends on both.
                  disposable(this.WhenAnyValue(property => property.DataModel.ArraysUnderCurrentController.Count,
                      property => property.DataModel.AvailableVolumes.Count).Subscribe(_ => UpdateArraySelectionVisibility()));

                  // DynamicData pipeline that keeps selectedDrivesWithDataLoss filled with the
                  // drives that would lose data. A drive qualifies when it is picked for creation,
                  // is not the keep-data drive, holds a partition and is not a system drive.
                  // AutoRefresh re-runs the filter when either selection flag changes on a drive
                  // already in the source. Bind writes into the backing field, so the dependent
                  // display properties are raised by hand on each change.
                  disposable(DataModel.DrivesSource.Connect().
                      AutoRefresh(drive => drive.IsDriveToCreateSelected).AutoRefresh(drive => drive.IsDriveToKeepDataSelected)
                      .Filter(drive => drive.IsDriveToCreateSelected &&
                          !drive.IsDriveToKeepDataSelected && drive.Model.ContainsPartition && !drive.Model.SystemDrive).Bind(out selectedDrivesWithDataLoss).Subscribe(_ =>
                          {
                              this.RaisePropertyChanged(nameof(SelectedDrivesWithDataLoss));
                              this.RaisePropertyChanged(nameof(DisplayKeepDataOption));
                              this.RaisePropertyChanged(nameof(DisplayAdvancedConfigurationPane));
                              this.RaisePropertyChanged(nameof(DisplayDataLossConfirmation));
                          }));
              });
        }

        public ViewModelActivator Activator { get; }

        /// <summary>
        /// True when the new volume is added to an existing array instead of being built from newly
        /// selected drives. Size editing and the drive-count checks are skipped in that mode.
        /// </summary>
        public bool AddVolumeToExistingArray
        {
            get
            {
                return addVolumeToExistingArray;
            }

            set
            {
                // Without this early return the notifications below would fire even when the value
                // is the same.
                if (addVolumeToExistingArray == value)
                {
                    return;
                }

                addVolumeToExistingArray = value;
                this.RaisePropertyChanged(nameof(AddVolumeToExistingArray));
                this.RaisePropertyChanged(nameof(NextButtonToConfirmPageEnabled));
                this.RaisePropertyChanged(nameof(NextButtonFromSelectTypePageEnabled));
                this.RaisePropertyChanged(nameof(NextButtonToConfirmPageEnabled));
                this.RaisePropertyChanged(nameof(AllowToModifySize));
            }
        }

        /// <summary>
        /// The size slider is locked when adding to an array or when a keep-data drive is chosen.
        /// </summary>
        public bool AllowToModifySize => !AddVolumeToExistingArray && KeepDataDrive == null;

        public bool AreDrivesForJournalingAvailable => DataModel.AvailableDrivesToSetAsJournalingDrive.Count > 0;

        public ObservableCollection<ArrayViewModel> AvailableArraysForSecondVolume { get; }

        public bool BootableVolume
        {
            get
            {
                // Bootable only off sSATA controllers and when every selected drive shares the
                // first drive's controller id. All returns true on an empty list without calling
                // its predicate, so First is never reached with no drives, and an empty selection
                // is reported bootable on other controller types.
                return DataModel.CurrentController.Model.Type != ssi_controller_type.SSI_CONTROLLER_TYPE_SSATA
                    && DataModel.SelectedDrivesToCreateVolume.All(drive => drive.Model.ControllerId.Equals
                    (DataModel.SelectedDrivesToCreateVolume.First().Model.ControllerId));
            }
        }

        /// <summary>
        /// Created on first access and then reused, so command-state changes attach to one
        /// instance.
        /// </summary>
        public RelayCommandAsync CreateVolumeCommand => createVolumeCommand ?? (createVolumeCommand = new RelayCommandAsync(CreateVolumeAsync, CanCreateVolume));

        public bool DisplayAdvancedConfigurationPane => DisplayEnableSpanningVolume || DisplayKeepDataOption;

        public bool DisplayArraySelection
        {
            get
            {
                return displayArraySelection;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref displayArraySelection, value);
            }
        }

        public bool DisplayConfigureVolumeVisibilityWarning
        {
            get
            {
                // The getter recomputes from the current selection on every read and stores the
                // result, so the field only matters for the change check in the setter.
                return displayConfigureVolumeVisibilityWarning = AllDrivesPrebootVisible(DataModel.SelectedDrivesToCreateVolume);
            }

            set
            {
                this.RaiseAndSetIfChanged(ref displayConfigureVolumeVisibilityWarning, value);
            }
        }

        public static bool DisplayNvmeConfigureVolumePerformanceWarning => false;

        /// <summary>
        /// Property informing the UI that a pop-up with information about data loss should be displayed.
        /// </summary>
        public bool DisplayDataLossConfirmation => SelectedDrivesWithDataLoss != null && SelectedDrivesWithDataLoss.Any();

        /// <summary>
        /// Spanning across controllers is offered only on VMD controllers.
        /// </summary>
        public bool DisplayEnableSpanningVolume => DataModel.CurrentController.Model.Type == ssi_controller_type.SSI_CONTROLLER_TYPE_VMD;

        public bool DisplayJournalingDriveSelection
        {
            get
            {
                return displayJournalingDriveSelection;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref displayJournalingDriveSelection, value);
            }
        }

        /// <summary>
        /// True when no drive can be chosen as journaling drive.
        /// </summary>
        public bool DisplayJournalingDriveWarning => !AreDrivesForJournalingAvailable;

        /// <summary>
        /// Property informing the UI that the Keep Data option should be displayed.
        /// </summary>
        public bool DisplayKeepDataOption => (SelectedDrivesWithDataLoss != null && SelectedDrivesWithDataLoss.Any()) ||
            KeepDataDrive != null || DataModel.AvailableDrivesToCreate.Any(drive => drive.IsDriveToKeepDataSelected);

        /// <summary>
        /// Warns about mixing solid-state and rotational drives. This is checked only on PCH
        /// controllers with two or more selected drives, which is where the casts to
        /// SataDriveViewModel are made.
        /// </summary>
        public bool DisplayMediaWarning
        {
            get
            {
                if (DataModel.CurrentController == null || DataModel.CurrentController.Model.Type != ssi_controller_type.SSI_CONTROLLER_TYPE_PCH ||
                    DataModel.SelectedDrivesToCreateVolumeCount < 2)
                {
                    return false;
                }

                var firstDrive = (SataDriveViewModel)DataModel.SelectedDrivesToCreateVolume[0];

                // Compares each drive's IsSsd flag with the first drive's flag, so any one
                // mismatch gives true.
                return DataModel.SelectedDrivesToCreateVolume.Any(drive => (((SataDriveViewModel)drive).SataModel.IsSsd != firstDrive.SataModel.IsSsd));
            }
        }

        public bool DisplayRaidWriteHoleModeSelection => DataModel.CreateVolume.SelectedRaidLevel?.RaidLevel == ssi_raid_level.SSI_RAID_LEVEL_RAID5;

        public bool DisplaySizeWarning
        {
            get
            {
                // A size spread needs at least two drives; this guard also keeps MinimumSizeDrive
                // from returning its ulong.MaxValue placeholder here.
                if (DataModel.SelectedDrivesToCreateVolumeCount < 2)
                {
                    return false;
                }

                var minimum = MinimumSizeDrive;
                var maximum = DataModel.SelectedDrivesToCreateVolume.Select(drive => drive.Model.TotalSize).Max();

                // Warns when the smallest drive is more than 10 percent below the largest. For
                // example, with 400 and 500, (500 - 400) * 100 / 500 = 20, which warns; with 460
                // and 500 the result is 8, which does not. Subtraction cannot underflow because
                // the minimum is never above the maximum.
                return ((maximum - minimum) * 100d / maximum) > 10;
            }
        }

        public bool DisplayVolumeSizeCoercionWarning
        {
            get
            {
                return displayVolumeSizeCoercionWarning;
            }

            // Only the VolumePercentage setter sets this warning, through a protected setter.
            protected set
            {
                this.RaiseAndSetIfChanged(ref displayVolumeSizeCoercionWarning, value);
            }
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref enabled, value);
            }
        }

        /// <summary>
        /// Initialization is not offered for RAID 1 or when data is being kept on a drive.
        /// </summary>
        public bool EnableInitializeCheckBox => DataModel.CreateVolume.SelectedRaidLevel?.RaidLevel != ssi_raid_level.SSI_RAID_LEVEL_RAID1 && KeepDataDrive == null;

        public bool EnableSpanningVmd
        {
            get
            {
                return enableSpanningVmd;
            }

            set
            {
                // Returning early keeps UpdateDrivesAvailability from running when the value has
                // not changed.
                if (enableSpanningVmd == value)
                {
                    return;
                }

                this.RaiseAndSetIfChanged(ref enableSpanningVmd, value);
                // Turning spanning on or off changes whether drives on other controller hosts can
                // join, so the enabled state of each drive must be recomputed.
                UpdateDrivesAvailability();
            }
        }

        public bool EnableSpanningVmdCheckBox
        {
            get
            {
                // PCH controllers never allow the spanning checkbox.
                if (DataModel.CurrentController != null && DataModel.CurrentController.Model.Type == ssi_controller_type.SSI_CONTROLLER_TYPE_PCH)
                {
                    return false;
                }

                if (DataModel.SelectedDrivesToCreateVolume.Count <= 0)
                {
                    return true;
                }

                // Compares SCSI host numbers, not controller ids. The checkbox is enabled only
                // while all selected drives sit on the first drive's host; with no selection it is
                // enabled.
                var firstSelectedDriveControllerNumber = DataModel.SelectedDrivesToCreateVolume[0].Model.ScsiAddress.Host;

                return !DataModel.SelectedDrivesToCreateVolume.Cast<DriveViewModel>().Where(
                        selectedDrive => selectedDrive.Model.ScsiAddress.Host != firstSelectedDriveControllerNumber).Select(selectedDrive => new { }).Any();
            }
        }

        public bool EnableVolumeCache
        {
            get
            {
                return enableVolumeCache;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref enableVolumeCache, value);
            }
        }

        /// <summary>
        /// Volume caching is offered on every controller type except VMD and sSATA.
        /// </summary>
        public bool EnableVolumeCacheCheckBox => DataModel.CurrentController.Model.Type != ssi_controller_type.SSI_CONTROLLER_TYPE_VMD &&
            DataModel.CurrentController.Model.Type != ssi_controller_type.SSI_CONTROLLER_TYPE_SSATA;

        /// <summary>
        /// IDataErrorInfo object-level error; per-property errors come from the indexer.
        /// </summary>
        public string Error => string.Empty;

        public bool InitializeVolume
        {
            get
            {
                return initializeVolume;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref initializeVolume, value);
            }
        }

        /// <summary>
        /// Changing the keep-data drive affects the Next button, the keep-data and data-loss
        /// displays, and the shown drive location, so all of them are raised here.
        /// </summary>
        public DriveViewModel KeepDataDrive
        {
            get
            {
                return keepDataDrive;
            }

            set
            {
                if (keepDataDrive == value)
                {
                    return;
                }

                keepDataDrive = value;
                this.RaisePropertyChanged(nameof(KeepDataDrive));
                this.RaisePropertyChanged(nameof(NextButtonToAdvancedPageEnabled));
                this.RaisePropertyChanged(nameof(DisplayKeepDataOption));
                this.RaisePropertyChanged(nameof(DisplayAdvancedConfigurationPane));
                this.RaisePropertyChanged(nameof(DisplayDataLossConfirmation));
                this.RaisePropertyChanged(nameof(SelectedDriveLocation));
            }
        }

        /// <summary>
        /// Keep-data is enabled only when no selected drive is a system drive; an empty selection
        /// gives true.
        /// </summary>
        public bool KeepDataEnabled => DataModel.SelectedDrivesToCreateVolume.All(drive => drive.Model.SystemDrive == false);

        public bool KeepDataSelected
        {
            get
            {
                return keepDataSelected;
            }

            set
            {
                if (keepDataSelected == value)
                {
                    return;
                }

                keepDataSelected = value;
                this.RaisePropertyChanged(nameof(KeepDataSelected));
                this.RaisePropertyChanged(nameof(KeepDataUnselected));
            }
        }

        /// <summary>
        /// Inverse view of keepDataSelected, so the UI can bind a pair of radio buttons to one
        /// field.
        /// </summary>
        public bool KeepDataUnselected
        {
            get
            {
                return !keepDataSelected;
            }

            set
            {
                // Stores the negated value and raises KeepDataSelected by hand, because
                // RaiseAndSetIfChanged only announces this property.
                this.RaiseAndSetIfChanged(ref keepDataSelected, !value);
                this.RaisePropertyChanged(nameof(KeepDataSelected));
            }
        }

        /// <summary>
        /// Capacity of the smallest selected drive, which bounds the size of each member's share.
        /// ulong.MaxValue marks an empty selection.
        /// </summary>
        public ulong MinimumSizeDrive => DataModel.SelectedDrivesToCreateVolume.Count > 0 ? DataModel.SelectedDrivesToCreateVolume.Min(drive => drive.Model.TotalSize) : ulong.MaxValue;

        /// <summary>
        /// Leaving the type page needs a RAID level that is either creatable with the controller's
        /// available drive count, or usable as a matrix volume on a selected existing array while
        /// adding to an array.
        /// </summary>
        public bool NextButtonFromSelectTypePageEnabled => SelectedRaidLevel != null &&
            ((SelectedRaidLevel.IsSupportedForRaidCreation &&
            DataModel.CurrentController.AvailableDriveCount >= SelectedRaidLevel.RaidLevelDescriptor.MinDrivesCount)
            || (SelectedRaidLevel.IsSupportedForMatrix && SelectedArray != null && AddVolumeToExistingArray));

        public string NextButtonToAdvancedPageDisabledReason
        {
            get
            {
                return nextButtonToAdvancedPageDisabledReason;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref nextButtonToAdvancedPageDisabledReason, value);
            }
        }

        public bool NextButtonToAdvancedPageEnabled
        {
            get
            {
                // No RAID level means no reason text is set; the Next button is just off.
                if (SelectedRaidLevel == null)
                {
                    return false;
                }

                // Keep-data is chosen but no drive is picked yet, so the reason explains that a
                // drive must be selected.
                if (keepDataSelected == true && KeepDataDrive == null)
                {
                    NextButtonToAdvancedPageDisabledReason = UIResources.U_8_0_115;
                    return false;
                }

                // UpdateDriveCountSupport also writes NextButtonToAdvancedPageDisabledReason when
                // the count is rejected.
                nextButtonToAdvancedPageEnabled = UpdateDriveCountSupport(SelectedRaidLevel, DataModel.SelectedDrivesToCreateVolumeCount);
                return nextButtonToAdvancedPageEnabled;
            }
        }

        public string NextButtonToConfirmPageDisabledReason
        {
            get
            {
                return nextButtonToConfirmPageDisabledReason;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref nextButtonToConfirmPageDisabledReason, value);
            }
        }

        public bool NextButtonToConfirmPageEnabled
        {
            get
            {
                // The partial write-hole policy needs a journaling drive, which is the first entry
                // of DataModel.SelectedDrives.
                if (SelectedRaidWriteHoleMode?.RwhPolicy == ssi_rwh_policy.SSI_RWH_POLICY_PARTIAL && DataModel.SelectedDrives.Count == 0)
                {
                    NextButtonToConfirmPageDisabledReason = UIResources.U_8_0_89;
                    return false;
                }
                else if (DataModel.HelperViewModel.IsVolumeNameCorrect(VolumeName) != VolumeValidation.VolumeNameErrors.None)
                {
                    return false;
                }
                else
                {
                    NextButtonToConfirmPageDisabledReason = string.Empty;
                    // Adding to an array skips the drive-count check, because the array already
                    // fixes the member drives.
                    return AddVolumeToExistingArray || (SelectedRaidLevel != null && UpdateDriveCountSupport(SelectedRaidLevel, DataModel.SelectedDrivesToCreateVolumeCount));
                }
            }
        }

        /// <summary>
        /// When adding to an array, counts the available drives whose ArrayId matches the selected
        /// array; otherwise uses the number of drives picked for the new volume.
        /// </summary>
        public int NumberOfMemberDrives => AddVolumeToExistingArray && SelectedArray != null ?
            DataModel.AvailableDrives.Count(drive => drive.Model.ArrayId.Equals(selectedArray.Model.Id)) : DataModel.SelectedDrivesToCreateVolumeCount;

        public bool ProceedWithDeletingData
        {
            get
            {
                return DataModel.CreateVolume.proceedWithDeletingData;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref proceedWithDeletingData, value);
            }
        }
        /// <summary>
        /// Filled by UpdateSupportedRaidLevels from the current controller; the item with
        /// IsSelected set is the chosen level.
        /// </summary>
        public ObservableCollection<RaidLevelViewModel> SupportedRaidLevels { get; } = new ObservableCollection<RaidLevelViewModel>();

        /// <summary>
        /// A new command object is built on each read, with the command parameter cast to
        /// ControllerViewModel.
        /// </summary>
        public RelayCommand SelectControllerCommand => new RelayCommand(selectedController => SelectController((ControllerViewModel)selectedController));

        public RelayCommandAsync SelectDriveToKeepDataCommand => selectDriveToKeepDataCommand ??
            (selectDriveToKeepDataCommand = new RelayCommandAsync(SelectDriveToKeepDataAsync, CanSelectDriveToKeepData));

        public ArrayViewModel SelectedArray
        {
            get
            {
                return selectedArray;
            }

            set
            {
                if (selectedArray == value)
                {
                    return;
                }

                selectedArray = value;
                this.RaisePropertyChanged(nameof(SelectedArray));
                this.RaisePropertyChanged(nameof(NumberOfMemberDrives));
            }
        }

        /// <summary>
        /// Empty string when no keep-data drive is chosen.
        /// </summary>
        public string SelectedDriveLocation => KeepDataDrive?.Location ?? string.Empty;

        /// <summary>
        /// Filled by the DynamicData binding set up on activation; it stays null until the view is
        /// first activated.
        /// </summary>
        public ReadOnlyObservableCollection<DriveViewModel> SelectedDrivesWithDataLoss => selectedDrivesWithDataLoss;

        /// <summary>
        /// The selection lives on the RAID-level items themselves; the first one flagged IsSelected
        /// wins, and the result is null when none is flagged.
        /// </summary>
        public RaidLevelViewModel SelectedRaidLevel => SupportedRaidLevels.FirstOrDefault(raidLevel => raidLevel.IsSelected);

        public RaidWriteHoleViewModel SelectedRaidWriteHoleMode
        {
            get
            {
                return selectedRaidWriteHoleMode;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref selectedRaidWriteHoleMode, value);
            }
        }

        public StripSizeViewModel SelectedStripSize
        {
            get
            {
                return selectedStripSize;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref selectedStripSize, value);
            }
        }

        public bool SystemVolume => DataModel.SelectedDrivesToCreateVolume.Any(drive => drive.Model.SystemDrive);

        public string TotalSize
        {
            get
            {
                // Recomputed and formatted on every read from the current percentage, drive count
                // and RAID level. The string passed to the setter only serves to trigger the
                // change notification.
                return totalSize = VolumeConverters.GetDisplayTotalSize(GetNewVolumeSize(VolumePercentage), null);
            }

            set
            {
                this.RaiseAndSetIfChanged(ref totalSize, value);
            }
        }

        public string VolumeName
        {
            get
            {
                return name;
            }

            set
            {
                if (name == value)
                {
                    return;
                }

                name = value;
                this.RaisePropertyChanged(nameof(VolumeName));
                this.RaisePropertyChanged(nameof(NextButtonToConfirmPageEnabled));
            }
        }

        /// <summary>
        /// The setter has no equality check, so each assignment refreshes the display text, the
        /// total size and the coercion warning.
        /// </summary>
        public double VolumePercentage
        {
            get
            {
                return volumePercentSize;
            }

            set
            {
                volumePercentSize = value;
                this.RaisePropertyChanged(nameof(VolumePercentage));
                VolumePercentageDisplay = VolumeConverters.GetDisplayVolumePercentage(VolumePercentage, null);
                // Raises TotalSize through its setter whenever the raw size changes; the getter
                // then re-formats the value for display.
                TotalSize = GetNewVolumeSize(VolumePercentage).ToString(CultureInfo.CurrentCulture);
                DisplayVolumeSizeCoercionWarning = VolumePercentage > DefaultVolumePercentageValue;
            }
        }

        public string VolumePercentageDisplay
        {
            get
            {
                return displayVolumePercentageValue;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref displayVolumePercentageValue, value);
            }
        }

        /// <summary>
        /// Shared application model that holds controllers, drives, arrays, volumes and the
        /// management API; the constructor rejects null.
        /// </summary>
        private SystemDataViewModel DataModel { get; }
        #region Interface implementation

        /// <summary>
        /// IDataErrorInfo indexer: only VolumeName is validated, and every other column reports an
        /// empty string meaning no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                return columnName == nameof(VolumeName) ? VolumeValidation.VolumeNameValidationToString(DataModel.HelperViewModel.IsVolumeNameCorrect(VolumeName)) : string.Empty;
            }
        }

        /// <summary>
        /// Resets keep-data state on the model and on every selected drive, making each drive
        /// eligible again as keep-data candidate. It then refreshes the properties that depend on a
        /// keep-data drive being set.
        /// </summary>
        public void ClearKeepDataOptions()
        {
            KeepDataDrive = null;
            KeepDataSelected = false;

            foreach (DriveViewModel drive in DataModel.SelectedDrivesToCreateVolume)
            {
                drive.IsDriveToKeepDataSelected = false;
                drive.IsDriveToKeepDataEnabled = true;
            }

            this.RaisePropertyChanged(nameof(NextButtonToAdvancedPageEnabled));
            this.RaisePropertyChanged(nameof(AllowToModifySize));
            this.RaisePropertyChanged(nameof(EnableInitializeCheckBox));
        }

        /// <summary>
        /// Method creating a Volume.
        /// </summary>
        public async Task CreateVolumeAsync()
        {
            // Stays empty if creation throws one of the caught exceptions, which skips the cache
            // and initialize steps below.
            Guid volumeId = Guid.Empty;

            try
            {
                // Zero is sent when adding to an existing array, when keeping data, or when the
                // percentage is 100 within tolerance.
                ulong volumeSize = 0;
                IEnumerable<Guid> driveIds;

                // Assuming the user has selected volume configuration options available on the page
                if (AddVolumeToExistingArray && SelectedArray != null)
                {
                    // For an existing array, the member drives are the available drives whose
                    // ArrayId matches the selected array.
                    driveIds = DataModel.AvailableDrives.Where(drive => drive.Model.ArrayId.Equals(SelectedArray.Model.Id)).
                                       Select(drive => drive.Model.Id);
                }
                else
                {
                    driveIds = DataModel.SelectedDrivesToCreateVolume.Select(drive => drive.Model.Id);

                    if (!KeepDataSelected)
                    {
                        // The estimated size in bytes is converted to megabytes for the native
                        // call. For example, at 95 percent of a 1000 GB smallest drive, the
                        // per-drive share is 950 GB before the RAID-level estimate is applied.
                        volumeSize = ByteValueConverters.ConvertBytesToMegaBytes(GetNewVolumeSize(VolumePercentage));

                        if (Math.Abs(VolumePercentage - 100d) < ToleranceDeltaValue)
                        {
                            volumeSize = 0;
                        }
                    }
                }

                string volumeName = VolumeName;
                Controller controller = DataModel.CurrentController.Model;
                ssi_strip_size stripSize = SelectedStripSize.StripSize;
                ssi_raid_level raidLevel = SelectedRaidLevel.RaidLevel;
                // Falls back to the enum's default value when no write-hole mode is selected.
                ssi_rwh_policy rwhPolicy = SelectedRaidWriteHoleMode?.RwhPolicy ?? default;
                bool keepData = keepDataSelected;
                Guid keepDataOnDrive = KeepDataDrive?.Model.Id ?? Guid.Empty;
                // The journaling drive is the first entry of DataModel.SelectedDrives, or
                // Guid.Empty when none is chosen.
                Guid journalingDrive = DataModel.SelectedDrives.Count > 0 ? DataModel.SelectedDrives[0].Model.Id : Guid.Empty;

                (_, volumeId) = DataModel.Management.CreateVolume(ref controller, ref driveIds, ref volumeName, stripSize, raidLevel,
                    volumeSize, keepData, rwhPolicy, ref keepDataOnDrive, ref journalingDrive);

                // The success dialog runs on the UI dispatcher because it touches the main window.
                // The message differs when data was kept on a drive.
                await CurrentDispatcher.Invoke(async () =>
                {
                    if (Application.Current?.MainWindow is MetroWindow mainWindow)
                    {
                        await mainWindow.ShowMessageAsync(UIResources.UD_1_0_401,
                            KeepDataDrive != null ? UIResources.UD_1_0_185 : UIResources.UD_1_0_402,
                            MessageDialogStyle.Affirmative,
                            new MetroDialogSettings { AffirmativeButtonText = UIResources.U_1_0_122 }).ConfigureAwait(false);
                    }
                });
            }
            catch (NativeSsiException exception)
            {
                // The native status is turned into readable text; keepDataSelected is passed to
                // the formatter along with the status.
                DataModel.DialogProvider.ShowErrorDialog(UIResources.U_8_0_149, exception.Status.ToPrintableMessage(keepDataSelected));
            }
            catch (NativeVrocException)
            {
                DataModel.DialogProvider.ShowErrorDialog(UIResources.U_8_0_149, UIResources.U_8_0_140);
            }

            // Cache policy is set only after a volume id was returned. Its failure shows its own
            // error dialog and does not stop initialization.
            if (EnableVolumeCache && !volumeId.IsEmpty)
            {
                CurrentDispatcher.Invoke(() =>
                {
                    try
                    {
                        Controller controller = DataModel.CurrentController.Model;

                        DataModel.Management.SetVolumeCachePolicyFromManagedGuid(ref controller, ref volumeId,
                            ssi_volume_cache_policy.SSI_VOLUME_CACHE_IO_TYPE_ALL);
                    }
                    catch (NativeVrocException)
                    {
                        DataModel.DialogProvider.ShowErrorDialog(UIResources.U_8_0_153, UIResources.U_8_0_140);
                    }
                });
            }

            // Initialization is skipped when keeping data, and it runs after the cache step on the
            // dispatcher.
            if (InitializeVolume && (KeepDataSelected == false) && !volumeId.IsEmpty)
            {
                CurrentDispatcher.Invoke(() =>
                {
                    try
                    {
                        Controller controller = DataModel.CurrentController.Model;
                        DataModel.Management.InitializeVolumeFromManagedGuid(ref controller, ref volumeId);
                    }
                    catch (NativeVrocException)
                    {
                        DataModel.DialogProvider.ShowErrorDialog(UIResources.U_8_0_158, UIResources.U_8_0_140);
                    }
                });
            }

            // Returns to the home page after the caught creation errors as well as after success.
            DataModel.Model.ChangeHamburgerPageIndex(HamburgerSelectedIndex.Home.GetHashCode(), DataModel.Model.ControllerInformation, false, false);
        }

        /// <summary>
        /// Resets the wizard to a fresh state: default options, a generated name, no array or
        /// keep-data drive, and cleared selections. It then picks the first controller with a
        /// supported RAID level, and that controller's first supported level.
        /// </summary>
        public void InitializeDefaults()
        {
            EnableSpanningVmd = false;
            DisplayJournalingDriveSelection = false;
            VolumePercentage = DefaultVolumePercentageValue;
            InitializeVolume = false;
            EnableVolumeCache = false;
            VolumeName = DataModel.GetNextName();
            SelectedArray = null;
            AddVolumeToExistingArray = false;
            KeepDataDrive = null;
            KeepDataSelected = false;
            ProceedWithDeletingData = false;
            this.RaisePropertyChanged(nameof(DisplayKeepDataOption));
            DataModel.HelperViewModel.CleanAllSelectedItems();
            // First throws if no controller supports any RAID level, so this method relies on
            // UpdateCreationAvailability having found one.
            ControllerViewModel controller = DataModel.AvailableControllers.First(availableController =>
            availableController.SupportedRaidLevels.Any(level => level.IsSupported));
            // Setting the controller triggers the activation subscription, which rebuilds
            // SupportedRaidLevels for it.
            DataModel.CurrentController = controller;
            this.RaisePropertyChanged(nameof(DisplayEnableSpanningVolume));
            this.RaisePropertyChanged(nameof(DisplayAdvancedConfigurationPane));
            controller.IsSelected = true;
            RaidLevelViewModel raidLevel = controller.SupportedRaidLevels.First(level => level.IsSupported);
            raidLevel.IsSelected = true;
            this.RaisePropertyChanged(nameof(SupportedRaidLevels));

            // The first supported write-hole mode becomes the default, but only when the level
            // lists any.
            if (raidLevel.SupportedRwhModes.Count > 0)
            {
                SelectedRaidWriteHoleMode = raidLevel.SupportedRwhModes[0];
            }
        }

        /// <summary>
        /// Refreshes properties which are dependent on total selected drive count.
        /// </summary>
        public void RefreshPropertiesDependentOnSelectedDriveCount()
        {
            //These properties need refreshing, because TotalSize and DisplaySizeWarning
            //are using SelectedDrives.Count in thier logic implementation
            //and those properties need to be updated when the selection changes
            this.RaisePropertyChanged(nameof(TotalSize));
            // Both this warning and the Next buttons read the selection directly, so they are
            // raised rather than stored.
            this.RaisePropertyChanged(nameof(DisplaySizeWarning));
            this.RaisePropertyChanged(nameof(NextButtonToAdvancedPageEnabled));
            this.RaisePropertyChanged(nameof(DisplayMediaWarning));
            this.RaisePropertyChanged(nameof(EnableSpanningVmdCheckBox));
            this.RaisePropertyChanged(nameof(DisplayJournalingDriveSelection));
            this.RaisePropertyChanged(nameof(NextButtonToConfirmPageEnabled));
            this.RaisePropertyChanged(nameof(SystemVolume));
            this.RaisePropertyChanged(nameof(BootableVolume));
            this.RaisePropertyChanged(nameof(KeepDataEnabled));
            this.RaisePropertyChanged(nameof(NumberOfMemberDrives));
            // Keep-data validation runs before availability updates, because
            // UpdateDrivesAvailability compares drive sizes against KeepDataDrive.
            ValidateKeepData();
            UpdateDrivesAvailability();
            UpdateDrivesForJournalingDriveAvailability();

            // For VMD RAID 5 the default strip size depends on the drive count, so it is re-chosen
            // whenever the selection changes.
            if (DataModel.CurrentController?.Model.Type == ssi_controller_type.SSI_CONTROLLER_TYPE_VMD && SelectedRaidLevel?.RaidLevel == ssi_raid_level.SSI_RAID_LEVEL_RAID5)
            {
                SetStripSize();
            }
        }

        /// <summary>
        /// Called when the write-hole policy changes: refreshes the journaling picker, the confirm
        /// button and the enabled state of journaling candidates.
        /// </summary>
        public void RefreshPropertiesDependentOnSelectedJournalingDrive()
        {
            this.RaisePropertyChanged(nameof(DisplayJournalingDriveSelection));
            this.RaisePropertyChanged(nameof(NextButtonToConfirmPageEnabled));
            UpdateDrivesForJournalingDriveAvailability();
        }

        /// <summary>
        /// Refreshes the properties which are dependent on the RAID level selection.
        /// </summary>
        public void RefreshPropertiesDependentOnSelectedRaidLevel()
        {
            this.RaisePropertyChanged(nameof(SelectedRaidLevel));
            this.RaisePropertyChanged(nameof(NextButtonFromSelectTypePageEnabled));
            this.RaisePropertyChanged(nameof(SelectedRaidWriteHoleMode));
            this.RaisePropertyChanged(nameof(DisplayJournalingDriveSelection));
            this.RaisePropertyChanged(nameof(DisplayRaidWriteHoleModeSelection));
            this.RaisePropertyChanged(nameof(NextButtonToAdvancedPageEnabled));

            // RAID 1 cannot be initialized here, so the option is cleared before
            // EnableInitializeCheckBox is raised.
            if (SelectedRaidLevel?.RaidLevel == ssi_raid_level.SSI_RAID_LEVEL_RAID1)
            {
                InitializeVolume = false;
            }

            this.RaisePropertyChanged(nameof(EnableInitializeCheckBox));

            // SetStripSize reads SelectedRaidLevel members directly, so it is only called when a
            // level is selected.
            if (SelectedRaidLevel != null)
            {
                SetStripSize();
            }

            this.RaisePropertyChanged(nameof(InitializeVolume));
            // Array eligibility depends on the level's drive-count limits, so the array list is
            // rebuilt.
            UpdateArraySelectionVisibility();
        }

        /// <summary>
        /// Turns initialization on by default when keep-data is chosen, except for RAID 1. It
        /// expects a RAID level to be selected.
        /// </summary>
        public void SelectKeepDataOption()
        {
            this.RaisePropertyChanged(nameof(NextButtonToAdvancedPageEnabled));
            this.RaisePropertyChanged(nameof(AllowToModifySize));

            if (SelectedRaidLevel.RaidLevel != ssi_raid_level.SSI_RAID_LEVEL_RAID1)
            {
                InitializeVolume = true;
            }
        }

        /// <summary>
        /// Sets the strip size based on the selected RAID level and drive count for default pool
        /// or when selecting the pool ID for Stacked manual volume creation when drive count is unknown.
        /// </summary>
        public void SetStripSize()
        {
            // Asks the storage helper for the default strip size for this level, drive count and
            // controller.
            ssi_strip_size defaultStripSize = StorageHelpers.GetDefaultStripSize(SelectedRaidLevel, DataModel.SelectedDrivesToCreateVolumeCount,
                DataModel.CurrentController).StripSize;
            // Uses the supported entry that matches the default; if none matches, the first
            // supported entry; if the list is empty, null.
            SelectedStripSize = SelectedRaidLevel.SupportedStripSizes.FirstOrDefault(stripSize => stripSize.StripSize == defaultStripSize) ??
                SelectedRaidLevel.SupportedStripSizes.FirstOrDefault();
        }

        /// <summary>
        /// Determines whether the Select Array to add to section is displayed.
        /// </summary>
        public void UpdateArraySelectionVisibility()
        {

            // Eligible arrays are collected here first and swapped into the bound collection in
            // one dispatcher call.
            List<ArrayViewModel> availableArrays = new List<ArrayViewModel>();
            DisplayArraySelection = false;

            // With no level, no controller or no arrays, the picker stays hidden and the current
            // list and selection are left as they are.
            if (SelectedRaidLevel == null || DataModel.CurrentController == null || DataModel.CurrentController.ArrayCount == 0)
            {
                return;
            }

            foreach (ArrayViewModel array in DataModel.ArraysUnderCurrentController)
            {
                var volumesOnArray = DataModel.AvailableVolumes.Where(volume => volume.Model.ArrayId.Equals(array.Model.Id)).ToArray();

                // Skip the array which has invalid volume configuration, has any locked volumes or it
                // cannot have it's volumes' size increased.
                if (volumesOnArray.Length > 1 || volumesOnArray.Any(volume => volume.Model.State != ssi_volume_state.SSI_VOLUME_STATE_NORMAL) ||
                    volumesOnArray.Any(volume => volume.CanIncreaseSize() == false))
                {
                    continue;
                }

                int driveCountOnArray = DataModel.AvailableDrives.Count(drive => drive.Model.ArrayId.Equals(array.Model.Id));

                // The array's drive count must fit the level's minimum and maximum. For example,
                // with limits 2 to 4, an array of 3 drives qualifies and one of 5 does not. If the
                // descriptor is null, the lifted comparisons are false and no array qualifies.
                if (driveCountOnArray >= SelectedRaidLevel.RaidLevelDescriptor?.MinDrivesCount && driveCountOnArray <= SelectedRaidLevel.RaidLevelDescriptor?.MaxDrivesCount)
                {
                    DisplayArraySelection = true;
                    availableArrays.Add(array);
                }
            }

            // The bound collection is replaced on the UI dispatcher.
            CurrentDispatcher.Invoke(() =>
            {
                AvailableArraysForSecondVolume.Clear();
                AvailableArraysForSecondVolume.AddRange(availableArrays);
            });

            // Selects the first eligible array, or null when none qualify.
            SelectedArray = AvailableArraysForSecondVolume.FirstOrDefault();
            this.RaisePropertyChanged(nameof(NextButtonFromSelectTypePageEnabled));
        }

        /// <summary>
        /// Method used to check if we have controllers which support creation of volumes.
        /// </summary>
        public void UpdateCreationAvailability()
        {
            Enabled = false;

            foreach (ControllerViewModel controller in DataModel.AvailableControllers)
            {
                foreach (RaidLevelViewModel level in controller.SupportedRaidLevels)
                {
                    if (level.IsSupported == false)
                    {
                        continue;
                    }

                    Enabled = true;
                    break;
                }
            }

            this.RaisePropertyChanged(nameof(NextButtonFromSelectTypePageEnabled));
        }

        /// <summary>
        /// Sets IsDriveToCreateEnabled and CreateDisabledReason for each drive that could join the
        /// new volume. Each reason text starts with a common header line and gets one line per
        /// failed rule. The reason is written only when a drive is disabled, so an enabled drive
        /// keeps its earlier text.
        /// </summary>
        public void UpdateDrivesAvailability()
        {
            if (DataModel.SelectedDrivesToCreateVolumeCount == 0)
            {
                // With nothing selected yet, only per-drive rules apply: dual-controller NVMe
                // above RAID 1, and system drives on a VMD passthrough SKU above RAID 1. RAID
                // levels are compared by enum order.
                foreach (DriveViewModel drive in DataModel.AvailableDrivesToCreate)
                {
                    drive.IsDriveToCreateEnabled = true;
                    var builder = new System.Text.StringBuilder();
                    builder.AppendLine(UIResources.U_8_0_81);

                    if (SelectedRaidLevel?.RaidLevel > ssi_raid_level.SSI_RAID_LEVEL_RAID1 && drive.IsDualControllerNvmeDrive)
                    {
                        drive.IsDriveToCreateEnabled = false;
                        builder.AppendLine(UIResources.U_8_0_85);
                    }

                    if (DataModel.CurrentController.Model.Type == ssi_controller_type.SSI_CONTROLLER_TYPE_VMD &&
                        SelectedRaidLevel?.RaidLevel > ssi_raid_level.SSI_RAID_LEVEL_RAID1 && drive.Model.SystemDrive &&
                        ((VmdController)DataModel.CurrentController.Model).SkuMode == ssi_sku_mode.SSI_VMD_SKU_MODE_PASSTHROUGH)
                    {
                        drive.IsDriveToCreateEnabled = false;
                        builder.AppendLine(UIResources.U_8_0_171);
                    }

                    if (drive.IsDriveToCreateEnabled == false)
                    {
                        drive.CreateDisabledReason = builder.ToString();
                    }
                }
            }
            else
            {
                // The first selected drive is the reference for the host and block-size checks.
                DriveViewModel selectedDriveA = DataModel.SelectedDrivesToCreateVolume[0];

                foreach (var drive in DataModel.AvailableDrivesToCreate)
                {
                    drive.IsDriveToCreateEnabled = true;
                    var builder = new System.Text.StringBuilder();
                    builder.AppendLine(UIResources.U_8_0_81);

                    // A drive smaller than the keep-data drive cannot join, since the kept data
                    // must fit on each member.
                    if (KeepDataDrive != null && drive.Model.TotalSize < KeepDataDrive.Model.TotalSize)
                    {
                        drive.IsDriveToCreateEnabled = false;
                        builder.AppendLine(UIResources.U_8_0_84);
                    }

                    // With a selection, the VMD passthrough rule for system drives applies to
                    // every level above RAID 0, not only above RAID 1.
                    if (DataModel.CurrentController.Model.Type == ssi_controller_type.SSI_CONTROLLER_TYPE_VMD &&
                        SelectedRaidLevel?.RaidLevel > ssi_raid_level.SSI_RAID_LEVEL_RAID0 && drive.Model.SystemDrive &&
                        ((VmdController)DataModel.CurrentController.Model).SkuMode == ssi_sku_mode.SSI_VMD_SKU_MODE_PASSTHROUGH)
                    {
                        drive.IsDriveToCreateEnabled = false;
                        builder.AppendLine(UIResources.U_8_0_171);
                    }

                    // Without a keep-data drive, a system drive larger than the smallest selected
                    // drive is disabled.
                    if (KeepDataDrive == null && drive.Model.SystemDrive &&
                        DataModel.SelectedDrivesToCreateVolume.Count > 0 && drive.Model.TotalSize > DataModel.SelectedDrivesToCreateVolume.Select(selectedDrive => selectedDrive.Model.TotalSize).Min())
                    {
                        drive.IsDriveToCreateEnabled = false;
                        builder.AppendLine(UIResources.U_8_0_116);
                    }

                    // A drive on another SCSI host is allowed only when spanning is on and neither
                    // it nor the reference drive is a system drive.
                    if (selectedDriveA.Model.ScsiAddress.Host != drive.Model.ScsiAddress.Host &&
                        (!EnableSpanningVmd || drive.Model.SystemDrive || selectedDriveA.Model.SystemDrive))
                    {
                        drive.IsDriveToCreateEnabled = false;
                        builder.AppendLine(UIResources.U_8_0_82);
                    }

                    // All members must share the reference drive's logical block size.
                    if (selectedDriveA.Model.LogicalBlockSize != drive.Model.LogicalBlockSize)
                    {
                        drive.IsDriveToCreateEnabled = false;
                        builder.AppendLine(UIResources.U_8_0_83);
                    }

                    // In this branch a selected RAID level is expected, since it is read without a
                    // null check.
                    if (SelectedRaidLevel.RaidLevel > ssi_raid_level.SSI_RAID_LEVEL_RAID1 && drive.IsDualControllerNvmeDrive)
                    {
                        drive.IsDriveToCreateEnabled = false;
                        builder.AppendLine(UIResources.U_8_0_85);
                    }

                    if (drive.IsDriveToCreateEnabled == false)
                    {
                        drive.CreateDisabledReason = builder.ToString();
                    }

                    // Drives flagged IsDriveSelected are disabled after the reason step, so they
                    // get no reason text from this pass.
                    if (drive.IsDriveSelected)
                    {
                        drive.IsDriveToCreateEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Sets which drives may serve as the journaling drive. Before one is chosen, candidates
        /// are limited by host (unless spanning is on) and by block size, both relative to the
        /// first drive picked for the volume.
        /// </summary>
        public void UpdateDrivesForJournalingDriveAvailability()
        {
            if (DataModel.SelectedDrives.Count == 0)
            {
                foreach (DriveViewModel drive in DataModel.AvailableDrivesToSetAsJournalingDrive)
                {
                    drive.IsDriveEnabled = true;
                    var builder = new System.Text.StringBuilder();
                    builder.AppendLine(UIResources.U_8_0_81);

                    if (!EnableSpanningVmd && DataModel.SelectedDrivesToCreateVolumeCount != 0 &&
                        DataModel.SelectedDrivesToCreateVolume[0].Model.ScsiAddress.Host != drive.Model.ScsiAddress.Host)
                    {
                        drive.IsDriveEnabled = false;
                        builder.AppendLine(UIResources.U_8_0_82);
                    }

                    if (DataModel.SelectedDrivesToCreateVolumeCount != 0 && DataModel.SelectedDrivesToCreateVolume[0].Model.LogicalBlockSize != drive.Model.LogicalBlockSize)
                    {
                        drive.IsDriveEnabled = false;
                        builder.AppendLine(UIResources.U_8_0_83);
                    }

                    if (drive.IsDriveEnabled == false)
                    {
                        drive.ActionDisabledReason = builder.ToString();
                    }
                }
            }
            else
            {
                // Once a journaling drive is chosen, only the chosen drive stays enabled, which
                // allows at most one choice at a time.
                foreach (DriveViewModel drive in DataModel.AvailableDrivesToSetAsJournalingDrive)
                {
                    drive.IsDriveEnabled = drive.IsDriveSelected;
                }
            }
        }

        public void ValidateKeepData()
        {
            // Clears keep-data state when KeepDataDrive is no longer among the selected drives.
            // This includes the null case, because no drive equals null.
            if (DataModel.SelectedDrivesToCreateVolume.Any(drive => drive.Equals(KeepDataDrive)) == false)
            {
                KeepDataSelected = false;
                ClearKeepDataOptions();
            }

            // A selected system drive is forced to be the keep-data drive, because its data cannot
            // be wiped. The later steps also set keep-data and the initialize default.
            var systemDrive = DataModel.SelectedDrivesToCreateVolume.FirstOrDefault(drive => drive.Model.SystemDrive);

            if (systemDrive != null && KeepDataDrive != systemDrive)
            {
                KeepDataSelected = true;
                KeepDataDrive = systemDrive;
                this.RaisePropertyChanged(nameof(EnableInitializeCheckBox));
                SelectKeepDataOption();
            }
        }
        #endregion Interface implementation
        /// <summary>
        /// Checks if the Create volume button can be enabled.
        /// </summary>
        /// <returns>True if it can be enabled. Otherwise false.</returns>
        protected bool CanCreateVolume()
        {
            // Creation needs a controller model, a strip size and a RAID level. It also needs a
            // valid drive count or adding to an array, and confirmed consent when any selected
            // drive would lose data.
            return DataModel.CurrentController?.Model != null && SelectedStripSize?.StripSize != null && SelectedRaidLevel?.RaidLevel != null &&
                   (AddVolumeToExistingArray || UpdateDriveCountSupport(SelectedRaidLevel, DataModel.SelectedDrivesToCreateVolumeCount)) &&
                   (DisplayDataLossConfirmation == false || ProceedWithDeletingData == true);
        }

        /// <summary>
        /// Returns true when at least one drive is not pre-boot visible; an empty list gives false.
        /// </summary>
        private static bool AllDrivesPrebootVisible(ReadOnlyObservableCollection<DriveViewModel> driveList) =>
                        !driveList.All(disk => disk.Model.PreBootVisible);

        /// <summary>
        /// Checks if a drive can be selected as a choice for the Keep Data option.
        /// </summary>
        /// <returns>True if drive can be selected. Otherwise false.</returns>
        private bool CanSelectDriveToKeepData() => DataModel.SelectedDrivesToCreateVolumeCount > 0 && KeepDataSelected &&
                DataModel.SelectedDrivesToCreateVolume.All(drive => drive.Model.SystemDrive == false);

        /// <summary>
        /// Calculates the size of a volume to be created.
        /// </summary>
        /// <param name="volumeSizePercentage">Percentage of the size to be created.</param>
        /// <returns>Size of the volume to be created.</returns>
        private ulong GetNewVolumeSize(double volumeSizePercentage) => SelectedRaidLevel?.EstimateVolumeSize((uint)DataModel.SelectedDrivesToCreateVolumeCount,
                (ulong)Math.Round(MinimumSizeDrive * volumeSizePercentage / 100d)) ?? 0;

        /// <summary>
        /// Method invoked when a controller radio button is selected in the UI.
        /// </summary>
        /// <param name="selectedController">Controller being selected.</param>
        private void SelectController(ControllerViewModel selectedController)
        {
            // Drives are cleared before the controller changes, so no selection carries over to
            // drives of the new controller.
            UnselectAllDrives();

            DataModel.CurrentController = selectedController;
            KeepDataDrive = null;
            KeepDataSelected = false;
            ProceedWithDeletingData = false;
            this.RaisePropertyChanged(nameof(DisplayKeepDataOption));
            this.RaisePropertyChanged(nameof(DisplayEnableSpanningVolume));
            this.RaisePropertyChanged(nameof(DisplayAdvancedConfigurationPane));
            this.RaisePropertyChanged(nameof(EnableSpanningVmdCheckBox));
            // Spanning and caching are reset after their checkboxes are re-evaluated; resetting
            // spanning also refreshes drive availability when it was on.
            EnableSpanningVmd = false;
            this.RaisePropertyChanged(nameof(EnableVolumeCacheCheckBox));
            EnableVolumeCache = false;
        }

        /// <summary>
        /// Method invoked when Keep Data button is clicked.
        /// </summary>
        private async Task SelectDriveToKeepDataAsync()
        {
            try
            {
                // The dialog runs on the UI dispatcher and its result becomes the keep-data drive.
                // Any exception is discarded and leaves the previous drive in place.
                await CurrentDispatcher.Invoke(async () => KeepDataDrive = await DataModel.DialogProvider.ShowSelectDriveToKeepDataDialog().ConfigureAwait(false));
            }
            catch
            {
                // swallow it like a good exception
            }
        }

        /// <summary>
        /// Clears every creation, journaling and keep-data flag on all available drives and
        /// re-enables them.
        /// </summary>
        private void UnselectAllDrives()
        {
            foreach (DriveViewModel drive in DataModel.AvailableDrives)
            {
                drive.IsDriveToCreateEnabled = true;
                drive.IsDriveEnabled = true;
                drive.IsDriveToCreateSelected = false;
                drive.IsDriveSelected = false;
                drive.IsDriveToKeepDataSelected = false;
            }
        }

        /// <summary>
        /// Checks if the number of drives is supported by the selected RAID level.
        /// </summary>
        /// <param name="raidLevel">RAID level which to check against the drive count.</param>
        /// <param name="driveCount">Number of drives to check against the RAID level.</param>
        /// <returns>True if selected RAID level supports number of drives. Otherwise false.</returns>
        private bool UpdateDriveCountSupport(RaidLevelViewModel raidLevel, int driveCount)
        {
            // Besides returning the verdict, each failing check writes a reason to
            // NextButtonToAdvancedPageDisabledReason, even when called from the confirm-page or
            // create checks. A null descriptor fails without a reason.
            if (raidLevel.RaidLevelDescriptor == null)
            {
                return false;
            }

            if (driveCount < raidLevel.RaidLevelDescriptor.MinDrivesCount)
            {
                // For example, a minimum of 2 with 1 drive gives the minimum message formatted
                // with 2.
                NextButtonToAdvancedPageDisabledReason = string.Format(CultureInfo.CurrentCulture, UIResources.U_8_0_31, raidLevel.RaidLevelDescriptor.MinDrivesCount);
                return false;
            }

            if (driveCount > raidLevel.RaidLevelDescriptor.MaxDrivesCount)
            {
                NextButtonToAdvancedPageDisabledReason = string.Format(CultureInfo.CurrentCulture, UIResources.U_8_0_32, raidLevel.RaidLevelDescriptor.MaxDrivesCount);
                return false;
            }

            // Odd-count levels reject even counts; for example, 4 % 2 is 0, not 1, so 4 drives
            // fail.
            if (raidLevel.RaidLevelDescriptor.OddDriveCount && driveCount % 2 != 1)
            {
                NextButtonToAdvancedPageDisabledReason = UIResources.U_8_0_87;
                return false;
            }

            // Even-count levels reject odd counts; for example, 3 % 2 is 1, so 3 drives fail.
            if (raidLevel.RaidLevelDescriptor.EvenDriveCount && driveCount % 2 != 0)
            {
                NextButtonToAdvancedPageDisabledReason = UIResources.U_8_0_88;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates supported RAID levels, while preserving previously selected RAID level, if such was selected.
        /// </summary>
        /// <param name="updatedRaidLevelViewModels">Updated list of supported RAID levels.</param>
        private void UpdateSupportedRaidLevels(System.Collections.Generic.IReadOnlyCollection<RaidLevelViewModel> updatedRaidLevelViewModels)
        {
            // The prior choice is read from the current collection before the new items replace
            // it.
            RaidLevelViewModel previouslySelectedRaidLevel = SelectedRaidLevel;

            //// This is just a safeguard in case we will have two RAID level models selected
            //// somehow and vice versa, for which previously selected model will not yield any results.
            foreach (RaidLevelViewModel raidLevel in updatedRaidLevelViewModels)
            {
                raidLevel.IsSelected = false;
            }

            // With no prior choice, the first supported level is selected, if any.
            if (previouslySelectedRaidLevel == null)
            {
                RaidLevelViewModel supportedRaidLevel = updatedRaidLevelViewModels.FirstOrDefault(raidLevel => raidLevel.IsSupported);
                if (supportedRaidLevel != null)
                {
                    supportedRaidLevel.IsSelected = true;
                }
            }
            else
            {
                //// Here we will select the raid level, which was previously selected
                //// or choose first supported RAID level otherwise.
                RaidLevelViewModel raidLevelToSelect = updatedRaidLevelViewModels.FirstOrDefault(raidLevel => raidLevel.RaidLevel == previouslySelectedRaidLevel.RaidLevel);

                // If the prior level is missing from the new list, nothing is selected. If it is
                // present but unsupported, the first supported level is used instead.
                if (raidLevelToSelect != null)
                {
                    if (raidLevelToSelect.IsSupported == false)
                    {
                        raidLevelToSelect = updatedRaidLevelViewModels.FirstOrDefault(raidLevel => raidLevel.IsSupported);
                    }

                    if (raidLevelToSelect != null)
                    {
                        raidLevelToSelect.IsSelected = true;
                    }
                }
            }

            // The bound collection is swapped on the UI dispatcher; the notifications after it
            // refresh the selection-dependent bindings.
            CurrentDispatcher.Invoke(() =>
            {
                SupportedRaidLevels.Clear();
                SupportedRaidLevels.AddRange(updatedRaidLevelViewModels);
            });

            this.RaisePropertyChanged(nameof(SupportedRaidLevels));
            this.RaisePropertyChanged(nameof(NextButtonFromSelectTypePageEnabled));
        }
    }
}
