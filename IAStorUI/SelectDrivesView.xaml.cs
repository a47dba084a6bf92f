using System.Windows;
using IAStorUI.Model;
using Page = IAStorUI.Model.Page;

namespace IAStorUI
{
    /// <summary>
    /// The wizard's drives: the check boxes select the drives of the new volume; spanning and keeping one drive's data.
    /// </summary>
    public partial class SelectDrivesView
    {
        public SelectDrivesView(WindowViewModel window) : base(Page.SelectDrivesToCreateVolume, window)
        {
            InitializeComponent();
            DataContext = Data;
        }

        /// <summary>
        /// ChangeViewModel deactivates only when the wizard's menu entry is left, so going on to
        /// Advanced does not end the wizard.
        /// </summary>
        public override void Deactivate() => CreateVolumeView.EndWizard();

        // Each time the page is shown, the drives' check boxes stand for the drives of the new volume.
        private void SetUpCheckBoxes(object sender, RoutedEventArgs e)
        {
            SetCheckBoxes(Data.AvailableDrivesToCreate, CheckBoxType.DrivesAvailableToCreate);
            // Availability is computed after the check boxes are set from the drives.
            Data.CreateVolume.UpdateDrivesAvailability();
        }

        private void KeepData(object sender, RoutedEventArgs e) => Data.CreateVolume.SelectKeepDataOption();

        private void DoNotKeepData(object sender, RoutedEventArgs e) => Data.CreateVolume.ClearKeepDataOptions();

        /// <summary>
        /// The next wizard step is Advanced.
        /// </summary>
        private void Next(object sender, RoutedEventArgs e) => Show(Window.Advanced);
    }
}
