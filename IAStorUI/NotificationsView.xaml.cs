using System.Windows;
using IAStorUI.Model;
using Page = IAStorUI.Model.Page;

namespace IAStorUI
{
    /// <summary>
    /// The storage events saved by the tray icon: filtered by severity and text, a page at a time, and removed one or all.
    /// </summary>
    public partial class NotificationsView
    {
        public NotificationsView(WindowViewModel window) : base(Page.Notifications, window)
        {
            InitializeComponent();
            // Bindings reach the searcher and the notifications through the shared system data.
            DataContext = Data;

            // The list shows every severity until the user turns one off.
            var searcher = Data.NotificationsSearcher;
            (searcher.ErrorsEnabled, searcher.WarningsEnabled, searcher.InfoEnabled) = (true, true, true);
        }

        private PageParameterData Paging => Data.NotificationsSearcher.PageParameters;

        private void PreviousPage(object sender, RoutedEventArgs e)
        {
            // Pages are numbered from 1, so the current page never drops below 1.
            if (Paging.CurrentPage > 1)
            {
                Paging.CurrentPage--;
            }
        }

        private void NextPage(object sender, RoutedEventArgs e)
        {
            // PageCount comes from the searcher's last page response, so this stops at the last
            // page that has data.
            if (Paging.CurrentPage < Paging.PageCount)
            {
                Paging.CurrentPage++;
            }
        }

        private void Remove(object sender, RoutedEventArgs e)
        {
            // Nothing is removed when no row is selected.
            if (List.SelectedItem is NotificationViewModel notification)
            {
                NotificationsViewModel.RemoveStorageEvents(notification);
            }
        }

        /// <summary>
        /// With no single notification given, removeAll asks for every stored event to be removed.
        /// </summary>
        private void RemoveAll(object sender, RoutedEventArgs e) => NotificationsViewModel.RemoveStorageEvents(null, removeAll: true);

        private void Export(object sender, RoutedEventArgs e) => Data.NotificationsData.ExportToCsv();
    }
}
