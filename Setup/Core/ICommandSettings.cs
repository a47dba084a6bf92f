using Intel.Deployment.Package;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Bootstrapper.Core
{
    /// <summary> The command parameters interface. </summary>
    public interface ICommandSettings
    {
        /// <summary> Bundle action to perform. </summary>
        LaunchAction Action { get; }

        /// <summary> Enumerated action values. </summary>
        BundleAction BundleAction { get; }

        /// <summary> The level of user interaction. </summary>
        Display Display { get; }

        /// <summary> The override extract path. </summary>
        string ExtractPath { get; }

        /// <summary> Indicates a downgrade should be forced. </summary>
        bool ForceDowngrade { get; }

        /// <summary> The install folder. </summary>
        string InstallFolder { get; }

        /// <summary> Indicates the installed application should be launched. </summary>
        bool LaunchApplication { get; }

        /// <summary> Language id preference. </summary>
        string LCID { get; }

        /// <summary> Update all normal behavior. </summary>
        bool MupBehavior { get; }

        /// <summary> The relation between this and other bundles. </summary>
        RelationType Relation { get; }

        /// <summary> Suppress, Force and Defer restarts. </summary>
        Restart Restart { get; }

        /// <summary> Indicates re-install.</summary>
        /// <remarks> without arguments: after system reboot bundle install is continued as if RunOnce exists
        ///           with arguments: reopen Setup and show resume dialog.  </remarks>
        ResumeType Resume { get; }
    }
}
