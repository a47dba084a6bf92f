/*
 * Turns storage events and overall system state into tray-icon changes, balloon tips, Windows
 * Event Log entries and e-mail reports, each filtered by per-severity user settings. The
 * constructor loads the settings, subscribes to settings-file changes and to new events from the
 * poller, and then calls UpdateIconSettings, which shows the icon, hides it, or disposes the whole
 * object. Incoming events pass through OnNewStorageEvent under a static lock. Trial-state changes
 * on controllers and first-time icon display both run Update, which redraws the icon and reports
 * the full array state. The settings live in a static provider shared with IconForm.
 */
using Components;
using IxraDor;
using IAStorIcon.Properties;
using L10N;
using SSI_Managed;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IAStorIcon
{
    /// <summary>
    /// Extension that records a StorageEvent in the Windows Event Log under a fixed source name,
    /// with a bilingual message when the current culture is not English.
    /// </summary>
    public static class StorageEventExtensions
    {
        private const String VrocEventSource = @"VROC_UI";

        // Writes to Windows Event Log
        public static void WriteEventLogEntry(this StorageEvent @event)
        {
            // Null events are ignored rather than throwing, so callers can pass the result of a
            // factory call directly.
            if (@event is null)
                return;

            EventLogEntryType severity;
            // None severity writes nothing. Any value not listed here is logged as Information.
            switch (@event.Severity)
            {
                case EventSeverity.None:
                    return;
                case EventSeverity.Info:
                    severity = EventLogEntryType.Information;
                    break;
                case EventSeverity.Warning:
                    severity = EventLogEntryType.Warning;
                    break;
                case EventSeverity.Error:
                    severity = EventLogEntryType.Error;
                    break;
                default:
                    severity = EventLogEntryType.Information;
                    break;
            }

            var message = String.Empty;

            // First, try to write the message in the current language.
            // If there is an issue with writing the current language
            // (e.g., missing the language pack), write it in English.
            try
            {
                // For a non-English culture the entry reads "localized\nEnglish"; for an English
                // culture only the English text is written, so it is not duplicated.
                if (!CultureSupport.IsEnglishCulture(CultureInfo.CurrentCulture))
                    message = @event.GetMessage(CultureInfo.CurrentCulture) + "\n";

                message += @event.GetMessage(CultureSupport.EnglishCulture);
            }
            catch (Exception)
            {
                // Any failure discards the partial text and writes English only. If the English
                // lookup itself throws here, the exception propagates to the caller.
                message = @event.GetMessage(CultureSupport.EnglishCulture);
            }

            // The numeric value of the event type becomes the event ID, so entries can be filtered
            // by type in the log viewer.
            EventLog.WriteEntry(VrocEventSource, message, severity, (int)@event.Type);
        }
    }

    public partial class StorageIcon : IDisposable
    {
        /// <summary>
        /// Static, so event handling is serialized across every instance, not just this one.
        /// </summary>
        private static readonly object EventsLock = new();
        /// <summary>
        /// Serializes Update calls triggered by controller property changes, which may arrive
        /// concurrently.
        /// </summary>
        private static readonly object UpdateIconLock = new();
        /// <summary>
        /// One settings instance is shared by this class and IconForm; reloading replaces
        /// IconSettings in place for both.
        /// </summary>
        private static readonly UserSettingsProvider UserSettingsProvider = new();

        private readonly Popups popups = new();

        /// <summary>
        /// Order matters: settings are loaded before UpdateIconSettings reads them, and the early
        /// return below skips controller subscriptions when that call has already disposed the
        /// object.
        /// </summary>
        public StorageIcon()
        {
            UserSettingsProvider.IconSettings = UserSettings.Load() ?? new();
            UserSettingsProvider.UserSettingsWatcher.Changed += UserSettingsWatcher_Changed;

            // The result is kept until the end, so the no-service warning icon overrides whatever
            // icon UpdateIconSettings set.
            var providerInitializeSuccessful = popups.Initialize();
            popups.Poller.NewStorageEvent += OnNewStorageEvent;

            UpdateIconSettings();
            if (IconForm.IsDisposed)
                return;

            foreach (var controller in popups.Management.Controllers.Values)
            {
                controller.PropertyChanged += Controller_PropertyChanged;
            }

            // Controllers that appear later are subscribed through the poller; removal
            // unsubscribes the same handler, since method-group delegates with the same target
            // compare equal.
            popups.Poller.ControllerAddedEvent += controller => controller.PropertyChanged += Controller_PropertyChanged;
            popups.Poller.ControllerRemovedEvent += controller => controller.PropertyChanged -= Controller_PropertyChanged;

            if (providerInitializeSuccessful is false)
            {
                IconForm.SetTrayIcon(Resources.TrayNoServiceWarning);
            }
        }

        /// <summary>
        /// Example: Degraded or TrialExpired gives Warning, Error gives Error, and every other
        /// state, including Trial, gives Info.
        /// </summary>
        public static EventSeverity SystemStateToEventSeverity(SystemState systemState) =>
            systemState switch
            {
                SystemState.Error => EventSeverity.Error,
                SystemState.Degraded or SystemState.TrialExpired => EventSeverity.Warning,
                _ => EventSeverity.Info,
            };

        /// <summary>
        /// Field initializer, so the form exists before the constructor body runs.
        /// </summary>
        public IconForm IconForm { get; } = new IconForm(UserSettingsProvider);

        /// <summary>
        /// Unsubscribes before disposing popups, so no poller or settings callback reaches a
        /// half-disposed object. The form is closed through Invoke when the caller is not on its UI
        /// thread.
        /// </summary>
        public void Dispose(bool isDisposing)
        {
            if (!isDisposing)
                return;

            UserSettingsProvider.UserSettingsWatcher.Changed -= UserSettingsWatcher_Changed;
            popups.Poller.NewStorageEvent -= OnNewStorageEvent;

            popups.Dispose();

            if (IconForm.InvokeRequired)
                IconForm.Invoke(IconForm.Close);
            else
                IconForm.Close();
        }

        /// <summary>
        /// Sends synthetic events for volumes already degraded or failed, so they take the same
        /// lock, icon, balloon and e-mail path as poller events.
        /// </summary>
        public void CheckVolumeStatus()
        {
            // Loop through all volumes
            foreach (var volume in popups.Management.Volumes.Values)
            {
                // Notify volume degraded and failed based on the actual volume status.
                // This is needed to notify the user when the GUI is started after a volume has been degraded.
                // There are no API messages for this event, so this check is needed.
                if (volume.State == ssi_volume_state.Degraded)
                {
                    var @event = StorageEvent.CreateVolumeDegradedEvent(volume);
                    OnNewStorageEvent(@event);
                }
                else if (volume.State == ssi_volume_state.Failed)
                {
                    var @event = StorageEvent.CreateVolumeFailedEvent(volume);
                    OnNewStorageEvent(@event);
                }
            }
        }

        /// <summary>
        /// Hides the tray icon before closing the form. UpdateIconSettings also calls this when
        /// neither the icon nor e-mail is enabled.
        /// </summary>
        public void Dispose()
        {
            HideIcon();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Keeps an event only if e-mail is enabled for its severity; None never matches any branch
        /// and is always dropped.
        /// </summary>
        private static void AddStorageEvent(List<StorageEvent> storageEvents, StorageEvent @event)
        {
            var settings = UserSettingsProvider.IconSettings;
            if (@event.Severity == EventSeverity.Error && settings.EmailErrors ||
                @event.Severity == EventSeverity.Warning && settings.EmailWarnings ||
                @event.Severity == EventSeverity.Info && settings.EmailInformation)
            {
                storageEvents.Add(@event);
            }
        }

        /// <summary>
        /// Only TrialState changes on a VmdController trigger a refresh; any other property or
        /// sender is ignored.
        /// </summary>
        private void Controller_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is not VmdController || e.PropertyName != nameof(VmdController.TrialState))
                return;
            lock (UpdateIconLock)
            {
                Update();
            }
        }

        /// <summary>
        /// For an English UI culture the result is just the localized body plus a newline.
        /// Otherwise a separator, the English body and an English system report follow.
        /// SendEmailAsync then appends a further report in the current culture. The report is
        /// awaited synchronously here.
        /// </summary>
        private string FormatEmailBody(StringBuilder localizedBody, StringBuilder englishBody)
        {
            var emailBody = new StringBuilder();
            emailBody.Append(localizedBody);
            emailBody.AppendLine();

            if (CultureSupport.IsEnglishCulture(CultureInfo.CurrentUICulture))
                return emailBody.ToString();

            emailBody.AppendLine();
            emailBody.AppendLine(@"--------------------------------------------------------------------------------");
            emailBody.AppendLine();

            emailBody.Append(englishBody);
            emailBody.AppendLine();

            var systemProvider = new SystemReportProvider(popups.Management);
            emailBody.AppendLine(string.Join<StringBuilder>(Environment.NewLine, systemProvider.GatherSystemReport(CultureSupport.EnglishCulture, false).GetAwaiter().GetResult()));

            return emailBody.ToString();
        }

        /// <summary>
        /// Does nothing if the icon is already hidden; otherwise hides it on the form's UI thread.
        /// </summary>
        private void HideIcon()
        {
            if (IconForm.IsIconVisible is false)
                return;

            if (IconForm.InvokeRequired)
                IconForm.Invoke(IconForm.HideTrayIcon);
            else
                IconForm.HideTrayIcon();
        }

        /// <summary>
        /// Runs only when the icon is not yet visible, so repeated settings changes do not repeat
        /// the trial balloons and the state e-mail that Update sends.
        /// </summary>
        private void InitializeIcon()
        {
            if (IconForm.IsIconVisible is true)
                return;

            IconForm.ShowTrayIcon();
            Update();
        }

        /// <summary>
        /// While the icon is hidden, events are not shown. E-mail for them is still handled by the
        /// caller.
        /// </summary>
        private void InvokeIconEvent(StorageEvent @event)
        {
            if (IconForm.IsIconVisible is false)
                return;

            if (IconForm.InvokeRequired)
                IconForm.Invoke(new Action(() => ProcessIconEvent(@event)));
            else
                ProcessIconEvent(@event);
        }

        /// <summary>
        /// The serializer's result gates only the icon path; ProcessEmail runs for every event.
        /// Because the blocking e-mail send happens inside the lock, later events wait until it
        /// finishes.
        /// </summary>
        private void OnNewStorageEvent(StorageEvent @event)
        {
            lock (EventsLock)
            {
                if (NotificationsProvider.SerializeStorageEvent(@event))
                {
                    InvokeIconEvent(@event);
                }

                ProcessEmail(@event);
            }
        }

        /// <summary>
        /// Task.Run moves the async work onto the thread pool, so blocking with GetResult does not
        /// wait on a synchronization context that the calling thread itself holds.
        /// </summary>
        private void ProcessEmail(StorageEvent @event)
        {
            if (@event.Severity == EventSeverity.Error && UserSettingsProvider.IconSettings.EmailErrors ||
                @event.Severity == EventSeverity.Warning && UserSettingsProvider.IconSettings.EmailWarnings ||
                @event.Severity == EventSeverity.Info && UserSettingsProvider.IconSettings.EmailInformation)
            {
                Task.Run(() => SendEmailAsync(@event.Severity, @event.GetMessage(CultureInfo.CurrentCulture), CultureInfo.CurrentCulture)).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// The icon is first set from the overall system state and then overridden by this event's
        /// severity. Empty events stop after the icon change.
        /// </summary>
        private void ProcessIconEvent(StorageEvent @event)
        {
            UpdateIconState(popups.GetCurrentSystemState());

            ToolTipIcon toolTipIcon;

            if (@event.Severity == EventSeverity.Warning)
            {
                IconForm.Icon = Resources.TrayDiskWarning;
                toolTipIcon = ToolTipIcon.Warning;
            }
            else if (@event.Severity == EventSeverity.Error)
            {
                IconForm.Icon = Resources.TrayDiskError;
                toolTipIcon = ToolTipIcon.Error;
            }
            else
            {
                IconForm.Icon = Resources.TrayDiskNormal;
                toolTipIcon = ToolTipIcon.Info;
            }

            if (@event.IsEmpty)
                return;

            var settings = UserSettingsProvider.IconSettings;
            // The Event Log entry is written only when a balloon is allowed for this severity, so
            // turning a balloon setting off also suppresses logging.
            if (@event.Severity == EventSeverity.Error && settings.ShowError ||
                @event.Severity == EventSeverity.Warning && settings.ShowWarning ||
                @event.Severity == EventSeverity.Info && settings.ShowInformation)
            {
                @event.WriteEventLogEntry();
                IconForm.ShowBalloonTip(@event, toolTipIcon);
            }
        }

        /// <summary>
        /// Shows trial balloons and then scans every array's member volumes and drives. Each
        /// problem found is always logged, but only those passing the e-mail filters are collected
        /// into one combined message.
        /// </summary>
        private void ReportSystemState(SystemState systemState)
        {
            if (systemState == SystemState.TrialExpired)
            {
                // One-shot balloon reporting that trial expired
                IconForm.ShowBalloonTip(StorageEvent.GetTrialExpiredMessage(CultureInfo.CurrentCulture), ToolTipIcon.Warning);
            }
            else if (systemState == SystemState.Trial)
            {
                // One-shot balloon reporting that trial started
                if (popups.Management.GetVmdControllers().FirstOrDefault() is VmdController vmdController)
                {
                    IconForm.ShowBalloonTip(StorageEvent.GetTrialStartedMessage(vmdController.RemainingTrialDays, CultureInfo.CurrentCulture), ToolTipIcon.Info);
                }
            }

            StringBuilder localizedBody = new();
            StringBuilder englishBody = new();

            var storageMessages = new List<StorageEvent>();

            // For each management array
            foreach (var array in popups.Management.Arrays.Values)
            {
                foreach (var volume in array.GetArrayMemberVolumes(popups.Management))
                {
                    // Notify volume degraded and failed based on the actual volume status.
                    // This is needed to notify the user when the GUI is started after a volume has been degraded.
                    // There are no API messages for this event, so this check is needed.
                    if (volume.State == ssi_volume_state.Degraded)
                    {
                        var @event = StorageEvent.CreateVolumeDegradedEvent(volume);
                        @event.WriteEventLogEntry();
                        AddStorageEvent(storageMessages, @event);
                    }

                    if (volume.State == ssi_volume_state.Failed)
                    {
                        var @event = StorageEvent.CreateVolumeFailedEvent(volume);
                        @event.WriteEventLogEntry();
                        AddStorageEvent(storageMessages, @event);
                    }
                }

                foreach (var drive in array.GetArrayMemberDrives(popups.Management))
                {
                    // Drives with status New are skipped and produce neither log entries nor
                    // e-mail.
                    if (drive.Status == ssi_drive_status.New)
                        continue;

                    // Notify drive missing and failed based on the actual drive status.
                    // This is needed to notify the user when the GUI is started after a drive has been missing.
                    // There are no API messages for this event, so this check is needed.
                    if (drive.Status == ssi_drive_status.Missing)
                    {
                        var @event = StorageEvent.CreateDriveMissingEvent(drive);
                        @event.WriteEventLogEntry();
                        AddStorageEvent(storageMessages, @event);
                    }

                    if (drive.Status == ssi_drive_status.Failed)
                    {
                        // A failed drive used for journaling gets its own event type; every other
                        // failed drive gets the generic one.
                        var @event = drive.Usage == ssi_drive_usage.Journaling ?
                            StorageEvent.CreateJournalingDriveFailedEvent(drive) :
                            StorageEvent.CreateDriveFailedEvent(drive);
                        @event.WriteEventLogEntry();
                        AddStorageEvent(storageMessages, @event);
                    }
                }
            }

            // Balloons and log entries above happen even when this returns early.
            if (!UserSettingsProvider.IconSettings.AreEmailsEnabled() || storageMessages.Count == 0)
                return;

            storageMessages.ForEach(@event =>
            {
                localizedBody.AppendLine(@event.GetMessage(CultureInfo.CurrentCulture));
                englishBody.AppendLine(@event.GetMessage(CultureSupport.EnglishCulture));
            });

            // The subject severity comes from the system state, not from the collected events.
            // Example: state Degraded with a failed-volume event still gives a Warning subject.
            SendEmailAsync(SystemStateToEventSeverity(systemState), FormatEmailBody(localizedBody, englishBody), CultureInfo.CurrentCulture).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Builds the subject from a severity-specific format filled with the machine name. The
        /// body is the given content, a blank line, then the system report, one entry per line. The
        /// result is passed to SendMessage.
        /// </summary>
        private async Task SendEmailAsync(EventSeverity severity, string emailBodyContent, CultureInfo culture)
        {
            // None severity sends nothing.
            if (severity == EventSeverity.None)
                return;

            // Falls back to default settings if none are loaded.
            var currentUserSettings = UserSettingsProvider.IconSettings ?? new();
            var subjectFormat = severity switch
            {
                EventSeverity.Error => CultureSupport.ResourceManagerUI.GetString("DM_5_0_5", culture),
                EventSeverity.Warning => CultureSupport.ResourceManagerUI.GetString("DM_5_0_6", culture),
                _ => CultureSupport.ResourceManagerUI.GetString("DM_5_0_7", culture),
            };
            var emailSubject = string.Format(culture, subjectFormat, Environment.MachineName);

            // Collect System Report to append to the message body
            var reportProvider = new SystemReportProvider(popups.Management);
            // ConfigureAwait(false) lets the remaining work continue on a pool thread instead of
            // the caller's context.
            var systemReport = await reportProvider.GatherSystemReport(culture, true).ConfigureAwait(false);

            StringBuilder emailBody = new();
            emailBody.Append(emailBodyContent);
            emailBody.AppendLine();
            emailBody.AppendLine();

            foreach (var information in systemReport)
                emailBody.AppendLine(information.ToString());

            // Attempt to send e-mail
            await SendMessage(currentUserSettings, emailSubject, emailBody);
        }

        /// <summary>
        /// The state is read once, so the icon and the report agree even if the state changes
        /// meanwhile.
        /// </summary>
        private void Update()
        {
            var systemState = popups.GetCurrentSystemState();

            UpdateIconState(systemState);
            ReportSystemState(systemState);
        }

        private void UpdateIconSettings()
        {
            // Watcher events are off during the reload, so file activity from loading does not
            // re-enter this method through UserSettingsWatcher_Changed.
            UserSettingsProvider.UserSettingsWatcher.EnableRaisingEvents = false;
            UserSettingsProvider.IconSettings = UserSettings.Load() ?? new();
            UserSettingsProvider.UserSettingsWatcher.EnableRaisingEvents = true;

            if (UserSettingsProvider.IconSettings.ShowIcon)
            {
                InitializeIcon();
                IconForm.RefreshNotificationsState();
            }
            else
            {
                // With the icon off but e-mail on, the object stays alive only to send e-mail.
                // With both off, it disposes itself, and the constructor then returns early
                // because the form is disposed.
                if (UserSettingsProvider.IconSettings.AreEmailsEnabled())
                {
                    HideIcon();
                }
                else
                {
                    Dispose();
                }
            }
        }

        /// <summary>
        /// Example: TrialExpired shows the warning icon, and Trial or any other unlisted state
        /// shows the normal icon.
        /// </summary>
        private void UpdateIconState(SystemState systemState) =>
            IconForm.SetTrayIcon(systemState switch
            {
                SystemState.Degraded or SystemState.TrialExpired => Resources.TrayDiskWarning,
                SystemState.Error => Resources.TrayDiskError,
                _ => Resources.TrayDiskNormal,
            });

        /// <summary>
        /// Any settings-file change reloads and reapplies the settings, which may show the icon,
        /// hide it or dispose this object.
        /// </summary>
        private void UserSettingsWatcher_Changed(object sender, FileSystemEventArgs e) => UpdateIconSettings();
    }
}
