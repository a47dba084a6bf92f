using System;
using System.Linq;
using IxraDor;
using SSI_Managed;

namespace IAStorIcon
{
    /// <summary>
    /// Watches the storage system: holds the management instance and its polling, and wires the polling's drive and
    /// volume handlers so that their changes become storage events.
    /// </summary>
    public sealed class Popups : IDisposable
    {
        private StorageManagementBase management = new();

        public StorageManagementBase Management => management;

        public StoragePolling Poller { get; private set; }

        /// <summary>
        /// Reads the storage system and starts polling it.
        /// </summary>
        /// <returns><c>true</c> if the storage system could be read; otherwise <c>false</c>.</returns>
        public bool Initialize()
        {
            var successful = true;
            // The four reads run in order, and a NativeException skips the ones after it. Polling
            // still starts with whatever was read, and only the return value reports the failure.
            try
            {
                management.SetAllControllersInfo();
                management.SetAllArraysInfo();
                management.SetAllVolumesInfo();
                management.SetAllDrivesInfo();
            }
            catch (NativeException)
            {
                successful = false;
            }

            // Passed by ref, so the poller receives the field itself rather than a copy of its
            // value.
            Poller = new StoragePolling(ref management);
            Poller.DriveAddedEvent += OnDriveAdded;
            Poller.DriveRemovedEvent += OnDriveRemoved;
            Poller.VolumeAddedEvent += OnVolumeAdded;
            Poller.VolumeRemovedEvent += OnVolumeRemoved;

            // Drives and volumes present now are hooked here; ones added later are hooked in
            // OnDriveAdded and OnVolumeAdded.
            foreach (var drive in management.Drives.Values)
            {
                drive.PropertyChanged += Poller.DrivePropertyChangedEventHandler;
            }

            foreach (var volume in management.Volumes.Values)
            {
                volume.PropertyChanged += Poller.VolumePropertyChangedEventHandler;
            }

            // The start task is not awaited, so Initialize returns while polling is still
            // starting.
            _ = Poller.PollingManager.StartAsync();
            return successful;
        }

        /// <summary>
        /// Gets the state of the storage system: an error before a degradation before the trial state.
        /// </summary>
        /// <returns>The current <see cref="SystemState"/>.</returns>
        public SystemState GetCurrentSystemState()
        {
            // Failures are checked before degradation, so a single failed drive makes the state
            // Error even when the other volumes are only degraded.
            if (management.Volumes.Values.Any(volume => volume.State == ssi_volume_state.Failed) ||
                management.Drives.Values.Any(drive => drive.Status == ssi_drive_status.Failed))
            {
                return SystemState.Error;
            }

            if (management.Volumes.Values.Any(volume => volume.State == ssi_volume_state.Degraded) ||
                management.Drives.Values.Any(drive => drive.Status is ssi_drive_status.Missing or ssi_drive_status.DISK_STATUS_SMART_ERROR))
            {
                return SystemState.Degraded;
            }

            // Only the first VMD controller's trial state is considered.
            return management.GetVmdControllers().Select(controller => controller.TrialState).FirstOrDefault() switch
            {
                ssi_trial_state.ssi_ts_ended => SystemState.TrialExpired,
                ssi_trial_state.ssi_ts_evaluation => SystemState.Trial,
                _ => SystemState.Normal,
            };
        }

        public void Dispose()
        {
            // Poller stays null until Initialize has run.
            Poller?.Dispose();
        }

        private void OnDriveAdded(Drive drive)
        {
            drive.PropertyChanged += Poller.DrivePropertyChangedEventHandler;
            Poller.DriveAddedEventHandler(drive);
        }

        private void OnDriveRemoved(Drive drive)
        {
            // The handler is unhooked before the poller handles the removal, so the removed drive
            // raises no further change events into it.
            drive.PropertyChanged -= Poller.DrivePropertyChangedEventHandler;
            Poller.DriveRemovedEventHandler(drive);
        }

        private void OnVolumeAdded(Volume volume)
        {
            volume.PropertyChanged += Poller.VolumePropertyChangedEventHandler;
            Poller.VolumeAddedEventHandler(volume);
        }

        private void OnVolumeRemoved(Volume volume)
        {
            volume.PropertyChanged -= Poller.VolumePropertyChangedEventHandler;
            Poller.VolumeRemovedEventHandler(volume);
        }
    }
}
