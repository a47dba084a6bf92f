using Intel.Deployment.Framework;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Intel.Deployment.Package
{
    // Summary:
    //     Wrapper for BootstrapperApplication.Engine of Wix framework interface.
    public interface IBundle : IUnityImplementation, INotifyPropertyChanged
    {
        // 
        // Summary:
        //     Indicates if the Bundle can be canceled.
        bool CanCancel { get; }

        // 
        // Summary:
        //     Indicates if the Bundle has been canceled.
        bool IsCanceled { get; }

        // 
        // Summary:
        //     Access to the Bundle Logging file -- __Bundle_<theTime>.log.
        string LogFile { get; }

        // 
        // Summary:
        //     Determines if the bundle is running elevated.
        bool IsElevated { get; }

        // 
        // Summary:
        //     Defines the display name of the Bundle from the __Bundle.exe.Bundle.xml configuration file
        string DisplayName { get; }

        // 
        // Summary:
        //     Defines the Product Name of the Bundle from the Version Resource of the Bootstrapper.Host.BA.exe
        string ProductName { get; }

        // 
        // Summary:
        //     Defines the Install Folder for the Bundle from the __Bundle.exe.Bundle.xml configuration file.
        //     This value is utilized by the Bundle's BurnUI softtware development project as a binding.
        string InstallFolder { set; get; }

        // 
        // Summary:
        //     Defines the Default Install Folder from the __Bundle.exe.Bundle.xml configuration file
        string DefaultInstallFolder { get; }

        // 
        // Summary:
        //     Defines the location of the Packed __Bundle.exe file.
        string PayloadDirectory { get; }

        // 
        // Summary:
        //     Status of the performed action.
        int? Status { get; set; }

        // 
        // Summary:
        //     Action to be or is performed.  
        BundleAction Action { get; set; }

        // 
        // Summary:
        //     Defines the Final Version of the Bundle
        Version Version { get; }

        // 
        // Summary:
        //     Detect Reference to packages returns the installed Product Codes.
        List<string> InstalledProductCodes { get; }

        // 
        // Summary:
        //     Detect Reference to packages returns the installed Product Version.
        Version InstalledVersion { get; }

        // 
        // Summary:
        //     Defines the Final framework version 
        Version FrameworkVersion { get; }

        // 
        // Summary:
        //     Determines if IBundle can display UI tasks
        bool ShowUI { get; }

        // 
        // Summary:
        //     Determines is the BA.Host detected any of the Bundle.Package Detect Conditions
        bool IsAlreadyInstalled { get; }

        // 
        // Summary:
        //     Defines the process of program maintenance.
        bool IsUpgrade { get; }

        // 
        // Summary:
        //     Bundle is attempting to be installed over newer version.
        bool IsDowngrade { get; }

        // 
        // Summary:
        //     Bundle has been marked IsUpgrade or IsDowngrade, but can be overwritten by a newer
        //     version if the current version has a REINSTALLMODE="amus" defined in the MSI
        //     package.xml packages definition element.  This property determines if the Bundle
        //     is a viable sidegrade installation.
        bool IsSelectAction { get; }

        // 
        // Summary:
        //     Determines if the Bundle is in the process of detecting system needs.
        bool IsDetecting { get; }

        // 
        // Summary:
        //     Determines if the detect phase is delayed from executing in the RunBehavior
        bool IsDetectPhaseDelayed { get; }

        // 
        // Summary:
        //     Determines if detect phase is needing to be executed
        bool IsDetectPhaseRequired { get; }

        // 
        // Summary:
        //     Determines if meta-data extraction of payload files are required
        bool IsExtractPhaseRequired { get; }

        // 
        // Summary:
        //     Asks if it is okay to download over metered and roaming connections
        bool IsNetworkWarningEnabled { get; }

        // 
        // Summary:
        //     Defines Supported Bundle.Action : Modify per Build.Bundle.Package.BundleId
        bool SupportedAction_Modify { get; }

        // 
        // Summary:
        //     Defines Supported Bundle.Action : Repair per Build.Bundle.Package.BundleId
        bool SupportedAction_Repair { get; }

        // 
        // Summary:
        //     Defines Supported Bundle.Action : Uninstall
        bool SupportedAction_Uninstall { get; }

        // 
        // Summary:
        //     Defines the Common Install UI property of Display of the Bundle Readme from the
        //     __Bundle.exe.Bundle.xml configuration file
        bool CommonUI_Readme { get; }

        // 
        // Summary:
        //     Defines the Common Install UI property of Display of the Destination selection
        //     process from the __Bundle.exe.Bundle.xml configuration file
        bool CommonUI_Destination { get; }

        // 
        // Summary:
        //     Access to the Bundle.Packages instance.
        IBundlePackages Packages { get; }

        // 
        // Summary:
        //     Defines a property in the BootstrapperApp* would/could request from the Bundle.
        string BootstrapperAppDataFile { get; }

        // 
        // Summary:
        //     Defines a property toward the Custom Bundle UI Features the Bundle would utilize.
        string FeatureSet { get; }

        // 
        // Summary:
        //     Defines the Custom Bundle UI and Bundle Deployment Configurations toward Restriciting
        //     Feature availability
        //     determines the whether use the package.xml for installation of the C.NET.dll, BAFiles
        //     and Payload files
        bool RestrictedFeatureSet { get; }

        // 
        // Summary:
        //     Defines the Auto Retry Configured Count from the Bundle .xml mechanism
        long AutoRetryCountLimit { get; }

        // 
        // Summary:
        //     Defines the Auto Retry Configured Delay from the Bundle .xml mechanism
        long AutoRetryTimeLimit { get; }

        // 
        // Summary:
        //     Wix Framework IBundleEngine.Evaluate() exposure
        bool Evaluate(string condition, bool defaultValue = false);

        // 
        // Summary:
        //     Wix Framework IBundleEngine.GetVariableString() exposure.
        string GetString(string name);

        // 
        // Summary:
        //     List of Engine.{ Numeric | String | Sytem.Version} properties from __Bundle.exe.Bundle.xml
        //     configuration file extracted in Bundle IBundleExtensionEngine.Initialize()
        List<string> GetStringIndexedList(string name);

        // 
        // Summary:
        //     Extracts a delimited string of properties and their associated values.
        string[] GetStringArray(string name, char separator = ';');

        // 
        // Summary:
        //     Access to the feature tree property information of a package.
        string[] GetFeatureTreeInfo(string packageId, string featureId = null);

        // 
        // Summary:
        //     Engine.SetVariableBoolean() exposure
        void SetBoolean(string name, bool value);
    }

    // 
    // Summary:
    //     Wrapper for BootstrapperApplication.Engine of Wix framework interface.
    public interface IEngine : IUnityImplementation
    {
        /// <summary>
        /// Executes the plan built by Plan(). hwnd is the parent window for any UI the engine
        /// shows. Burn expects the order Detect, Plan, Apply.
        /// </summary>
        void Apply(IntPtr hwnd);

        /// <summary>
        /// Detect reports what is already on the machine, and its results feed the later Plan step.
        /// </summary>
        void Detect();

        bool Evaluate(string condition, bool defaultValue = false);

        void Exit(int exitCode);

        /// <summary>
        /// Expands [Variable] references in value using the engine's current variables.
        /// </summary>
        string FormatString(string value);

        /// <summary>
        /// The nullable results add a third state apart from false or zero, so callers must handle
        /// null separately.
        /// </summary>
        bool? GetBooleanVariable(string name);

        long? GetNumericVariable(string name);

        List<string> GetStringIndexedList(string name);

        string GetStringVariable(string name);

        Version GetVersionVariable(string name);

        /// <summary>
        /// Presence checks to make before the matching Get call.
        /// </summary>
        bool HasNumericVariable(string name);

        bool HasStringVariable(string name);

        /// <summary>
        /// Builds the plan for the given LaunchAction from the Detect results. Apply then executes
        /// it.
        /// </summary>
        void Plan(LaunchAction action);

        void SetBooleanVariable(string name, bool value);

        /// <summary>
        /// Points one payload of a package or container at a local file path.
        /// </summary>
        void SetLocalSource(string packageOrContainerId, string payloadId, string path);

        void SetNumericVariable(string name, long value);

        void SetStringVariable(string name, string value);

        void SetVersionVariable(string name, Version value);
    }

    // Summary:
    //     Defines the message and the buttons of a modal input dialog and the chosen result.
    public interface IModalInput
    {
        string Message { get; }

        /// <summary>
        /// The Display flags are independent, so any combination of buttons may be requested,
        /// including none.
        /// </summary>
        bool DisplayOkButton { get; }

        bool DisplayYesButton { get; }

        bool DisplayNoButton { get; }

        bool DisplayRetryButton { get; }

        bool DisplayAbortButton { get; }

        bool DisplayIgnoreButton { get; }

        bool DisplayCancelButton { get; }

        /// <summary>
        /// Settable because DisplayModalInputDialog returns nothing and the chosen button comes
        /// back through this property.
        /// </summary>
        Result ReturnResult { get; set; }
    }

    // Summary:
    //     Application execution entry point for a WPF applicaation
    public interface ISetupApplication : IUnityImplementation
    {
        IEngine Engine { get; }

        IBundle Bundle { get; }

        Version Version { get; }

        IWizard Wizard { get; }

        void Run();
    }

    // Summary:
    //     Defines the Wizard/task to perform which initializes the ISetupApplication.Engine
    //     and ISetupApplication.Bundle elements.
    public interface IWizard : IUnityImplementation
    {
        /// <summary>
        /// Typed as Window because TypeValidation accepts wizard UI types only if they derive from
        /// Window.
        /// </summary>
        Window UserInterface { get; }

        List<Uri> StyleResources { get; }

        /// <summary>
        /// This is a live page instance, unlike the types held in Pages.
        /// </summary>
        Control CurrentPage { get; }

        /// <summary>
        /// Holds page types, not instances. Because the collection is observable, adding or
        /// removing a type raises CollectionChanged.
        /// </summary>
        ObservableCollection<Type> Pages { get; }

        void Begin();

        void Clear();

        /// <summary>
        /// Returns nothing; read modalInput.ReturnResult afterwards for the user's choice.
        /// </summary>
        void DisplayModalInputDialog(IModalInput modalInput);
    }

    // Summary:
    //     Wrapper for BootstrapperApplication.PlanPackageBegin of Wix framework interface.
    public interface IBundlePackage : INotifyPropertyChanged
    {
        string Id { get; set; }

        string DisplayNameResourceId { get; }

        /// <summary>
        /// There is no setter, but the dictionary itself is mutable, so callers can change its
        /// entries.
        /// </summary>
        Dictionary<string, string> Properties { get; }

        string DisplayCondition { get; }

        // 
        // Summary:
        //     PlanState/Execute state
        ActionState Execute { get; }

        // 
        // Summary:
        //     PlanState/Rollback state
        ActionState Rollback { get; }

        int UISequence { get; }

        bool BARequestedPresent { get; set; }
    }

    // 
    // Summary:
    //     Collection of Bundle Packages declared within the _containterfile.exe Bundle Builder tool
    //     configuration package.xml file.
    public interface IBundlePackages : ICollection<IBundlePackage>, IEnumerable<IBundlePackage>, System.Collections.IEnumerable, INotifyCollectionChanged
    {
        IBundlePackage Get(string id);
    }
}
