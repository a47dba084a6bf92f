using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

// Burn creates the bootstrapper application named here; it runs the VROC setup application named here.
[assembly: BootstrapperApplication(typeof(Bootstrapper.Core.Bootstrapper))]
[assembly: Intel.Deployment.Package.SetupApplication(typeof(Bootstrapper.UI.VROC.SetupApplication))]
