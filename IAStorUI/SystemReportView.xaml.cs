using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using IAStorUI.Model;
using Microsoft.Win32;
using Page = IAStorUI.Model.Page;

namespace IAStorUI
{
    /// <summary>
    /// The system report: system, software and hardware information, gathered each time the page is opened, and saved
    /// with its header to a file that the user chooses.
    /// </summary>
    public partial class SystemReportView
    {
        public SystemReportView(WindowViewModel window) : base(Page.SystemReport, window)
        {
            InitializeComponent();
        }

        public override void Activate()
        {
            Data.SystemReport.FillUxVersion();
            Data.SystemReport.FillSystemReportData();
            // Setting null first forces the bindings to read the report data again.
            DataContext = null;
            DataContext = Data.SystemReport;
        }

        private async void Save(object sender, RoutedEventArgs e)
        {
            try
            {
                // The report is gathered anew at save time in the current culture, not taken from
                // the page.
                var report = await Data.SystemReport.GatherSystemReport(CultureInfo.CurrentCulture);
                var dialog = new SaveFileDialog { Filter = Model.Properties.Resources.SystemReportSaveFileFilter, RestoreDirectory = true };
                if (dialog.ShowDialog() == true)
                {
                    // Sections are separated by one blank line.
                    File.WriteAllText(dialog.FileName, string.Join<StringBuilder>(Environment.NewLine + Environment.NewLine, report));
                }
            }
            catch (Exception ex)
            {
                // The handler is async void, so any failure of gathering or writing must be caught
                // here rather than reaching the dispatcher.
                await Data.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.UT_1_0_30, ex);
            }
        }
    }
}
