/*
 * Setup entry that keeps the base registrations and maps IBundle and IWizard to the VROC bundle
 * and wizard as container-wide singletons.
 */
namespace Bootstrapper.UI.VROC
{
    using System.Windows;
    using Microsoft.Win32;
    using Bootstrapper.UI;
    using Intel.Deployment.Package;
    using Unity;
    using Bootstrapper.Core;
    using Unity.Lifetime;

    public class SetupApplication : UI.SetupApplication
    {
        public override void RegisterUnityTypes(IUnityContainer unityContainer)
        {
            base.RegisterUnityTypes(unityContainer);
            // Mapped after the base call, replacing any earlier defaults.
            unityContainer.RegisterType<IBundle, VROCBundle>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IWizard, VROCWizard>(new ContainerControlledLifetimeManager());
        }
    }
}
