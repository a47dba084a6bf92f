/*
 * Adjusts the base wizard's page lists: install always gets a warning page before the license,
 * plus an AHCI warning and a UWP app removal page when the bundle's detection flags are set;
 * uninstall gets a Warnings step first and a warning page before confirmation.
 */
using System;
using Bootstrapper.Core;
using Intel.Deployment.Package;
using Unity;
using Unity.Lifetime;

namespace Bootstrapper.UI.VROC
{
    public class VROCWizard : Wizard
    {
        IUnityContainer unityContainer;

        public override void RegisterUnityTypes(IUnityContainer unityContainer)
        {
            base.RegisterUnityTypes(unityContainer);

            // Stored so LoadInstallFlow can resolve the bundle.
            this.unityContainer = unityContainer;

            unityContainer.RegisterType<IResources, VROCResources>(new ContainerControlledLifetimeManager());
        }

        protected override void LoadInstallFlow()
        {
            base.LoadInstallFlow();

            Pages.Insert(Pages.IndexOf(typeof(LicenseView)), typeof(WarningView));
            
            var bundle = unityContainer.Resolve<IBundle>() as IVROCBundle;

            if (bundle.WillRemoveAHCI)
            {
                // Indexed after WarningView's insertion, so the order becomes WarningView,
                // AHCIUninstallWarningView, LicenseView.
                Pages.Insert(Pages.IndexOf(typeof(LicenseView)), typeof(AHCIUninstallWarningView));
            }

            if (bundle.UWPAppDetected)
            {
                Pages.Insert(Pages.IndexOf(typeof(ConfirmationView)), typeof(RemoveUWPAppView));
            }
        }

        protected override void LoadUninstallFlow()
        {
            base.LoadUninstallFlow();

            Steps.Insert(0, UISteps.Warnings);
            Pages.Insert(Pages.IndexOf(typeof(ConfirmationView)), typeof(WarningView));
        }
    }
}
