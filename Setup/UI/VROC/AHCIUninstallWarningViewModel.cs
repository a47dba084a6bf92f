/*
 * View model for the AHCI uninstall warning page; beyond the base view model it only reports the
 * Warnings wizard step.
 */
using Prism.Events;
using Bootstrapper.UI;
using Intel.Deployment.Package;

namespace Bootstrapper.UI.VROC
{
    public class AHCIUninstallWarningViewModel : BaseViewModel, IAHCIUninstallWarningViewModel
    {
        /// <summary>
        /// All dependencies go straight to the base constructor.
        /// </summary>
        public AHCIUninstallWarningViewModel(IBundle bundle, IEventAggregator eventAggregator, IResources resources, IWizard wizard) : base(bundle, eventAggregator, resources, wizard)
        {
        }

        /// <summary>
        /// IAHCIUninstallWarningViewModel implementation.
        /// </summary>
        public virtual IWizardStep Step => UISteps.Warnings;
    }
}
