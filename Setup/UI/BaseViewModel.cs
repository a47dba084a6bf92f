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
        /// <summary>
        /// The commands only publish page events; whatever subscribes to them moves the wizard.
        /// </summary>
        public BaseViewModel(IBundle bundle, IEventAggregator eventAggregator, IResources resources, IWizard wizard)
        {
            Bundle = bundle;
            EventAggregator = eventAggregator;
            Resources = resources;
            NextPage = new Command(() => eventAggregator.GetEvent<NextPageEvent>().Publish());
            PreviousPage = new Command(() => eventAggregator.GetEvent<PreviousPageEvent>().Publish());

            // Cancel does what closing the window does (the wizard's Closing): it cancels only while the bundle can.
            Cancel = new Command(() => wizard.UserInterface?.Close());
        }

        public IBundle Bundle { get; }

        public IEventAggregator EventAggregator { get; }

        public IResources Resources { get; }

        public ICommand NextPage { get; }

        public ICommand PreviousPage { get; }

        public ICommand Cancel { get; }

        /// <summary>
        /// Always executable. The change event keeps no handlers because the state never changes,
        /// so bound buttons stay enabled.
        /// </summary>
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
