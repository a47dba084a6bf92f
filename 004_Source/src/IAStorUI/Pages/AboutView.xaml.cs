using IAStorUI.Model;
using Page = IAStorUI.Model.Page;

namespace IAStorUI
{
    /// <summary>
    /// The product, the application's version and, when the driver's version does not match it, a note that says so.
    /// </summary>
    public partial class AboutView
    {
        public AboutView(WindowViewModel window) : base(Page.About, window)
        {
            InitializeComponent();
        }

        public override void Activate() => Mismatch.Text = VersionChecker.GetVersionMismatchString();
    }
}
