/*
 * Wraps a storage-library Drive for a WPF/ReactiveUI view. The constructor subscribes to the
 * drive's properties and turns them into display strings, and most of these are blanked while the
 * drive's status is Missing. Each subscription is registered in CleanUp. The drive keeps three
 * enabled/selected flag pairs, one per checkbox mode. Enabled, Selected and DisabledReason go to
 * the pair picked by CurrentCheckBox, so set that first and then call RefreshCheckboxState.
 * Volumes on the drive are a live filtered view of DataModel.VolumesSource, and the eject and
 * remove-drive checks read from that view.
 */
namespace IAStorUI.Model;

using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using DynamicData;
using DynamicData.Binding;
using IxraDor;
using IxraDor.DataConverters;
using IxraDor.Interfaces;
using L10N;
using ReactiveUI;
using SSI_Managed;
using Guid = SSI_Managed.Guid;

/// <summary>
/// Base for the drive types built by Create; subclasses supply the bus-specific strings such as
/// Type, CommandQueuing and NegotiatedLinkRate.
/// </summary>
public abstract class DriveViewModel : BaseViewModel, IDriveViewModel
{
	private string? actionDisabledReason = string.Empty;
	private ArrayViewModel? arrayOnDrive;
	private string? createDisabledReason = string.Empty;
	private string? driveDataCache = string.Empty;
	private string? encryptionAbility = string.Empty;
	private string? encryptionStatus = string.Empty;
	private bool isActionInProgress;
	private bool isDriveEnabled;
	private bool isDriveSelected;
	private bool isDriveToCreateEnabled;
	private bool isDriveToCreateSelected;
	private bool isDriveToKeepDataEnabled;
	private bool isDriveToKeepDataSelected;
	private bool isLedActive;
	private string? location = string.Empty;
	private string? logicalSectorSize = string.Empty;
	private string? physicalSectorSize = string.Empty;
	private string? serviceLabel = string.Empty;
	private string? status = string.Empty;
	private string? systemDrive = string.Empty;
	private string? totalSize = string.Empty;
	private string? usage = string.Empty;

	/// <summary>
	/// Filled by the Bind call in the constructor and updated on the main thread from then on.
	/// </summary>
	private readonly ReadOnlyObservableCollection<VolumeViewModel> volumesOnDrive;

