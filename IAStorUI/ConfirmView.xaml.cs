using IAStorUI.Model;
using Page = IAStorUI.Model.Page;

namespace IAStorUI
{
    /// <summary>
    /// The wizard's last step: the new volume's settings and the command that creates it.
    /// </summary>
    public partial class ConfirmView
    {
        public ConfirmView(WindowViewModel window) : base(Page.ConfirmVolumeCreation, window)
        {
            InitializeComponent();
            DataContext = Data;
        }

        public override void Deactivate() => CreateVolumeView.EndWizard();
    }
}
