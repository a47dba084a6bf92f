/*
 * Wraps one SSI_Managed.Drive for display. The constructor subscribes to the drive's properties
 * and turns them into display strings, finds the array the drive belongs to, and keeps a live list
 * of volumes that use the drive; each subscription is added to CleanUp. The drive keeps three
 * separate enabled/selected flag pairs, one for each checkbox mode, and CurrentCheckBox decides
 * which pair Enabled, Selected and DisabledReason expose. Create picks the concrete subclass from
 * the drive's runtime type. IsAvailableForEject combines the drive's state with the RAID state of
 * any system volume on it.
 */
using DynamicData;
using DynamicData.Binding;
using IxraDor.DataConverters;
using IxraDor.Interfaces;
using IAStorUI.Helpers;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using CheckBoxType = IAStorUI.Helpers.CheckBoxType;

namespace IAStorUI.Pages.ViewModels
{
    public abstract class DriveViewModel : BaseViewModel, IDriveViewModel
    {
        /// <summary>
        /// Assigned only by the Bind call in the constructor. It is changed on the main thread and
        /// holds volumes whose array is this drive's array or whose journaling drive is this drive.
        /// </summary>
        private readonly ReadOnlyObservableCollection<VolumeViewModel> volumesOnDrive;
        /// <summary>
        /// Stays null when the drive's ArrayId matches no array in ArraysSource, which makes
        /// ShowArray false.
        /// </summary>
        private ArrayViewModel arrayOnDrive = null;
        private string actionDisabledReason = string.Empty;
        private string createDisabledReason = string.Empty;
        private string driveDataCache = string.Empty;
        private bool isActionInProgress;
        private bool isDriveEnabled;
        private bool isDriveSelected;
        private bool isDriveToCreateEnabled;
        private bool isDriveToCreateSelected;
        private bool isDriveToKeepDataEnabled;
        private bool isDriveToKeepDataSelected;
        private string location = string.Empty;
        private string logicalSectorSize = string.Empty;
        private string physicalSectorSize = string.Empty;
        private string status = string.Empty;
        private string systemDrive = string.Empty;
        private string totalSize = string.Empty;
        private string usage = string.Empty;