	protected DriveViewModel(SystemDataViewModel dataModel, Drive drive)
	{
		DataModel = dataModel ?? throw new ArgumentNullException(nameof(dataModel));
		Model = drive ?? throw new ArgumentNullException(nameof(drive));

		// Resolved once from the model's ControllerId, so a later change to the controller map is
		// not reflected here.
		ControllerFriendlyName = ControllerConverters.ControllerDeviceIdToFriendlyName(
			DataModel.Management.ControllerGuidToDeviceId[Model.ControllerId]);

		CleanUp.Add(this.WhenAnyValue(property => property.Model.Status)
			.Select(driveStatus => driveStatus.GetDriveStatusDisplay())
			.BindTo(this, property => property.Status));

		// Combined with Status so the display is re-evaluated when the drive becomes or stops
		// being a placeholder; only the first value is shown, and Status acts as a trigger for the
		// IsPlaceholder check.
		CleanUp.Add(this.WhenAnyValue(property => property.Model.EncryptionAbility)
			.CombineLatest(this.WhenAnyValue(property => property.Model.Status))
			.Select(latest => IsPlaceholder ? string.Empty : latest.First.GetDriveEncryptionAbilityDisplay())
			.BindTo(this, property => property.EncryptionAbility));

		CleanUp.Add(this.WhenAnyValue(property => property.Model.EncryptionStatus)
			.CombineLatest(this.WhenAnyValue(property => property.Model.Status))
			.Select(latest => IsPlaceholder ? string.Empty : latest.First.GetDriveEncryptionStatusDisplay())
			.BindTo(this, property => property.EncryptionStatus));

		CleanUp.Add(this.WhenAnyValue(property => property.Model.SystemDrive)
			.CombineLatest(this.WhenAnyValue(property => property.Model.Status))
			.Select(latest => IsPlaceholder ? string.Empty : DriveConverters.GetSystemDriveDisplay(latest.First))
			.BindTo(this, property => property.SystemDrive));

		CleanUp.Add(this.WhenAnyValue(property => property.Model.TotalSize)
			.CombineLatest(this.WhenAnyValue(property => property.Model.Status))
			.Select(latest => IsPlaceholder ? string.Empty : DriveConverters.GetDisplaySizeInGibiBytes(latest.First))
			.BindTo(this, property => property.TotalSize));

		// Goes through UpdateUsageDisplay instead of BindTo so the drive-action tooltips are
		// refreshed on every usage change.
		CleanUp.Add(this.WhenAnyValue(property => property.Model.Usage)
			.Subscribe(_ => UpdateUsageDisplay()));

		CleanUp.Add(this.WhenAnyValue(property => property.Model.LedActive)
			.BindTo(this, property => property.IsLedActive));

		CleanUp.Add(this.WhenAnyValue(property => property.Model.PhysicalBlockSize)
			.CombineLatest(this.WhenAnyValue(property => property.Model.Status))
			.Select(latest => IsPlaceholder ? string.Empty : latest.First.GetSectorSizeDisplay())
			.BindTo(this, property => property.PhysicalSectorSize));

		CleanUp.Add(this.WhenAnyValue(property => property.Model.LogicalBlockSize)
			.CombineLatest(this.WhenAnyValue(property => property.Model.Status))
			.Select(latest => IsPlaceholder ? string.Empty : latest.First.GetSectorSizeDisplay())
			.BindTo(this, property => property.LogicalSectorSize));

		CleanUp.Add(this.WhenAnyValue(property => property.Model.WriteCacheEnabled)
			.CombineLatest(this.WhenAnyValue(property => property.Model.Status))
			.Select(latest => IsPlaceholder ? string.Empty : latest.First.GetDriveDataCacheDisplay())
			.BindTo(this, property => property.DriveDataCache));

		// Looked up from the arrays present at the moment ArrayId changes and gives null if none
		// matches; arrays added to ArraysSource later are not picked up until ArrayId changes
		// again.
		CleanUp.Add(this.WhenAnyValue(property => property.Model.ArrayId)
			.Select(arrayId => DataModel.ArraysSource.Items.FirstOrDefault(array => array.Model.Id.Equals(arrayId)))
			.BindTo(this, property => property.ArrayOnDrive));

		// The filter reads this drive's ArrayId, which the volumes themselves never signal, so
		// AutoRefreshOnObservable re-runs it for each volume when that id changes. Volumes match
		// by shared array or by naming this drive as their journaling drive, and Guid.Empty is
		// excluded so volumes with no journaling drive never match. Results move to the main
		// thread before Bind because the bound collection is read by the UI.
		CleanUp.Add(DataModel.VolumesSource.Connect()
			.AutoRefreshOnObservable(OnDrivePropertyChanged)
			.AutoRefresh(volume => volume.Model.ArrayId).AutoRefresh(volume => volume.Model.JournalingDriveId)
			.Filter(volume =>
				volume.Model.ArrayId.Equals(Model.ArrayId) || (!volume.Model.JournalingDriveId.Equals(Guid.Empty) &&
				                                               volume.Model.JournalingDriveId.Equals(Model.Id)))
			.ObserveOn(RxApp.MainThreadScheduler)
			.Bind(out volumesOnDrive)
			.Subscribe(_ => this.RaisePropertyChanged(nameof(ShowVolumes))));

		// ClearCheckboxes resets all three modes, so the starting mode only decides which pair
		// Enabled and Selected read first.
		CurrentCheckBox = CheckBoxType.AllAvailableDrives;
		ClearCheckboxes();

		return;

		// Used as the per-volume refresh trigger; the volume argument is ignored because the
		// trigger is the drive's own ArrayId.
		IObservable<PropertyValue<DriveViewModel, Guid>> OnDrivePropertyChanged(VolumeViewModel _)
		{
			return this.WhenPropertyChanged(property =>
					property.Model.ArrayId);
		}
	}

	#region Properties

	public abstract string CommandQueuing { get; }

	public abstract string NegotiatedLinkRate { get; }

	/// <summary>
	/// DisabledReason and DisplayTooltip are derived from this value, so they are raised here as
	/// well.
	/// </summary>
	public string? ActionDisabledReason
	{
		get => actionDisabledReason;
		set
		{
			if (actionDisabledReason == value)
			{
				return;
			}

			actionDisabledReason = value;
			this.RaisePropertyChanged(nameof(ActionDisabledReason));
			this.RaisePropertyChanged(nameof(DisabledReason));
			this.RaisePropertyChanged(nameof(DisplayTooltip));
		}
	}

