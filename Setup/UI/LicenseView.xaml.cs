/*
 * The license page binds the shared page model as its data context.
 */
namespace Bootstrapper.UI
{
    public partial class LicenseView
    {
        public LicenseView(BaseViewModel model)
        {
            InitializeComponent();
            DataContext = model;
        }
    }
}
