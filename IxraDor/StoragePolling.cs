/*
 * Keeps a storage model refreshed on a timer and turns its changes into events. PollingManager
 * runs PollStorageAsync at a fixed rate, one second by default. Each poll takes the management
 * object's I/O semaphore, clears its update data, runs the four update functions in parallel and
 * synchronizes storage data only if every one reports success. The class also listens to the
 * management object's drive, volume, array and controller collections and re-raises their
 * additions and removals as typed events. Its public handler methods turn drive and volume changes
 * into StorageEvent values on NewStorageEvent, and Dispose detaches the collection listeners and
 * disposes the polling manager.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using SSI_Managed;
using Array = SSI_Managed.Array;
using Guid = SSI_Managed.Guid;

namespace IxraDor
{
    public class StoragePolling : IDisposable
    {
        /// <summary>
        /// Shared storage model. Its collections are subscribed here and in Dispose, its update
        /// methods are called from pool threads during a poll, and its I/O semaphore serializes
        /// each poll.
        /// </summary>
        private readonly StorageManagementBase management;
        public PollingManager PollingManager { get; }
        /// <summary>
        /// Each target wraps one update call and returns false to signal failure, which skips
        /// synchronization. They all run concurrently, so list order only decides start order and
        /// the order of the results array.
        /// </summary>
        private readonly List<Func<bool>> pollingTargets;

        /// <summary>
        /// Used whenever the constructor gets default(TimeSpan), which is TimeSpan.Zero.
        /// </summary>
        private readonly TimeSpan defaultPollingRate = TimeSpan.FromSeconds(1.0);

        /// <summary>
        /// Although management is passed by ref, only its current reference is stored. Reassigning
        /// the caller's variable later does not change the instance polled or subscribed here.
        /// </summary>
        public StoragePolling(ref StorageManagementBase management, TimeSpan pollingRate = default)
        {
            this.management = management;
            // These four subscriptions must stay paired with the unsubscriptions in Dispose, or
            // the management object keeps this instance reachable and keeps raising its events.
            this.management.Drives.CollectionChanged += DrivesOnCollectionChanged;
            this.management.Volumes.CollectionChanged += VolumesOnCollectionChanged;
            this.management.Arrays.CollectionChanged += ArraysOnCollectionChanged;
            this.management.Controllers.CollectionChanged += ControllersOnCollectionChanged;

            this.pollingTargets = new List<Func<bool>>
            {
                this.UpdateControllers,
                this.UpdateArrays,
                this.UpdateVolumes,
                this.UpdateDrives
            };

            // An explicit TimeSpan.Zero is indistinguishable from an omitted argument. For
            // example, new StoragePolling(ref m, TimeSpan.Zero) polls every 1 second, not
            // continuously.
            if (pollingRate == default)
            {
                pollingRate = this.defaultPollingRate;
            }

            // Scheduling is delegated entirely to PollingManager, which receives the poll delegate
            // and the resolved rate.
            this.PollingManager = new PollingManager(this.PollStorageAsync, pollingRate);
        }

        /// <summary>
        /// The added and removed events carry the dictionary value taken from each changed
        /// collection entry, not the key.
        /// </summary>
        public event Action<Array> ArrayAddedEvent;

        public event Action<Array> ArrayRemovedEvent;

        public event Action<Controller> ControllerAddedEvent;

        public event Action<Controller> ControllerRemovedEvent;

        public event Action<Drive> DriveAddedEvent;

        public event Action<Drive> DriveRemovedEvent;

        /// <summary>
        /// Can carry StorageEvent.Empty when a drive status or volume state change maps to no
        /// alert, so subscribers must handle that value.
        /// </summary>
        public event Action<StorageEvent> NewStorageEvent;

        public event Action<Volume> VolumeAddedEvent;

        public event Action<Volume> VolumeRemovedEvent;

        /// <inheritdoc />
        public void Dispose()
        {
            // Removal works because the same method groups were added in the constructor, and
            // delegates bound to the same instance and method compare equal.
            this.management.Drives.CollectionChanged -= this.DrivesOnCollectionChanged;
            this.management.Volumes.CollectionChanged -= this.VolumesOnCollectionChanged;
            this.management.Arrays.CollectionChanged -= this.ArraysOnCollectionChanged;
            this.management.Controllers.CollectionChanged -= this.ControllersOnCollectionChanged;

            // Disposed after unsubscribing, so collection changes raised during shutdown no longer
            // reach the event handlers.
            this.PollingManager.Dispose();
        }

        /// <summary>
        /// Placeholder drives raise nothing at all, not even StorageEvent.Empty.
        /// </summary>
        public void DriveAddedEventHandler(Drive drive)
        {
            // container drive placeholders shouldn't create alert notifications for udev arrays
            if (drive.IsPlaceholder == false)
            {
                OnNewStorageEvent(StorageEvent.CreateNewDriveAddedEvent(drive));
            }
        }

        public void DrivePropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            // A null sender is ignored. A sender that is not a Drive makes the cast below throw
            // InvalidCastException.
            if (sender == null)
            {
                return;
            }

            // get drive
            var drive = (Drive)sender;

            // currently, only status should be triggering alert notifications
            if (e.PropertyName != nameof(drive.Status))
            {
                return;
            }

            // pop up account corresponding status event when drive property changed
            switch (drive.Status)
            {
                // A failed drive whose usage is journal gets its own event type; every other usage
                // gets the generic drive-failed event.
                case ssi_drive_status.DISK_STATUS_FAILED:
                    OnNewStorageEvent(drive.Usage == ssi_drive_usage.DISK_USAGE_JOURNAL
                        ? StorageEvent.CreateJournalingDriveFailedEvent(drive)
                        : StorageEvent.CreateDriveFailedEvent(drive));
                    break;
                case ssi_drive_status.DISK_STATUS_SMART_ERROR:
                    OnNewStorageEvent(StorageEvent.CreateDriveSmartEvent(drive));
                    break;
                case ssi_drive_status.DISK_STATUS_MISSING:
                    OnNewStorageEvent(StorageEvent.CreateDriveMissingEvent(drive));
                    break;
                // Every Status change that passes the checks above raises exactly one event, and
                // statuses with no alert raise Empty.
                default:
                    // don't pop up a notification as the status doesn't determine any such event
                    OnNewStorageEvent(StorageEvent.Empty);
                    break;
            }
        }

        public void DriveRemovedEventHandler(Drive drive)
        {
            // container drive placeholders shouldn't create alert notifications for udev arrays
            if (drive.IsPlaceholder == false)
            {
                OnNewStorageEvent(StorageEvent.CreateRemovedDriveEvent(drive));
            }
        }

        public void VolumeAddedEventHandler(Volume volume)
        {
            OnNewStorageEvent(StorageEvent.CreateVolumeCreatedEvent(volume));
        }

        /// <summary>
        /// The branches are tested in order, and only the first match raises an event. For example,
        /// State DEGRADED with PreviousState REBUILDING yields only the degraded event. State
        /// REBUILDING with PreviousState INITIALIZING yields initialization-complete, not
        /// rebuild-started, because that previous-state check comes first.
        /// </summary>
        public void VolumePropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            // A null sender is ignored. A sender that is not a Volume makes the cast below throw
            // InvalidCastException.
            if (sender == null)
            {
                return;
            }

            // get volume
            var volume = (Volume)sender;

            // currently, only state should be triggering alert notifications
            if (e.PropertyName != nameof(volume.State))
            {
                return;
            }

            // pop up account corresponding status depends on previous and current state of volume
            if (volume.State == ssi_volume_state.VOLUME_STATE_FAILED)
            {
                // Failed and degraded states are checked before any start or completion state, so
                // they win regardless of PreviousState.
                OnNewStorageEvent(StorageEvent.CreateVolumeFailedEvent(volume));
            }
            else if (volume.State == ssi_volume_state.VOLUME_STATE_DEGRADED)
            {
                OnNewStorageEvent(StorageEvent.CreateVolumeDegradedEvent(volume));
            }
            else if (volume.State == ssi_volume_state.VOLUME_STATE_INITIALIZING)
            {
                OnNewStorageEvent(StorageEvent.CreateVolumeInitializationStartedEvent(volume));
            }
            else if (volume.PreviousState == ssi_volume_state.VOLUME_STATE_INITIALIZING)
            {
                // if initialization has completed, the next state won't be 'INITIALIZING' and will be set ot some other state
                OnNewStorageEvent(StorageEvent.CreateVolumeInitializationCompleteEvent(volume));
            }
            else if (volume.State == ssi_volume_state.VOLUME_STATE_REBUILDING)
            {
                OnNewStorageEvent(StorageEvent.CreateVolumeRebuildStartedEvent(volume));
            }
            else if (volume.PreviousState == ssi_volume_state.VOLUME_STATE_REBUILDING)
            {
                // if rebuild has completed, the next state won't be 'REBUILD' and will be set ot some other state
                OnNewStorageEvent(StorageEvent.CreateVolumeRebuildCompleteEvent(volume));
            }
            else if (volume.State == ssi_volume_state.VOLUME_STATE_VERIFYING)
            {
                OnNewStorageEvent(StorageEvent.CreateVolumeVerifyStartedEvent(volume));
            }
            else if (volume.PreviousState == ssi_volume_state.VOLUME_STATE_VERIFYING)
            {
                // if verification has completed, the next state won't be 'VERIFYING' and will be set ot some other state
                OnNewStorageEvent(StorageEvent.CreateVolumeVerifyCompletedEvent(volume));
            }
            else if (volume.State == ssi_volume_state.VOLUME_STATE_FIXING)
            {
                OnNewStorageEvent(StorageEvent.CreateVolumeVerifyAndRepairStartedEvent(volume));
            }
            else if (volume.PreviousState == ssi_volume_state.VOLUME_STATE_FIXING)
            {
                // if verification and repair are complete, the next state won't be 'FIXING' and will be set ot some other state
                OnNewStorageEvent(StorageEvent.CreateVolumeVerifyAndRepairCompletedEvent(volume));
            }
            else if (volume.State == ssi_volume_state.VOLUME_STATE_MIGRATING)
            {
                OnNewStorageEvent(StorageEvent.CreateVolumeMigrationStartedEvent(volume));
            }
            else if (volume.PreviousState == ssi_volume_state.VOLUME_STATE_MIGRATING)
            {
                // if migration has completed, the next state won't be 'MIGRATION' and will be set ot some other state
                OnNewStorageEvent(StorageEvent.CreateVolumeMigrationCompleteEvent(volume));
                // This branch raises two events in sequence: the migration-complete event and then
                // StorageEvent.Empty.
                OnNewStorageEvent(StorageEvent.Empty);
            }
            else
            {
                // don't pop up a notification as the state doesn't determine any such event
                OnNewStorageEvent(StorageEvent.Empty);
            }
        }

        /// <summary>
        /// Unlike the drive handlers, volume additions and removals have no placeholder filter, so
        /// every call raises an event.
        /// </summary>
        public void VolumeRemovedEventHandler(Volume volume)
        {
            OnNewStorageEvent(StorageEvent.CreateVolumeDeletedEvent(volume));
        }

        /// <summary>
        /// Items are cast to KeyValuePair&lt;Guid, Array&gt;, so the collection must report
        /// dictionary entries. An item of another type throws InvalidCastException. Null items are
        /// skipped.
        /// </summary>
        private void ArraysOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            if (item != null)
                            {
                                this.ArrayAddedEvent?.Invoke(((KeyValuePair<Guid, Array>)item).Value);
                            }
                        }
                    }

                    break;
                // A Replace is reported as a removal of each old value followed by an addition of
                // each new value. Subscribers never see a separate replace notification.
                case NotifyCollectionChangedAction.Replace:
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            if (item != null)
                            {
                                this.ArrayRemovedEvent?.Invoke(((KeyValuePair<Guid, Array>)item).Value);
                            }
                        }
                    }

                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            if (item != null)
                            {
                                this.ArrayAddedEvent?.Invoke(((KeyValuePair<Guid, Array>)item).Value);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            if (item != null)
                            {
                                this.ArrayRemovedEvent?.Invoke(((KeyValuePair<Guid, Array>)item).Value);
                            }
                        }
                    }

                    break;
                // Move and Reset raise nothing, so a Reset such as clearing the collection
                // produces no removed events for the items it drops.
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                    // ignored action
                    break;
            }
        }

        /// <summary>
        /// Same translation as for arrays, but entries are keyed by ushort. A different key type
        /// throws InvalidCastException in the cast.
        /// </summary>
        private void ControllersOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            if (item != null)
                            {
                                this.ControllerAddedEvent?.Invoke(((KeyValuePair<ushort, Controller>)item).Value);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            if (item != null)
                            {
                                this.ControllerRemovedEvent?.Invoke(((KeyValuePair<ushort, Controller>)item).Value);
                            }
                        }
                    }

                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            if (item != null)
                            {
                                this.ControllerAddedEvent?.Invoke(((KeyValuePair<ushort, Controller>)item).Value);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            if (item != null)
                            {
                                this.ControllerRemovedEvent?.Invoke(((KeyValuePair<ushort, Controller>)item).Value);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                    // ignored action
                    break;
            }
        }

        /// <summary>
        /// Same translation as for arrays, with entries of type KeyValuePair&lt;Guid, Drive&gt;.
        /// </summary>
        private void DrivesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            if (item != null)
                            {
                                this.DriveAddedEvent?.Invoke(((KeyValuePair<Guid, Drive>)item).Value);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            if (item != null)
                            {
                                this.DriveRemovedEvent?.Invoke(((KeyValuePair<Guid, Drive>)item).Value);
                            }
                        }
                    }

                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            if (item != null)
                            {
                                this.DriveAddedEvent?.Invoke(((KeyValuePair<Guid, Drive>)item).Value);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            if (item != null)
                            {
                                this.DriveRemovedEvent?.Invoke(((KeyValuePair<Guid, Drive>)item).Value);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                    // ignored action
                    break;
            }
        }

        /// <summary>
        /// If nothing is subscribed, the event is dropped silently.
        /// </summary>
        private void OnNewStorageEvent(StorageEvent @event)
        {
            this.NewStorageEvent?.Invoke(@event);
        }

        /// <summary>
        /// Holds the I/O semaphore for the whole update and synchronize cycle, so polls and other
        /// semaphore users never overlap. Recoverable native failures end the cycle quietly so the
        /// next interval can retry.
        /// </summary>
        private async Task PollStorageAsync(CancellationToken cancellationToken)
        {
            // The wait happens before the try, so a cancellation while waiting throws before the
            // semaphore is acquired, and the finally never releases a permit it does not hold.
            await this.management.GetIoSemaphore().WaitAsync(cancellationToken);

            // Clearing runs under the semaphore before any update, so each cycle starts from empty
            // update data.
            this.management.ClearUpdatesData();
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                var tasks = new List<Task<bool>>(this.pollingTargets.Count);
                // If the token is already cancelled, Task.Run yields cancelled tasks and WhenAll
                // throws OperationCanceledException. That exception is rethrown below after the
                // semaphore is released.
                tasks.AddRange(this.pollingTargets.Select(target => Task.Run(target, cancellationToken)));
                // If any target throws, awaiting WhenAll rethrows the first exception.
                // ConfigureAwait(false) means the rest of the method may run on a pool thread
                // rather than the caller's context.
                var updatesCompleted = await Task.WhenAll(tasks).ConfigureAwait(false);
                // The four update wrappers always return true, so this early exit only matters for
                // a target that returns false. The semaphore is still released by the finally.
                if (updatesCompleted.Any(success => success == false))
                {
                    // at least one update failed
                    return;
                }

                // Runs only after all four updates succeeded, still inside the semaphore, so
                // synchronization never sees a partly updated model from this poll.
                this.SynchronizeStorageData();
            }
            catch (Exception e)
            {
                // Only NativeException and SEHException end the cycle quietly. Any other
                // exception, including cancellation, propagates to PollingManager after the
                // finally runs.
                if (e is NativeException or SEHException)
                {
                    // just skip this attempt, will retry at next fixed interval
                    return;
                }

                throw;
            }
            finally
            {
                // Runs on every path that entered the try, including the early returns and
                // rethrows, so exactly one permit is released per successful wait.
                this.management.GetIoSemaphore().Release();
            }
            // Checked after the semaphore is released, so a cancellation requested during a poll
            // that otherwise completed still surfaces as OperationCanceledException.
            cancellationToken.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// A one-line pass-through to the management object, always called while PollStorageAsync
        /// holds the I/O semaphore.
        /// </summary>
        private void SynchronizeStorageData()
        {
            this.management.SynchronizeStorageData();
        }

        /// <summary>
        /// Each update wrapper adapts a void management call to Func&lt;bool&gt; for
        /// pollingTargets. Failures surface only as exceptions, which PollStorageAsync catches or
        /// rethrows.
        /// </summary>
        private bool UpdateArrays()
        {
            this.management.UpdateAllArrays();
            return true;
        }

        private bool UpdateControllers()
        {
            this.management.UpdateAllControllers();
            return true;
        }

        private bool UpdateDrives()
        {
            this.management.UpdateAllDrives();
            return true;
        }

        private bool UpdateVolumes()
        {
            this.management.UpdateAllVolumes();
            return true;
        }

        /// <summary>
        /// Same translation as for arrays, with entries of type KeyValuePair&lt;Guid, Volume&gt;.
        /// Replace becomes removal then addition, and Move and Reset are ignored.
        /// </summary>
        private void VolumesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            if (item != null)
                            {
                                this.VolumeAddedEvent?.Invoke(((KeyValuePair<Guid, Volume>)item).Value);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            if (item != null)
                            {
                                this.VolumeRemovedEvent?.Invoke(((KeyValuePair<Guid, Volume>)item).Value);
                            }
                        }
                    }

                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            if (item != null)
                            {
                                this.VolumeAddedEvent?.Invoke(((KeyValuePair<Guid, Volume>)item).Value);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            if (item != null)
                            {
                                this.VolumeRemovedEvent?.Invoke(((KeyValuePair<Guid, Volume>)item).Value);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                    // ignored action
                    break;
            }
        }
    }
}
