namespace Bootstrapper.Core
{
    using System.Reflection;
    using System.Runtime.ExceptionServices;
    using System.Threading;
    using System.Windows.Threading;
    using Intel.Deployment.Package;
    using Prism.Events;
    using Unity;

    /// <summary>
    /// Runs the setup: the container and the event aggregator (delivering UI-thread events through this thread's
    /// dispatcher), the bootstrapper's registrations, then the setup application until it ends; returns its exit code.
    /// </summary>
    internal sealed class PrismApp
    {
        private readonly Bootstrapper bootstrapper;

        public PrismApp(Bootstrapper bootstrapper)
        {
            this.bootstrapper = bootstrapper;
        }

        public int Run()
        {
            // Must come before the EventAggregator is created, because Prism's aggregator captures
            // the current synchronization context when it is constructed.
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));

            var unityContainer = new UnityContainer();
            unityContainer.RegisterInstance<IEventAggregator>(new EventAggregator());
            try
            {
                bootstrapper.RegisterUnityTypes(unityContainer);
            }
            catch (ResolutionFailedException exception)
            {
                // What a class throws while the container builds it (the command line's 1639) ends the setup as thrown.
                Exception inner = exception;
                // Stops at the first exception that is neither wrapper, or at a wrapper that has
                // no inner exception.
                while (inner is ResolutionFailedException or TargetInvocationException && inner.InnerException != null)
                {
                    inner = inner.InnerException;
                }

                // Rethrows with the original stack trace kept.
                ExceptionDispatchInfo.Capture(inner).Throw();
            }

            var setupApplication = bootstrapper.SetupApplication;
            setupApplication.Run();
            // A UI.SetupApplication's ExitCode decides the code. Any other application reports the
            // bundle's status, or 0 when that is null.
            return (setupApplication as UI.SetupApplication)?.ExitCode ?? setupApplication.Bundle.Status ?? 0;
        }
    }
}
