namespace Bootstrapper.Core
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Text.RegularExpressions;

    using CommandLineUtility;

    using Intel.Deployment.Framework;
    using Intel.Deployment.Package;

    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    /// <summary>
    /// Defines the CommandLineInterface object.
    /// </summary>
    public class CommandSettings : SettingsBase<CommandSettings>, ICommandSettings
    {
        #region Fields

        /// <summary>
        /// The Burn's Command object to proxy directly from.
        /// </summary>
        private readonly Command burnCommand;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandSettings"/> class.
        /// </summary>
        /// <param name="burnCommand">
        /// The Burn's Command object to proxy directly from.
        /// </param>
        /// <exception cref="Win32Exception">
        /// Occurs when an invalid command line argument has occurred.
        /// </exception>
        public CommandSettings(Command burnCommand)
        {
            // This must be assigned first: Display, Action and the other proxied properties read
            // burnCommand, so using them earlier would throw.
            this.burnCommand = burnCommand;

            // These are the raw process arguments, not Burn's filtered list. Element 0 is the
            // executable path, which the anchored patterns only match if it is exactly a switch.
            var args = Environment.GetCommandLineArgs();
            // Anchored at both ends, so only the whole argument counts. For example, "/update"
            // matches "^(-|/)update$", but "-packages" or "-package:x" do not. Matching is
            // case-sensitive.
            var pattern = "^(-|/){0}$";
            var packagePattern = string.Format(pattern, "package");
            var updatePattern = string.Format(pattern, "update");

            // Either switch rejects the whole command line before Display or Action is looked at.
            if (args.Any(arg => Regex.IsMatch(arg, packagePattern))
                || args.Any(arg => Regex.IsMatch(arg, updatePattern)))
            {
                throw new Win32Exception(ErrorCodes.ERROR_INVALID_COMMAND_LINE);
            }

            // Burn's Display can only be Embedded, None, Passive, or Full.
            switch (this.Display)
            {
                // Unknown and any other value fall through to the default branch and are rejected.
                case Display.Full:
                case Display.None:
                case Display.Embedded:
                case Display.Passive:
                    break;
                default:
                    throw new Win32Exception(ErrorCodes.ERROR_INVALID_COMMAND_LINE);
            }

            // Since the value of the Action may be 0, we'll assume that as being Install.
            try
            {
                // Burn reports no action as Unknown (0). This maps it to Install before
                // converting, so that case never reaches the catch.
                var launchAction = Action == LaunchAction.Unknown ? LaunchAction.Install : Action;
                BundleAction = launchAction.ToBundleAction();
            }
            catch (Exception e)
            {
                /**
                 * We cannot trap the Autogen.BootstrapperApplication Usage() or Engine Command.ParseCommandLine()
                 * because there's a Debug.Assert for Unrecognized actions and that happens before an exception can
                 * even be handled.
                 * 
                 * Until the Assert can be removed there is no choice but to rely on Burn's exit code.
                 */
                Log.WriteException($"The installer does not support the '{Action}' action.");
                // The Win32Exception below carries only the error code. Log the action and the
                // exception first so the cause is not lost.
                Log.WriteException(e);
                throw new Win32Exception(ErrorCodes.ERROR_INVALID_COMMAND_LINE);
            }

            // Parsing runs after BundleAction is set from Burn's Action. A matching switch (-ver,
            // -about, -extract...) can then replace it, while the default Layout never survives
            // construction.
            try
            {
                var parserInfo = ParserInfo.Default;
                parserInfo.AllowSwitchCharsInArguments = true;
                // Switches this class doesn't declare, such as Burn's own, are skipped instead of
                // failing the parse.
                parserInfo.UnconsumedArgumentMode = UnconsumedArgumentMode.Ignore;
                // Here Burn's argument list is parsed, unlike the process arguments scanned above.
                CommandLineParser.GetSettings(this, parserInfo, burnCommand.GetCommandLineArgs());
            }
            catch (Win32Exception)
            {
                // Rethrown unchanged so an error code raised during parsing or validation is kept.
                // Any other exception becomes ERROR_INVALID_COMMAND_LINE carrying its message.
                throw;
            }
            catch (Exception ex)
            {
                throw new Win32Exception(ErrorCodes.ERROR_INVALID_COMMAND_LINE, ex.Message);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the bundle action that is determined from the current command line.
        /// </summary>
        [Switch("ver", BundleAction.Version)]
        [Switch("about", BundleAction.Version)]
        public BundleAction BundleAction { get; set; } = BundleAction.Layout;

        /// <summary>
        /// Gets which action Burn should perform.
        /// </summary>
        public LaunchAction Action => this.burnCommand.Action;

        /// <summary>
        /// Gets UI display level.
        /// </summary>
        public Display Display => this.burnCommand.Display;

        /// <summary>
        /// Gets the value of -Extract for the custom extraction location.
        /// </summary>
        [Switch("extract")]
        [Switch("extractinf")]
        [Switch("extractmup")]
        public string ExtractPath { get; set; }

        /// <summary>
        /// Gets the value indicating whether the user should be asked for first-time downgrade confirmation.
        /// </summary>
        [Switch("downgrade", true)]
        public bool ForceDowngrade { get; set; }

        /// <summary>
        /// Gets the path on which installer will be installed/uninstalled on. It can also use the Source Package
        /// (Bundle) path relative to where it is currently running from.
        /// </summary>
        [Switch("p")]
        [Switch("path")]
        [Obsolete("This property exists only to facilitate setting the installation folder from the command-line. Use BundleInfo.InstallFolder instead.", false)]
        public string InstallFolder { get; set; }

        /// <summary>
        /// Gets the value indicating whether the bundle should be launched after installation.
        /// </summary>
        [Switch("launchapp", true)]
        [Switch("nolaunch", false)]
        public bool LaunchApplication { get; set; }

        /// <summary>
        /// Gets the LCID to use.
        /// </summary>
        [Switch("lang")]
        [Switch("lcid")]
        public string LCID { get; set; }

        /// <summary>
        /// Gets a value indicating whether the bundle should return MUP-specific error codes.
        /// </summary>
        [Switch("mupbehavior", true)]
        public bool MupBehavior { get; set; }

        /// <summary>
        /// Gets which operation should occur (Unrelated, Self, Update, Upgrade, Addon, Patch, Dependency).
        /// </summary>
        public RelationType Relation => this.burnCommand.Relation;

        /// <summary>
        /// Gets when the bundle should indicate a restart is required.
        /// </summary>
        public Restart Restart => this.burnCommand.Restart;

        /// <summary>
        /// Gets the resume type indicating the reason this bundle was launched.
        /// </summary>
        /// <remarks>
        /// This switch is automatically passed by the bundle when registered to resume after a restart.
        /// The bundle should detect the resume types to determine what actions should be taken.
        /// </remarks>
        public ResumeType Resume => this.burnCommand.Resume;

        #endregion

        #region Methods

        /// <summary>
        /// Validates the extraction location.
        /// </summary>
        /// <param name="extractPath">The desired extraction folder.</param>
        /// <returns><see langword="true"/> if the extraction location exists or can be created; otherwise, <see langword="false"/>.</returns>
        [ValidateArgument("extract")]
        public bool ValidateExtractLocation(string extractPath)
        {
            // The path itself is bound to ExtractPath. This validator accepts every value and only
            // records which extract switch was given, because all three switches share
            // ExtractPath.
            this.BundleAction = BundleAction.Extract;
            return true;
        }

        /// <summary>
        /// Validates the extraction location.
        /// </summary>
        /// <param name="extractPath">The desired extraction folder.</param>
        /// <returns><see langword="true"/> if the extraction location exists or can be created; otherwise, <see langword="false"/>.</returns>
        [ValidateArgument("extractinf")]
        public bool ValidateExtractInfLocation(string extractPath)
        {
            // Same as ValidateExtractLocation, but selects ExtractInf.
            this.BundleAction = BundleAction.ExtractInf;
            return true;
        }

        /// <summary>
        /// Validates the extraction location.
        /// </summary>
        /// <param name="extractPath">The desired extraction folder.</param>
        /// <returns><see langword="true"/> if the extraction location exists or can be created; otherwise, <see langword="false"/>.</returns>
        [ValidateArgument("extractmup")]
        public bool ValidateExtractMupLocation(string extractPath)
        {
            // Same as ValidateExtractLocation, but selects ExtractMup.
            this.BundleAction = BundleAction.ExtractMup;
            return true;
        }

        #endregion
    }
}
