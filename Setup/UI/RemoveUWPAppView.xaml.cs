/*
 * Shows the RemoveUWPAppView page with the VROC model it is given as its data context.
 */
namespace Bootstrapper.UI
{
    public partial class RemoveUWPAppView
    {
        public RemoveUWPAppView(VROC.RemoveUWPAppViewModel model)
        {
            InitializeComponent();
            DataContext = model;
        }
    }
}
