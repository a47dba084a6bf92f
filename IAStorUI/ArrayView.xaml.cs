using IAStorUI.Model;
using Page = IAStorUI.Model.Page;

namespace IAStorUI
{
    /// <summary>
    /// The current array: its size, free space and write cache, its actions and its volumes.
    /// </summary>
    public partial class ArrayView
    {
        public ArrayView(WindowViewModel window) : base(Page.ArrayInformation, window)
        {
            InitializeComponent();
            DataContext = Data;
        }
    }
}
