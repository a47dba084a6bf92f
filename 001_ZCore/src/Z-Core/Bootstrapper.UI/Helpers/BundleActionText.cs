using Intel.Deployment.Package;

namespace Bootstrapper.UI.Helpers
{
    /// <summary>
    /// The text of a page for the bundle's action: the resource named by the prefix and the action (as "Warning_Install").
    /// </summary>
    public static class BundleActionText
    {
        public static string ActionText(IBundle bundle, IResources resources, string prefix) => resources[prefix + bundle.Action];
    }
}
