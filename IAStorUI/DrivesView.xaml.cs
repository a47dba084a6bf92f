using System.Windows;
using IAStorUI.Model;
using Page = IAStorUI.Model.Page;

namespace IAStorUI
{
    /// <summary>
    /// All drives, searchable; the check boxes select the drives that the drive actions act on.
    /// </summary>
    public partial class DrivesView
    {
        public DrivesView(WindowViewModel window) : base(Page.Drives, window)
        {
            InitializeComponent();
            DataContext = Data;
        }

        /// <summary>
        /// Every time the page is shown, its check boxes are set up again for all available drives.
        /// </summary>
        public override void Activate() => SetCheckBoxes(Data.AvailableDrives, CheckBoxType.AllAvailableDrives);

        private void Export(object sender, RoutedEventArgs e) => Data.DriveActions.ExportToCsv();
    }
}
