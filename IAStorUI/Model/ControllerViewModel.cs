using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Components;
using DynamicData;
using IxraDor;
using IxraDor.DataConverters;
using IxraDor.Interfaces;
using L10N;
using ReactiveUI;
using SSI_Managed;

namespace IAStorUI.Model
{
    /// <summary>
    /// The view model for a SSI controller.
    /// </summary>
    public class ControllerViewModel : BaseViewModel, IControllerViewModel, IBreadCrumbViewModel
    {
        #region Private Fields

        /// <summary>
        /// Count fields are fed by live queries over the shared sources and publish on the UI
        /// thread.
        /// </summary>
        private readonly ObservableAsPropertyHelper<int> arrayCount;
        private readonly ObservableAsPropertyHelper<int> availableArrayCount;
        private readonly ReadOnlyObservableCollection<DriveViewModel> availableDrives;
        private readonly ObservableAsPropertyHelper<int> driveCount;
        private readonly ObservableAsPropertyHelper<int> spareCount;
        private readonly ObservableAsPropertyHelper<int> volumeCount;

        private int availableDriveCount;
        private bool isEnabled;
        private bool isSelected;
        private RelayCommandAsync setReadPatrolCommand;
        private RelayCommandAsync setRohiCommand;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ControllerViewModel"/> class.
        /// </summary>
        /// <param name="dataModel">The data model.</param>
        /// <param name="controller">The managed <see cref="Controller" />.</param>
        public ControllerViewModel(SystemDataViewModel dataModel, Controller controller)
        {
            // Store data model
            this.DataModel = dataModel ?? throw new ArgumentNullException(nameof(dataModel));
            // A null data model or controller is rejected before any subscription is made.
            this.Model = controller ?? throw new ArgumentNullException(nameof(controller));

            // Determine controller display properties
            this.ControllerFriendlyName = ControllerConverters.ControllerDeviceIdToFriendlyName(this.Model);

            // Create bread crumb
            this.BreadCrumbModel = new BreadCrumbViewModel(this.Model.Name, this.DataModel.Model.ChangePageCommand, this.DataModel.Model.ControllerInformation);

            // Create dynamic data lists
            this.arrayCount = this.DataModel.ArraysSource
                .Connect()
                .Filter(array => array.Model.IsMemberArray(this.DataModel.Management, this.Model))
                .QueryWhenChanged(array => array.Count)
                .ObserveOn(RxApp.MainThreadScheduler)
                .ToProperty(this, property => property.ArrayCount);

            // Each count keeps only items belonging to this controller and recounts whenever that
            // filtered set changes. ObserveOn delivers the change notifications on the UI thread.
            this.volumeCount = this.DataModel.VolumesSource
                .Connect()
                .Filter(volume => volume.Model.IsMemberVolume(this.DataModel.Management, this.Model))
                .QueryWhenChanged(volume => volume.Count)
                .ObserveOn(RxApp.MainThreadScheduler)
                .ToProperty(this, property => property.VolumeCount);

            this.driveCount = this.DataModel.DrivesSource
                .Connect()
                .Filter(drive => drive.Model.IsMemberDrive(this.DataModel.Management, this.Model))
                .QueryWhenChanged(drive => drive.Count)
                .ObserveOn(RxApp.MainThreadScheduler)
                .ToProperty(this, property => property.DriveCount);

            // The filter re-runs on add or remove, and AutoRefresh also re-runs it when a drive's
            // Usage changes. Without that, a drive that becomes a spare would not be counted until
            // it was re-added. Other property changes do not trigger a recount.
            this.spareCount = this.DataModel.DrivesSource
                .Connect()
                .AutoRefresh(drive => drive.Model.Usage)
                .Filter(drive => drive.Model.IsMemberDrive(this.DataModel.Management, this.Model) && drive.IsSpare())
                .QueryWhenChanged(drive => drive.Count)
                .ObserveOn(RxApp.MainThreadScheduler)
                .ToProperty(this, property => property.SpareCount);

            // AutoRefresh re-tests an array whenever FreeSize changes. The threshold is inclusive,
            // so an array with exactly 33554432 free still counts.
            this.availableArrayCount = this.DataModel.ArraysSource
                .Connect()
                .AutoRefresh(array => array.Model.FreeSize)
                .Filter(array => array.Model.IsMemberArray(this.DataModel.Management, this.Model) && array.Model.FreeSize >= 33554432d)
                .QueryWhenChanged(array => array.Count)
                .ObserveOn(RxApp.MainThreadScheduler)
                .ToProperty(this, property => property.AvailableArrayCount);

            // Each helper holds a live subscription to a source, and CleanUp ties that
            // subscription's lifetime to this view model.
            this.CleanUp.Add(this.arrayCount);
            this.CleanUp.Add(this.volumeCount);
            this.CleanUp.Add(this.driveCount);
            this.CleanUp.Add(this.spareCount);
            this.CleanUp.Add(this.availableArrayCount);

            // Determine supported RAID levels
            this.SupportedRaidLevels = new ObservableCollection<RaidLevelViewModel>();
            // One RaidLevelViewModel is created per descriptor key, in dictionary order. The list
            // is built once here and is not rebuilt if the descriptors change later.
            foreach (var raidLevel in this.Model.RaidLevelDescriptors.Keys)
            {
                this.SupportedRaidLevels.Add(new RaidLevelViewModel(this.DataModel, this, raidLevel));
            }

            // Observe drives available for volume creation
            var availableDevicesObservable = this.DataModel.DrivesSource
                .Connect()
                .AutoRefresh(drive => drive.Model.Usage)
                .AutoRefresh(drive => drive.Model.Status)
                .AutoRefresh(drive => drive.Model.ArrayId)

                .Filter(drive => drive.CanUseDriveForFirstVolumeCreation(this.DataModel, this))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out this.availableDrives)
                .Subscribe(_ =>
                {
                    // Update available drive count
                    this.AvailableDriveCount = this.AvailableDrives.Count;
                });
            // This single subscription drives both the bound AvailableDrives list and
            // AvailableDriveCount. The count is set after Bind has applied each change, so it
            // always matches the list.
            this.CleanUp.Add(availableDevicesObservable);

