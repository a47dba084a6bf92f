/*
 * The select-action page is for an installed product started without an action. Each of the
 * Modify, Repair and Uninstall buttons stores its action on the bundle and publishes the engine
 * start. The wizard then loads that action's flow once detection completes.
 */
using System.Windows;
using Bootstrapper.Core;
using Intel.Deployment.Package;

namespace Bootstrapper.UI
{
    public partial class SelectActionView
    {
        private readonly BaseViewModel model;

        public SelectActionView(BaseViewModel model)
        {
            InitializeComponent();
            this.model = model;
            DataContext = model;
        }

        private void Modify(object sender, RoutedEventArgs e) => Select(BundleAction.Modify);
        private void Repair(object sender, RoutedEventArgs e) => Select(BundleAction.Repair);
        private void Uninstall(object sender, RoutedEventArgs e) => Select(BundleAction.Uninstall);

        // The chosen action's flow follows once the bundle has detected and planned it.
        private void Select(BundleAction action)
        {
            // The action is set before the engine start is published, so that the engine and the
            // flow loaded after detection both see the chosen action.
            model.Bundle.Action = action;
            model.EventAggregator.GetEvent<StartEngineEvent>().Publish();
        }
    }
}