        // Constructor
        protected DriveViewModel(SystemDataViewModel dataModel, SSI_Managed.Drive drive)
        {
            // Validate parameters
            this.DataModel = dataModel ?? throw new ArgumentNullException(nameof(dataModel));
            this.Model = drive ?? throw new ArgumentNullException(nameof(drive));

            // Maps the drive's controller GUID to a device id through the management lookup, then
            // turns that id into a display name.
            this.ControllerFriendlyName = ControllerConverters.ControllerDeviceIdToFriendlyName(
                this.DataModel.Management.ControllerGuidToDeviceId[this.Model.ControllerId],
                null);

            // Setting Status through BindTo also runs DataModel.UpdateStatusLabel in the Status
            // setter, so every status change of the drive refreshes the shared label.
            this.CleanUp.Add(
                this.WhenAnyValue(property => property.Model.Status)
                    .Select(status => DriveConverters.GetDriveStatusDisplay(status, null))
                    .BindTo(this, property => property.Status));

            this.CleanUp.Add(
                this.WhenAnyValue(property => property.Model.SystemDrive)
                    .Select(isSystem => DriveConverters.GetSystemDriveDisplay(isSystem, null))
                    .BindTo(this, property => property.SystemDrive));

            this.CleanUp.Add(
                this.WhenAnyValue(property => property.Model.TotalSize)
                    .Select(totalSize => DriveConverters.GetDisplaySizeInGigaBytes(totalSize, null))
                    .BindTo(this, property => property.TotalSize));

            // Usage is not bound directly, because UpdateUsageDisplay reads the whole model and
            // also refreshes the drive-action tooltips.
            this.CleanUp.Add(
                this.WhenAnyValue(property => property.Model.Usage)
                    .Subscribe(_ => this.UpdateUsageDisplay()));

            this.CleanUp.Add(
                this.WhenAnyValue(property => property.Model.PhysicalBlockSize)
                    .Select(physicalBlockSize => DriveConverters.GetSectorSizeDisplay(physicalBlockSize, null))
                    .BindTo(this, property => property.PhysicalSectorSize));

            this.CleanUp.Add(
                this.WhenAnyValue(property => property.Model.LogicalBlockSize)
                    .Select(logicalBlockSize => DriveConverters.GetSectorSizeDisplay(logicalBlockSize, null))
                    .BindTo(this, property => property.LogicalSectorSize));

            this.CleanUp.Add(
                this.WhenAnyValue(property => property.Model.WriteCacheEnabled)
                    .Select(writeCacheEnabled => DriveConverters.GetDriveDataCacheDisplay(writeCacheEnabled, null))
                    .BindTo(this, property => property.DriveDataCache));

            // The array lookup runs each time Model.ArrayId changes. It takes the first array with
            // an equal Id, or null if none matches.
            this.CleanUp.Add(
                this.WhenAnyValue(property => property.Model.ArrayId)
                    .Select(arrayId =>
                        this.DataModel.ArraysSource.Items.FirstOrDefault(array => array.Model.Id.Equals(arrayId)))
                    .BindTo(this, property => property.ArrayOnDrive));

            // Every volume is re-filtered when this drive's ArrayId changes (including once at
            // start, through notifyOnInitialValue) and when a volume's own ArrayId or
            // JournalingDriveId changes. An empty journaling GUID never counts as a match.
            // ObserveOn comes before Bind so the bound collection is only changed on the UI
            // thread, and each change raises ShowVolumes so its Count-based value is read again.
            this.CleanUp.Add(
                this.DataModel.VolumesSource.Connect()
                    .AutoRefreshOnObservable(volume =>
                        this.WhenPropertyChanged(property => property.Model.ArrayId, notifyOnInitialValue: true))
                    .AutoRefresh(volume => volume.Model.ArrayId)
                    .AutoRefresh(volume => volume.Model.JournalingDriveId)
                    .Filter(volume =>
                        volume.Model.ArrayId.Equals(this.Model.ArrayId) ||
                        (!volume.Model.JournalingDriveId.Equals(SSI_Managed.Guid.Empty) &&
                         volume.Model.JournalingDriveId.Equals(this.Model.Id)))
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Bind(out this.volumesOnDrive)
                    .Subscribe(_ => this.RaisePropertyChanged(nameof(this.ShowVolumes))));

            // Starts in all-drives mode with every mode enabled and nothing selected. The setters
            // raise change notifications, so bindings read these values at once.
            this.CurrentCheckBox = CheckBoxType.AllAvailableDrives;
            this.IsDriveEnabled = true;
            this.IsDriveToCreateEnabled = true;
            this.IsDriveToKeepDataEnabled = true;
            this.IsDriveSelected = false;
            this.IsDriveToCreateSelected = false;
            this.IsDriveToKeepDataSelected = false;
        }

        public string ActionDisabledReason
        {
            get => this.actionDisabledReason;
            set
            {
                // Only a real change raises notifications. DisabledReason and DisplayTooltip are
                // raised too, because both are derived from this value.
                if (this.actionDisabledReason == value)
                    return;

                this.actionDisabledReason = value;
                this.RaisePropertyChanged(nameof(this.ActionDisabledReason));
                this.RaisePropertyChanged(nameof(this.DisabledReason));
                this.RaisePropertyChanged(nameof(this.DisplayTooltip));
            }
        }

        public ArrayViewModel ArrayOnDrive
        {
            get => this.arrayOnDrive;
            protected set
            {
                // ShowArray is derived from this reference, so it is raised together with it.
                if (this.arrayOnDrive == value)
                    return;

                this.arrayOnDrive = value;
                this.RaisePropertyChanged(nameof(this.ArrayOnDrive));
                this.RaisePropertyChanged(nameof(this.ShowArray));
            }
        }

        public abstract string CommandQueuing { get; }

        public string ControllerFriendlyName { get; }

        public string CreateDisabledReason
        {
            get => this.createDisabledReason;
            set
            {
                if (this.createDisabledReason == value)
                    return;

                this.createDisabledReason = value;
                this.RaisePropertyChanged(nameof(this.CreateDisabledReason));
                this.RaisePropertyChanged(nameof(this.DisabledReason));
                this.RaisePropertyChanged(nameof(this.DisplayTooltip));
            }
        }

        /// <summary>
        /// Changing this raises no notification. Callers must call RefreshCheckboxState afterwards
        /// so that bindings read Enabled and Selected for the new mode again.
        /// </summary>
        public CheckBoxType CurrentCheckBox { get; set; }

        public SystemDataViewModel DataModel { get; }

        public string DisabledReason
        {
            get
            {
                // The all-drives and keep-data modes show ActionDisabledReason; every other mode
                // shows CreateDisabledReason.
                return this.CurrentCheckBox == CheckBoxType.AllAvailableDrives ||
                       this.CurrentCheckBox == CheckBoxType.DrivesAvailableToKeepData
                    ? this.ActionDisabledReason
                    : this.CreateDisabledReason;
            }
        }

