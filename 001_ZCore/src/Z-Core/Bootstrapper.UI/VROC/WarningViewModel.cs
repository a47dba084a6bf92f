using Intel.Deployment.Package;
using Bootstrapper.UI.Helpers;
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
        public string Warning => BundleActionText.ActionText(Bundle, Resources, "Warning_");
    }
}
