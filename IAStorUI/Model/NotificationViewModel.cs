/*
 * Wraps one stored storage event for display, with its localized message, an enable flag and a
 * computed click rule. A notification can be clicked only if its event type is one of the listed
 * kinds and the drive or volume it names is still listed in the shared data model. Because that
 * rule is computed, the owner calls Refresh so bindings read it again after those lists change.
 */
using IxraDor;
using ReactiveUI;
using System;
using System.Globalization;
using System.Linq;

namespace IAStorUI.Model
{
    public class NotificationViewModel : ReactiveObject
    {
        private bool isEnabled = true;

        public NotificationViewModel(SystemDataViewModel model, StorageEvent @event, int internalId)
        {
            DataModel = model;
            RelatedEvent = @event;
            // The message is resolved once, with the culture current at construction, and is not
            // read again if the culture later changes.
            Message = RelatedEvent.GetMessage(CultureInfo.CurrentCulture);
            InternalId = internalId;
        }

        public SystemDataViewModel DataModel { get; }

        public int InternalId { get; }

        public bool IsClickable
        {
            get
            {
                switch (RelatedEvent.Type)
                {
                    case EventType.DriveFailed:
                    case EventType.HealthStateDegraded:
                    case EventType.HealthStateMissing:
                    case EventType.DriveRemoved:
                    case EventType.UnlockKeyCleared:
                    case EventType.LocatingDrive:
                        // Drive events can be clicked only while a listed drive has an id whose
                        // string form equals the event id.
                        return DataModel.AvailableDrives is not null
                           && DataModel.AvailableDrives.Any(drive => RelatedEvent.Id == drive.Model.Id.ToString());

                    case EventType.StateDegraded:
                    case EventType.StateFailed:
                    case EventType.StateLocked:
                    case EventType.StateNew:
                    case EventType.StateNormal:
                    case EventType.StateRebuilding:
                    case EventType.StateUnknown:
                    case EventType.StateVerifyInProgress:
                    case EventType.StateVerifying:
                    case EventType.StateBuildVolumeInProgress:
                    case EventType.StateBuildVolume:
                    case EventType.StateInitializing:
                    case EventType.StateServiceNotRunning:
                    case EventType.SelectLocation:
                        // Volume state events and location selection follow the same rule, checked
                        // against the listed volumes.
                        return DataModel.AvailableVolumes is not null
                           && DataModel.AvailableVolumes.Any(volume => volume.Model.Id.ToString() == RelatedEvent.Id);

                    // NVMe SIP information events, like any type not listed, can never be clicked.
                    case EventType.ViewNvmeSipInformation:
                        return false;

                    default:
                        return false;
                }
            }
        }

        public bool IsEnabled
        {
            get => isEnabled;
            set => this.RaiseAndSetIfChanged(ref isEnabled, value);
        }

        public string Message { get; set; }

        public StorageEvent RelatedEvent { get; }

        public void Refresh()
        {
            this.RaisePropertyChanged(nameof(IsClickable));
        }
    }
}
