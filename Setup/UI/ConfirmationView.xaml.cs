/*
 * The confirmation page shows the text for the bundle's action as both its body and its start
 * button's caption. On Start it publishes the installation start, then moves the wizard to its
 * next page.
 */
using System.Windows;
using Bootstrapper.Core;
using Bootstrapper.UI.Helpers;

namespace Bootstrapper.UI
{
    public partial class ConfirmationView
    {
        private readonly BaseViewModel model;

        public ConfirmationView(BaseViewModel model)
        {
            InitializeComponent();
            this.model = model;
            DataContext = model;
            // With an Uninstall action both read the resource "Action_Uninstall", or show that key
            // itself when it has no text.
            StartButton.Content = Body.Text = BundleActionText.ActionText(model.Bundle, model.Resources, "Action_");
        }

        private void Start(object sender, RoutedEventArgs e)
        {
            model.EventAggregator.GetEvent<StartInstallationEvent>().Publish();
            model.EventAggregator.GetEvent<NextPageEvent>().Publish();
        }
    }
}
