using System.Windows;
using Bootstrapper.Core;

namespace Bootstrapper.UI
{
    public partial class RestartView
    {
        private readonly BaseViewModel model;

        public RestartView(BaseViewModel model)
        {
            InitializeComponent();
            this.model = model;
            DataContext = model;
        }

        // The bundle restarts the machine when the setup ends with 1641; 3010 leaves the restart to the user.
        private void RestartNow(object sender, RoutedEventArgs e) => Close(ErrorCodes.ERROR_SUCCESS_REBOOT_INITIATED);

        private void RestartLater(object sender, RoutedEventArgs e) => Close(ErrorCodes.ERROR_SUCCESS_REBOOT_REQUIRED);

        /// <summary>
        /// The status is set before closing, so whatever runs on close already sees the restart
        /// choice.
        /// </summary>
        private void Close(int status)
        {
            model.Bundle.Status = status;
            Window.GetWindow(this)?.Close();
        }
    }
}
