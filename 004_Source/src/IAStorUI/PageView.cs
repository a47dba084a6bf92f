using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using IAStorUI.Model;
using Page = IAStorUI.Model.Page;

namespace IAStorUI
{
    /// <summary>
    /// A page of the window in its plainest form: the properties of its view model as text, check boxes and text boxes,
    /// its lists, and a button for each of its commands.
    /// </summary>
    public class PageView : ContentControl, IPageViewFor<CreateVolumeViewModel>
    {
        // The preferences' checks of the mail settings.
        private static readonly System.Collections.Generic.Dictionary<string, ValidationRule> ValidationRules = new()
        {
            [nameof(PreferencesViewModel.SmtpHost)] = new SmtpHostValidationRule(),
            [nameof(PreferencesViewModel.Port)] = new PortValidationRule(),
            [nameof(PreferencesViewModel.SenderAddress)] = new EmailAddressValidationRule(),
            [nameof(PreferencesViewModel.RecipientAddress1)] = new EmailAddressValidationRule(),
            [nameof(PreferencesViewModel.RecipientAddress2)] = new EmailAddressValidationRule { CanAddressBeEmpty = true },
            [nameof(PreferencesViewModel.RecipientAddress3)] = new EmailAddressValidationRule { CanAddressBeEmpty = true },
        };

        private readonly Page page;
        private readonly WindowViewModel window;
        private readonly TextBlock note = new TextBlock { TextWrapping = TextWrapping.Wrap };

        public PageView(Page page, object source, string path, Type modelType, WindowViewModel window = null, string actionsPath = null, Type actionsType = null)
        {
            this.window = window;
            this.page = page;

            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = page.ToString(), FontSize = 18 });
            panel.Children.Add(note);
            panel.Children.Add(CreateSection(source, path, modelType));
            if (actionsPath != null)
            {
                panel.Children.Add(CreateSection(source, actionsPath, actionsType));
            }

