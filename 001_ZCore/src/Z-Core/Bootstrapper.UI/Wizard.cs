using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
    /// restart and error events move between them, and each page is created with its model from the container.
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

        protected IBundle Bundle => container.Resolve<IBundle>();

        public virtual void RegisterUnityTypes(IUnityContainer unityContainer)
        {
            container = unityContainer;
        }

        public virtual void RegisterUnityEvents(IEventAggregator aggregator)
        {
            eventAggregator = aggregator;
            aggregator.GetEvent<NextPageEvent>().Subscribe(() => Move(1), ThreadOption.UIThread, true);
            aggregator.GetEvent<PreviousPageEvent>().Subscribe(() => Move(-1), ThreadOption.UIThread, true);
            aggregator.GetEvent<DetectionCompleteEvent>().Subscribe(_ => LoadFlow(), ThreadOption.UIThread, true, null);
            aggregator.GetEvent<DisplayRestartEvent>().Subscribe(() => Display(typeof(RestartView)), ThreadOption.UIThread, true);
            aggregator.GetEvent<DisplayErrorEvent>().Subscribe(_ => Display(typeof(ErrorView)), ThreadOption.UIThread, true, null);
        }

        public virtual void Initialize()
        {
        }

        public void Begin()
        {
            UserInterface = new Window { Title = Bundle.DisplayName, Width = 640, Height = 480, WindowStartupLocation = WindowStartupLocation.CenterScreen };
            UserInterface.Closed += (sender, e) => eventAggregator.GetEvent<ExitEvent>().Publish(Bundle.Status ?? 0);
            Display(typeof(ProgressView));
            UserInterface.Show();
        }

        public void Clear()
        {
            Pages.Clear();
            Steps.Clear();
            index = 0;
        }

        public void DisplayModalInputDialog(IModalInput modalInput)
        {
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
        }

        protected virtual void LoadInstallFlow()
        {
            if (Bundle.IsAlreadyInstalled)
            {
                Pages.Add(typeof(SelectActionView));
            }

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

        private void LoadFlow()
        {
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

            Move(0);
        }

        private void Move(int step)
        {
            if (Pages.Count == 0)
            {
                return;
            }

            index = Math.Max(0, Math.Min(Pages.Count - 1, index + step));
            Display(Pages[index]);
        }

        private void Display(Type page)
        {
            if (UserInterface == null)
            {
                return;
            }

            CurrentPage = (Control)container.Resolve(page);
            UserInterface.Content = CurrentPage;
        }
    }
}
