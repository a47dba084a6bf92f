using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Bootstrapper.Core;
using Intel.Deployment.Package;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Prism.Events;
using Unity;

namespace Bootstrapper.UI
{
    /// <summary>
    /// The setup wizard: the install or uninstall flow as a list of pages and steps; the next, previous, detection,
    /// restart and error events move between them, and each page is created with its model from the container. An
    /// installed product started without an action first asks for one; a passive run shows progress only and ends by itself.
    /// </summary>
    public class Wizard : IWizard
    {
        private IUnityContainer container;
        private IEventAggregator eventAggregator;
        private int index;

        public Window UserInterface { get; private set; }

        public List<Uri> StyleResources { get; } = new List<Uri>();

        public Control CurrentPage { get; private set; }

        public ObservableCollection<Type> Pages { get; } = new ObservableCollection<Type>();

        public ObservableCollection<IWizardStep> Steps { get; } = new ObservableCollection<IWizardStep>();

        /// <summary>
        /// Resolved on every use, so RegisterUnityTypes must set the container before anything
        /// reads the bundle.
        /// </summary>
        protected IBundle Bundle => container.Resolve<IBundle>();

        public virtual void RegisterUnityTypes(IUnityContainer unityContainer)
        {
            container = unityContainer;
        }

        public virtual void RegisterUnityEvents(IEventAggregator aggregator)
        {
            eventAggregator = aggregator;
            // Kept by strong reference, since a weakly held lambda could be collected and the
            // event would stop moving the wizard. Handlers run on the UI thread because they touch
            // the window.
            aggregator.GetEvent<NextPageEvent>().Subscribe(() => Move(1), ThreadOption.UIThread, true);
            aggregator.GetEvent<PreviousPageEvent>().Subscribe(() => Move(-1), ThreadOption.UIThread, true);
            aggregator.GetEvent<DetectionCompleteEvent>().Subscribe(_ => LoadFlow(), ThreadOption.UIThread, true, null);
            aggregator.GetEvent<DisplayRestartEvent>().Subscribe(DisplayRestart, ThreadOption.UIThread, true);
            aggregator.GetEvent<DisplayErrorEvent>().Subscribe(_ => DisplayOrEnd(typeof(ErrorView)), ThreadOption.UIThread, true, null);
        }

        public virtual void Initialize()
        {
        }

        public void Begin()
        {
            UserInterface = new Window { Title = Bundle.DisplayName, Width = 640, Height = 480, WindowStartupLocation = WindowStartupLocation.CenterScreen };
            UserInterface.Closing += CancelOnClose;

            // The engine's exit releases the setup's mutexes on this thread and waits for it: it is published from another.
            UserInterface.Closed += (sender, e) =>
            {
                // A run with no status yet, such as one closed before any result, exits with 0.
                var exitCode = Bundle.Status ?? 0;
                Task.Run(() => eventAggregator.GetEvent<ExitEvent>().Publish(exitCode));
            };
            // Detection runs before any flow exists. This page stands until DetectionCompleteEvent
            // loads one.
            Display(typeof(ProgressView));
            UserInterface.Show();
        }

        public void Clear()
        {
            Pages.Clear();
            Steps.Clear();
            index = 0;
        }

        // The error handler asks from the engine's thread; the question is asked on the window's.
        public void DisplayModalInputDialog(IModalInput modalInput) => UserInterface.Dispatcher.Invoke(() =>
        {
            // No Retry/Cancel box is used, so Retry is offered as OK. OK then answers Retry when
            // Retry was offered, and Ok otherwise.
            var buttons = modalInput.DisplayYesButton ? (modalInput.DisplayCancelButton ? MessageBoxButton.YesNoCancel : MessageBoxButton.YesNo)
                : modalInput.DisplayRetryButton || modalInput.DisplayCancelButton ? MessageBoxButton.OKCancel : MessageBoxButton.OK;
            var answer = MessageBox.Show(UserInterface, modalInput.Message, Bundle.DisplayName, buttons);
            modalInput.ReturnResult = answer switch
            {
                MessageBoxResult.Yes => Result.Yes,
                MessageBoxResult.No => Result.No,
                MessageBoxResult.Cancel => Result.Cancel,
                _ => modalInput.DisplayRetryButton ? Result.Retry : Result.Ok,
            };
        });

        protected virtual void LoadInstallFlow()
        {
            Pages.Add(typeof(LicenseView));
            Pages.Add(typeof(ConfirmationView));
            Pages.Add(typeof(ProgressView));
            Pages.Add(typeof(FinishView));
            Steps.Add(UISteps.License);
            Steps.Add(UISteps.Install);
            Steps.Add(UISteps.Finish);
        }

