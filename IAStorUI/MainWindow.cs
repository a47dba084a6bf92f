/*
 * Builds the main window in code and binds it to one WindowViewModel: a left menu of eight pages,
 * a top bar with back, next, breadcrumb and help, status and trial lines, and the current page
 * filling the rest. Menu clicks and back or next all end in ChangeHamburgerPageIndex. The model's
 * property changes come back here to show a waiting page or to refresh the wizard's breadcrumb.
 * Navigate walks the model's PagesPath by CurrentPageListIndex and restores a page's controller,
 * array, volume or search filters before showing it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using IAStorUI.Model;
using MahApps.Metro.Controls;
using Page = IAStorUI.Model.Page;

namespace IAStorUI
{
    /// <summary>
    /// The main window: the hamburger menu, back and next, the breadcrumb, help, the status and trial banners and the
    /// current page.
    /// </summary>
    public class MainWindow : MetroWindow
    {
        private readonly WindowViewModel model;

        public MainWindow(WindowViewModel model)
        {
            this.model = model;
            DataContext = model;
            Title = L10N.IAStorUI.ProductName;
            Width = 1024;
            Height = 720;

            var menu = new ListBox();
            // The tuple order sets the item order, and each index is cast to int when a page is
            // asked for. Because of that, the enum values must match the item positions for the
            // bound SelectedIndex to highlight the right entry.
            foreach (var (index, page, text) in new[]
                     {
                         (HamburgerSelectedIndex.Home, model.Home, L10N.IAStorUI.U_8_0_4), (HamburgerSelectedIndex.Drives, model.Drives, L10N.IAStorUI.UT_1_0_79),
                         (HamburgerSelectedIndex.CreateVolume, model.CreateVolume, L10N.IAStorUI.U_1_0_200), (HamburgerSelectedIndex.Notifications, model.Notifications, L10N.IAStorUI.Notifications),
                         (HamburgerSelectedIndex.Preferences, model.Preferences, L10N.IAStorUI.Preferences), (HamburgerSelectedIndex.Scheduler, model.Scheduler, L10N.IAStorUI.Scheduler),
                         (HamburgerSelectedIndex.SystemReport, model.SystemReport, L10N.IAStorUI.UT_1_0_30), (HamburgerSelectedIndex.About, model.About, L10N.IAStorUI.ProductName),
                     })
            {
                var item = new ListBoxItem { Content = text };
                if (index == HamburgerSelectedIndex.CreateVolume)
                {
                    // The wizard needs a controller that can create a volume.
                    item.SetBinding(IsEnabledProperty, "SystemData.CreateVolume.Enabled");
                }

                // A click, not the selection that follows the model's index, asks for the page.
                item.PreviewMouseLeftButtonUp += (sender, e) => model.ChangeHamburgerPageIndex((int)index, page);
                menu.Items.Add(item);
            }

            // A page of another group waits in NewPageViewModel until the window has taken the new menu index; the
            // create-volume steps show the wizard's breadcrumb.
            model.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(WindowViewModel.SelectedPageIndexForHamburger))
                {
                    // BeginInvoke runs the change later on the UI thread, after this handler has
                    // returned, rather than inside the property-change notification.
                    Dispatcher.BeginInvoke(() =>
                    {
                        // When nothing waits in NewPageViewModel, the index change alone shows no
                        // new page.
                        if (model.NewPageViewModel is { } newPage)
                        {
                            model.ChangeViewModel(newPage);
                        }
                    });
                }
                else if (e.PropertyName == nameof(WindowViewModel.CurrentPage) &&
                         WindowViewModel.GetSelectedPageIndex(model.CurrentPage) == (int)HamburgerSelectedIndex.CreateVolume)
                {
                    model.SystemData.UpdateBreadCrumb();
                }
            };

            // The binding is one way: the selection follows the model, and a selection change
            // never writes back, so only the click handler asks for a page.
            menu.SetBinding(Selector.SelectedIndexProperty, new Binding(nameof(WindowViewModel.SelectedPageIndexForHamburger)) { Mode = BindingMode.OneWay });

            var back = new Button { Content = "<" };
            back.SetBinding(IsEnabledProperty, nameof(WindowViewModel.IsBackButtonEnabled));
            back.Click += (sender, e) => Navigate(-1);
            var next = new Button { Content = ">" };
            next.SetBinding(IsEnabledProperty, nameof(WindowViewModel.IsNextButtonEnabled));
            next.Click += (sender, e) => Navigate(1);

            var breadcrumb = new ItemsControl { ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(StackPanel))) };
            breadcrumb.ItemsPanel.VisualTree.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            breadcrumb.SetBinding(ItemsControl.ItemsSourceProperty, "SystemData.BreadCrumbItems");
            var crumb = new FrameworkElementFactory(typeof(Button));
            // Each crumb is a button that shows its DisplayName and runs its own
            // ChangePageCommand, with its ParentPage as the parameter.
            crumb.SetBinding(ContentControl.ContentProperty, new Binding(nameof(BreadCrumbViewModel.DisplayName)));
            crumb.SetBinding(Button.CommandProperty, new Binding(nameof(BreadCrumbViewModel.ChangePageCommand)));
            crumb.SetBinding(Button.CommandParameterProperty, new Binding(nameof(BreadCrumbViewModel.ParentPage)));
            breadcrumb.ItemTemplate = new DataTemplate { VisualTree = crumb };

            var help = new Button { Content = "?" };
            help.SetBinding(Button.CommandProperty, "SystemData.HelpButtonClickCommand");

            var status = new TextBlock();
            status.SetBinding(TextBlock.TextProperty, "SystemData.SystemStatusSummary");
            var trial = new TextBlock();
            trial.SetBinding(TextBlock.TextProperty, "SystemData.TrialWarningMessage");
            // BooleanToVisibilityConverter collapses the trial line when DisplayTrialState is
            // false, so the line takes no space.
            trial.SetBinding(VisibilityProperty, new Binding("SystemData.DisplayTrialState") { Converter = new BooleanToVisibilityConverter() });

            var bar = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (var element in new UIElement[] { back, next, breadcrumb, help })
            {
                bar.Children.Add(element);
            }

            var currentPage = new ContentControl();
            currentPage.SetBinding(ContentProperty, nameof(WindowViewModel.CurrentPage));

            // Docked children claim their edge in the order they are added. The menu comes first,
            // so it spans the full height, and then the bar, status and trial stack from the top.
            // The last child, currentPage, fills what remains because LastChildFill is on by
            // default.
            var layout = new DockPanel();
            DockPanel.SetDock(menu, Dock.Left);
            DockPanel.SetDock(bar, Dock.Top);
            DockPanel.SetDock(status, Dock.Top);
            DockPanel.SetDock(trial, Dock.Top);
            foreach (var element in new UIElement[] { menu, bar, status, trial, currentPage })
            {
                layout.Children.Add(element);
            }

            Content = layout;
        }

        // The page left last stands at CurrentPageListIndex; once back or next has been used, the page shown stands there.
        private void Navigate(int step)
        {
            var index = model.CurrentPageListIndex;
            // Next always steps forward, while back steps only when the page shown is the one at
            // the index, since otherwise the index already names the page left last. For example,
            // with index 1 and PagesPath[1] shown, back goes to 0; if PagesPath[1] is not the page
            // shown, back goes to 1 itself. The index < Count test keeps the lookup in range, and
            // && binds before ||.
            if (step > 0 || index < model.PagesPath.Count && model.PagesPath[index].PageViewModel == model.CurrentPage)
            {
                index += step;
            }

            // An index past either end, such as -1 from back at 0, returns with nothing changed.
            if (index < 0 || index >= model.PagesPath.Count)
            {
                return;
            }

            model.CurrentPageListIndex = index;
            var target = model.PagesPath[index];
            var data = model.SystemData;
            // The context the page was left with is put back before it is shown; other pages have
            // nothing to restore.
            switch (target.PageViewModel.Name)
            {
                case Page.ControllerInformation:
                    data.CurrentController = target.CurrentControllerViewModel;
                    break;
                case Page.ArrayInformation:
                    data.CurrentController = target.CurrentControllerViewModel;
                    data.CurrentArray = target.CurrentArrayViewModel;
                    break;
                case Page.VolumeInformation:
                    target.CurrentVolumeViewModel.SetCurrent();
                    break;
                case Page.Drives:
                    (data.DrivesSearcher.SearchText, data.DrivesSearcher.ControllerType) = (target.SearchText, target.ControllerType);
                    break;
                case Page.Notifications:
                    var notifications = data.NotificationsSearcher;
                    (notifications.SearchText, notifications.ErrorsEnabled, notifications.WarningsEnabled, notifications.InfoEnabled) =
                        (target.SearchText, target.ShowErrors, target.ShowWarnings, target.ShowInfo);
                    break;
            }

            // The flags tell the model that the change came from back or next, and which one,
            // rather than from the menu.
            model.ChangeHamburgerPageIndex(WindowViewModel.GetSelectedPageIndex(target.PageViewModel), target.PageViewModel, fromNavigationButton: true, nextButtonUsed: step > 0);
        }
    }
}
