/*
 * Shows the warning page with the VROC warning model it is given as its data context.
 */
namespace Bootstrapper.UI
{
    public partial class WarningView
    {
        public WarningView(VROC.WarningViewModel model)
        {
            InitializeComponent();
            DataContext = model;
        }
    }
}
