using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;

namespace Intel.Deployment.Package
{
    public static class Extensions
    {
        // 
        // Summary:
        //     Parses the Bundle Action and returns the Bundle Action base.
        public static LaunchAction ToLaunchAction(this BundleAction action)
        {
            // Keeps the low four bits. Extract, ExtractInf, ExtractMup and About have nothing
            // there, so they all give LaunchAction 0.
            return (LaunchAction)(action & (BundleAction)15);
        }

        // 
        // Summary:
        //     Determins if the action has a particular behavior.
        public static bool HasBehavior(this BundleAction action, BundleActionBehavior behavior)
        {
            // True only when every bit of behavior is set; None is always true. Install has
            // Detect|Plan, but not Plan|UIRequired.
            return behavior == (BundleActionBehavior)((int)action >> 4 & (int)behavior);
        }

        // 
        // Summary:
        //     Gets the Bundle Action from the native LaunchAction.
        public static BundleAction ToBundleAction(this LaunchAction launchAction)
        {
            // 0 would match the extract and About actions, so it is refused. Otherwise the first
            // value in GetValues order whose low bits match is returned; anything unmatched
            // throws.
            if (launchAction != 0)
            {
                foreach (BundleAction bundleAction in Enum.GetValues(typeof(BundleAction)))
                {
                    if (launchAction == bundleAction.ToLaunchAction())
                    {
                        return bundleAction;
                    }
                }
            }

            throw new NotImplementedException("LaunchAction not supported: " + launchAction.ToString());
        }

    }
}