	public ArrayViewModel? ArrayOnDrive
	{
		get => arrayOnDrive;

		protected set
		{
			if (ReferenceEquals(arrayOnDrive, value))
			{
				return;
			}

			arrayOnDrive = value;
			this.RaisePropertyChanged(nameof(ArrayOnDrive));
			this.RaisePropertyChanged(nameof(ShowArray));
		}
	}

	public string ControllerFriendlyName { get; }

	public string? CreateDisabledReason
	{
		get => createDisabledReason;
		set
		{
			if (createDisabledReason == value)
			{
				return;
			}

			createDisabledReason = value;
			this.RaisePropertyChanged(nameof(CreateDisabledReason));
			this.RaisePropertyChanged(nameof(DisabledReason));
			this.RaisePropertyChanged(nameof(DisplayTooltip));
		}
	}

	/// <summary>
	/// Raises no change notification; after switching modes, call RefreshCheckboxState so bindings
	/// re-read Enabled and Selected.
	/// </summary>
	public CheckBoxType CurrentCheckBox { get; set; }

	public SystemDataViewModel DataModel { get; }

	/// <summary>
	/// The two keep-or-all modes show the action reason; any other mode shows the create reason.
	/// </summary>
	public string? DisabledReason => (CurrentCheckBox is CheckBoxType.AllAvailableDrives or CheckBoxType.DrivesAvailableToKeepData)
		? ActionDisabledReason
		: CreateDisabledReason;

	/// <summary>
	/// A tooltip shows only when the checkbox in the current mode is disabled and a reason exists.
	/// </summary>
	public bool DisplayTooltip => !Enabled && !string.IsNullOrEmpty(DisabledReason);

	public string? DriveDataCache
	{
		get => driveDataCache;
		protected set => this.RaiseAndSetIfChanged(ref driveDataCache, value);
	}

	/// <summary>
	/// Joins the SCSI address parts with dashes; for example host 0, bus 2, target 0, lun 0 gives
	/// "0-2-0-0".
	/// </summary>
	public string DriveId => $"{Model.ScsiAddress.Host}-{Model.ScsiAddress.Bus}-{Model.ScsiAddress.Target}-{Model.ScsiAddress.Lun}";

	/// <summary>
	/// Reads and writes the flag of the current checkbox mode; the default branch covers every mode
	/// other than the two named ones.
	/// </summary>
	public bool Enabled
	{
		get => CurrentCheckBox switch
		{
			CheckBoxType.AllAvailableDrives => IsDriveEnabled,
			CheckBoxType.DrivesAvailableToKeepData => IsDriveToKeepDataEnabled,
			_ => IsDriveToCreateEnabled
		};

		set
		{
			switch (CurrentCheckBox)
			{
				case CheckBoxType.AllAvailableDrives:
					if (IsDriveEnabled == value)
					{
						return;
					}

					IsDriveEnabled = value;
					break;
				case CheckBoxType.DrivesAvailableToKeepData:
					if (IsDriveToKeepDataEnabled == value)
					{
						return;
					}

					IsDriveToKeepDataEnabled = value;
					break;
				default:
					if (IsDriveToCreateEnabled == value)
					{
						return;
					}

					IsDriveToCreateEnabled = value;
					break;
			}

			this.RaisePropertyChanged(nameof(Enabled));
			this.RaisePropertyChanged(nameof(DisplayTooltip));
		}
	}

	public string? EncryptionAbility
	{
		get => encryptionAbility;
		protected set => this.RaiseAndSetIfChanged(ref encryptionAbility, value);
	}

	public string? EncryptionStatus
	{
		get => encryptionStatus;
		protected set => this.RaiseAndSetIfChanged(ref encryptionStatus, value);
	}

	public bool IsActionInProgress
	{
		get => isActionInProgress;
		set => this.RaiseAndSetIfChanged(ref isActionInProgress, value);
	}

	public bool IsDriveEnabled
	{
		get => isDriveEnabled;
		set
		{
			if (isDriveEnabled == value)
			{
				return;
			}

			isDriveEnabled = value;
			this.RaisePropertyChanged(nameof(IsDriveEnabled));
			this.RaisePropertyChanged(nameof(Enabled));
		}
	}

	public bool IsDriveSelected
	{
		get => isDriveSelected;
		set
		{
			if (isDriveSelected == value)
			{
				return;
			}

			isDriveSelected = value;
			this.RaisePropertyChanged(nameof(IsDriveSelected));
			this.RaisePropertyChanged(nameof(Selected));
		}
	}

