using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Bootstrapper.Core;
using Bootstrapper.UI.VROC;
using Intel.Deployment.Package;
using Prism.Events;

namespace Bootstrapper.UI
{
    /// <summary>
    /// A page of the wizard in its plainest form: a title, the page's text and the buttons that move through the wizard.
    /// </summary>
    public abstract class PageView : UserControl
    {
        protected PageView(object model, string title, string textPath, params (string Text, string CommandPath)[] buttons)
        {
            DataContext = model;
            var panel = new DockPanel { Margin = new Thickness(16) };
            var heading = new TextBlock { Text = title, FontSize = 20, Margin = new Thickness(0, 0, 0, 12) };
            DockPanel.SetDock(heading, Dock.Top);
            panel.Children.Add(heading);

            var bar = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            foreach (var (text, commandPath) in buttons)
            {
                var button = new Button { Content = text, MinWidth = 80, Margin = new Thickness(4, 0, 0, 0) };
                button.SetBinding(Button.CommandProperty, commandPath);
                bar.Children.Add(button);
            }

            DockPanel.SetDock(bar, Dock.Bottom);
            panel.Children.Add(bar);

            var body = new TextBlock { TextWrapping = TextWrapping.Wrap };
            if (textPath != null)
            {
                body.SetBinding(TextBlock.TextProperty, new Binding(textPath) { Mode = BindingMode.OneWay });
            }

            panel.Children.Add(body);
            Content = panel;
        }
    }

    public class LicenseView : PageView
    {
        public LicenseView(BaseViewModel model)
            : base(model, model.Resources["License"], "Resources[License_Text]", ("Back", "PreviousPage"), ("Accept", "NextPage"), ("Cancel", "Cancel"))
        {
        }
    }

    public class ConfirmationView : PageView
    {
        public ConfirmationView(BaseViewModel model)
            : base(model, model.Resources["Confirmation"], "Bundle.Action", ("Back", "PreviousPage"), ("Cancel", "Cancel"))
        {
            var start = new Button { Content = model.Resources["Confirmation_Start"], MinWidth = 80 };
            start.Click += (sender, e) =>
            {
                model.EventAggregator.GetEvent<StartInstallationEvent>().Publish();
                model.EventAggregator.GetEvent<NextPageEvent>().Publish();
            };
            ((StackPanel)((DockPanel)Content).Children[1]).Children.Insert(1, start);
        }
    }

    public class ProgressView : PageView
    {
        public ProgressView(BaseViewModel model)
            : base(model, model.Resources["Progress"], "Bundle.Status", ("Cancel", "Cancel"))
        {
        }
    }

    public class FinishView : PageView
    {
        public FinishView(BaseViewModel model)
            : base(model, model.Resources["Finish"], "Bundle.Status")
        {
            var close = new Button { Content = model.Resources["Finish_Close"], MinWidth = 80 };
            close.Click += (sender, e) => Window.GetWindow(this)?.Close();
            ((StackPanel)((DockPanel)Content).Children[1]).Children.Add(close);
        }
    }

    public class RestartView : FinishView
    {
        public RestartView(BaseViewModel model)
            : base(model)
        {
        }
    }

    public class ErrorView : FinishView
    {
        public ErrorView(BaseViewModel model)
            : base(model)
        {
        }
    }

    public class SelectActionView : PageView
    {
        public SelectActionView(BaseViewModel model)
            : base(model, model.Resources["SelectAction"], "Bundle.InstalledVersion")
        {
            var bar = (StackPanel)((DockPanel)Content).Children[1];
            foreach (var action in new[] { BundleAction.Modify, BundleAction.Repair, BundleAction.Uninstall })
            {
                var button = new Button { Content = model.Resources[action.ToString()], MinWidth = 80 };
                button.Click += (sender, e) =>
                {
                    model.Bundle.Action = action;
                    model.EventAggregator.GetEvent<DetectionCompleteEvent>().Publish(new DetectionCompleteEventArgs { Action = action });
                };
                bar.Children.Add(button);
            }
        }
    }

    public class AboutView : PageView
    {
        public AboutView(BaseViewModel model)
            : base(model, model.Resources["ProductName"], "Bundle.Version")
        {
        }
    }

    public class HelpView : PageView
    {
        public HelpView(BaseViewModel model)
            : base(model, model.Resources["ProductName"], null)
        {
            var text = (TextBlock)((DockPanel)Content).Children[2];
            foreach (var name in new[] { "NoDrv", "NoGui", "AutomaticRestart", "Extract" })
            {
                text.Text += "/" + model.Resources["SwitchName_" + name].Trim() + "  " + model.Resources["SwitchText_" + name] + "\n";
            }
        }
    }

    public class WarningView : PageView
    {
        public WarningView(WarningViewModel model)
            : base(model, model.Resources["WarningView_BannerSubtitle"], nameof(WarningViewModel.Warning), ("Back", "PreviousPage"), ("Next", "NextPage"))
        {
        }
    }

    public class AHCIUninstallWarningView : PageView
    {
        public AHCIUninstallWarningView(AHCIUninstallWarningViewModel model)
            : base(model, model.Resources["WarningView_BannerSubtitle"], "Resources[Warning_Install_AHCI_Removal]", ("Back", "PreviousPage"), ("Next", "NextPage"))
        {
        }
    }

    public class RemoveUWPAppView : PageView
    {
        public RemoveUWPAppView(RemoveUWPAppViewModel model)
            : base(model, model.Resources["RemoveUWPAppView_BannerSubtitle"], "Resources[RemoveUWPAppView_Message]", ("Back", "PreviousPage"), (model.Resources["RemoveUWPAppView_StoreLink"], nameof(RemoveUWPAppViewModel.OpenStoreCommand)), ("Next", "NextPage"))
        {
        }
    }
}
