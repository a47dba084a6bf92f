using IAStorUI.Model;
using Page = IAStorUI.Model.Page;

namespace IAStorUI
{
    /// <summary>
    /// The home page: the controllers, arrays and volumes of the system; a double-click opens one.
    /// </summary>
    public partial class HomeView
    {
        public HomeView(WindowViewModel window) : base(Page.Home, window)
        {
            InitializeComponent();
            // The XAML binds against the base page's Data, so it is set after InitializeComponent.
            DataContext = Data;
        }
    }
}
