using IAStorUI.Model;
using Page = IAStorUI.Model.Page;

namespace IAStorUI
{
    /// <summary>
    /// The system report: system, software and hardware information, gathered each time the page is opened.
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
            DataContext = null;
            DataContext = Data.SystemReport;
        }
    }
}
