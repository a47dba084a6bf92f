/*
 * Exposes the drive actions of the storage UI as commands, availability flags and tooltips, and
 * writes the full drive list to a CSV file. The constructor subscribes to the selected-drive count
 * and to per-drive changes in selection, in-progress flag, usage, status and LED state. Each such
 * change recomputes the Is*Applicable flags and re-raises the tooltip properties. Every Can*
 * predicate reads the current selection from DataModel, so flags, tooltips and command predicates
 * agree. Each action walks every controller's selected drives and calls DataModel.Management once
 * per drive. It records each NativeVrocException by drive instead of stopping, then shows one
 * combined error dialog at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using DynamicData;
using ReactiveUI;
using SSI_Managed;
using IxraDor.DataConverters;
using L10N;

namespace IAStorUI.Model
{
/// <summary>
/// All drive state lives in DataModel and on the drive view models; this class holds only the
/// cached commands and the last computed availability flags.
/// </summary>
public class DriveActions : BaseViewModel
{
    /// <summary>
    /// dataModel must not be null; both subscriptions below are kept in CleanUp.
    /// </summary>
    public DriveActions(SystemDataViewModel dataModel)
    {
        DataModel = dataModel ?? throw new ArgumentNullException(nameof(dataModel));
        // WhenAnyValue emits the current count as soon as it is subscribed, so flags and tooltips
        // are computed once during construction and again whenever the number of selected drives
        // changes.
        CleanUp.Add(this.WhenAnyValue(property => property.DataModel.SelectedDrivesCount)
            .Subscribe(_ =>
        {
            UpdateDriveAvailableActions();
            UpdateTooltips();
        })
        );

        // Without AutoRefresh, a drive that stays selected but whose status moves to
        // FailurePredicted would leave the flags stale, because the count doesn't change.
        // AutoRefresh makes a change of any listed property on any drive emit a refresh, and
        // adding or removing drives emits a change set too; both rerun the same update.
        CleanUp.Add(this.DataModel.DrivesSource.Connect().AutoRefresh(drive => drive.IsDriveSelected)
                        .AutoRefresh(drive => drive.IsActionInProgress)
                        .AutoRefresh(drive => drive.Model.Usage)
                        .AutoRefresh(drive => drive.Model.Status)
                        .AutoRefresh(drive => drive.Model.LedActive)
                        .Subscribe(_ =>
                        {
                            UpdateDriveAvailableActions();
                            UpdateTooltips();
                        })
        );
    }

    #region Properties

    /// <summary>
    /// Created on first read and cached in activateLedCommand. No can-execute predicate is passed,
    /// so LED availability is exposed through IsLedActivatedApplicable and
    /// IsLedDeactivatedApplicable rather than through the command.
    /// </summary>
    public RelayCommandAsync ActivateLedCommand
    {
        get => this.activateLedCommand ??
               (this.activateLedCommand = new RelayCommandAsync(() => LocateLedAsync(enable: true)));
    }

    public string ActivateLedTooltip
    {
        // Evaluated on every read; a binding sees new text only after UpdateTooltips raises the
        // change notice for this name.
        get => this.CanActivateLed() ? L10N.IAStorUI.U_1_0_19 : L10N.IAStorUI.U_8_0_110;
    }

    public RelayCommandAsync ClearDriveMetadataCommand
    {
        get
        {
            // The second argument is CanClearDriveMetadata, the same predicate that feeds
            // IsClearMetadataApplicable.
            return this.clearDriveMetadataCommand ??
                   (this.clearDriveMetadataCommand = new RelayCommandAsync(this.ClearDriveMetadataAsync,
                   this.CanClearDriveMetadata));
        }
    }

    public string ClearJournalingDriveMetadataTooltip
    {
        // Three-way choice: the enabled text when unmarking is allowed; otherwise a locked-drive
        // text if any selected drive reports SSI_ENCRYPTION_STATUS_LOCKED; otherwise a generic
        // text. CanUnmarkJournalingDrive already fails for a locked drive, so the middle text
        // appears whenever a lock is among the blocking reasons.
        get => this.CanUnmarkJournalingDrive() ? L10N.IAStorUI.U_8_0_15 :
               this.IsAnyLockedDriveSelected   ? L10N.IAStorUI.U_8_6_12 : L10N.IAStorUI.U_8_0_97;
    }

    public RelayCommandAsync DeactivateLedCommand
    {
        get => this.deactivateLedCommand ??
               (this.deactivateLedCommand = new RelayCommandAsync(() => LocateLedAsync(enable: false)));
    }

    public string DeactivateLedTooltip
    {
        get => this.CanDeactivateLed() ? L10N.IAStorUI.U_8_0_180 : L10N.IAStorUI.U_8_0_179;
    }

    public RelayCommandAsync EjectDriveCommand
    {
        // Gated by CanEjectDrive, which requires exactly one selected drive.
        get => this.ejectDriveCommand ?? (this.ejectDriveCommand = new RelayCommandAsync(this.EjectDriveAsync,
               this.CanEjectDrive)
        );
    }

    public string EjectDriveTooltip
    {
        get => this.CanEjectDrive() ? L10N.IAStorUI.U_8_0_30 : L10N.IAStorUI.U_8_0_107;
    }

    /// <summary>
    /// The confirmation dialog, the in-progress flags and the per-drive clear calls all run inside
    /// the lambda given to CurrentDispatcher.Invoke. The continuation then reports either a failure
    /// that escaped that lambda or the collected per-drive errors, both under the same title
    /// resource.
    /// </summary>
    public virtual async Task ClearDriveMetadataAsync()
    {
       // Filled inside the lambda and read in the continuation. It is keyed by drive, so Add
       // throws ArgumentException if the same drive is yielded twice; that faults the lambda and
       // leads to the IsFaulted branch.
       var exceptionsDetails = new Dictionary<DriveViewModel, NativeVrocException>();

       // ContinueWith waits on the task returned by the async lambda, so it runs after the dialog
       // and all drive calls have finished, whether they succeeded or threw. The continuation is
       // itself async, which yields a task of a task; Unwrap makes the outer await also wait for
       // the error dialog.
       await CurrentDispatcher.Invoke(async () =>
       {
            bool userOverride = await this.DataModel.DialogProvider.ShowClearDriveMetadataBaseMessageDialog();

            // A declined dialog returns before any flag is set, so no drive is touched. With no
            // fault and an empty exceptionsDetails, the continuation then shows nothing.
            if (!userOverride)
            {
                return;
            }

            // Flags every selected drive before the first call. While the first drive is being
            // cleared, the others already count as busy, every Can* predicate fails for the
            // selection, and the AutoRefresh subscription disables the actions.
            SetDriveActionInProgress();

            foreach (var controller in this.DataModel.AvailableControllers)
            {
                foreach (var drive in DataModel.SelectedDrivesUnderCurrentController(controller))
                {
                    // Management takes both arguments by ref, and properties can't be passed by
                    // ref, so each value is copied into a local for every drive.
                    var controllerModel = controller.Model;
                    var requestingDriveId = drive.Model.Id;

                    try
                    {
                        this.DataModel.Management.ClearDriveMetadata(ref controllerModel, ref requestingDriveId);
                    }
                    catch (NativeVrocException exception)
                    {
                        // Only NativeVrocException is recorded, and the loop then continues with
                        // the next drive, so one failing drive doesn't stop the rest. Other
                        // exception types are not caught here and fault the lambda.
                        exceptionsDetails.Add(drive, exception);
                    }
                    finally
                    {
                        // Runs on success and on failure alike, so each drive's own flag is
                        // cleared right after its call, while later drives may still be pending.
                        drive.IsActionInProgress = false;
                    }
                }
            }
        }).ContinueWith(async antecedent =>
        {
             // IsFaulted covers anything that escaped the lambda, such as a dialog error or a
             // non-NativeVrocException from Management; antecedent.Exception is the
             // AggregateException that wraps it.
             if (antecedent.IsFaulted)
             {
                await CurrentDispatcher.Invoke(() => this.DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_142, antecedent.Exception));
             }
             else if (exceptionsDetails.Count > 0)
             {
                // The per-drive failures become one message through
                // ToPrintableMessageForDriveAction, called on a fresh AggregateException with the
                // drive-to-exception map.
                await CurrentDispatcher.Invoke(() =>
                    this.DataModel.DialogProvider
                        .ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_142, new AggregateException().ToPrintableMessageForDriveAction(exceptionsDetails))
                );
            }
        }).Unwrap();
    }

    /// <summary>
    /// Same flow as ClearDriveMetadataAsync, with its own confirmation dialog,
    /// Management.RemoveDrive per drive and its own error title. CanEjectDrive limits the command
    /// to one selected drive, but the loop itself walks whatever is selected.
    /// </summary>
    public virtual async Task EjectDriveAsync()
    {
        var exceptionsDetails = new Dictionary<DriveViewModel, NativeVrocException>();

        await CurrentDispatcher.Invoke(async () =>
        {
            bool userOverride = await this.DataModel.DialogProvider.ShowEjectDriveBaseMessageDialog();

            if (!userOverride)
            {
                return;
            }

            SetDriveActionInProgress();

            foreach (var controller in this.DataModel.AvailableControllers)
            {
                foreach (var drive in DataModel.SelectedDrivesUnderCurrentController(controller))
                {
                    var controllerModel = controller.Model;
                    var requestingDriveId = drive.Model.Id;

                    try
                    {
                        this.DataModel.Management.RemoveDrive(ref controllerModel, ref requestingDriveId);
                    }
                    catch (NativeVrocException exception)
                    {
                        exceptionsDetails.Add(drive, exception);
                    }
                    finally
                    {
                        drive.IsActionInProgress = false;
                    }
                }
            }
        }).ContinueWith(async antecedent =>
        {
             if (antecedent.IsFaulted)
             {
                await CurrentDispatcher.Invoke(() => this.DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_143, antecedent.Exception));
             }
             else if (exceptionsDetails.Count > 0)
             {
                await CurrentDispatcher.Invoke(() =>
                    this.DataModel.DialogProvider
                        .ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_143, new AggregateException().ToPrintableMessageForDriveAction(exceptionsDetails))
                );
            }
        }).Unwrap();
    }

    /// <summary>
    /// Builds the CSV in memory, then saves it. Headers and cells are formatted with EnglishCulture
    /// rather than the current UI culture. Being async void, the method can't be awaited by
    /// callers.
    /// </summary>
    public async void ExportToCsv()
    {
        var csvWriter = new CsvWriter();

        var english = CultureSupport.EnglishCulture;

        // These are 23 headers, in the same order as the 23 values written for each drive below.
        // Adding a column to one list needs a matching entry at the same position in the other.
        // Headers are looked up by key in either the Help or the UI resource manager.
        csvWriter.WriteHeader(
            CultureSupport.ResourceManagerHelp.GetString("HE_3_0_359", english),
            CultureSupport.ResourceManagerHelp.GetString("H_1_0_486", english),
            CultureSupport.ResourceManagerHelp.GetString("HE_3_0_351", english),
            CultureSupport.ResourceManagerHelp.GetString("H_1_0_111", english),
            CultureSupport.ResourceManagerHelp.GetString("H_1_0_484", english),
            CultureSupport.ResourceManagerHelp.GetString("H_1_0_575", english),
            CultureSupport.ResourceManagerHelp.GetString("H_1_0_485", english),
            CultureSupport.ResourceManagerUI.GetString("UH_1_0_43", english),
            CultureSupport.ResourceManagerHelp.GetString("HE_3_0_414", english),
            CultureSupport.ResourceManagerUI.GetString("U_10_5_17", english),
            CultureSupport.ResourceManagerUI.GetString("UV_10_5_22", english),
            CultureSupport.ResourceManagerUI.GetString("U_8_0_34", english),
            CultureSupport.ResourceManagerHelp.GetString("HE_3_0_421", english),
            CultureSupport.ResourceManagerHelp.GetString("H_1_0_488", english),
            CultureSupport.ResourceManagerHelp.GetString("H_1_0_496", english),
            CultureSupport.ResourceManagerHelp.GetString("H_1_0_497", english),
            CultureSupport.ResourceManagerUI.GetString("U_8_0_112", english),
            CultureSupport.ResourceManagerUI.GetString("U_8_0_41", english),
            CultureSupport.ResourceManagerUI.GetString("U_8_0_42", english),
            CultureSupport.ResourceManagerUI.GetString("U_8_0_43", english),
            CultureSupport.ResourceManagerUI.GetString("U_8_0_44", english),
            CultureSupport.ResourceManagerUI.GetString("U_8_6_1", english),
            CultureSupport.ResourceManagerUI.GetString("U_8_6_2", english)
        );

        // Writes one row for every drive in AvailableDrives, not just the selected ones.
        foreach (var drive in this.DataModel.AvailableDrives)
        {
            // A drive with no ArrayOnDrive gets an empty array-name cell, which keeps the row at
            // 23 values. The command-queuing value can be true only for a SataDrive with
            // NcqSupport; every other model passes false.
            csvWriter.WriteLine(
                drive.Model.ModelNumber.ToString(english),
                drive.Model.SerialNumber.ToString(english),
                DriveConverters.GetDriveLocationDisplay(drive.Model, drive.ControllerFriendlyName, english),
                DriveConverters.GetDriveStatusDisplay(drive.Model, english),
                DriveConverters.GetDriveUsageDisplay(drive.Model, english),
                drive.Type.ToString(english),
                DriveConverters.GetDisplaySizeInGibiBytes(drive.Model.TotalSize, english),
                DriveConverters.GetSystemDriveDisplay(drive.Model, english),
                DriveConverters.GetNegotiatedLinkRateDisplay(drive.Model, english),
                drive.ArrayOnDrive?.Name ?? string.Empty,
                drive.VolumesOnDriveString(),
                DriveConverters.GetDriveDataCacheDisplay(drive.Model, english),
                DriveConverters.GetCommandQueuingTypeDisplay(drive.Model is SataDrive sata && sata.NcqSupport, english),
                drive.Model.FirmwareRevision.ToString(english),
                DriveConverters.GetSectorSizeDisplay(drive.Model.PhysicalBlockSize, english),
                DriveConverters.GetSectorSizeDisplay(drive.Model.LogicalBlockSize, english),
                DriveConverters.GetPchConnectedDisplay(drive.Model, english),
                DriveConverters.GetSocketNumberDisplay(drive.Model, english),
                drive.VmdControllerNumber.ToString(english),
                drive.RootPortOffset.ToString(english),
                drive.PhysicalSlotNumber.ToString(english),
                DriveConverters.GetDriveEncryptionAbilityDisplay(drive.Model, english),
                DriveConverters.GetDriveEncryptionStatusDisplay(drive.Model, english)
            );
        }

        // IOException and UnauthorizedAccessException during the save become an error dialog with
        // an empty detail text; other exception types are not caught here.
        try
        {
            await csvWriter.SaveAsync("VROC Configuration");
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            await CurrentDispatcher.Invoke(async () =>
                await this.DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_144, string.Empty)
            );
        }
    }

    /// <summary>
    /// Switches the locate LED on or off for every selected drive inside Task.Run. Unlike the other
    /// actions, it shows no confirmation and does not set IsActionInProgress. Availability follows
    /// Model.LedActive, which the AutoRefresh subscription watches.
    /// </summary>
    public virtual async Task LocateLedAsync(bool enable)
    {
        var exceptionsDetails = new Dictionary<DriveViewModel, NativeVrocException>();
        // Exceptions other than NativeVrocException propagate through this await to the caller,
        // and no dialog is shown for them.
        await Task.Run(() =>
        {
            foreach (var controller in this.DataModel.AvailableControllers)
            {
                foreach (var drive in DataModel.SelectedDrivesUnderCurrentController(controller))
                {
                    var controllerModel = controller.Model;
                    var requestingDriveId = drive.Model.Id;

                    try
                    {
                        this.DataModel.Management.ActivateDriveLed(ref controllerModel, ref requestingDriveId, enable);
                    }
                    catch (NativeVrocException exception)
                    {
                        exceptionsDetails.Add(drive, exception);
                    }
                }
            }
        });

        // Read only after the await, once every selected drive has been tried.
        if (exceptionsDetails.Count > 0)
        {
                await CurrentDispatcher.Invoke(() =>
                    this.DataModel.DialogProvider
                        .ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_145,
                                          new AggregateException().ToPrintableMessageForDriveAction(exceptionsDetails))
                );
        }
    }

    public RelayCommandAsync MarkDriveAsNormalCommand
    {
        get
        {
            // Gated by CanMarkDriveAsNormal, which also feeds IsMarkAsNormalApplicable.
            return this.markDriveAsNormalCommand ??
                   (this.markDriveAsNormalCommand = new RelayCommandAsync(this.MarkDriveAsNormalAsync,
                   this.CanMarkDriveAsNormal));
        }
    }

    /// <summary>
    /// No confirmation dialog. The whole loop, including SetDriveActionInProgress and every flag
    /// write, runs inside Task.Run, and the error dialog is raised afterwards through
    /// CurrentDispatcher.
    /// </summary>
    public virtual async Task MarkDriveAsNormalAsync()
    {
        var exceptionsDetails = new Dictionary<DriveViewModel, NativeVrocException>();
        await Task.Run(() =>
        {
            SetDriveActionInProgress();

            foreach (var controller in this.DataModel.AvailableControllers)
            {
                foreach (var drive in DataModel.SelectedDrivesUnderCurrentController(controller))
                {
                    var controllerModel = controller.Model;
                    var requestingDriveId = drive.Model.Id;

                    try
                    {
                        this.DataModel.Management.MarkDriveAsNormal(ref controllerModel, ref requestingDriveId);
                    }
                    catch (NativeVrocException exception)
                    {
                        exceptionsDetails.Add(drive, exception);
                    }
                    finally
                    {
                        drive.IsActionInProgress = false;
                    }
                }
            }
        });

        // When every drive succeeds, nothing is shown.
        if (exceptionsDetails.Count > 0)
        {
            await CurrentDispatcher.Invoke(() =>
                this.DataModel.DialogProvider
                    .ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_163, new AggregateException().ToPrintableMessageForDriveAction(exceptionsDetails))
            );
        }
    }

    public RelayCommandAsync MarkDriveAsSpareCommand
    {
        get
        {
            return this.markDriveAsSpareCommand ??
                   (this.markDriveAsSpareCommand = new RelayCommandAsync(this.MarkDriveAsSpareAsync,
                   this.CanMarkDriveAsSpare));
        }
    }

    public string MarkAsNormalTooltip
    {
        get => this.CanMarkDriveAsNormal() ? L10N.IAStorUI.U_1_0_421 : L10N.IAStorUI.U_8_0_97;
    }

    public string MarkAsSpareTooltip
    {
        // Same three-way pattern as ClearJournalingDriveMetadataTooltip, except that the fallback
        // text comes from IAStorHelp instead of IAStorUI.
        get => this.CanMarkDriveAsSpare()   ? L10N.IAStorUI.U_1_0_426    :
               this.IsAnyLockedDriveSelected? L10N.IAStorUI.U_8_6_12     : IAStorHelp.HE_3_0_113;
    }

    public string MoreActionsTooltip
    {
        // Depends only on whether anything is selected, not on which actions apply.
        get => this.DataModel.IsAnyDriveSelected ? L10N.IAStorUI.U_8_0_108 : L10N.IAStorUI.U_8_0_109;
    }

    /// <summary>
    /// Dispatcher flow with a confirmation dialog, like ClearDriveMetadataAsync, calling
    /// Management.MarkDriveAsSpare for each selected drive under its own error title.
    /// </summary>
    public virtual async Task MarkDriveAsSpareAsync()
    {
        var exceptionsDetails = new Dictionary<DriveViewModel, NativeVrocException>();

        await CurrentDispatcher.Invoke(async () =>
        {
             bool userOverride = await this.DataModel.DialogProvider.ShowMarkDriveAsSpareBaseMessageDialog();

             if (!userOverride)
             {
                 return;
             }

            SetDriveActionInProgress();

            foreach (var controller in this.DataModel.AvailableControllers)
            {
                foreach (var drive in DataModel.SelectedDrivesUnderCurrentController(controller))
                {
                    var controllerModel = controller.Model;
                    var requestingDriveId = drive.Model.Id;

                    try
                    {
                        this.DataModel.Management.MarkDriveAsSpare(ref controllerModel, ref requestingDriveId);
                    }
                    catch (NativeVrocException exception)
                    {
                        exceptionsDetails.Add(drive, exception);
                    }
                    finally
                    {
                        drive.IsActionInProgress = false;
                    }
                }
            }
        }).ContinueWith(async antecedent =>
        {
             if (antecedent.IsFaulted)
             {
                await CurrentDispatcher.Invoke(() => this.DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_137, antecedent.Exception));
             }
             else if (exceptionsDetails.Count > 0)
             {
                await CurrentDispatcher.Invoke(() =>
                    this.DataModel.DialogProvider
                        .ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_137, new AggregateException().ToPrintableMessageForDriveAction(exceptionsDetails))
                );
            }
        }).Unwrap();
    }

    public RelayCommandAsync ResetSmartDriveCommand
    {
        get
        {
            return this.resetSmartDriveCommand ??
                   (this.resetSmartDriveCommand = new RelayCommandAsync(this.ResetSmartDriveAsync,
                   this.CanResetSmartDrive));
        }
    }

    /// <summary>
    /// Task.Run flow like MarkDriveAsNormalAsync, calling Management.ResetSmartEvent for each
    /// drive. CanResetSmartDrive offers it only when every selected drive is FailurePredicted.
    /// </summary>
    public virtual async Task ResetSmartDriveAsync()
    {
        var exceptionsDetails = new Dictionary<DriveViewModel, NativeVrocException>();
        await Task.Run(() =>
        {
            SetDriveActionInProgress();

            foreach (var controller in this.DataModel.AvailableControllers)
            {
                foreach (var drive in DataModel.SelectedDrivesUnderCurrentController(controller))
                {
                    var controllerModel = controller.Model;
                    var requestingDriveId = drive.Model.Id;

                    try
                    {
                        this.DataModel.Management.ResetSmartEvent(ref controllerModel, ref requestingDriveId);
                    }
                    catch (NativeVrocException exception)
                    {
                        exceptionsDetails.Add(drive, exception);
                    }
                    finally
                    {
                        drive.IsActionInProgress = false;
                    }
                }
            }
        });

        if (exceptionsDetails.Count > 0)
        {
            await CurrentDispatcher.Invoke(() =>
                this.DataModel.DialogProvider
                    .ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_133, new AggregateException().ToPrintableMessageForDriveAction(exceptionsDetails))
            );
        }
    }

    public RelayCommandAsync ResetToAvailableCommand
    {
        get
        {
            return this.resetToAvailableCommand ??
                   (this.resetToAvailableCommand = new RelayCommandAsync(this.ResetToAvailableAsync,
                   this.CanResetToAvailable));
        }
    }

    public string ResetToAvailableTooltip
    {
        get => this.CanResetToAvailable() ? L10N.IAStorUI.U_1_0_427 : L10N.IAStorUI.U_8_0_97;
    }

    /// <summary>
    /// Task.Run flow like MarkDriveAsNormalAsync, calling Management.UnmarkSpareDrive for each
    /// drive. It is gated by CanResetToAvailable.
    /// </summary>
    public virtual async Task ResetToAvailableAsync()
    {
        var exceptionsDetails = new Dictionary<DriveViewModel, NativeVrocException>();
        await Task.Run(() =>
        {
            SetDriveActionInProgress();

            foreach (var controller in this.DataModel.AvailableControllers)
            {
                foreach (var drive in DataModel.SelectedDrivesUnderCurrentController(controller))
                {
                    var controllerModel = controller.Model;
                    var requestingDriveId = drive.Model.Id;

                    try
                    {
                        this.DataModel.Management.UnmarkSpareDrive(ref controllerModel, ref requestingDriveId);
                    }
                    catch (NativeVrocException exception)
                    {
                        exceptionsDetails.Add(drive, exception);
                    }
                    finally
                    {
                        drive.IsActionInProgress = false;
                    }
                }
            }
        });

        if (exceptionsDetails.Count > 0)
        {
            await CurrentDispatcher.Invoke(() =>
                this.DataModel.DialogProvider
                    .ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_129, new AggregateException().ToPrintableMessageForDriveAction(exceptionsDetails))
            );
        }
    }

    public string SuppressSmartEventTooltip
    {
        // Tied to CanResetSmartDrive, the same predicate that gates ResetSmartDriveCommand.
        get => this.CanResetSmartDrive() ? L10N.IAStorUI.U_3_6_2 : L10N.IAStorUI.U_8_0_97;
    }

    public RelayCommandAsync UnmarkJournalingDriveCommand
    {
        get
        {
            // Runs ClearDriveMetadataAsync, the same routine as ClearDriveMetadataCommand, but
            // gated by CanUnmarkJournalingDrive instead, so it is offered for a different
            // selection of drives.
            return this.unmarkJournalingDriveCommand ??
                   (this.unmarkJournalingDriveCommand = new RelayCommandAsync(this.ClearDriveMetadataAsync,
                   this.CanUnmarkJournalingDrive));
        }
    }

    public bool IsClearMetadataApplicable
    {
        get { return this.isClearMetadataApplicable; }
        // RaiseAndSetIfChanged notifies only when the value differs, so recomputing the same
        // result raises no event. The protected setter leaves writes to
        // UpdateDriveAvailableActions or a subclass.
        protected set { this.RaiseAndSetIfChanged(ref this.isClearMetadataApplicable, value); }
    }

    public bool IsMarkAsNormalApplicable
    {
        get => this.isMarkAsNormalApplicable;
        protected set { this.RaiseAndSetIfChanged(ref this.isMarkAsNormalApplicable, value); }
    }

    public bool IsMarkAsSpareApplicable
    {
        get => this.isMarkAsSpareApplicable;
        protected set { this.RaiseAndSetIfChanged(ref this.isMarkAsSpareApplicable, value); }
    }

    public bool IsResetSmartApplicable
    {
        get => this.isResetSmartApplicable;
        protected set { this.RaiseAndSetIfChanged(ref this.isResetSmartApplicable, value); }
    }

    public bool IsResetToAvailableApplicable
    {
        get => this.isResetToAvailableApplicable;
        protected set { this.RaiseAndSetIfChanged(ref this.isResetToAvailableApplicable, value); }
    }

    public bool IsLedActivatedApplicable
    {
        get => this.isLedActivatedApplicable;
        protected set { this.RaiseAndSetIfChanged(ref this.isLedActivatedApplicable, value); }
    }

    public bool IsLedDeactivatedApplicable
    {
        get => this.isLedDeactivatedApplicable;
        protected set { this.RaiseAndSetIfChanged(ref this.isLedDeactivatedApplicable, value); }
    }

    public bool IsUnmarkJournalingDriveApplicable
    {
        get { return this.isUnmarkJournalingDriveApplicable; }
        protected set { this.RaiseAndSetIfChanged(ref this.isUnmarkJournalingDriveApplicable, value); }
    }

    public bool IsAnyLockedDriveSelected
    {
        // Computed on each read from the current selection; the tooltips use it to pick the
        // locked-drive text.
        get => this.DataModel.SelectedDrives.Any(drive => drive.Model.EncryptionStatus == ssi_encryption_status.SSI_ENCRYPTION_STATUS_LOCKED);
    }

    /// <summary>
    /// Set once by the constructor, which rejects null.
    /// </summary>
    private SystemDataViewModel DataModel { get; }

    #endregion

    #region Methods

    /// <summary>
    /// Recomputes each flag from its Can* predicate; both constructor subscriptions call it. Eject
    /// has no flag here, so its availability shows only through its command predicate and
    /// EjectDriveTooltip.
    /// </summary>
    public void UpdateDriveAvailableActions()
    {
        IsLedActivatedApplicable           = CanActivateLed();
        IsLedDeactivatedApplicable         = CanDeactivateLed();
        IsMarkAsSpareApplicable            = CanMarkDriveAsSpare();
        IsMarkAsNormalApplicable           = CanMarkDriveAsNormal();
        IsResetToAvailableApplicable       = CanResetToAvailable();
        IsClearMetadataApplicable          = CanClearDriveMetadata();
        IsUnmarkJournalingDriveApplicable  = CanUnmarkJournalingDrive();
        IsResetSmartApplicable             = CanResetSmartDrive();
    }

    /// <summary>
    /// The tooltip getters have no backing fields, so bindings learn of new text only through these
    /// notices. A new tooltip property needs its own line here.
    /// </summary>
    public void UpdateTooltips()
    {
        this.RaisePropertyChanged(nameof(this.ActivateLedTooltip));
        this.RaisePropertyChanged(nameof(this.DeactivateLedTooltip));
        this.RaisePropertyChanged(nameof(this.EjectDriveTooltip));
        this.RaisePropertyChanged(nameof(this.MoreActionsTooltip));
        this.RaisePropertyChanged(nameof(this.MarkAsSpareTooltip));
        this.RaisePropertyChanged(nameof(this.MarkAsNormalTooltip));
        this.RaisePropertyChanged(nameof(this.ResetToAvailableTooltip));
        this.RaisePropertyChanged(nameof(this.ClearJournalingDriveMetadataTooltip));
        this.RaisePropertyChanged(nameof(this.SuppressSmartEventTooltip));
    }

    /// <summary>
    /// IsAnyDriveSelected comes first because All on an empty selection returns true. Example: with
    /// two selected drives, one with LedActive true and one false, this returns false and
    /// CanDeactivateLed returns false too, so a mixed selection offers neither LED action.
    /// </summary>
    protected bool CanActivateLed() => this.DataModel.IsAnyDriveSelected
        && this.DataModel.SelectedDrives.All(drive => drive.Model.ActivateLedSupport &&
                                                      drive is not null && !drive.IsActionInProgress &&
                                                      drive.Model is not null && !drive.Model.LedActive);

    protected bool CanDeactivateLed() => this.DataModel.IsAnyDriveSelected
           && this.DataModel.SelectedDrives.All(drive => drive.Model.ActivateLedSupport &&
                                                         drive is not null && !drive.IsActionInProgress &&
                                                         drive.Model is not null && drive.Model.LedActive);

    /// <summary>
    /// Each drive must pass one of two branches. The first requires an idle drive with usage_none
    /// and a status outside the listed ones. The second requires an idle drive with usage_unknown
    /// or usage_unused and an ArrayId equal to SSI_Managed.Guid.Empty, and ignores status. Example:
    /// a usage_unused drive in HardwareError with that ArrayId fails the first branch but passes
    /// the second.
    /// </summary>
    protected bool CanClearDriveMetadata() => this.DataModel.IsAnyDriveSelected
        && this.DataModel.SelectedDrives.All(drive => (!drive.IsActionInProgress &&
                                                      drive.Model.Status != ssi_drive_status.Unsupported &&
                                                      drive.Model.Usage == ssi_drive_usage.usage_none &&
                                                      drive.Model.Status != ssi_drive_status.FailurePredicted &&
                                                      drive.Model.Status != ssi_drive_status.BeingRemoved &&
                                                      drive.Model.Status != ssi_drive_status.HardwareError &&
                                                      drive.Model.Status != ssi_drive_status.Jammed) ||
                                                      (
                                                          !drive.IsActionInProgress &&
                                                          (   drive.Model.Usage == ssi_drive_usage.usage_unknown ||
                                                              drive.Model.Usage == ssi_drive_usage.usage_unused) &&
                                                              drive.Model.ArrayId.Equals(SSI_Managed.Guid.Empty))
                                                 );

    /// <summary>
    /// Needs exactly one selected drive, so All checks just that drive with IsAvailableForEject;
    /// with zero or two drives selected the result is false.
    /// </summary>
    protected bool CanEjectDrive() => this.DataModel.SelectedDrives.Count == 1
        && this.DataModel.SelectedDrives.All(drive => drive.IsAvailableForEject());

    /// <summary>
    /// The middle clause blocks the action when some busy volume has every selected drive as a
    /// member. Example: if A and B are selected and a busy volume holds both, the action is
    /// blocked; if the volume holds only A, All fails on B and that volume doesn't block. After
    /// that, every drive must be idle, in HardwareError, not journaling and not locked.
    /// </summary>
    protected bool CanMarkDriveAsNormal() => DataModel.IsAnyDriveSelected
        && !this.DataModel.AvailableVolumes.Any(volume => this.DataModel.SelectedDrives.All(drive =>
                StorageQueries.IsMemberDrive(drive, volume)) &&
                VolumeViewModel.IsVolumeBusy(volume.Model))
        && this.DataModel.SelectedDrives.All(drive => !drive.IsActionInProgress &&
                                                      drive.Model.Status == ssi_drive_status.HardwareError &&
                                                      !StorageQueries.IsJournaling(drive) &&
                                                      drive.Model.EncryptionStatus != ssi_encryption_status.SSI_ENCRYPTION_STATUS_LOCKED
                                            );

    /// <summary>
    /// StorageQueries.IsAvailableForAction decides the drive state; this predicate adds only the
    /// idle check and the non-empty guard.
    /// </summary>
    protected bool CanMarkDriveAsSpare() => this.DataModel.IsAnyDriveSelected
        && this.DataModel.SelectedDrives.All(drive => !drive.IsActionInProgress && StorageQueries.IsAvailableForAction(drive));

    /// <summary>
    /// Example: one FailurePredicted drive plus one HardwareError drive in the selection gives
    /// false, because All needs every drive in FailurePredicted.
    /// </summary>
    protected bool CanResetSmartDrive() => this.DataModel.IsAnyDriveSelected
        && this.DataModel.SelectedDrives.All(drive => !drive.IsActionInProgress && drive.Model.Status
                == ssi_drive_status.FailurePredicted);

    /// <summary>
    /// Every selected drive must be idle, a spare according to StorageQueries.IsSpare, and not
    /// SSI_ENCRYPTION_STATUS_LOCKED.
    /// </summary>
    protected bool CanResetToAvailable() => this.DataModel.IsAnyDriveSelected
        && this.DataModel.SelectedDrives.All(drive =>
                !drive.IsActionInProgress
                && StorageQueries.IsSpare(drive) &&
                   drive.Model.EncryptionStatus != ssi_encryption_status.SSI_ENCRYPTION_STATUS_LOCKED
            );

    /// <summary>
    /// Every selected drive must be idle and journaling, have an ArrayId equal to
    /// SSI_Managed.Guid.Empty, and not be locked.
    /// </summary>
    protected bool CanUnmarkJournalingDrive() => this.DataModel.IsAnyDriveSelected
        && this.DataModel.SelectedDrives.All(drive =>
                                              !drive.IsActionInProgress
                                              && StorageQueries.IsJournaling(drive)
                                              && drive.Model.ArrayId.Equals(SSI_Managed.Guid.Empty) &&
                                                 drive.Model.EncryptionStatus != ssi_encryption_status.SSI_ENCRYPTION_STATUS_LOCKED
                                            );

    /// <summary>
    /// Walks the same controller and drive pairs as the action loops. While the selection is
    /// unchanged, each drive flagged here is visited later and its flag is cleared in that loop's
    /// finally block.
    /// </summary>
    private void SetDriveActionInProgress()
    {
        foreach (var controller in this.DataModel.AvailableControllers)
        {
            foreach (var drive in DataModel.SelectedDrivesUnderCurrentController(controller))
            {
                drive.IsActionInProgress = true;
            }
        }
    }

    #endregion

    #region Fields

    /// <summary>
    /// Command cache: each command is created on the first read of its property and reused
    /// afterwards.
    /// </summary>
    private RelayCommandAsync activateLedCommand;

    private RelayCommandAsync deactivateLedCommand;

    private RelayCommandAsync clearDriveMetadataCommand;

    private RelayCommandAsync ejectDriveCommand;

    /// <summary>
    /// Backing fields for the Is*Applicable properties, written only through RaiseAndSetIfChanged.
    /// </summary>
    private bool isClearMetadataApplicable;

    private bool isMarkAsNormalApplicable;

    private bool isMarkAsSpareApplicable;

    private bool isResetSmartApplicable;

    private bool isResetToAvailableApplicable;

    private bool isLedActivatedApplicable;

    private bool isLedDeactivatedApplicable;

    private bool isUnmarkJournalingDriveApplicable;

    private RelayCommandAsync markDriveAsNormalCommand;

    private RelayCommandAsync markDriveAsSpareCommand;

    private RelayCommandAsync resetSmartDriveCommand;

    private RelayCommandAsync resetToAvailableCommand;

    private RelayCommandAsync unmarkJournalingDriveCommand;

    #endregion
}

}
