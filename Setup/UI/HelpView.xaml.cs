/*
 * The help page lists four command-line switches, one per line, each built from its SwitchName_
 * and SwitchText_ resources, and closes its window from Close.
 */
using System.Windows;

namespace Bootstrapper.UI
{
    public partial class HelpView
    {
        private readonly BaseViewModel model;

        public HelpView(BaseViewModel model)
        {
            InitializeComponent();
            this.model = model;
            DataContext = model;
            foreach (var switchName in new[] { "NoDrv", "NoGui", "AutomaticRestart", "Extract" })
            {
                // The name is trimmed and the text is not; a name with no text falls back to its
                // key, so it shows as "/SwitchName_NoGui".
                Body.Text += "/" + model.Resources["SwitchName_" + switchName].Trim() + "  " + model.Resources["SwitchText_" + switchName] + "\n";
            }
        }

        private void Close(object sender, RoutedEventArgs e) => Window.GetWindow(this)?.Close();
    }
}