        /// <summary>
        /// True only when the flag for the current mode is disabled and there is a reason to show.
        /// For example, a drive disabled in create mode with an empty CreateDisabledReason shows no
        /// tooltip.
        /// </summary>
        public bool DisplayTooltip => !this.Enabled && !string.IsNullOrEmpty(this.DisabledReason);

        public string DriveDataCache
        {
            get => this.driveDataCache;
            protected set => this.RaiseAndSetIfChanged(ref this.driveDataCache, value);
        }

        /// <summary>
        /// Joins the four SCSI address parts with hyphens, so host 0, bus 1, target 2, lun 0 gives
        /// "0-1-2-0".
        /// </summary>
        public string DriveId => $"{this.Model.ScsiAddress.Host}-{this.Model.ScsiAddress.Bus}-{this.Model.ScsiAddress.Target}-{this.Model.ScsiAddress.Lun}";

        public bool Enabled
        {
            get
            {
                return this.CurrentCheckBox switch
                {
                    CheckBoxType.AllAvailableDrives => this.IsDriveEnabled,
                    CheckBoxType.DrivesAvailableToKeepData => this.IsDriveToKeepDataEnabled,
                    _ => this.IsDriveToCreateEnabled
                };
            }
            // Writes only the flag of the current mode; the flags of the other modes keep their
            // values. That flag's own setter already raises Enabled, and raising DisplayTooltip
            // here keeps the tooltip in step with the new value.
            set
            {
                switch (this.CurrentCheckBox)
                {
                    case CheckBoxType.AllAvailableDrives:
                        if (this.IsDriveEnabled == value)
                            return;

                        this.IsDriveEnabled = value;
                        break;
                    case CheckBoxType.DrivesAvailableToKeepData:
                        if (this.IsDriveToKeepDataEnabled == value)
                            return;

                        this.IsDriveToKeepDataEnabled = value;
                        break;
                    default:
                        if (this.IsDriveToCreateEnabled == value)
                            return;

                        this.IsDriveToCreateEnabled = value;
                        break;
                }

                this.RaisePropertyChanged(nameof(this.Enabled));
                this.RaisePropertyChanged(nameof(this.DisplayTooltip));
            }
        }

        public bool IsActionInProgress
        {
            get => this.isActionInProgress;
            set => this.RaiseAndSetIfChanged(ref this.isActionInProgress, value);
        }

        public bool IsDriveEnabled
        {
            get => this.isDriveEnabled;
            set
            {
                if (this.isDriveEnabled == value)
                    return;
                this.isDriveEnabled = value;
                this.RaisePropertyChanged(nameof(this.IsDriveEnabled));
                // Raised whatever the current mode is, because Enabled may be showing this flag.
                this.RaisePropertyChanged(nameof(this.Enabled));
            }
        }

        public bool IsDriveSelected
        {
            get => this.isDriveSelected;
            set
            {
                if (this.isDriveSelected == value)
                    return;
                this.isDriveSelected = value;
                this.RaisePropertyChanged(nameof(this.IsDriveSelected));
                this.RaisePropertyChanged(nameof(this.Selected));
            }
        }

        public bool IsDriveToCreateEnabled
        {
            get => this.isDriveToCreateEnabled;
            set
            {
                if (this.isDriveToCreateEnabled == value)
                    return;
                this.isDriveToCreateEnabled = value;
                this.RaisePropertyChanged(nameof(this.IsDriveToCreateEnabled));
                this.RaisePropertyChanged(nameof(this.Enabled));
            }
        }

        public bool IsDriveToCreateSelected
        {
            get => this.isDriveToCreateSelected;
            set
            {
                if (this.isDriveToCreateSelected == value)
                    return;
                this.isDriveToCreateSelected = value;
                this.RaisePropertyChanged(nameof(this.IsDriveToCreateSelected));
                this.RaisePropertyChanged(nameof(this.Selected));
                // DisplayTooltip is raised here even though it does not read any Selected flag.
                this.RaisePropertyChanged(nameof(this.DisplayTooltip));
            }
        }

        public bool IsDriveToKeepDataEnabled
        {
            get => this.isDriveToKeepDataEnabled;
            set
            {
                if (this.isDriveToKeepDataEnabled == value)
                    return;
                this.isDriveToKeepDataEnabled = value;
                this.RaisePropertyChanged(nameof(this.IsDriveToKeepDataEnabled));
                this.RaisePropertyChanged(nameof(this.Enabled));
                this.RaisePropertyChanged(nameof(this.DisplayTooltip));
            }
        }

