/*
 * Exposes operations on the selected drives as lazily created async commands, each paired with a
 * Can* predicate that enables the command and picks its tooltip text. Every operation walks the
 * selected drives controller by controller and calls a method on DataModel.Management with the
 * controller model and drive id. A NativeVrocException from one drive is recorded and the loop
 * continues, and all failures are then shown in one error dialog. Most operations first mark the
 * selected drives as busy and clear each mark once that drive is done, so the predicates reject
 * drives with work pending. A subscription on the selected-drive count re-raises the tooltip
 * properties, and ExportToCsv writes one CSV row per available drive.
 */
using IxraDor.DataConverters;
using IAStorUI.Helpers;
using L10N;
using static L10N.IAStorHelp;
using static L10N.IAStorUI;
using ReactiveUI;
using SSI_Managed;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;

namespace IAStorUI.Pages.ViewModels
{
	public class DriveActions : BaseViewModel
	{
		/// <summary>
		/// Backing fields for the command properties; each stays null until its property is first
		/// read, then holds the cached command.
		/// </summary>
		private RelayCommandAsync activateLedCommand;
		private RelayCommandAsync clearDriveMetadataCommand;
		private RelayCommandAsync deactivateLedCommand;
		private RelayCommandAsync ejectDriveCommand;
		private RelayCommandAsync markDriveAsNormalCommand;
		private RelayCommandAsync markDriveAsSpareCommand;
		private RelayCommandAsync resetSmartDriveCommand;
		private RelayCommandAsync resetToAvailableCommand;
		private RelayCommandAsync unmarkJournalingDriveCommand;

		public DriveActions(SystemDataViewModel dataModel)
		{
			// Every command, predicate and tooltip reads DataModel without a null check, so a null
			// model is rejected here.
			DataModel = dataModel ?? throw new ArgumentNullException(nameof(dataModel));

			// ReactiveUI's WhenAnyValue also emits the current value on subscription, so the
			// tooltips are raised once at construction and again on each count change; a status
			// change that leaves the count unchanged does not re-raise them. The subscription is
			// kept in CleanUp.
			CleanUp.Add(this.WhenAnyValue(property => property.DataModel.SelectedDrivesCount)
				.Subscribe(_ => UpdateTooltips()));
		}

		public RelayCommandAsync ActivateLedCommand
		{
			// The lambda is required because LocateLedAsync has an optional parameter, and
			// optional parameters are not applied in a method group conversion to a parameterless
			// delegate.
			get => activateLedCommand
			   ?? (activateLedCommand = new RelayCommandAsync(() => LocateLedAsync(), CanActivateLed));
		}

		/// <summary>
		/// Computed on every read, so a binding only sees a new value when UpdateTooltips raises a
		/// change for this property.
		/// </summary>
		public string ActivateLedTooltip => CanActivateLed() ? U_1_0_19 : U_8_0_110;

		public RelayCommandAsync ClearDriveMetadataCommand
		{
			get => clearDriveMetadataCommand
			   ?? (clearDriveMetadataCommand = new RelayCommandAsync(ClearDriveMetadataAsync, CanClearDriveMetadata));
		}

		/// <summary>
		/// Follows CanUnmarkJournalingDrive, the predicate of UnmarkJournalingDriveCommand, rather
		/// than CanClearDriveMetadata.
		/// </summary>
		public string ClearJournalingDriveMetadataTooltip => CanUnmarkJournalingDrive() ? U_1_0_426 : U_8_0_97;

		public RelayCommandAsync DeactivateLedCommand
		{
			// Shares CanActivateLed with ActivateLedCommand, so turning the LED off is allowed
			// under exactly the same conditions as turning it on.
			get => deactivateLedCommand
			   ?? (deactivateLedCommand = new RelayCommandAsync(() => LocateLedAsync(false), CanActivateLed));
		}

