using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Linq;

namespace Intel.Deployment.Package
{
    // 
    // Summary:
    //     Supported Bundle Actions
    public enum BundleAction
    {
        /// <summary>
        ///     Defined from Microsoft LaunchAction.Install
        /// </summary>
        Install = (int)LaunchAction.Install | ((int)BundleActionBehavior.InstallBehavior << 4),

        /// <summary>
        ///     Defined from Microsoft LaunchAction.Modify
        /// </summary>
        Modify = (int)LaunchAction.Modify | ((int)BundleActionBehavior.ModifyBehavior << 4) | (1 << 16),

        /// <summary>
        ///     Defined from Microsoft LaunchAction.Repair
        /// </summary>
        Repair = (int)LaunchAction.Repair | ((int)BundleActionBehavior.RepairBehavior << 4) | (2 << 16),

        /// <summary>
        ///     Defined from Microsoft LaunchAction.Uninstall
        /// </summary>
        Uninstall = (int)LaunchAction.Uninstall | ((int)BundleActionBehavior.UninstallBehavior << 4) | (3 << 16),

        /// <summary>
        ///     Extract the Bundle without installing any software
        /// </summary>
        Extract = ((int)BundleActionBehavior.ExtractBehavior << 4) | (16 << 16),

        /// <summary>
        ///     Extract the Bundle.inf without installing any software
        ///     Only default install files are extracted from __Bundle.exe
        /// </summary>
        ExtractInf = ((int)BundleActionBehavior.ExtractInfBehavior << 4) | (32 << 16),

        /// <summary>
        ///     Extract the Bundle.mup without installing any software
        ///     Only the choosen features BAFiles/Payloads are extracted from __Bundle.exe
        /// </summary>
        ExtractMup = ((int)BundleActionBehavior.ExtractMupBehavior << 4) | (64 << 16),

        /// <summary>
        ///     Displays information about the Bundle
        /// </summary>
        About = ((int)BundleActionBehavior.AboutBehavior << 4) | (256 << 16),

        /// <summary>
        ///     Defined from Microsoft LaunchAction.Help
        /// </summary>
        Help = (int)LaunchAction.Help | ((int)BundleActionBehavior.HelpBehavior << 4) | (0x7FFF << 16),

        /// <summary>
        ///     Defined from Microsoft LaunchAction.Layout
        /// </summary>
        Layout = (int)LaunchAction.Layout | ((int)BundleActionBehavior.SystemChanges << 4) | (4 << 16),

        /// <summary>
        ///     The action when none is asked for: install, or modify what is installed
        /// </summary>
        Default = Install,

        /// <summary>
        ///     Displays the version of the Bundle
        /// </summary>
        Version = About,

        /// <summary>
        /// Every action packs three fields. Bits 0-3 hold the LaunchAction, bits 4-15 the
        /// BundleActionBehavior, and bits 16 and up tell apart actions that share both. For
        /// example, Extract is (0x18 &lt;&lt; 4) | (16 &lt;&lt; 16) = 0x100180, and ExtractInf is
        /// 0x200180. Aliases share their target's value, so Enum.GetValues yields that value twice.
        /// </summary>
        Extraction = Extract,

        ExtractionInf = ExtractInf,

        ExtractionMup = ExtractMup,
    }

    // 
    // Summary:
    //     Defines behaviors the each bundle action
    [Flags]
    public enum BundleActionBehavior
    {
        // 
        // Summary:
        //     No behaviors
        None = 0x0,

        //
        //     Enables detection for the action.
        Detect = 0x1,
        //
        //     Enables plan for the action.
        Plan = 0x2,
        //
        //     Enables apply for the action.
        Apply = 0x4,
        //
        //     Enables extract for the action.
        Extract = 0x8,
        ConfirmCompletion = 0x10,
        UIOnly = 0x20,
        /// <summary>
        /// Defines actions that are not run in passive mode or quiet mode otherwise the UI is run 
        /// and the Bundle switches from passive to full or quit to full
        /// </summary>
        UIRequired = 0x40,
        /// <summary>
        /// Toggles between passive and full UI allowing for resumption of user input
        /// </summary>
        InteractiveUIRequired = 0x80,
        /// <summary>
        /// Flags must stay below 0x1000: shifted left by 4 they would reach bit 16 and collide with
        /// the distinguishing bits of BundleAction.
        /// </summary>
        SidegradeAction = 0x100,
        /// <summary>
        /// Refuses to install the version that is installed already
        /// </summary>
        RejectSameVersion = 0x200,
        /// <summary>
        /// These names alias the single phase flags; HasBehavior treats them the same.
        /// </summary>
        DetectPhaseRequired = Detect,
        PlanPhaseRequired = Plan,
        ApplyPhaseRequired = Apply,
        ExtractPhaseRequired = Extract,
        /// <summary>
        /// This is the Layout action's behavior: detect, plan and apply, without ConfirmCompletion.
        /// </summary>
        SystemChanges = Detect | Plan | Apply,
        InstallBehavior = Detect | Plan | Apply | ConfirmCompletion,
        /// <summary>
        /// Among the actions that change the system, only Modify adds UIRequired and
        /// InteractiveUIRequired.
        /// </summary>
        ModifyBehavior = Detect | Plan | Apply | ConfirmCompletion | UIRequired | InteractiveUIRequired | SidegradeAction,
        RepairBehavior = Detect | Plan | Apply | ConfirmCompletion | SidegradeAction,
        UninstallBehavior = Detect | Plan | Apply | ConfirmCompletion | SidegradeAction,
        /// <summary>
        /// The three extract behaviors are equal (0x18), so only BundleAction's bits above 16 tell
        /// the extract actions apart.
        /// </summary>
        ExtractBehavior = Extract | ConfirmCompletion,
        ExtractInfBehavior = Extract | ConfirmCompletion,
        ExtractMupBehavior = Extract | ConfirmCompletion,
        /// <summary>
        /// About differs from Help only by Detect.
        /// </summary>
        AboutBehavior = Detect | UIRequired | UIOnly | InteractiveUIRequired,
        HelpBehavior = UIRequired | UIOnly | InteractiveUIRequired
    }


}
