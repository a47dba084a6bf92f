using System.Windows;

namespace Bootstrapper.UI
{
    public partial class AboutView
    {
        private readonly BaseViewModel model;

        public AboutView(BaseViewModel model)
        {
            InitializeComponent();
            this.model = model;
            DataContext = model;
        }

        private void Close(object sender, RoutedEventArgs e) => Window.GetWindow(this)?.Close();
    }
}