        public bool IsDriveToKeepDataSelected
        {
            get => this.isDriveToKeepDataSelected;
            set
            {
                if (this.isDriveToKeepDataSelected == value)
                    return;
                this.isDriveToKeepDataSelected = value;
                this.RaisePropertyChanged(nameof(this.IsDriveToKeepDataSelected));
                this.RaisePropertyChanged(nameof(this.Selected));
            }
        }

        /// <summary>
        /// Each cast follows a check of the Type field, so it depends on Type agreeing with the
        /// drive's runtime class. Any other drive type gives false.
        /// </summary>
        public bool IsDualControllerNvmeDrive =>
            (this.Model.Type == SSI_Managed.ssi_drive_type.ssi_drive_type_nvme &&
             ((SSI_Managed.NvmeDrive)this.Model).DualControllerNvme) ||
            (this.Model.Type == SSI_Managed.ssi_drive_type.ssi_drive_type_vmd &&
             ((SSI_Managed.VmdDrive)this.Model).DualControllerNvme);

        /// <summary>
        /// Subclasses may override this and the other virtual string properties below; the defaults
        /// are true and empty strings.
        /// </summary>
        public virtual bool IsPchConnected => true;

        public string Location
        {
            get => this.location;
            protected set => this.RaiseAndSetIfChanged(ref this.location, value);
        }

        public string LogicalSectorSize
        {
            get => this.logicalSectorSize;
            protected set => this.RaiseAndSetIfChanged(ref this.logicalSectorSize, value);
        }

        public SSI_Managed.Drive Model { get; }

        public abstract string NegotiatedLinkRate { get; }

        public string PhysicalSectorSize
        {
            get => this.physicalSectorSize;
            protected set => this.RaiseAndSetIfChanged(ref this.physicalSectorSize, value);
        }

        public virtual string PhysicalSlotNumber => string.Empty;

        public virtual string RootPortOffset => string.Empty;

        public bool Selected
        {
            get
            {
                return this.CurrentCheckBox switch
                {
                    CheckBoxType.AllAvailableDrives => this.IsDriveSelected,
                    CheckBoxType.DrivesAvailableToKeepData => this.IsDriveToKeepDataSelected,
                    _ => this.IsDriveToCreateSelected
                };
            }
            // Like Enabled, this writes only the current mode's flag and returns early when the
            // value is unchanged.
            set
            {
                switch (this.CurrentCheckBox)
                {
                    case CheckBoxType.AllAvailableDrives:
                        if (this.IsDriveSelected == value)
                            return;

                        this.IsDriveSelected = value;
                        break;
                    case CheckBoxType.DrivesAvailableToKeepData:
                        if (this.IsDriveToKeepDataSelected == value)
                            return;

                        this.IsDriveToKeepDataSelected = value;
                        break;
                    default:
                        if (this.IsDriveToCreateSelected == value)
                            return;

                        this.IsDriveToCreateSelected = value;
                        break;
                }

                this.RaisePropertyChanged(nameof(this.Selected));
            }
        }

        public bool ShowArray => this.ArrayOnDrive != null;

        public bool ShowVolumes => this.VolumesOnDrive.Count > 0;

        public virtual string SocketNumber => string.Empty;

        public string Status
        {
            get => this.status;
            set
            {
                if (this.status == value)
                    return;

                this.status = value;
                this.RaisePropertyChanged(nameof(this.Status));
                // Every status change of any drive also refreshes the shared status label on the
                // data model.
                this.DataModel.UpdateStatusLabel();
            }
        }

        public string SystemDrive
        {
            get => this.systemDrive;
            protected set => this.RaiseAndSetIfChanged(ref this.systemDrive, value);
        }

        public virtual string TotalSize
        {
            get => this.totalSize;
            protected set => this.RaiseAndSetIfChanged(ref this.totalSize, value);
        }

        public abstract string Type { get; }

        public string Usage
        {
            get => this.usage;
            protected set
            {
                if (this.usage == value)
                    return;

                this.usage = value;
                this.RaisePropertyChanged(nameof(this.Usage));
                // Asks WPF to query CanExecute again for all commands on the UI thread, because
                // usage affects which actions are allowed. Without a running Application this does
                // nothing.
                Application.Current?.Dispatcher?.Invoke(CommandManager.InvalidateRequerySuggested);
            }
        }

        public virtual string VmdControllerNumber => string.Empty;