        protected virtual void LoadUninstallFlow()
        {
            Pages.Add(typeof(ConfirmationView));
            Pages.Add(typeof(ProgressView));
            Pages.Add(typeof(FinishView));
            Steps.Add(UISteps.Install);
            Steps.Add(UISteps.Finish);
        }

        // The flow of an action chosen on the select-action page starts when the bundle moves past that page, which the
        // flow does not hold: the choice is not made twice.
        private void LoadFlow()
        {
            // Read before Clear empties the pages.
            var selected = Pages.Contains(typeof(SelectActionView));
            Clear();
            if (Bundle.Action == BundleAction.Uninstall)
            {
                LoadUninstallFlow();
            }
            else if (Bundle.Action == BundleAction.About)
            {
                Pages.Add(typeof(AboutView));
            }
            else if (Bundle.IsExtractPhaseRequired)
            {
                // The bundle moves on once when extraction starts and once when it ends.
                Pages.Add(typeof(ProgressView));
                Pages.Add(typeof(ProgressView));
                Pages.Add(typeof(FinishView));
            }
            else if (Bundle.Action == BundleAction.Help)
            {
                Pages.Add(typeof(HelpView));
            }
            else
            {
                LoadInstallFlow();
            }

            if (selected)
            {
                // The next Move(1) then lands on the new flow's first page: -1 + 1 = 0.
                index = -1;
                return;
            }

            Move(0);
        }

        private bool IsPassive => container.Resolve<ICommandSettings>().Display == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Passive;

        private void Move(int step)
        {
            // An installed product started without an action asks for one before any flow.
            if (Pages.Count == 0 && Bundle.IsSelectAction)
            {
                Pages.Add(typeof(SelectActionView));
            }

            if (Pages.Count == 0)
            {
                // The bundle moves on with no flow only at the end of a passive run.
                if (IsPassive)
                {
                    UserInterface?.Close();
                }

                return;
            }

            // Clamped to the flow. With 4 pages and index 3, Move(1) stays on 3, Move(-1) from 0
            // stays on 0, and Move(0) shows the current page again.
            index = Math.Max(0, Math.Min(Pages.Count - 1, index + step));
            DisplayOrEnd(Pages[index]);
        }

        // A passive run asks nothing: where a full run shows its last page or an error, it ends with the bundle's status.
        private void DisplayOrEnd(Type page)
        {
            if (IsPassive && (page == typeof(FinishView) || page == typeof(ErrorView)))
            {
                UserInterface?.Close();
                return;
            }

            Display(page);
        }

        // A restart the command line makes automatic, or that a passive run leaves for later, is not asked for. Otherwise
        // the restart is left to the user, as closing the restart page leaves it, until a button of that page decides.
        private void DisplayRestart()
        {
            // Only a Core.Bundle carries a restart setting; any other bundle gives null, which is
            // not automatic.
            var restart = (Bundle as Core.Bundle)?.Restart;
            var automatic = restart == Restart.Automatic || restart == Restart.Always;
            // Set before any close, so the Closed handler exits with this code.
            Bundle.Status = automatic ? ErrorCodes.ERROR_SUCCESS_REBOOT_INITIATED : ErrorCodes.ERROR_SUCCESS_REBOOT_REQUIRED;
            if (automatic || IsPassive)
            {
                UserInterface?.Close();
                return;
            }

            Display(typeof(RestartView));
        }

        // Closing the window, as Cancel does, cancels the run while the bundle allows it. While the engine applies or
        // extracts, the engine cancels and the run then ends cancelled; before, the setup ends as the user's exit. A run
        // that has ended, and the help and about pages, just close.
        private void CancelOnClose(object sender, CancelEventArgs e)
        {
            if (Bundle.Status != null || CurrentPage is HelpView || CurrentPage is AboutView)
            {
                return;
            }

            var applying = CurrentPage is ProgressView && !Bundle.IsDetecting;
            // The window stays open while the engine winds down an apply, and whenever the bundle
            // refuses to cancel.
            e.Cancel = applying || !Bundle.CanCancel;
            if (!Bundle.CanCancel)
            {
                return;
            }

            eventAggregator.GetEvent<CancelInstallEvent>().Publish();
            if (!applying)
            {
                // Set before the window closes, so the Closed handler exits with it and a later
                // close passes the first check.
                Bundle.Status = ErrorCodes.ERROR_INSTALL_USEREXIT;
            }
        }

        private void Display(Type page)
        {
            // Before Begin there is no window, so no page is created.
            if (UserInterface == null)
            {
                return;
            }

            CurrentPage = (Control)container.Resolve(page);
            UserInterface.Content = CurrentPage;
        }
    }
}