            // Observe available drive count or availability for volume creation
            var canBuildVolume = this.WhenAnyValue(property => property.VolumeCount, property => property.ArrayCount, property => property.DriveCount, property => property.AvailableDriveCount, property => property.IsSelected, property => property.AvailableArrayCount)
                .Subscribe(_ =>
                {
                    // WhenAnyValue emits the current values on subscription, so this runs once now
                    // and again whenever any of the six properties changes. IsEnabled is set
                    // inside but is not watched here, so there is no feedback loop.
                    this.UpdateRaidLevelSupport();
                });
            this.CleanUp.Add(canBuildVolume);
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets a count of the available arrays.
        /// </summary>
        public int ArrayCount => this.arrayCount.Value;

        /// <summary>
        /// Gets a count of the arrays with enough available space for volume creation.
        /// </summary>
        public int AvailableArrayCount => this.availableArrayCount.Value;

        /// <summary>
        /// Gets or sets a count of available drives.
        /// </summary>
        public int AvailableDriveCount
        {
            get
            {
                return this.availableDriveCount;
            }

            set
            {
                // Skipping equal values avoids a change notification, which would re-run
                // UpdateRaidLevelSupport through the subscription in the constructor.
                if (this.availableDriveCount == value)
                {
                    return;
                }

                this.availableDriveCount = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets an observable list containing the drives that are available for first volume creation.
        /// </summary>
        public ReadOnlyObservableCollection<DriveViewModel> AvailableDrives => this.availableDrives;

        /// <summary>
        /// Gets the bread crumb model.
        /// </summary>
        public BreadCrumbViewModel BreadCrumbModel { get; }

        /// <summary>
        /// Gets a human-readable identifying name for the controller.
        /// </summary>
        public string ControllerFriendlyName { get; }

        /// <summary>
        /// Gets the type of controller as a string.
        /// </summary>
        public string ControllerTypeDisplay => ControllerConverters.GetControllerTypeDisplay(this.Model);

        /// <summary>
        /// Gets the data model.
        /// </summary>
        public SystemDataViewModel DataModel { get; }

        /// <summary>
        /// Gets the controller's device ID as a hex string for display.
        /// </summary>
        public string DeviceIdDisplay => ControllerConverters.GetControllerDeviceIdDisplay(this.Model);

        /// <summary>
        /// Gets a count of the drives.
        /// </summary>
        public int DriveCount => this.driveCount.Value;

        /// <summary>
        /// Gets the controller's hardware revision as a string for display.
        /// </summary>
        public string HardwareRevisionDisplay => ControllerConverters.GetControllerHardwareRevisionDisplay(this.Model);

        /// <summary>
        /// Gets the controller's hardware SKU mode as a string for display.
        /// </summary>
        public string HardwareSkuModeDisplay => ControllerConverters.GetControllerHardwareSkuModeDisplay(this.Model);

        /// <summary>
        /// Gets or sets a value indicating whether this item is enabled.
        /// </summary>
        /// <value>
        /// <c>True</c> if this item is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref this.isEnabled, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this item is selected.
        /// </summary>
        /// <value>
        /// <c>True</c> if this item is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                // A changed value raises a notification that re-runs UpdateRaidLevelSupport.
                this.RaiseAndSetIfChanged(ref this.isSelected, value);
            }
        }