	public bool IsDriveToCreateEnabled
	{
		get => isDriveToCreateEnabled;
		set
		{
			if (isDriveToCreateEnabled == value)
			{
				return;
			}

			isDriveToCreateEnabled = value;
			this.RaisePropertyChanged(nameof(IsDriveToCreateEnabled));
			this.RaisePropertyChanged(nameof(Enabled));
		}
	}

	public bool IsDriveToCreateSelected
	{
		get => isDriveToCreateSelected;
		set
		{
			if (isDriveToCreateSelected == value)
			{
				return;
			}

			isDriveToCreateSelected = value;
			this.RaisePropertyChanged(nameof(IsDriveToCreateSelected));
			this.RaisePropertyChanged(nameof(Selected));
			this.RaisePropertyChanged(nameof(DisplayTooltip));
		}
	}

	public bool IsDriveToKeepDataEnabled
	{
		get => isDriveToKeepDataEnabled;
		set
		{
			if (isDriveToKeepDataEnabled == value)
			{
				return;
			}

			isDriveToKeepDataEnabled = value;
			this.RaisePropertyChanged(nameof(IsDriveToKeepDataEnabled));
			this.RaisePropertyChanged(nameof(Enabled));
			this.RaisePropertyChanged(nameof(DisplayTooltip));
		}
	}

	public bool IsDriveToKeepDataSelected
	{
		get => isDriveToKeepDataSelected;
		set
		{
			if (isDriveToKeepDataSelected == value)
			{
				return;
			}

			isDriveToKeepDataSelected = value;
			this.RaisePropertyChanged(nameof(IsDriveToKeepDataSelected));
			this.RaisePropertyChanged(nameof(Selected));
		}
	}

	public bool IsLedActive
	{
		get => isLedActive;
		set
		{
			if (isLedActive == value)
			{
				return;
			}

			isLedActive = value;
			this.RaisePropertyChanged(nameof(IsLedActive));
			this.RaisePropertyChanged(nameof(Enabled));
		}
	}

	/// <summary>
	/// Always reports connected for non-placeholders; subclasses may override.
	/// </summary>
	public virtual string IsPchConnected => IsPlaceholder ? string.Empty : DriveConverters.GetPchConnectedDisplay(true);

	/// <summary>
	/// A Missing drive is treated as a placeholder, and most display strings show empty for it.
	/// </summary>
	public bool IsPlaceholder => Model.Status == ssi_drive_status.Missing;

	public string? Location
	{
		get => location;
		protected set => this.RaiseAndSetIfChanged(ref location, value);
	}

	public string? LogicalSectorSize
	{
		get => logicalSectorSize;
		protected set => this.RaiseAndSetIfChanged(ref logicalSectorSize, value);
	}

	public Drive Model { get; }

	public string? PhysicalSectorSize
	{
		get => physicalSectorSize;
		protected set => this.RaiseAndSetIfChanged(ref physicalSectorSize, value);
	}

	public virtual string PhysicalSlotNumber => string.Empty;

	public virtual string RootPortOffset => string.Empty;

	public bool Selected
	{
		get => CurrentCheckBox switch
		{
			CheckBoxType.AllAvailableDrives => IsDriveSelected,
			CheckBoxType.DrivesAvailableToKeepData => IsDriveToKeepDataSelected,
			_ => IsDriveToCreateSelected
		};

		set
		{
			switch (CurrentCheckBox)
			{
				case CheckBoxType.AllAvailableDrives:
					if (IsDriveSelected == value)
					{
						return;
					}

					IsDriveSelected = value;
					break;
				case CheckBoxType.DrivesAvailableToKeepData:
					if (IsDriveToKeepDataSelected == value)
					{
						return;
					}

					IsDriveToKeepDataSelected = value;
					break;
				default:
					if (IsDriveToCreateSelected == value)
					{
						return;
					}

					IsDriveToCreateSelected = value;
					break;
			}

			this.RaisePropertyChanged(nameof(Selected));
		}
	}

	/// <summary>
	/// An empty label on a present drive is replaced by the generated default label; null and
	/// Missing drives keep the value given.
	/// </summary>
	public string? ServiceLabel
	{
		get => serviceLabel;
		protected set
		{
			if (value == string.Empty && Model.Status != ssi_drive_status.Missing)
			{
				value = SetDefaultServiceLabel();
			}

			this.RaiseAndSetIfChanged(ref serviceLabel, value);
		}
	}

	public bool ShowArray => ArrayOnDrive is not null;

	public bool ShowVolumes => VolumesOnDrive.Any();

