namespace Bootstrapper.Core
{
    /// <summary> Static class representing available Wix variables. </summary>
    public static class VariableNames
    {
        /// <summary> The name. </summary>
        public const string Name = "WixBundleName";

        /// <summary> The build tag. </summary>
        public const string Tag = "WixBundleTag";

        /// <summary> The bundle elevation state. </summary>
        public const string IsElevated = "WixBundleElevated";

        /// <summary> Indicates whether we are ModifyingSelect or Detecting due to already being installed. </summary>
        public const string IsAlreadyInstalled = "WixBundleInstalled";

        /// <summary> The version. </summary>
        public const string Version = "WixBundleVersion";

        /// <summary> The key uniquely identifying this bundle. </summary>
        public const string ProviderKey = "WixBundleProviderKey";

        /// <summary> The name log file for this session. </summary>
        public const string LogFile = "WixBundleLog";

        /// <summary> The installer action. </summary>
        public const string Action = "SDPAction";

        /// <summary> The display level. </summary>
        public const string Display = "SDPDisplay";

        /// <summary> The restart behavior. </summary>
        public const string Restart = "SDPRestart";

        /// <summary> The resume behavior. </summary>
        public const string Resume = "SDPResume";

        /// <summary>The version of the bundle already installed on the machine, if any. </summary>
        public const string InstalledVersion = "SDPInstalledVersion";

        /// <summary> Whether downgrades are forbidden. </summary>
        public const string DowngradesForbidden = "SDPDowngradesForbidden";

        /// <summary> Whether there is an explicit restart request conflicting with a suppressed restart. </summary>
        public const string RestartConflict = "SDPRestartConflict";

        /// <summary> Whether we should attempt to launch the installed application. </summary>
        public const string LaunchApplication = "SDPLaunchApplication";

        /// <summary> The id of the ExePackage to attempt to launch. </summary>
        public const string LaunchApplicationExeId = "SDPLaunchApplicationExeId";

        /// <summary> The arguments to pass to the ExePackage we can attempt to launch. </summary>
        public const string LaunchApplicationArgs = "SDPLaunchApplicationArgs";

        /// <summary> Allow the user to launch the application. </summary>
        public const string LaunchApplicationUIEnabled = "SDPLaunchApplicationUIEnabled";

        /// <summary> The number of times we should retry our action when we fail. </summary>
        public const string AutoRetryCountLimit = "AutoRetryCountLimit";

        /// <summary> The amount of time we should retry our action when we fail. </summary>
        public const string AutoRetryTimeLimit = "AutoRetryTimeLimit";

        /// <summary> The list of selected features by Id. </summary>
        public const string FeatureSet = "FeatureSet";

        /// <summary> "The UI window handle </summary>
        public const string WindowHandle = "WindowHandle";

        /// <summary> The install folder </summary>
        public const string InstallFolder = "InstallFolder";

        /// <summary> The extraction path </summary>
        public const string ExtractPath = "ExtractPath";

        /// <summary> The default install folder. </summary>
        public const string DefaultInstallFolder = "DefaultInstallFolder";

        /// <summary> The user name. </summary>
        public const string DisplayName = "DisplayName";

        /// <summary> The string resource prefix. </summary>
        public const string ResourceStringPrefix = "ResourceString_";

        /// <summary> The string resource name for the product name. </summary>
        public const string ResourceString_ProductName = ResourceStringPrefix + "ProductName";

        /// <summary> The string resource name for the license. </summary>
        public const string ResourceString_License = ResourceStringPrefix + "License";

        /// <summary> The string resource name for the readme. </summary>
        public const string ResourceString_Readme = ResourceStringPrefix + "Readme";

        /// <summary> The related bundle prefix. </summary>
        public const string RelatedBundlePrefix = "SDPRelatedBundle_";

        /// <summary> The common ui license url. </summary>
        public const string CommonUI_License = "CommonUI_License";

        /// <summary> The common ui readme url. </summary>
        public const string CommonUI_Readme = "CommonUI_Readme";

        /// <summary> The common ui destination dialog. </summary>
        public const string CommonUI_Destination = "CommonUI_Destination";

        /// <summary> The common ui feature selection dialog. </summary>
        public const string CommonUI_FeatureTree = "CommonUI_FeatureTree";

        /// <summary> The modify action allowed setting. </summary>
        public const string SupportedAction_Modify = "SupportedAction_Modify";

        /// <summary> The repair action allowed setting.</summary>
        public const string SupportedAction_Repair = "SupportedAction_Repair";

        /// <summary> The uninstall action allowed setting. </summary>
        public const string SupportedAction_Uninstall = "SupportedAction_Uninstall";
    }
}