        /// <summary>
        /// Gets the management model.
        /// </summary>
        public Controller Model { get; }

        /// <summary>
        /// The set read patrol command.
        /// </summary>
        public RelayCommandAsync SetReadPatrolCommand => this.setReadPatrolCommand ?? (this.setReadPatrolCommand = new RelayCommandAsync(this.SetReadPatrolAsync));

        /// <summary>
        /// The set ROHI command.
        /// </summary>
        public RelayCommandAsync SetRohiCommand => this.setRohiCommand ?? (this.setRohiCommand = new RelayCommandAsync(this.SetRohiAsync));

        /// <summary>
        /// Gets a value indicating whether to show the tooltip for controller.
        /// </summary>
        /// <value>
        /// <c>True</c> if the tooltip for controller should be show; otherwise, <c>false</c>.
        /// </value>
        public bool ShowTooltipForController => this.Model.Type == ssi_controller_type.Vmd && ((VmdController)this.Model).SkuMode == ssi_sku_mode.Raid && ((VmdController)this.Model).NonProduction;

        /// <summary>
        /// Gets a count of the drives used as spare in an array.
        /// </summary>
        public int SpareCount => this.spareCount.Value;

        /// <summary>
        /// Gets an observable list containing the volume container RAID types supported.
        /// </summary>
        public ObservableCollection<RaidLevelViewModel> SupportedRaidLevels { get; }

        /// <summary>
        /// Gets the controller's vendor ID as a hex string for display.
        /// </summary>
        public string VendorIdDisplay => ControllerConverters.GetControllerVendorIdDisplay(this.Model);

