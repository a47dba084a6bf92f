using IAStorUI.Model;
using Page = IAStorUI.Model.Page;

namespace IAStorUI
{
    /// <summary>
    /// The scheduled verification of the volumes: start, recurrence, frequency, month day, week days and repair.
    /// </summary>
    public partial class SchedulerView
    {
        public SchedulerView(WindowViewModel window) : base(Page.Scheduler, window)
        {
            InitializeComponent();
            DataContext = Data.Scheduler;
        }

        /// <summary>
        /// The binding is set once; the saved settings are reloaded each time the page is shown.
        /// </summary>
        public override void Activate() => Data.Scheduler.InitializeSettings();
    }
}
