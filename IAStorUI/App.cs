using System;
using System.Reactive.Concurrency;
using System.Windows;
using System.Windows.Threading;
using IAStorUI.Model;
using ReactiveUI;

namespace IAStorUI
{
    /// <summary>
    /// The start of the storage management window: ReactiveUI's main thread is the WPF dispatcher, the window model gets
    /// the dialog provider and its pages, and the main window shows it.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            new App().Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            RxApp.MainThreadScheduler = new SynchronizationContextScheduler(new DispatcherSynchronizationContext(Dispatcher));
            ApplicationSettings.PrepareConfiguration();

            var windowViewModel = new WindowViewModel(new DialogProvider());
            windowViewModel.Home = new HomeView(windowViewModel);
            windowViewModel.ControllerInformation = new ControllerView(windowViewModel);
            windowViewModel.ArrayInformation = new ArrayView(windowViewModel);
            windowViewModel.VolumeInformation = new VolumeView(windowViewModel);
            windowViewModel.Drives = new DrivesView(windowViewModel);
            windowViewModel.CreateVolume = new CreateVolumeView(windowViewModel);
            windowViewModel.SelectDrivesToCreateVolume = new SelectDrivesView(windowViewModel);
            windowViewModel.Advanced = new AdvancedView(windowViewModel);
            windowViewModel.ConfirmVolumeCreation = new ConfirmView(windowViewModel);
            windowViewModel.Notifications = new NotificationsView(windowViewModel);
            windowViewModel.Preferences = new PreferencesView(windowViewModel);
            windowViewModel.Scheduler = new SchedulerView(windowViewModel);
            windowViewModel.SystemReport = new SystemReportView(windowViewModel);
            windowViewModel.About = new AboutView(windowViewModel);
            windowViewModel.InitializePages();

            MainWindow = new MainWindow(windowViewModel);
            MainWindow.Closed += (sender, args) => windowViewModel.Dispose();
            MainWindow.Show();
        }
    }
}
