using System.Windows;
using Bootstrapper.Core;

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
        }

        private void Start(object sender, RoutedEventArgs e)
        {
            model.EventAggregator.GetEvent<StartInstallationEvent>().Publish();
            model.EventAggregator.GetEvent<NextPageEvent>().Publish();
        }
    }
}