        public ReadOnlyObservableCollection<VolumeViewModel> VolumesOnDrive => this.volumesOnDrive;

        public static DriveViewModel Create(SystemDataViewModel dataModel, SSI_Managed.Drive drive)
        {
            // Patterns are tried in order and the first match wins. A null drive matches no type
            // pattern, so it falls to the discard arm and throws ArgumentOutOfRangeException, as
            // any unlisted drive type does.
            return drive switch
            {
                SSI_Managed.VmdDrive vmdDrive => new VmdDriveViewModel(dataModel, vmdDrive),
                SSI_Managed.NvmeDrive nvmeDrive => new NvmeDriveViewModel(dataModel, nvmeDrive),
                SSI_Managed.SataOpticalDrive sataOpticalDrive => new SataOpticalDriveViewModel(dataModel,
                    sataOpticalDrive),
                SSI_Managed.SataDrive sataDrive => new SataDriveViewModel(dataModel, sataDrive),
                _ => throw new ArgumentOutOfRangeException(nameof(drive))
            };
        }

        public bool IsAvailableForEject()
        {
            // Only VMD drives can be ejected, and only when no action is running, the drive has
            // not failed and it is not the system drive.
            if (this.IsActionInProgress == true || this.Model.Type != SSI_Managed.ssi_drive_type.ssi_drive_type_vmd ||
                this.Model.Status == SSI_Managed.ssi_drive_status.ssi_drive_status_failed || this.Model.SystemDrive)
                return false;

            // Without an array or a system volume on it, the drive can be ejected
            if (this.ArrayOnDrive == null ||
                !this.VolumesOnDrive.Any(volume => volume.Model.SystemVolume))
                return true;

            // If there is a system volume on the array, check RAID level
            VolumeViewModel volume = this.VolumesOnDrive.First(volume => volume.Model.SystemVolume);
            // Only the first system volume is checked. RAID 0 can never lose a member, so it
            // blocks ejection. RAID 1, 5 and 10 allow it only while the volume is in normal state,
            // so a degraded RAID 1 returns false. Any other level returns false.
            return volume.Model.RaidLevel switch
            {
                SSI_Managed.ssi_raid_level.ssi_volume_type_r0 => false,
                SSI_Managed.ssi_raid_level.ssi_volume_type_r1 => volume.Model.State ==
                                                                 SSI_Managed.ssi_volume_state.ssi_volume_state_normal,
                SSI_Managed.ssi_raid_level.ssi_volume_type_r5 => volume.Model.State ==
                                                                 SSI_Managed.ssi_volume_state.ssi_volume_state_normal,
                SSI_Managed.ssi_raid_level.ssi_volume_type_r10 => volume.Model.State ==
                                                                  SSI_Managed.ssi_volume_state.ssi_volume_state_normal,
                _ => false
            };
        }

        /// <summary>
        /// Call this after changing CurrentCheckBox so that bindings read the flags of the new
        /// mode.
        /// </summary>
        public void RefreshCheckboxState()
        {
            this.RaisePropertyChanged(nameof(this.Enabled));
            this.RaisePropertyChanged(nameof(this.Selected));
        }

        public void SetCurrentArray(ArrayViewModel currentArray)
        {
            // Runs synchronously on the view model's dispatcher, since both assignments change
            // state that the UI uses. A controller matches on its own Id or on the device id
            // mapped from the array's controller GUID. If none matches, CurrentController becomes
            // null.
            this.CurrentDispatcher.Invoke(() =>
            {
                this.DataModel.CurrentController = this.DataModel.AvailableControllers.FirstOrDefault(c =>
                    c.Model.Id.Equals(currentArray.Model.ControllerId) ||
                    this.DataModel.Management.ControllerGuidToDeviceId[currentArray.Model.ControllerId] ==
                    c.Model.DeviceId);
                this.DataModel.CurrentArray = currentArray;
            });
        }

        public void UpdateUsageDisplay()
        {
            this.Usage = DriveConverters.GetDriveUsageDisplay(this.Model, null);
            // The tooltips are refreshed even when the usage text did not change.
            DataModel.DriveActions.UpdateTooltips();
        }

        public string VolumesOnDriveString()
        {
            var builder = new StringBuilder();
            foreach (VolumeViewModel volume in this.VolumesOnDrive)
            {
                // Joins volume names with a bare comma and no space, so volumes "A" and "B" give
                // "A,B"; with no volumes the result is an empty string.
                if (builder.Length != 0)
                    builder.Append(',');

                builder.Append(volume.Model.Name);
            }

            return builder.ToString();
        }
    }

}
