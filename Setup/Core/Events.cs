namespace Bootstrapper.Core
{
    using Intel.Deployment.Package;

    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    using Prism.Events;
    using ErrorEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs;

    /// <summary>
    /// Defines the ApplyComplete event arguments.
    /// </summary>
    public class ApplyCompleteEvent : PubSubEvent<ApplyCompleteEventArgs>
    {
    }

    /// <summary>
    /// Defines the CacheAcquireComplete event arguments.
    /// </summary>
    public class CacheAcquireCompleteEvent : PubSubEvent<CacheAcquireCompleteEventArgs>
    {
    }

    /// <summary>
    /// Defines the DetectBegin event arguments.
    /// </summary>
    public class DetectBeginEvent : PubSubEvent<DetectBeginEventArgs>
    {
    }

    /// <summary>
    /// Defines the DetectComplete event arguments.
    /// </summary>
    public class DetectCompleteEvent : PubSubEvent<DetectCompleteEventArgs>
    {
    }

    /// <summary>
    /// Defines the DetectMsiFeature event arguments.
    /// </summary>
    public class DetectMsiFeatureEvent : PubSubEvent<DetectMsiFeatureEventArgs>
    {
    }

    /// <summary>
    /// Defines the DetectRelatedBundle event arguments.
    /// </summary>
    public class DetectRelatedBundleEvent : PubSubEvent<DetectRelatedBundleEventArgs>
    {
    }

    /// <summary>
    /// Defines the DetectPackageBegin event arguments.
    /// </summary>
    public class DetectPackageBeginEvent : PubSubEvent<string>
    {
    }

    /// <summary>
    /// Defines the DetectRelatedMsiPackage event arguments.
    /// </summary>
    public class DetectRelatedMsiPackageEvent : PubSubEvent<DetectRelatedMsiPackageEventArgs>
    {
    }

    /// <summary>
    /// Defines the ExecuteMsiMessage event arguments.
    /// </summary>
    public class ExecuteMsiMessageEvent : PubSubEvent<ExecuteMsiMessageEventArgs>
    {
    }

    /// <summary>
    /// Defines the ExecutePackageBegin event arguments.
    /// </summary>
    public class ExecutePackageBeginEvent : PubSubEvent<ExecutePackageBeginEventArgs>
    {
    }

    /// <summary>
    /// Defines the ExecuteProgress event arguments.
    /// </summary>
    public class ExecuteProgressEvent : PubSubEvent<ExecuteProgressEventArgs>
    {
    }

    /// <summary>
    /// Defines the PlanComplete event arguments.
    /// </summary>
    public class PlanCompleteEvent : PubSubEvent<PlanCompleteEventArgs>
    {
    }

    /// <summary>
    /// Defines the PlanPackageComplete event arguments.
    /// </summary>
    public class PlanPackageCompleteEvent : PubSubEvent<PlanPackageCompleteEventArgs>
    {
    }

    /// <summary>
    /// Defines the PlanRelatedBundle event arguments.
    /// </summary>
    public class PlanRelatedBundleEvent : PubSubEvent<PlanRelatedBundleEventArgs>
    {
    }

    /// <summary>
    /// Defines the Progress event arguments.
    /// </summary>
    public class ProgressEvent : PubSubEvent<ProgressEventArgs>
    {
    }

    /// <summary>
    /// Defines the ResolveSource event arguments.
    /// </summary>
    public class ResolveSourceEvent : PubSubEvent<ResolveSourceEventArgs>
    {
    }

    /// <summary>
    /// Defines the StartEngine command.
    /// </summary>
    public class StartEngineEvent : PubSubEvent
    {
    }

    /// <summary>
    /// Defines the StartInstallation command.
    /// </summary>
    public class StartInstallationEvent : PubSubEvent
    {
    }

    /// <summary>
    /// Defines the immediate stop event.
    /// </summary>
    public class CancelInstallEvent : PubSubEvent
    {
    }

    /// <summary>
    /// Defines the DetectionComplete event.
    /// </summary>
    public class DetectionCompleteEvent : PubSubEvent<DetectionCompleteEventArgs>
    {
    }

    /// <summary>
    /// Defines the DetectionComplete event arguments.
    /// </summary>
    public class DetectionCompleteEventArgs
    {
        /// <summary>
        /// Gets or sets the BundleAction of the package results (i.e. none performed because already installed).
        /// </summary>
        public BundleAction Action { get; set; }

        /// <summary>
        /// Determines if this results represents a downgrade detection. Downgrade indicates that there were
        /// no upgrades, upgrades were existing on the machine that were not upgradeable by this bundle, and the
        /// bundle packages are newer for at least one of those existing upgrades.
        /// </summary>
        public bool IsDowngrade { get; set; }

        /// <summary>
        /// Determines if this results represents an upgrade detection.
        /// </summary>
        public bool IsUpgrade { get; set; }
    }

    /// <summary>
    /// Defines the next page event.
    /// </summary>
    public class NextPageEvent : PubSubEvent
    {
    }

    /// <summary>
    /// Defines the previous page event.
    /// </summary>
    public class PreviousPageEvent : PubSubEvent
    {
    }

    /// <summary>
    /// Defines the cancel event.
    /// </summary>
    public class CancelEvent : PubSubEvent
    {
    }

    /// <summary>
    /// Defines the cancel install request event.
    /// </summary>
    public class CancelInstallRequestEvent : PubSubEvent
    {
    }

    /// <summary>
    /// Defines the Error event arguments.
    /// </summary>
    public class ErrorEvent : PubSubEvent<int>
    {
    }

    /// <summary>
    /// Defines the Error event arguments.
    /// </summary>
    public class ErrorEvent<TArgs> : PubSubEvent<TArgs>
        where TArgs : ErrorEventArgs
    {
    }

    /// <summary>
    /// Defines the event that carries the final exit code of the application.
    /// </summary>
    public class ExitEvent : PubSubEvent<int>
    {
    }

    /// <summary>
    /// Defines the event to display error messages. This needs to be always on the UI thread.
    /// </summary>
    public class DisplayErrorEvent : PubSubEvent<int>
    {
        /// <summary>
        /// Subscribe to this event on the UI thread.
        /// </summary>
        public override SubscriptionToken Subscribe(System.Action<int> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, System.Predicate<int> filter)
        {
            // The caller's threadOption is discarded, so every handler runs on the UI thread
            // whatever the subscriber asked for. With Prism this requires the event aggregator to
            // have captured the UI synchronization context, otherwise subscribing fails. The
            // filter and keep-alive choices are passed through as given.
            return base.Subscribe(action, ThreadOption.UIThread, keepSubscriberReferenceAlive, filter);
        }
    }

    /// <summary>
    /// Defines the event to display the restart message. This needs to be always on the UI thread.
    /// </summary>
    public class DisplayRestartEvent : PubSubEvent
    {
    }

    /// <summary>
    /// Defines the Shutdown event arguments.
    /// </summary>
    public class ShutdownEvent : PubSubEvent<ShutdownEventArgs>
    {
    }
}
