/*
 * Mirrors the storage events kept in a notifications file into a keyed cache of notification view
 * models, and keeps severity counts and a badge flag for the UI. The file is read at construction
 * and again whenever a watcher sees it change. Each pass removes view models whose event has left
 * the file, adds new ones and recomputes the counts. The cache is bound to a read-only collection
 * on the main thread. The class also removes events from the file and exports notifications to
 * CSV.
 */
using DynamicData;
using IxraDor;
using IxraDor.DataConverters;
using L10N;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reactive.Linq;

namespace IAStorUI.Model
{
    public class NotificationsViewModel : BaseViewModel
    {
        /// <summary>
        /// It is static, so passes are serialized across all instances, and watcher callbacks,
        /// which arrive off the UI thread, cannot interleave with the constructor's pass.
        /// </summary>
        private static readonly object ProcessingNotificationsLock = new();

        /// <summary>
        /// It is static and only incremented, so each view model gets a distinct cache key for the
        /// life of the process, even when an equal event is added again.
        /// </summary>
        private static int idCounter;
        private readonly ReadOnlyObservableCollection<NotificationViewModel> availableNotifications;
        private int errorCount;

        private bool isBadgeVisible;
        private int messageCount;

        private int warningCount;

        public ISourceCache<NotificationViewModel, int> NotificationsSource { get; } = new SourceCache<NotificationViewModel, int>(notification => notification.InternalId);

        /// <summary>
        /// Watches only the notifications file in its directory for renames and writes; raising is
        /// enabled as soon as the initializer runs, before the constructor attaches its handler.
        /// </summary>
        public FileSystemWatcher NotificationsWatcher { get; } = new()
        {
            Path = Path.GetDirectoryName(NotificationsProvider.GetFilePath()),
            Filter = NotificationsProvider.FileName,
            NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite,
            IncludeSubdirectories = false,
            EnableRaisingEvents = true
        };

        public NotificationsViewModel(SystemDataViewModel model)
        {
            DataModel = model;

            // Moves cache changes to the main thread before binding; with a threshold of 25, a
            // larger batch resets the bound collection instead of applying each change.
            CleanUp.Add(NotificationsSource.Connect()
                                           .ObserveOn(RxApp.MainThreadScheduler)
                                           .Bind(out availableNotifications, 25)
                                           .Subscribe());

            // The first pass runs before the handler is attached, so the initial load does not
            // wait for a file change.
            ProcessStorageEvents();
            NotificationsWatcher.Changed += OnNotificationsChanged;
            CleanUp.Add(NotificationsWatcher);
        } // END - Constructor

        public ReadOnlyObservableCollection<NotificationViewModel> AvailableNotifications => availableNotifications;

        public SystemDataViewModel DataModel { get; }

        public int ErrorCount
        {
            get => errorCount;
            set => this.RaiseAndSetIfChanged(ref errorCount, value);
        }

        public bool IsBadgeVisible
        {
            get => isBadgeVisible;
            set => this.RaiseAndSetIfChanged(ref isBadgeVisible, value);
        }

        public int MessageCount
        {
            get => messageCount;
            set => this.RaiseAndSetIfChanged(ref messageCount, value);
        }

        public bool RemoveAllNotificationEnabled => NotificationsSource.Count != 0;

        public int WarningCount
        {
            get => warningCount;
            set => this.RaiseAndSetIfChanged(ref warningCount, value);
        }

        /// <summary>
        /// Only the first stored event equal to the notification's event goes to the provider,
        /// since the loop breaks after one; a null notification passes null along with the
        /// removeAll flag.
        /// </summary>
        public static void RemoveStorageEvents(NotificationViewModel notificationToRemove, bool removeAll = false)
        {
            var storageEvents = NotificationsProvider.DeserializeStorageEvents();

            if (notificationToRemove is not null)
            {
                var eventToDelete = storageEvents.Where(@event => notificationToRemove.RelatedEvent.Equals(@event))
                                                .ToList();

                foreach (var singleEvent in eventToDelete)
                {
                    NotificationsProvider.RemoveNotificationFromXmlFile(singleEvent, removeAll);
                    break;
                }
            }
            else
            {
                NotificationsProvider.RemoveNotificationFromXmlFile(null, removeAll);
            }
        }

