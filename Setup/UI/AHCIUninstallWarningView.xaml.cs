/*
 * Shows the AHCIUninstallWarningView page with the VROC model it is given as its data context.
 */
namespace Bootstrapper.UI
{
    public partial class AHCIUninstallWarningView
    {
        public AHCIUninstallWarningView(VROC.AHCIUninstallWarningViewModel model)
        {
            InitializeComponent();
            DataContext = model;
        }
    }
}