		public RelayCommandAsync EjectDriveCommand
		{
			get => ejectDriveCommand
			   ?? (ejectDriveCommand = new RelayCommandAsync(EjectDriveAsync, CanEjectDrive));
		}

		public string EjectDriveTooltip => CanEjectDrive() ? U_8_0_30 : U_8_0_107;

		public string MarkAsNormalTooltip => CanMarkDriveAsNormal() ? U_1_0_421 : U_8_0_97;

		public string MarkAsSpareTooltip => CanMarkDriveAsSpare() ? U_1_0_426 : HE_3_0_113;

		public RelayCommandAsync MarkDriveAsNormalCommand
		{
			get => markDriveAsNormalCommand
			   ?? (markDriveAsNormalCommand = new RelayCommandAsync(MarkDriveAsNormalAsync, CanMarkDriveAsNormal));
		}

		public RelayCommandAsync MarkDriveAsSpareCommand
		{
			get => markDriveAsSpareCommand
			   ?? (markDriveAsSpareCommand = new RelayCommandAsync(MarkDriveAsSpareAsync, CanMarkDriveAsSpare));
		}

		/// <summary>
		/// Depends only on whether anything is selected, not on any per-drive predicate.
		/// </summary>
		public string MoreActionsTooltip => DataModel.IsAnyDriveSelected ? U_8_0_108 : U_8_0_109;

		public RelayCommandAsync ResetSmartDriveCommand
		{
			get => resetSmartDriveCommand
			   ?? (resetSmartDriveCommand = new RelayCommandAsync(ResetSmartDriveAsync, CanResetSmartDrive));
		}

		public RelayCommandAsync ResetToAvailableCommand
		{
			get => resetToAvailableCommand
			   ?? (resetToAvailableCommand = new RelayCommandAsync(ResetToAvailableAsync, CanResetToAvailable));
		}

		public string ResetToAvailableTooltip => CanResetToAvailable() ? U_1_0_427 : U_8_0_97;

		public string SuppressSmartEventTooltip => CanResetSmartDrive() ? L10N.IAStorUI.U_3_6_2 : U_8_0_97;

		public RelayCommandAsync UnmarkJournalingDriveCommand
		{
			// Runs the same ClearDriveMetadataAsync as ClearDriveMetadataCommand; only the
			// enabling predicate differs.
			get => unmarkJournalingDriveCommand
			   ?? (unmarkJournalingDriveCommand = new RelayCommandAsync(ClearDriveMetadataAsync, CanUnmarkJournalingDrive));
		}

		private SystemDataViewModel DataModel { get; }

		/// <summary>
		/// Runs the confirmation, the flagging and the loop inside CurrentDispatcher.Invoke. If the
		/// dialog is declined, the method returns before any drive is flagged or touched.
		/// </summary>
		public virtual async Task ClearDriveMetadataAsync()
		{
			await CurrentDispatcher.Invoke(async () =>
			{
				// Because of ConfigureAwait(false), the rest of the lambda may resume outside the
				// dispatcher's context once the dialog result arrives.
				if (!await DataModel.DialogProvider.ShowClearDriveMetadataBaseMessageDialog().ConfigureAwait(false))
				{
					return;
				}

				// Flags every selected drive before the loop starts. While one drive is processed,
				// the later drives already report IsActionInProgress, so each predicate that
				// checks it returns false for the selection.
				SetDriveActionInProgress();
				// Keyed by drive view model. Dictionary.Add throws if the same drive is yielded
				// twice.
				var exceptionsDetails = new System.Collections.Generic.Dictionary<DriveViewModel, NativeVrocException>();
				foreach (var controller in DataModel.AvailableControllers)
				foreach (var drive in DataModel.SelectedDrivesUnderCurrentController(controller))
				{
					// Copied into locals because the management calls take both arguments by ref.
					var managementController = controller.Model;
					var managementDrive = drive.Model.Id;

					try
					{
						DataModel.Management.ClearDriveMetadata(ref managementController, ref managementDrive);
					}
					catch (NativeVrocException e)
					{
						// Only NativeVrocException is caught here; any other exception leaves the
						// loop after the finally block runs.
						exceptionsDetails.Add(drive, e);
					}
					finally
					{
						// Cleared whether the call succeeded or failed, so each drive becomes
						// actionable again as soon as its own call returns.
						drive.IsActionInProgress = false;
					}
				}

				if (exceptionsDetails.Count > 0)
				{
					// One dialog lists every failed drive, with its text built by
					// ToPrintableMessageForDriveAction from the drive and exception pairs. Nothing
					// is shown when all calls succeeded, which includes the case where no drive
					// was selected.
					DataModel.DialogProvider.ShowErrorDialog(L10N.IAStorUI.U_8_0_142, new AggregateException().ToPrintableMessageForDriveAction(exceptionsDetails));
				}
			});
		}

