using IAStorUI.Model;
using Page = IAStorUI.Model.Page;

namespace IAStorUI
{
    /// <summary>
    /// The current controller: its properties, its option ROM and patrol read settings, its arrays and drives.
    /// </summary>
    public partial class ControllerView
    {
        public ControllerView(WindowViewModel window) : base(Page.ControllerInformation, window)
        {
            InitializeComponent();
            // The XAML bindings resolve against the page's data only once this context is set.
            DataContext = Data;
        }
    }
}
