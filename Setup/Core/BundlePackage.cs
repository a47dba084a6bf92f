/*
 * Models the bundle's packages and features for binding. Each BundlePackage subscribes to the
 * aggregator's PlanPackageCompleteEvent when it is built. When an event names its Id, it copies
 * the planned execute and rollback states, and NotifyBase.SetProperty tells listeners of each
 * change. BundlePackages finds a package by id, and PackageFeature carries a feature's requested
 * state.
 */
namespace Bootstrapper.Core
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Intel.Deployment.Package;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using Prism.Events;

    /// <summary>
    /// A package of the bundle, as Burn detects and plans it: its planned execute and rollback states.
    /// </summary>
    public class BundlePackage : NotifyBase, IBundlePackage
    {
        private string id;
        private ActionState execute;
        private ActionState rollback;

        public BundlePackage(IEventAggregator eventAggregator)
        {
            // The true argument makes the aggregator keep a strong reference, so the aggregator
            // holds this package alive and its handler keeps running for the package's whole
            // lifetime.
            eventAggregator.GetEvent<PlanPackageCompleteEvent>().Subscribe(OnPlanPackageComplete, true);
        }

        public string Id { get => id; set => SetProperty(ref id, value); }

        public string DisplayNameResourceId => Id;

        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();

        public string DisplayCondition => null;

        public ActionState Execute { get => execute; private set => SetProperty(ref execute, value); }

        public ActionState Rollback { get => rollback; private set => SetProperty(ref rollback, value); }

        public int UISequence => 0;

        public bool BARequestedPresent { get; set; }

        private void OnPlanPackageComplete(PlanPackageCompleteEventArgs args)
        {
            // Every package receives every plan event. This ordinal, case-sensitive check means Id
            // must be set before planning completes, or the states stay at their defaults.
            if (args.PackageId != Id)
            {
                return;
            }

            Execute = args.Execute;
            Rollback = args.Rollback;
        }
    }

    /// <summary>
    /// The packages of the bundle.
    /// </summary>
    public class BundlePackages : ObservableCollection<IBundlePackage>, IBundlePackages
    {
        /// <summary>
        /// Returns the first package with that id, or null when none matches.
        /// </summary>
        public IBundlePackage Get(string id) => this.FirstOrDefault(package => package.Id == id);
    }

    /// <summary>
    /// A feature of a package with its requested state.
    /// </summary>
    public class PackageFeature : NotifyBase, IPackageFeature
    {
        private FeatureState state;

        public PackageFeature(IBundle bundle, string packageId, string featureId, FeatureState state)
        {
            PackageId = packageId;
            Id = featureId;
            this.state = state;
        }

        public string Id { get; }

        public string PackageId { get; }

        public FeatureState State { get => state; set => SetProperty(ref state, value); }
    }
}
