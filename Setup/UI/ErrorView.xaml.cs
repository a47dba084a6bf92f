/*
 * The error page binds the shared page model and closes its hosting window from the Close handler.
 */
using System.Windows;

namespace Bootstrapper.UI
{
    public partial class ErrorView
    {
        public ErrorView(BaseViewModel model)
        {
            InitializeComponent();
            DataContext = model;
        }

        private void Close(object sender, RoutedEventArgs e) => Window.GetWindow(this)?.Close();
    }
}