		/// <summary>
		/// Follows the same confirm, flag, loop and report sequence as ClearDriveMetadataAsync,
		/// calling RemoveDrive for each drive. CanEjectDrive limits it to exactly one selected
		/// drive.
		/// </summary>
		public virtual async Task EjectDriveAsync()
		{
			await CurrentDispatcher.Invoke(async () =>
			{
				if (!await DataModel.DialogProvider.ShowEjectDriveBaseMessageDialog().ConfigureAwait(false))
				{
					return;
				}

				SetDriveActionInProgress();
				var exceptionsDetails = new System.Collections.Generic.Dictionary<DriveViewModel, NativeVrocException>();
				foreach (var controller in DataModel.AvailableControllers)
				foreach (var drive in DataModel.SelectedDrivesUnderCurrentController(controller))
				{
					var managementController = controller.Model;
					var managementDrive = drive.Model.Id;

					try
					{
						DataModel.Management.RemoveDrive(ref managementController, ref managementDrive);
					}
					catch (NativeVrocException e)
					{
						exceptionsDetails.Add(drive, e);
					}
					finally
					{
						drive.IsActionInProgress = false;
					}
				}

				if (exceptionsDetails.Count > 0)
				{
					DataModel.DialogProvider.ShowErrorDialog(L10N.IAStorUI.U_8_0_143, new AggregateException().ToPrintableMessageForDriveAction(exceptionsDetails));
				}
			});
		}

