/*
 * The progress page binds the shared page model as its data context.
 */
namespace Bootstrapper.UI
{
    public partial class ProgressView
    {
        public ProgressView(BaseViewModel model)
        {
            InitializeComponent();
            DataContext = model;
        }
    }
}
