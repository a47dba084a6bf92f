using IAStorUI.Model;
using Page = IAStorUI.Model.Page;

namespace IAStorUI
{
    /// <summary>
    /// The current volume: its properties, its actions and its drives.
    /// </summary>
    public partial class VolumeView
    {
        public VolumeView(WindowViewModel window) : base(Page.VolumeInformation, window)
        {
            InitializeComponent();
            // The whole data object is the binding source.
            DataContext = Data;
        }
    }
}
