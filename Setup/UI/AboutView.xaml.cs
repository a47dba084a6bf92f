/*
 * The about page binds the shared page model, and its Close handler closes the hosting window,
 * which the wizard lets close without cancelling.
 */
using System.Windows;

namespace Bootstrapper.UI
{
    public partial class AboutView
    {
        public AboutView(BaseViewModel model)
        {
            InitializeComponent();
            DataContext = model;
        }

        private void Close(object sender, RoutedEventArgs e) => Window.GetWindow(this)?.Close();
    }
}
