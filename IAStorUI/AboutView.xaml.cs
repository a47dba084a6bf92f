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

            // Read here, in the window's own code: the version is the calling assembly's.
            Version.Text = VersionChecker.ProductVersion.ToString();
        }

        public override void Activate() => Mismatch.Text = VersionChecker.GetVersionMismatchString();
    }
}