	/// <summary>
	/// Localized default used by subclasses that do not override it and inside the VMD service
	/// label.
	/// </summary>
	public virtual string SocketNumber => L10N.IAStorUI.U_8_0_174;

	/// <summary>
	/// DataModel.UpdateStatusLabel runs after notification so the overall status label sees the new
	/// drive status.
	/// </summary>
	public string? Status
	{
		get => status;
		set
		{
			if (status == value)
			{
				return;
			}

			status = value;
			this.RaisePropertyChanged(nameof(Status));
			DataModel.UpdateStatusLabel();
		}
	}

	public string? SystemDrive
	{
		get => systemDrive;
		protected set => this.RaiseAndSetIfChanged(ref systemDrive, value);
	}

	public virtual string? TotalSize
	{
		get => totalSize;
		protected set => this.RaiseAndSetIfChanged(ref totalSize, value);
	}

	public abstract string? Type { get; }

	/// <summary>
	/// On a change, WPF is asked to re-check command CanExecute on the UI dispatcher; this is
	/// skipped when there is no running Application or dispatcher.
	/// </summary>
	public string? Usage
	{
		get => usage;
		protected set
		{
			if (usage == value)
			{
				return;
			}

			usage = value;
			this.RaisePropertyChanged(nameof(Usage));
			Application.Current?.Dispatcher?.Invoke(CommandManager.InvalidateRequerySuggested);
		}
	}

	public virtual string VmdControllerNumber => string.Empty;

	public ReadOnlyObservableCollection<VolumeViewModel> VolumesOnDrive => volumesOnDrive;

	#endregion Properties

	#region Methods

	/// <summary>
	/// Switch arms are tried in order, so a more specific drive type must come before any base type
	/// it derives from; an unlisted type throws.
	/// </summary>
	public static DriveViewModel Create(SystemDataViewModel dataModel, Drive drive)
	{
		return drive switch
		{
			VmdDrive vmdDrive => new VmdDriveViewModel(dataModel, vmdDrive),
			SataOpticalDrive opticalDrive => new SataOpticalDriveViewModel(dataModel, opticalDrive),
			SataDrive sataDrive => new SataDriveViewModel(dataModel, sataDrive),
			_ => throw new ArgumentOutOfRangeException(nameof(drive))
		};
	}

	/// <summary>
	/// Clears all checkboxes
	/// </summary>
	public void ClearCheckboxes()
	{
		// Resets all three modes to enabled and unselected, each raising its own change only if
		// the value differs.
		IsDriveToCreateEnabled = true;
		IsDriveEnabled = true;
		IsDriveToKeepDataEnabled = true;
		IsDriveToCreateSelected = false;
		IsDriveSelected = false;
		IsDriveToKeepDataSelected = false;
	}

	/// <summary>
	/// Works on the first drive in DataModel.SelectedDrives, not on this instance. No warning is
	/// given when nothing is selected, the drive is not in an array, it has failed, or its array is
	/// not in AvailableArrays.
	/// </summary>
	public string GetRemoveDriveWarningMessage()
	{
		var noWarningMessage = L10N.IAStorUI.UD_5_2_3;
		var selectedDrive = DataModel.SelectedDrives.FirstOrDefault();
		if (selectedDrive is null || selectedDrive.Model.Usage != ssi_drive_usage.Array ||
		    selectedDrive.Model.Status == ssi_drive_status.Failed)
		{
			return noWarningMessage;
		}

		var arrayToRemoveDriveFrom = DataModel.AvailableArrays
			.FirstOrDefault(array => array.Model.Id.Equals(selectedDrive.Model.ArrayId));

		if (arrayToRemoveDriveFrom is null)
		{
			return noWarningMessage;
		}

		var volumesDegraded = false;
		var volumesFailed = false;
		// Each volume of the array is classed by state and RAID level, and volumes in any other
		// state count for nothing. For example, a normal RAID1 plus a normal RAID0 sets both
		// flags, and the failed message wins.
		foreach (var volume in arrayToRemoveDriveFrom.AvailableVolumesForArray)
		{
			switch (volume.Model.State)
			{
				case ssi_volume_state.Normal when volume.Model.RaidLevel == ssi_raid_level.Raid0:
					volumesFailed = true;
					break;
				case ssi_volume_state.Normal:
					volumesDegraded = true;
					break;
				case ssi_volume_state.Degraded when volume.Model.RaidLevel != ssi_raid_level.Raid5:
					volumesFailed = true;
					break;
				case ssi_volume_state.Degraded when volume.CheckIfDriveRemoveFailsVolume(selectedDrive):
					volumesFailed = true;
					break;
				case ssi_volume_state.Degraded:
					volumesDegraded = true;
					break;
			}
		}

		if (volumesFailed)
		{
			return L10N.IAStorUI.UD_5_2_5;
		}

		return volumesDegraded ? L10N.IAStorUI.UD_5_2_4 : noWarningMessage;
	}