		/// <summary>
		/// Builds the whole table in memory and then saves it. Headers and cells are formatted with
		/// CultureSupport.EnglishCulture, so the file does not depend on the current UI culture.
		/// </summary>
		public async void ExportToCsv()
		{
			var csvWriter = new CsvWriter();
			var cultureInfo = CultureSupport.EnglishCulture;
			// Header and row arguments are matched by position, with 21 of each. A new column must
			// go at the same index in both calls, or values end up under the wrong heading.
			csvWriter.WriteHeader(HE_3_0_359.ToString(cultureInfo),
								  H_1_0_486.ToString(cultureInfo),
								  HE_3_0_351.ToString(cultureInfo),
								  H_1_0_111.ToString(cultureInfo),
								  H_1_0_484.ToString(cultureInfo),
								  H_1_0_575.ToString(cultureInfo),
								  H_1_0_485.ToString(cultureInfo),
								  UH_1_0_43.ToString(cultureInfo),
								  HE_3_0_414.ToString(cultureInfo),
								  U_10_5_17.ToString(cultureInfo),
								  UV_10_5_22.ToString(cultureInfo),
								  U_8_0_34.ToString(cultureInfo),
								  HE_3_0_421.ToString(cultureInfo),
								  H_1_0_488.ToString(cultureInfo),
								  H_1_0_496.ToString(cultureInfo),
								  H_1_0_497.ToString(cultureInfo),
								  U_8_0_112.ToString(cultureInfo),
								  U_8_0_41.ToString(cultureInfo),
								  U_8_0_42.ToString(cultureInfo),
								  U_8_0_43.ToString(cultureInfo),
								  U_8_0_44.ToString(cultureInfo));
			// Exports every available drive, not just the selected ones.
			foreach (var drive in DataModel.AvailableDrives)

			{
				// A drive with no array gets an empty cell, and a drive that is not a SataDrive is
				// treated as having no NCQ support, so every row keeps all 21 cells.
				csvWriter.WriteLine(drive.Model.ModelNumber.ToString(cultureInfo),
									drive.Model.SerialNumber.ToString(cultureInfo),
									drive.Location.ToString(cultureInfo),
									drive.Model.GetDriveStatusDisplay(cultureInfo),
									drive.Model.GetDriveUsageDisplay(cultureInfo),
									drive.Type.ToString(cultureInfo),
									drive.Model.Size.GetDisplaySizeInGigaBytes(cultureInfo),
									drive.Model.GetSystemDriveDisplay(cultureInfo),
									drive.Model.GetNegotiatedLinkRateDisplay(cultureInfo),
									drive.ArrayOnDrive?.Name ?? string.Empty,
									drive.VolumesOnDriveString(),
									drive.Model.GetDriveDataCacheDisplay(cultureInfo),
									((drive.Model as SataDrive)?.NcqSupport ?? false).GetCommandQueuingTypeDisplay(),
									drive.Model.FirmwareRevision.ToString(cultureInfo),
									drive.Model.PhysicalBlockSize.GetSectorSizeDisplay().ToString(cultureInfo),
									drive.Model.LogicalBlockSize.GetSectorSizeDisplay().ToString(cultureInfo),
									drive.Model.GetPchConnectedDisplay(cultureInfo),
									drive.SocketNumber.ToString(cultureInfo),
									drive.VmdControllerNumber.ToString(cultureInfo),
									drive.RootPortOffset.ToString(cultureInfo),
									drive.PhysicalSlotNumber.ToString(cultureInfo));
			}

			try
			{
				// Only the save is inside the try. IOException and UnauthorizedAccessException
				// become an error dialog with empty detail text, and any other exception is not
				// caught here.
				await csvWriter.SaveAsync("VROC Configuration");
			}
			catch (Exception ex) when (ex is System.IO.IOException or UnauthorizedAccessException)
			{
				DataModel.DialogProvider.ShowErrorDialog(L10N.IAStorUI.U_8_0_144, string.Empty);
			}
		}

		/// <summary>
		/// Runs on a thread-pool task without a confirmation dialog. Unlike the other operations,
		/// it never sets or clears IsActionInProgress. Passing enable as false is how
		/// DeactivateLedCommand turns the LED off.
		/// </summary>
		public virtual async Task LocateLedAsync(bool enable = true)
		{
			await Task.Run(() =>
						   {
							   var exceptionsDetails = new System.Collections.Generic.Dictionary<DriveViewModel, NativeVrocException>();
							   foreach (var controller in DataModel.AvailableControllers)
							   foreach (var drive in DataModel.SelectedDrivesUnderCurrentController(controller))
							   {
								   var managementController = controller.Model;
								   var managementDrive = drive.Model.Id;

								   try
								   {
									   DataModel.Management.ActivateDriveLed(ref managementController, ref managementDrive, enable);
								   }
								   catch (NativeVrocException e)
								   {
									   exceptionsDetails.Add(drive, e);
								   }
							   }

							   if (exceptionsDetails.Count > 0)
							   {
								   DataModel.DialogProvider.ShowErrorDialog(L10N.IAStorUI.U_8_0_145, new AggregateException().ToPrintableMessageForDriveAction(exceptionsDetails));
							   }
						   });
		}

