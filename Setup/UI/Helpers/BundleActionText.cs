using Intel.Deployment.Package;

namespace Bootstrapper.UI.Helpers
{
    /// <summary>
    /// The text of a page for the bundle's action: the resource named by the prefix and the action's launch action (as
    /// "Warning_Install"), a name that no alias of the action changes.
    /// </summary>
    public static class BundleActionText
    {
        /// <summary>
        /// Only the low four bits count, so the extract actions and About all read one shared key.
        /// </summary>
        public static string ActionText(IBundle bundle, IResources resources, string prefix) => resources[prefix + bundle.Action.ToLaunchAction()];
    }
}