	/// <summary>
	/// Only optical and VMD NVMe drives with no action running, not the system drive, and not
	/// Missing, Restoring or VerifyingAndFixing pass the first check.
	/// </summary>
	public bool IsAvailableForEject()
	{
		if (IsActionInProgress || Model.Type is not (ssi_drive_type.SataOptical or ssi_drive_type.VmdNvme) ||
		    Model.Status is ssi_drive_status.Missing or ssi_drive_status.Restoring
			    or ssi_drive_status.VerifyingAndFixing || Model.SystemDrive)
		{
			return false;
		}

		// A drive with no array, or with no system volume on it, can be ejected without further
		// checks.
		if (ArrayOnDrive is null || VolumesOnDrive.All(volume => !volume.Model.SystemVolume))
		{
			return true;
		}

		// When there is a Volume on top of this Drive less restrictions are applied
		var volumeToBeChecked = VolumesOnDrive.First(volume => volume.Model.SystemVolume);
		// Redundancy decides the result: RAID0 never allows eject, RAID1 and RAID10 need the
		// volume to be Normal, and RAID5 needs the volume to survive losing this drive.
		return volumeToBeChecked.Model.RaidLevel switch
		{
			ssi_raid_level.Raid0 => false,
			ssi_raid_level.Raid1 => StorageQueries.IsNormal(volumeToBeChecked),
			ssi_raid_level.Raid5 => !volumeToBeChecked.CheckIfDriveRemoveFailsVolume(this),
			ssi_raid_level.Raid10 => StorageQueries.IsNormal(volumeToBeChecked),
			_ => false
		};
	}

	/// <summary>
	/// Re-raises the mode-routed properties after CurrentCheckBox changes, since that property does
	/// not notify.
	/// </summary>
	public void RefreshCheckboxState()
	{
		this.RaisePropertyChanged(nameof(Enabled));
		this.RaisePropertyChanged(nameof(Selected));
	}

	/// <summary>
	/// Runs on CurrentDispatcher so the UI-bound selections change on its thread. The controller is
	/// matched by id or by the device id mapped from the array's controller guid, and it is set
	/// before the array.
	/// </summary>
	public void SetCurrentArray(ArrayViewModel currentArray)
	{
		CurrentDispatcher.Invoke(() =>
		{
			DataModel.CurrentController = DataModel.AvailableControllers.FirstOrDefault(controller =>
				controller.Model.Id.Equals(currentArray.Model.ControllerId) ||
				(DataModel.Management.ControllerGuidToDeviceId[currentArray.Model.ControllerId] ==
				 controller.Model.DeviceId));
			DataModel.CurrentArray = currentArray;
		});
	}

	/// <summary>
	/// Builds the label from the bus layout; for example, a SATA drive on bus 3 gives "Port=3, "
	/// plus the controller name. Other types get an empty string.
	/// </summary>
	public string SetDefaultServiceLabel()
	{
		return Model.Type switch
		{
			ssi_drive_type.Sata =>
				$"Port={Model.ScsiAddress.Bus}, {ControllerFriendlyName}",
			ssi_drive_type.VmdNvme =>
				$"Port={VmdControllerNumber}:{RootPortOffset},Slot={PhysicalSlotNumber},CPU={SocketNumber},VMD={VmdControllerNumber}",
			_ => string.Empty,
		};
	}

	/// <summary>
	/// The drive-action tooltips depend on usage, so they are refreshed after Usage is set.
	/// </summary>
	public void UpdateUsageDisplay()
	{
		Usage = Model.GetDriveUsageDisplay();
		DataModel.DriveActions.UpdateTooltips();
	}

	/// <summary>
	/// Joins volume names with commas and no spaces, for example "Data,Boot"; gives an empty string
	/// when no volumes are on the drive.
	/// </summary>
	public string VolumesOnDriveString()
	{
		var sb = new StringBuilder();
		foreach (var volume in VolumesOnDrive)
		{
			if (sb.Length != 0)
			{
				sb.Append(',');
			}

			sb.Append(volume.Model.Name);
		}

		return sb.ToString();
	}
	#endregion Methods
}
