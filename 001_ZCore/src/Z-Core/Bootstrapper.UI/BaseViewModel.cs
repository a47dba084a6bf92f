using System.Windows.Input;
using Bootstrapper.Core;
using Intel.Deployment.Package;
using Prism.Events;

namespace Bootstrapper.UI
{
    /// <summary>
    /// The base of the wizard's page models: the bundle, the texts and the commands that move through the wizard.
    /// </summary>
    public class BaseViewModel : NotifyBase
    {
        public BaseViewModel(IBundle bundle, IEventAggregator eventAggregator, IResources resources, IWizard wizard)
        {
            Bundle = bundle;
            EventAggregator = eventAggregator;
            Resources = resources;
            NextPage = new Command(() => eventAggregator.GetEvent<NextPageEvent>().Publish());
            PreviousPage = new Command(() => eventAggregator.GetEvent<PreviousPageEvent>().Publish());
            Cancel = new Command(() =>
            {
                // Burn cancels what it applies; before that, cancelling ends the setup as the user's exit.
                eventAggregator.GetEvent<CancelInstallEvent>().Publish();
                if (!(wizard.CurrentPage is ProgressView))
                {
                    bundle.Status ??= ErrorCodes.ERROR_INSTALL_USEREXIT;
                    wizard.UserInterface?.Close();
                }
            });
        }

        public IBundle Bundle { get; }

        public IEventAggregator EventAggregator { get; }

        public IResources Resources { get; }

        public ICommand NextPage { get; }

        public ICommand PreviousPage { get; }

        public ICommand Cancel { get; }

        private sealed class Command : ICommand
        {
            private readonly System.Action execute;

            public Command(System.Action execute)
            {
                this.execute = execute;
            }

            public event System.EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter) => true;

            public void Execute(object parameter) => execute();
        }
    }
}