		/// <summary>
		/// Skips the confirmation dialog. The flagging, the loop and the reporting all run inside
		/// Task.Run, so the management calls are made on a thread-pool thread.
		/// </summary>
		public virtual async Task MarkDriveAsNormalAsync()
		{
			await Task.Run(() =>
						   {
							   // Because the drives are flagged inside the task, they are only
							   // marked once the task starts running, not at the moment the
							   // command is invoked.
							   SetDriveActionInProgress();
							   var exceptionsDetails = new System.Collections.Generic.Dictionary<DriveViewModel, NativeVrocException>();
							   foreach (var controller in DataModel.AvailableControllers)
							   foreach (var drive in DataModel.SelectedDrivesUnderCurrentController(controller))
							   {
								   var managementController = controller.Model;
								   var managementDrive = drive.Model.Id;

								   try
								   {
									   DataModel.Management.MarkDriveAsNormal(ref managementController, ref managementDrive);
								   }
								   catch (NativeVrocException e)
								   {
									   exceptionsDetails.Add(drive, e);
								   }
								   finally
								   {
									   drive.IsActionInProgress = false;
								   }
							   }

							   if (exceptionsDetails.Count > 0)
							   {
								   DataModel.DialogProvider.ShowErrorDialog(L10N.IAStorUI.U_8_0_163, new AggregateException().ToPrintableMessageForDriveAction(exceptionsDetails));
							   }
						   });
		}

		/// <summary>
		/// Same dispatcher, confirmation, flag, loop and report sequence as
		/// ClearDriveMetadataAsync, calling MarkDriveAsSpare for each drive and using its own
		/// dialog and error title.
		/// </summary>
		public virtual async Task MarkDriveAsSpareAsync()
		{
			await CurrentDispatcher.Invoke(async () =>
			{
				if (!await DataModel.DialogProvider.ShowMarkDriveAsSpareBaseMessageDialog().ConfigureAwait(false))
				{
					return;
				}

				SetDriveActionInProgress();
				var exceptionsDetails = new System.Collections.Generic.Dictionary<DriveViewModel, NativeVrocException>();
				foreach (var controller in DataModel.AvailableControllers)
				foreach (var drive in DataModel.SelectedDrivesUnderCurrentController(controller))
				{
					var managementController = controller.Model;
					var managementDrive = drive.Model.Id;
					try
					{
						DataModel.Management.MarkDriveAsSpare(ref managementController, ref managementDrive);
					}
					catch (NativeVrocException e)
					{
						exceptionsDetails.Add(drive, e);
					}
					finally
					{
						drive.IsActionInProgress = false;
					}
				}

				if (exceptionsDetails.Count > 0)
				{
					DataModel.DialogProvider.ShowErrorDialog(L10N.IAStorUI.U_8_0_137, new AggregateException().ToPrintableMessageForDriveAction(exceptionsDetails));
				}
			});
		}

		/// <summary>
		/// Calls ResetSmartEvent for each selected drive without confirmation. CanResetSmartDrive
		/// only enables it when every selected drive has the SmartEvent status.
		/// </summary>
		public virtual async Task ResetSmartDriveAsync()
		{
			await Task.Run(() =>
						   {
							   SetDriveActionInProgress();
							   var exceptionsDetails = new System.Collections.Generic.Dictionary<DriveViewModel, NativeVrocException>();
							   foreach (var controller in DataModel.AvailableControllers)
							   foreach (var drive in DataModel.SelectedDrivesUnderCurrentController(controller))
							   {
								   var managementController = controller.Model;
								   var managementDrive = drive.Model.Id;
								   try
								   {
									   DataModel.Management.ResetSmartEvent(ref managementController, ref managementDrive);
								   }
								   catch (NativeVrocException e)
								   {
									   exceptionsDetails.Add(drive, e);
								   }
								   finally
								   {
									   drive.IsActionInProgress = false;
								   }
							   }

							   if (exceptionsDetails.Count > 0)
							   {
								   DataModel.DialogProvider.ShowErrorDialog(L10N.IAStorUI.U_8_0_133, new AggregateException().ToPrintableMessageForDriveAction(exceptionsDetails));
							   }
						   });
		}

