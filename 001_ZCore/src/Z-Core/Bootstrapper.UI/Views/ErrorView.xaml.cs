using System.Windows;

namespace Bootstrapper.UI
{
    public partial class ErrorView
    {
        private readonly BaseViewModel model;

        public ErrorView(BaseViewModel model)
        {
            InitializeComponent();
            this.model = model;
            DataContext = model;
        }

        private void Close(object sender, RoutedEventArgs e) => Window.GetWindow(this)?.Close();
    }
}
