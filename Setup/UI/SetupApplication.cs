using System;
using System.Windows.Threading;
using Bootstrapper.Core;
using Intel.Deployment.Package;
using Prism.Events;
using Unity;
using Unity.Lifetime;

namespace Bootstrapper.UI
{
    /// <summary>
    /// The setup application: registers the engine, the bundle, the wizard and the texts, starts the engine, shows the
    /// wizard when the display is not quiet, and runs until the bundle's exit event; an error event sets the exit code.
    /// </summary>
    public class SetupApplication : ISetupApplication
    {
        private IUnityContainer container;
        private IEventAggregator eventAggregator;
        private int? exitCode;
        private Dispatcher dispatcher;

        /// <summary>
        /// Resolves from the container on every call. The registrations below are singletons, so
        /// each call returns the same instance; the container must be set first.
        /// </summary>
        public IEngine Engine => container.Resolve<IEngine>();

        public IBundle Bundle => container.Resolve<IBundle>();

        public IWizard Wizard => container.Resolve<IWizard>();

        public Version Version => GetType().Assembly.GetName().Version;

        /// <summary>
        /// Stays 0 until an error or the exit event sets it.
        /// </summary>
        public int ExitCode => exitCode ?? 0;

        public virtual void RegisterUnityTypes(IUnityContainer unityContainer)
        {
            container = unityContainer;
            // ContainerControlledLifetimeManager gives one shared instance per container.
            unityContainer.RegisterType<IEngine, CoreEngine>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IBundle, Bundle>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IWizard, Wizard>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IResources, UIResources>(new ContainerControlledLifetimeManager());
        }

        public virtual void RegisterUnityEvents(IEventAggregator aggregator)
        {
            eventAggregator = aggregator;
            // true keeps a strong reference, so the handler stays subscribed for the whole run.
            aggregator.GetEvent<ErrorEvent>().Subscribe(OnError, true);
        }

        // The dispatcher runs until the engine has exited: the engine releases the setup's mutexes on it and waits, so
        // this subscriber comes after the engine's.
        public virtual void Initialize()
        {
            eventAggregator.GetEvent<ExitEvent>().Subscribe(OnExit, true);
        }

        public virtual void Run()
        {
            // In a quiet run no wizard is shown; otherwise it begins before the engine starts.
            if (Bundle.ShowUI)
            {
                Wizard.Begin();
            }

            // Captured before publishing, so an exit raised during the publish can still shut the
            // loop down; with a null dispatcher the loop would never end.
            dispatcher = Dispatcher.CurrentDispatcher;
            eventAggregator.GetEvent<StartEngineEvent>().Publish();
            // Blocks until OnExit queues the shutdown.
            Dispatcher.Run();
        }

        private void OnError(int code)
        {
            // An error's code wins over the exit's code, and a later error overwrites an earlier
            // one.
            exitCode = code;
            if (Bundle.ShowUI)
            {
                // With UI, the error page shows and the exit waits for the user; without UI, the
                // setup ends at once.
                eventAggregator.GetEvent<DisplayErrorEvent>().Publish(code);
            }
            else
            {
                eventAggregator.GetEvent<ExitEvent>().Publish(code);
            }
        }

        private void OnExit(int code)
        {
            exitCode ??= code;
            // Queued, so work already waiting at Normal or higher priority runs first.
            dispatcher?.BeginInvokeShutdown(DispatcherPriority.Normal);
        }
    }
}
