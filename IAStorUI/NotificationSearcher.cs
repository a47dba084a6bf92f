/*
 * Filters, sorts and pages a live source of notifications into a read-only collection for the UI.
 * Search text and the error, warning and info switches do not drive the pipeline directly: their
 * setters call RefreshFilter, which flips RefreshNotification, and each change of that flag
 * rebuilds the filter from the current property values. Sorting follows SortAscending by event
 * time, and paging follows PageParameters, which the pipeline also updates from each page
 * response. The subscription is held in CleanUp and delivers results on the main thread scheduler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reactive.Linq;
using DynamicData;
using DynamicData.Binding;
using IxraDor;
using IAStorUI.Model;
using ReactiveUI;

namespace IAStorUI
{
    public class NotificationSearcher : BaseViewModel, System.ComponentModel.IDataErrorInfo
    {
        private const int MinimumCharactersRequiredToSearch = 3;
        private readonly ReadOnlyObservableCollection<NotificationViewModel> filteredNotification;
        private bool errorsEnabled;
        private bool infoEnabled;
        private bool refreshNotification;

        private string searchText = string.Empty;
        private bool warningsEnabled;

        private bool sortAscending;

        /// <summary>
        /// Wires three observables (filter, sorter and page request) into one DynamicData chain
        /// over the notifications source; throws ArgumentNullException when systemData is null.
        /// </summary>
        public NotificationSearcher(SystemDataViewModel systemData)
        {
            // Created before the null check, with page 1 and size 10, matching the first request
            // pushed into the pipeline below.
            PageParameters = new PageParameterData(1, 10);

            if (systemData is null)
            {
                throw new ArgumentNullException(nameof(systemData));
            }

            // When UxConfiguration.ThrottleValue is non-zero, bursts of refreshes such as fast
            // typing collapse into one filter rebuild after the quiet period; with TimeSpan.Zero
            // each refresh rebuilds at once.
            var filterNotification = UxConfiguration.ThrottleValue != TimeSpan.Zero
                                         ? this.WhenValueChanged(value => value.RefreshNotification)
                                               .Throttle(UxConfiguration.ThrottleValue).Select(BuildFilter)
                                         : this.WhenValueChanged(value => value.RefreshNotification).Select(BuildFilter);
#pragma warning disable S1659 // Multiple variable declarations should not be on the same line
            // Each SortAscending change yields a new comparer and re-sorts the filtered set.
            var sorter = this.WhenValueChanged(value => value.SortAscending).Select(BuildSorter);
            // Pairs PageSize and CurrentPage into a PageRequest; StartWith supplies page 1 of size
            // 10 up front, and DistinctUntilChanged drops a request equal to the previous one, so
            // writing the page response back does not re-page with the same values.
            var paginationRequest = PageParameters.WhenChanged(pageParametersData => pageParametersData.PageSize,
                                                               pageParametersData => pageParametersData.CurrentPage,
                                                               (_, size, pageNumber) => new PageRequest(pageNumber, size))
                                                  .StartWith(new PageRequest(1, 10)).DistinctUntilChanged();
#pragma warning restore S1659 // Multiple variable declarations should not be on the same line

            // Order matters: items are filtered, then sorted, then paged, so pages hold sorted
            // matches. Do copies the page response into PageParameters, and DisposeMany disposes
            // notifications as they leave the bound collection.
            CleanUp.Add(systemData.NotificationsData.NotificationsSource.Connect().Filter(filterNotification).Sort(sorter)
                                  .Page(paginationRequest).ObserveOn(RxApp.MainThreadScheduler)
                                  .Do(changes => PageParameters.Update(changes.Response)).Bind(out filteredNotification)
                                  .DisposeMany().Subscribe());
        }

        public string Error => string.Empty;

        public bool ErrorsEnabled
        {
            get => errorsEnabled;
            set
            {
                if (errorsEnabled == value)
                {
                    return;
                }

                errorsEnabled = value;
                this.RaisePropertyChanged();
                RefreshFilter();
            }
        }

        public ReadOnlyObservableCollection<NotificationViewModel> FilteredNotification => filteredNotification;

        public bool InfoEnabled
        {
            get => infoEnabled;

            set
            {
                if (infoEnabled == value)
                {
                    return;
                }

                infoEnabled = value;
                this.RaisePropertyChanged();
                RefreshFilter();
            }
        }

        public PageParameterData PageParameters { get; }

        /// <summary>
        /// Its value carries no meaning; only the change is observed, as the trigger that rebuilds
        /// the filter.
        /// </summary>
        public bool RefreshNotification
        {
            get => refreshNotification;

            set => this.RaiseAndSetIfChanged(ref refreshNotification, value);
        }

        public string SearchText
        {
            get => searchText;
            set
            {
                if (searchText == value)
                {
                    return;
                }

                searchText = value;
                this.RaisePropertyChanged();
                RefreshFilter();
            }
        }

        public bool SortAscending
        {
            get => sortAscending;
            set => this.RaiseAndSetIfChanged(ref sortAscending, value);
        }

        public bool WarningsEnabled
        {
            get => warningsEnabled;
            set
            {
                if (warningsEnabled == value)
                {
                    return;
                }

                warningsEnabled = value;
                this.RaisePropertyChanged();
                RefreshFilter();
            }
        }

        /// <summary>
        /// Reports a validation message for SearchText of one or two characters; empty text and
        /// three or more characters are valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == nameof(SearchText) && SearchText.Length < 3 && SearchText.Length != 0)
                {
                    return string.Format(CultureInfo.CurrentCulture, L10N.IAStorUI.U_8_0_33);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Flipping the flag always produces a change, so the filter is rebuilt even when the same
        /// refresh is requested twice.
        /// </summary>
        public void RefreshFilter()
        {
            RefreshNotification = !refreshNotification;
        }

        /// <summary>
        /// Orders by the related event's TimeOccurred, oldest first when ascending and newest first
        /// otherwise.
        /// </summary>
        private static IComparer<NotificationViewModel> BuildSorter(bool isAscending)
        {
            return isAscending ? SortExpressionComparer<NotificationViewModel>.Ascending(notification => notification.RelatedEvent.TimeOccurred)
                       : SortExpressionComparer<NotificationViewModel>.Descending(notification => notification.RelatedEvent.TimeOccurred);
        }

        /// <summary>
        /// The built predicate reads SearchText and the three severity switches live, each time it
        /// runs.
        /// </summary>
        private Func<NotificationViewModel, bool> BuildFilter(bool filterNotification)
        {
            // Text of three or more characters must occur in the message, ignoring case, and the
            // severity must be enabled; for example "disk" with only ErrorsEnabled keeps error
            // messages containing "Disk".
            if (!string.IsNullOrEmpty(SearchText) && SearchText.Length >= MinimumCharactersRequiredToSearch)
            {
                return notification => notification.Message.Contains(SearchText, StringComparison.OrdinalIgnoreCase)
                                       && (ErrorsEnabled && notification.RelatedEvent.Severity == EventSeverity.Error
                                           || WarningsEnabled && notification.RelatedEvent.Severity == EventSeverity.Warning
                                           || InfoEnabled && notification.RelatedEvent.Severity == EventSeverity.Info);
            }

            // Shorter or empty text, such as "ab", skips text matching and filters by severity
            // alone.
            if (WarningsEnabled || ErrorsEnabled || InfoEnabled)
            {
                return notification => ErrorsEnabled && notification.RelatedEvent.Severity == EventSeverity.Error
                                       || WarningsEnabled && notification.RelatedEvent.Severity == EventSeverity.Warning
                                       || InfoEnabled && notification.RelatedEvent.Severity == EventSeverity.Info;
            }

            // At this point all three switches are off, so every notification is hidden.
            return WarningsEnabled == false && ErrorsEnabled == false && InfoEnabled == false
                       ? _ => false
                       : (Func<NotificationViewModel, bool>)(_ => true);
        }
    }
}
