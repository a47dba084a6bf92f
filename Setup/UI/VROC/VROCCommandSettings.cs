using Unity;
using Bootstrapper.Core;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Intel.Deployment.Package;
using Intel.Deployment.Framework;
using CommandLineUtility;

namespace Bootstrapper.UI.VROC
{
    /// <summary>
    /// Each Switch names a flag and the value it assigns. nodrv assigns false, turning off the
    /// default true. b and automaticrestart both set AutomaticRestart.
    /// </summary>
    public class VROCCommandSettings: CommandSettings
    {
        // nodrv | Specifies that the program should run without installing drivers.
        [Switch("nodrv", false)]
        public bool InstallDrivers { get; set; } = true;

        public VROCCommandSettings(Command burnCommand) : base(burnCommand)
        {
        }
        
        // nogui | Specifies that the program should run without a GUI and assumes the user entered yes to all prompts.
        [Switch("nogui", true)]
        public bool SuppressGUIInstallation { get; set; }

        // b | automaticrestart | Specifies that reboots should occur automatically.
        [Switch("b", true)]
        [Switch("automaticrestart", true)]
        public bool AutomaticRestart { get; set; }
    }
}