		/// <summary>
		/// Calls UnmarkSpareDrive for each selected drive. CanResetToAvailable restricts the
		/// selection to drives whose usage is Spare.
		/// </summary>
		public virtual async Task ResetToAvailableAsync()
		{
			await Task.Run(() =>
						   {
							   SetDriveActionInProgress();
							   var exceptionsDetails = new System.Collections.Generic.Dictionary<DriveViewModel, NativeVrocException>();

							   foreach (var controller in DataModel.AvailableControllers)
							   foreach (var drive in DataModel.SelectedDrivesUnderCurrentController(controller))
							   {
								   var managementController = controller.Model;
								   var managementDrive = drive.Model.Id;

								   try
								   {
									   DataModel.Management.UnmarkSpareDrive(ref managementController, ref managementDrive);
								   }
								   catch (NativeVrocException e)
								   {
									   exceptionsDetails.Add(drive, e);
								   }
								   finally
								   {
									   drive.IsActionInProgress = false;
								   }
							   }

							   if (exceptionsDetails.Count > 0)
							   {
								   DataModel.DialogProvider.ShowErrorDialog(L10N.IAStorUI.U_8_0_129, new AggregateException().ToPrintableMessageForDriveAction(exceptionsDetails));
							   }
						   });
		}

		/// <summary>
		/// The tooltip properties are computed on read, so raising PropertyChanged is what makes
		/// bindings re-read them. A new tooltip property must be added here too, or its text stays
		/// as first read.
		/// </summary>
		public void UpdateTooltips()
		{
			this.RaisePropertyChanged(nameof(ActivateLedTooltip));
			this.RaisePropertyChanged(nameof(EjectDriveTooltip));
			this.RaisePropertyChanged(nameof(MoreActionsTooltip));
			this.RaisePropertyChanged(nameof(MarkAsSpareTooltip));
			this.RaisePropertyChanged(nameof(MarkAsNormalTooltip));
			this.RaisePropertyChanged(nameof(ResetToAvailableTooltip));
			this.RaisePropertyChanged(nameof(ClearJournalingDriveMetadataTooltip));
			this.RaisePropertyChanged(nameof(SuppressSmartEventTooltip));
		}

		/// <summary>
		/// IsAnyDriveSelected is checked first because All returns true on an empty sequence;
		/// without it, every predicate below would enable its command when nothing is selected.
		/// Here each selected drive must support LED activation and be idle.
		/// </summary>
		protected bool CanActivateLed() => DataModel.IsAnyDriveSelected
										&& DataModel.SelectedDrives.All(drive => drive.Model.ActivateLedSupport && !drive.IsActionInProgress);

		/// <summary>
		/// A drive passes if the whole parenthesised list is false: it is idle, not a hot spare,
		/// has NonMember usage, and its status is not SmartEvent, Unmanaged or Failed. A drive also
		/// passes if its usage is ArrayMember or JournalPassthrough and its ArrayId equals
		/// Guid.Empty; this second branch does not check IsActionInProgress. Example: an idle
		/// NonMember drive with Failed status fails the first branch, and its usage fails the
		/// second, so the command is disabled.
		/// </summary>
		protected bool CanClearDriveMetadata() => DataModel.IsAnyDriveSelected
										&& DataModel.SelectedDrives.All(drive => !(drive.IsActionInProgress
																				|| drive.Model.Status == ssi_drive_status.ssi_ds_HOTSPARE
																				|| drive.Model.Usage != ssi_drive_usage.ssi_du_NonMember
																				|| drive.Model.Status == ssi_drive_status.ssi_ds_SmartEvent
																				|| drive.Model.Status == ssi_drive_status.ssi_ds_UNMANAGED
																				|| drive.Model.Status == ssi_drive_status.ssi_ds_Failed)
																					|| ((drive.Model.Usage == ssi_drive_usage.ssi_du_ArrayMember || drive.Model.Usage == ssi_drive_usage.ssi_du_JournalPassthrough) && drive.Model.ArrayId.Equals(SSI_Managed.Guid.Empty)));