        public async void ExportToCsv()
        {
            var cSvWriter = new CsvWriter();
            // Rows use English formatting for severity, message and time, whatever the UI culture
            // is.
            var exportCulture = CultureSupport.EnglishCulture;

            cSvWriter.WriteHeader(["Type", "Message", "Date"]);

            // Reads the list held by the data model's notifications object, which need not be this
            // instance.
            foreach (var notification in DataModel.NotificationsData.AvailableNotifications)
            {
                cSvWriter.WriteLine([
                    NotificationConverters.NotificationSeverityToString(notification.RelatedEvent.Severity, exportCulture),
                    notification.Message.ToString(exportCulture),
                    notification.RelatedEvent.TimeOccurred.ToString(exportCulture)
                ]);
            }

            try
            {
                await cSvWriter.SaveAsync("VROC Notifications");
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                // Only IO and access errors become an error dialog, which is shown through the
                // dispatcher.
                await CurrentDispatcher.Invoke(async () => await DataModel.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_150, string.Empty));
            }
        }

        /// <summary>
        /// Counts are rebuilt from zero: for example, two errors and one information event give
        /// ErrorCount 2, WarningCount 0, MessageCount 1 and a visible badge. Severities outside the
        /// three cases are not counted but still show the badge.
        /// </summary>
        public void RefreshNotifications()
        {
            ErrorCount = 0;
            WarningCount = 0;
            MessageCount = 0;

            if (NotificationsSource.Count == 0)
            {
                IsBadgeVisible = false;
            }

            foreach (var notification in NotificationsSource.Items)
            {
                IsBadgeVisible = true;

                switch (notification.RelatedEvent.Severity)
                {
                    case EventSeverity.Error:
                        ++ErrorCount;
                        break;

                    case EventSeverity.Warning:
                        ++WarningCount;
                        break;

                    case EventSeverity.Information:
                        ++MessageCount;
                        break;

                    default:
                        break;
                }

                // Lets each notification evaluate IsClickable again against the current drive and
                // volume lists.
                notification.Refresh();
            }
        }

        private void OnNotificationsChanged(object sender, FileSystemEventArgs e)
        {
            ProcessStorageEvents();
        }

        private void ProcessStorageEvents()
        {
            lock (ProcessingNotificationsLock)
            {
                var allEvents = NotificationsProvider.DeserializeStorageEvents();

                // If there are no notification on the Xml file, remove everything
                if (!allEvents.Any())
                {
                    if (NotificationsSource.Count != 0)
                    {
                        NotificationsSource.Clear();
                    }
                }
                else
                {
                    // Remove any old events that are not present in the xml
                    NotificationsSource.Remove(NotificationsSource.Items.Where(notification => !allEvents.Contains(notification.RelatedEvent)));

                    // Add any new event not present in the list
                    foreach (var @event in allEvents.Where(@event => NotificationsSource.Items.All(notification => !notification.RelatedEvent.Equals(@event))))
                    {
                        try
                        {
                            // If building the view model throws, that event is removed from the
                            // file instead of being shown, and the loop moves on.
                            NotificationsSource.AddOrUpdate(new NotificationViewModel(DataModel, @event, idCounter++));
                        }
                        catch (Exception)
                        {
                            NotificationsProvider.RemoveNotificationFromXmlFile(@event, false);
                            continue;
                        }
                    }
                }

                // Counts and the remove-all flag are recomputed on every pass, including when the
                // file is empty.
                RefreshNotifications();
                this.RaisePropertyChanged(nameof(RemoveAllNotificationEnabled));
            }
        }
    }
}
