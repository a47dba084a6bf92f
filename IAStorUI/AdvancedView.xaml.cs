using System.Windows;
using IAStorUI.Model;
using Page = IAStorUI.Model.Page;

namespace IAStorUI
{
    /// <summary>
    /// The wizard's options: name, strip size, size, RAID write hole policy with its journaling drive, initialization
    /// and cache.
    /// </summary>
    public partial class AdvancedView
    {
        public AdvancedView(WindowViewModel window) : base(Page.Advanced, window)
        {
            InitializeComponent();
            DataContext = Data;
        }

        public override void Deactivate() => CreateVolumeView.EndWizard();

        // Each time the page is shown, the drives' check boxes stand for the journaling drive.
        private void SetUpCheckBoxes(object sender, RoutedEventArgs e) => SetCheckBoxes(Data.AvailableDrivesToSetAsJournalingDrive, CheckBoxType.AllAvailableDrives);

        private void Next(object sender, RoutedEventArgs e) => Show(Window.ConfirmVolumeCreation);
    }
}