		/// <summary>
		/// Requires exactly one selected drive, so the All reduces to a single IsAvailableForEject
		/// check; zero or two selected drives disable the command.
		/// </summary>
		protected bool CanEjectDrive() => DataModel.SelectedDrives.Count == 1 && DataModel.SelectedDrives.All(drive => drive.IsAvailableForEject());

		/// <summary>
		/// The command is blocked if some available volume is busy and every selected drive has
		/// that volume's ArrayId. Otherwise, each selected drive must be idle, have Failed status,
		/// and not have Journal usage. Example: two failed drives on different arrays can never all
		/// match one volume's ArrayId, so the busy-volume test cannot block them.
		/// </summary>
		protected bool CanMarkDriveAsNormal() => DataModel.IsAnyDriveSelected
												&& !DataModel.AvailableVolumes.Any(volume => DataModel.SelectedDrives.All(drive => drive.Model.ArrayId.Equals(volume.Model.ArrayId)) && VolumeViewModel.IsVolumeBusy(volume.Model))
												&& DataModel.SelectedDrives.All(drive => !drive.IsActionInProgress && drive.Model.Status == ssi_drive_status.ssi_ds_Failed
																						 && !(drive.Model.Usage == ssi_drive_usage.ssi_du_Journal));

		/// <summary>
		/// One drive that fails any test disables the command for the whole selection. A system
		/// drive, a dual-controller NVMe drive or a Remote drive is refused even when it is
		/// Available and AutoOnline.
		/// </summary>
		protected bool CanMarkDriveAsSpare() => DataModel.IsAnyDriveSelected
				&& DataModel.SelectedDrives.All(drive => !drive.IsActionInProgress
														 && drive.Model.Usage == ssi_drive_usage.ssi_du_Available
														 && drive.Model.Status == ssi_drive_status.ssi_ds_AutoOnline
														 && !drive.Model.SystemDrive
														 && !drive.IsDualControllerNvmeDrive
														 && drive.Model.Type != ssi_drive_type.drive_type_Remote);

		/// <summary>
		/// Every selected drive must be idle and in SmartEvent status.
		/// </summary>
		protected bool CanResetSmartDrive() => DataModel.IsAnyDriveSelected
										&& DataModel.SelectedDrives.All(drive => !drive.IsActionInProgress
																				 && drive.Model.Status == ssi_drive_status.ssi_ds_SmartEvent);

		/// <summary>
		/// Every selected drive must be idle and have Spare usage.
		/// </summary>
		protected bool CanResetToAvailable() => DataModel.IsAnyDriveSelected
										&& DataModel.SelectedDrives.All(drive => !drive.IsActionInProgress
																				 && drive.Model.Usage == ssi_drive_usage.ssi_du_Spare);

		/// <summary>
		/// Only idle drives with Journal usage whose ArrayId equals SSI_Managed.Guid.Empty qualify.
		/// </summary>
		protected bool CanUnmarkJournalingDrive() => DataModel.IsAnyDriveSelected
										&& DataModel.SelectedDrives.All(drive => !drive.IsActionInProgress
																				 && drive.Model.Usage == ssi_drive_usage.ssi_du_Journal
																				 && drive.Model.ArrayId.Equals(SSI_Managed.Guid.Empty));

		/// <summary>
		/// Walks the same controller and drive pairs as the operation loops, so each drive flagged
		/// here is visited again by the loop whose finally block clears the flag.
		/// </summary>
		private void SetDriveActionInProgress()
		{
			foreach (var controller in DataModel.AvailableControllers)
			foreach (var drive in DataModel.SelectedDrivesUnderCurrentController(controller))
			{
				drive.IsActionInProgress = true;
			}
		}
	}
}
