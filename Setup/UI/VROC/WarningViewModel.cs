/*
 * Warning page view model that reports the Warnings step and picks its text from the bundle's
 * action.
 */
using Intel.Deployment.Package;
using Bootstrapper.UI.Helpers;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Prism.Events;

namespace Bootstrapper.UI.VROC
{
    public class WarningViewModel : BaseViewModel, IWarningViewModel
    {
        public WarningViewModel(IBundle bundle, IEventAggregator eventAggregator, IResources resources, IWizard wizard) : base(bundle, eventAggregator, resources, wizard)
        {
        }

        /// <summary>
        /// IWarningViewModel implementation.
        /// </summary>
        public virtual IWizardStep Step => UISteps.Warnings;
        /// <summary>
        /// An install that downgrades or upgrades gets that resource, downgrade winning if both
        /// hold; any other case takes action text with prefix Warning_.
        /// </summary>
        public string Warning => Bundle.Action.ToLaunchAction() == LaunchAction.Install && (Bundle.IsDowngrade || Bundle.IsUpgrade)
            ? Resources[Bundle.IsDowngrade ? "Warning_Downgrade" : "Warning_Upgrade"]
            : BundleActionText.ActionText(Bundle, Resources, "Warning_");
    }
}