        /// <summary>
        /// Gets a count of the volumes.
        /// </summary>
        public int VolumeCount => this.volumeCount.Value;

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Sets the controller's read patrol policy.
        /// </summary>
        public async Task SetReadPatrolAsync()
        {
            // The whole operation runs through the dispatcher, so dialogs and the busy flag are
            // always touched on the UI thread.
            await this.CurrentDispatcher.Invoke(async () =>
            {
                try
                {
                    // Confirm that the change should be made
                    var enable = !this.Model.ReadPatrolEnabled;
                    // The request always toggles the current state. Cancelling returns before the
                    // busy flag is set, and the finally block still runs and clears it.
                    if (!await this.DataModel.DialogProvider.ShowReadPatrolBaseMessageDialog(enable))
                    {
                        return;
                    }

                    // The flag is set only after confirmation, so a cancelled dialog never marks
                    // the command busy.
                    this.SetReadPatrolCommand.IsExecuteInProgress = true;

                    // Get the controller model
                    var managementController = this.Model;

                    // Set read patrol policy
                    this.DataModel.Management.SetControllerReadPatrolPolicy(ref managementController, enable);

                    // Wait for data refresh
                    await Task.Run(async () =>
                    {
                        // The wait runs on the thread pool so the polling below does not block the
                        // UI thread. The outer await keeps the busy flag set until polling ends.
                        try
                        {
                            // The check repeats until the refreshed data shows the new state,
                            // bounded by the configured timeout and 10. Exhausted retries are
                            // expected to surface as AggregateException.
                            RetryUtility.Execute(() =>
                            {
                                // The controller is looked up in the list by Id rather than read
                                // from this.Model, so the check sees whatever instance the list
                                // holds now.
                                var controller = this.DataModel.AvailableControllers.FirstOrDefault(controller => controller.Model.Id.Equals(managementController.Id));
                                // A controller missing from the list counts as not yet updated.
                                if (controller == null || controller.Model.ReadPatrolEnabled != enable)
                                {
                                    throw new StorageNotUpdatedException();
                                }
                            }, UxConfiguration.RetryTimeout, 10);
                        }
                        catch (AggregateException e)
                        {
                            // This runs on the thread pool, so the error dialog is marshalled back
                            // to the dispatcher.
                            await this.CurrentDispatcher.Invoke(() => this.DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_147, e));
                        }
                    }).ConfigureAwait(false);
                }
                catch (NativeSsiException e)
                {
                    // Only native SSI errors pass the exception to the dialog. All other failures
                    // show the generic message U_8_0_140.
                    await this.CurrentDispatcher.Invoke(() => this.DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_147, e));
                }
                catch (NativeVrocException)
                {
                    await this.CurrentDispatcher.Invoke(() => this.DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_147, L10N.IAStorUI.U_8_0_140));
                }
                catch (Exception)
                {
                    await this.CurrentDispatcher.Invoke(() => this.DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_147, L10N.IAStorUI.U_8_0_140));
                }
                finally
                {
                    // This always runs, whether the change succeeded, failed or was cancelled.
                    this.SetReadPatrolCommand.IsExecuteInProgress = false;
                }
            });
        }

        /// <summary>
        /// Sets the controller's ROHI policy.
        /// </summary>
        public async Task SetRohiAsync()
        {
            // Same pattern as SetReadPatrolAsync, but a refresh timeout shows title U_8_0_156
            // while the other failures use U_8_0_148.
            await this.CurrentDispatcher.Invoke(async () =>
            {
                try
                {
                    // Confirm that the Rohi should be enabled
                    var enable = !this.Model.RohiEnabled;
                    if (!await this.DataModel.DialogProvider.ShowRohiBaseMessageDialog(enable))
                    {
                        return;
                    }

                    // The flag is set only after confirmation, so a cancelled dialog never marks
                    // the command busy.
                    this.SetRohiCommand.IsExecuteInProgress = true;

                    // Get the controller model
                    var managementController = this.Model;

                    // Set ROHI policy
                    this.DataModel.Management.SetControllerRohiPolicy(ref managementController, enable);

                    // Wait for data refresh
                    await Task.Run(async () =>
                    {
                        try
                        {
                            // Polls until the listed controller with the same Id reports the
                            // requested ROHI state. A missing controller counts as not updated.
                            RetryUtility.Execute(() =>
                            {
                                var controller = this.DataModel.AvailableControllers.FirstOrDefault(controller => controller.Model.Id.Equals(managementController.Id));
                                if (controller == null || controller.Model.RohiEnabled != enable)
                                {
                                    throw new StorageNotUpdatedException();
                                }
                            }, UxConfiguration.RetryTimeout, 10);
                        }
                        catch (AggregateException e)
                        {
                            await this.CurrentDispatcher.Invoke(() => this.DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_156, e));
                        }
                    }).ConfigureAwait(false);
                }
                catch (NativeSsiException e)
                {
                    await this.CurrentDispatcher.Invoke(() => this.DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_148, e));
                }
                catch (NativeVrocException)
                {
                    await this.CurrentDispatcher.Invoke(() => this.DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_148, L10N.IAStorUI.U_8_0_140));
                }
                catch (Exception)
                {
                    await this.CurrentDispatcher.Invoke(() => this.DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_148, L10N.IAStorUI.U_8_0_140));
                }
                finally
                {
                    // Clears the busy flag on every path, including cancel.
                    this.SetRohiCommand.IsExecuteInProgress = false;
                }
            });
        }

        /// <summary>
        /// Update RAID level support state.
        /// </summary>
        public void UpdateRaidLevelSupport()
        {
            // Iterate over configured RAID levels
            foreach (var raidLevel in this.SupportedRaidLevels)
            {
                // Update RAID level creation support
                raidLevel.IsSupportedForRaidCreation = this.AvailableDrives.Count(drive => drive.CanUseDriveForFirstVolumeCreation(this.DataModel, this)) >= raidLevel.RaidLevelDescriptor?.MinDrivesCount;

                // Update RAID level matrix support
                var wasSupportedForMatrix = raidLevel.IsSupportedForMatrix;
                // Matrix support requires at least one volume on this controller whose drive count
                // falls within the descriptor's inclusive range and that can still grow. For
                // example, with min 2 and max 4, a 3-drive volume qualifies.
                raidLevel.IsSupportedForMatrix = this.DataModel.AvailableVolumes
                    .Where(volume => volume.Model.IsMemberVolume(this.DataModel.Management, this.Model))
                    .Any(raidVolume => raidVolume.DriveCount >= raidLevel.RaidLevelDescriptor.MinDrivesCount && raidVolume.DriveCount <= raidLevel.RaidLevelDescriptor.MaxDrivesCount && raidVolume.CanIncreaseSize());
                // Array selection visibility is refreshed only when matrix support actually flips.
                if (wasSupportedForMatrix != raidLevel.IsSupportedForMatrix)
                {
                    this.DataModel.CreateVolume.UpdateArraySelectionVisibility();
                }
            }

            // Update control availability
            this.IsEnabled = this.SupportedRaidLevels.Any(raidLevel => raidLevel.IsSupported);

            // Update volume creation availability
            this.DataModel.CreateVolume.UpdateCreationAvailability();
        }

        #endregion Public Methods
    }
}