            Content = new ScrollViewer { Content = panel };
        }

        public bool IsActivated { get; set; }

        Page IPageViewModel.Name => page;

        public void Activate()
        {
            if (page == Page.About)
            {
                note.Text = VersionChecker.GetVersionMismatchString();
            }
        }

        public void Deactivate()
        {
        }

        /// <summary>
        /// Gives the window model one page for each <see cref="Page"/>.
        /// </summary>
        /// <param name="window">The window model.</param>
        public static void CreatePages(WindowViewModel window)
        {
            var data = window.SystemData;
            window.Home = new PageView(Page.Home, data, ".", typeof(SystemDataViewModel), window);
            window.ControllerInformation = new PageView(Page.ControllerInformation, data, nameof(data.CurrentController), typeof(ControllerViewModel), window);
            window.ArrayInformation = new PageView(Page.ArrayInformation, data, nameof(data.CurrentArray), typeof(ArrayViewModel), window);
            window.VolumeInformation = new PageView(Page.VolumeInformation, data, nameof(data.CurrentVolume), typeof(VolumeViewModel));
            window.Drives = new PageView(Page.Drives, data, nameof(data.DrivesSearcher), typeof(DrivesSearcher), window, nameof(data.DriveActions), typeof(DriveActions));
            window.CreateVolume = new PageView(Page.CreateVolume, data, nameof(data.CreateVolume), typeof(CreateVolumeViewModel));
            window.SelectDrivesToCreateVolume = new PageView(Page.SelectDrivesToCreateVolume, data, nameof(data.CreateVolume), typeof(CreateVolumeViewModel));
            window.Advanced = new PageView(Page.Advanced, data, nameof(data.CreateVolume), typeof(CreateVolumeViewModel));
            window.ConfirmVolumeCreation = new PageView(Page.ConfirmVolumeCreation, data, nameof(data.CreateVolume), typeof(CreateVolumeViewModel));
            window.Notifications = new PageView(Page.Notifications, data, nameof(data.NotificationsSearcher), typeof(NotificationSearcher), window, nameof(data.NotificationsData), typeof(NotificationsViewModel));
            window.Preferences = new PageView(Page.Preferences, data, nameof(data.Preferences), typeof(PreferencesViewModel));
            window.Scheduler = new PageView(Page.Scheduler, data, nameof(data.Scheduler), typeof(SchedulerViewModel));
            window.SystemReport = new PageView(Page.SystemReport, data, nameof(data.SystemReport), typeof(SystemReportViewModel));
            window.About = new PageView(Page.About, data, ".", typeof(SystemDataViewModel));
        }

        private StackPanel CreateSection(object source, string path, Type modelType)
        {
            var section = new StackPanel();
            section.SetBinding(DataContextProperty, new Binding(path) { Source = source });
            foreach (var property in modelType.GetProperties().Where(property => property.GetIndexParameters().Length == 0).OrderBy(property => property.Name))
            {
                var element = CreateElement(property.Name, property.PropertyType, property.CanWrite && property.SetMethod.IsPublic, Select);
                if (element != null)
                {
                    section.Children.Add(element);
                }
            }

            // The model's own actions that have no command, such as exporting a list or saving the report.
            foreach (var method in modelType.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                         .Where(method => !method.IsSpecialName && method.GetParameters().Length == 0 && modelType.GetProperty(method.Name.Replace("Async", string.Empty) + "Command") == null))
            {
                var button = new Button { Content = method.Name, HorizontalAlignment = HorizontalAlignment.Left };
                button.Click += (sender, e) => method.Invoke(section.DataContext, null);
                section.Children.Add(button);
            }

            return section;
        }

        // Choosing a controller, array or volume in a list opens its page; choosing a drive selects it for the drive actions.
        private void Select(object item)
        {
            var data = window?.SystemData;
            switch (item)
            {
                case ControllerViewModel controller when data != null:
                    data.CurrentController = controller;
                    window.ChangeHamburgerPageIndex((int)HamburgerSelectedIndex.Home, window.ControllerInformation);
                    break;
                case ArrayViewModel array when data != null:
                    data.CurrentArray = array;
                    window.ChangeHamburgerPageIndex((int)HamburgerSelectedIndex.Home, window.ArrayInformation);
                    break;
                case VolumeViewModel volume when data != null:
                    volume.SetCurrent();
                    window.ChangeHamburgerPageIndex((int)HamburgerSelectedIndex.Home, window.VolumeInformation);
                    break;
                case DriveViewModel drive:
                    drive.IsDriveSelected = !drive.IsDriveSelected;
                    break;
            }
        }

        private static FrameworkElement CreateElement(string name, Type type, bool writable, Action<object> select)
        {
            if (typeof(ICommand).IsAssignableFrom(type))
            {
                var button = new Button { Content = name, HorizontalAlignment = HorizontalAlignment.Left };
                button.SetBinding(Button.CommandProperty, name);
                return button;
            }

            if (type == typeof(bool) && writable)
            {
                var check = new CheckBox { Content = name };
                check.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, name);
                return check;
            }

            if ((type == typeof(string) || type == typeof(int)) && writable)
            {
                var row = new DockPanel();
                row.Children.Add(new TextBlock { Text = name + ": ", MinWidth = 200 });
                var box = new TextBox();
                var binding = new Binding(name) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, ValidatesOnDataErrors = true };
                if (ValidationRules.TryGetValue(name, out var rule))
                {
                    binding.ValidationRules.Add(rule);
                }

                box.SetBinding(TextBox.TextProperty, binding);
                row.Children.Add(box);
                return row;
            }

            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime))
            {
                var text = new TextBlock();
                text.SetBinding(TextBlock.TextProperty, new Binding(name) { StringFormat = name + ": {0}", Mode = BindingMode.OneWay });
                return text;
            }

            if (typeof(IEnumerable).IsAssignableFrom(type))
            {
                var list = new ListBox { MaxHeight = 200 };
                list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(name) { Mode = BindingMode.OneWay });
                list.MouseDoubleClick += (sender, e) => select(list.SelectedItem);
                return new Expander { Header = name, Content = list };
            }

            return null;
        }
    }
}
