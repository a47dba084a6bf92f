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
            PageView.CreatePages(windowViewModel);
            windowViewModel.InitializePages();

            MainWindow = new MainWindow(windowViewModel);
            MainWindow.Closed += (sender, args) => windowViewModel.Dispose();
            MainWindow.Show();
        }
    }
}
