/*
 * Runs a setup bundle's install session for the bootstrapper engine. It registers service types in
 * a Unity container and subscribes handlers to Prism events that carry the engine's callbacks.
 * Session settings such as action, display, restart mode, install folder and installed version
 * live in engine variables rather than fields, so the engine and UI share them. Initialize must
 * follow RegisterUnityTypes and RegisterUnityEvents: it resolves services from the stored
 * container, settles display and restart from the command settings, and throws Win32Exception with
 * the invalid-command-line code for bad input. Control then moves from start engine to detect,
 * plan, a UI choice or a silent apply, and finally apply complete; each handler either calls the
 * engine's next phase or publishes a page, error, restart or exit event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.XPath;
using Bootstrapper.Core.Extraction;
using Intel.Deployment.Framework;
using Intel.Deployment.Package;
using Intel.Deployment.WindowsInstaller;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using Prism.Events;
using Unity;
using Unity.Lifetime;

using Log = System.Log;
using Version = System.Version;
using ErrorEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs;

namespace Bootstrapper.Core
{
    public class Bundle : NotifyBase, IBundle, IUnityImplementation
    {
        /// <summary>
        /// Result codes published through ErrorEvent, ExitEvent and Status. The smaller values
        /// follow Win32 and Windows Installer meanings; the rest are used here only through their
        /// names.
        /// </summary>
        private const int ErrorSuccess = 0;
        private const int ErrorRestartPending = 350;
        private const int ErrorInstallAlreadyRunning = 1618;
        private const int ErrorInvalidCommandLine = 1639;
        private const int ErrorSuccessRebootInitiated = 1641;
        private const int ErrorSuccessRebootRequired = 3010;
        private const int ErrorOsNotSupported = 20002;
        private const int ErrorDowngradeDetected = 20005;
        private const int ErrorExtractionMode = 20007;
        private const int ErrorDownloadFailed = 20011;

        /// <summary>
        /// Product codes of related bundles found during detection that must be removed.
        /// OnPlanRelatedBundle matches them case-insensitively and only uses Any, so duplicate
        /// entries do no harm.
        /// </summary>
        private readonly List<string> bundlesToForceRemoval = new List<string>();
        private IUnityContainer unityContainer;
        private IEventAggregator eventAggregator;
        private IEngine engine;
        private ICommandSettings commandSettings;
        private IMutexManager mutexManager;

        /// <summary>
        /// False while the first plan after detection runs; that plan only decides whether to
        /// prompt or to apply silently. OnStartInstallation sets it to true, so later PlanComplete
        /// events go straight to Apply. Nothing here sets it back.
        /// </summary>
        private bool replanning;

        private bool canCancel = true;
        private bool isCanceled;
        private bool isDetecting;
        private bool isDowngrade;
        private bool isUpgrade;

        /// <summary>
        /// Stored in the SDPAction engine variable and read as 0 when unset. The setter only ever
        /// raises the value: if SDPAction holds 3 and 2 is assigned, nothing is written and no
        /// PropertyChanged is raised.
        /// </summary>
        public BundleAction Action
        {
            get => (BundleAction) (engine.GetNumericVariable("SDPAction") ?? 0);
            set
            {
                if (value > Action)
                {
                    engine.SetNumericVariable("SDPAction", (long) value);
                    RaisePropertyChanged("Action");
                }
            }
        }

        public string BootstrapperAppDataFile => Path.Combine(PayloadDirectory, "BootstrapperApplicationData.xml");

        public bool CommonUI_Readme => engine.GetBooleanVariable("CommonUI_Readme") ?? false;

        public bool CommonUI_Destination => engine.GetBooleanVariable("CommonUI_Destination") ?? false;

        private Display Display
        {
            // Falls back to the command-line display mode until a value is written. Once
            // Initialize writes a value, such as None on Server Core, every later read sees that
            // value.
            get => (Display) (engine.GetNumericVariable("SDPDisplay") ?? ((long) commandSettings.Display));
            set => engine.SetNumericVariable("SDPDisplay", (long) value);
        }

        private bool DowngradesForbidden => engine.GetBooleanVariable("SDPDowngradesForbidden") ?? false;

        public IBundlePackages Packages { get; private set; }

        public string InstallFolder
        {
            get
            {
                // Each read also writes the normalized path back. Later engine formatting of
                // InstallFolder therefore sees the MSI-formatted form. A blank variable gives
                // null, and that null is written too.
                var path = GetMSIPathFromVariable("InstallFolder");
                engine.SetStringVariable("InstallFolder", path);
                return path;
            }
            // Incoming paths are converted with MsiProperties.FormatPath before they are stored,
            // so getter and setter agree on the format.
            set => engine.SetStringVariable("InstallFolder", MsiProperties.FormatPath(value));
        }

        public string ExtractPath
        {
            get => engine.GetStringVariable("ExtractPath");
            set => engine.SetStringVariable("ExtractPath", value);
        }

        public string DefaultInstallFolder => GetMSIPathFromVariable("DefaultInstallFolder");

        public string DisplayName => engine.GetStringVariable("DisplayName");

        public Version FrameworkVersion => Assembly.GetExecutingAssembly().GetName().Version;

        public Version InstalledVersion
        {
            // Set in Initialize to this bundle's version when it is already installed.
            // Related-bundle detection overwrites it unconditionally. Related-MSI detection writes
            // it only while it is still null.
            get => engine.GetVersionVariable("SDPInstalledVersion");
            private set => engine.SetVersionVariable("SDPInstalledVersion", value);
        }

        public bool IsAlreadyInstalled => engine.GetBooleanVariable("WixBundleInstalled") == true;

        public bool CanCancel { get => canCancel; private set => SetProperty(ref canCancel, value); }

        public bool IsCanceled
        {
            get => isCanceled;
            private set
            {
                // SetProperty returns false when the value is unchanged. A repeated cancel
                // therefore returns early and does not touch CanCancel again.
                if (!SetProperty(ref isCanceled, value))
                {
                    return;
                }

                // Once canceled, further cancel requests are disabled. The progress and execute
                // handlers then answer Cancel to the engine.
                if (IsCanceled)
                {
                    CanCancel = false;
                }
            }
        }

        public bool IsDetecting { get => isDetecting; protected set => SetProperty(ref isDetecting, value); }

        public bool IsDowngrade { get => isDowngrade; private set => SetProperty(ref isDowngrade, value); }

        public bool IsUpgrade { get => isUpgrade; private set => SetProperty(ref isUpgrade, value); }

        public List<string> InstalledProductCodes { get; } = new List<string>();

        public bool IsElevated => engine.GetBooleanVariable("WixBundleElevated") == true;

        public bool IsNetworkWarningEnabled => engine.GetBooleanVariable("IsNetworkWarningEnabled") == true;

        /// <summary>
        /// Set when detection is deferred for an installed bundle so the user can pick an action
        /// first. OnPlanComplete clears it when it advances past that page.
        /// </summary>
        private bool isSelectAction;

        public bool IsSelectAction { get => isSelectAction; private set => SetProperty(ref isSelectAction, value); }

        public string LogFile => GetString("WixBundleLog");

        /// <summary>
        /// An error code that overrides the engine's status in OnApplyComplete. RaiseError sets it,
        /// and so does an HTTP cache failure. OnStartInstallation clears it before each apply
        /// attempt.
        /// </summary>
        private int? OverrideError { get; set; }

        /// <summary>
        /// Set when a custom action reports the reboot-required code. It raises the restart level
        /// in OnApplyComplete and is never cleared here.
        /// </summary>
        private bool OverrideRebootRequired { get; set; }

        /// <summary>
        /// The folder holding this assembly. The application-data XML and the local payload files
        /// in OnResolveSource are resolved against it.
        /// </summary>
        public string PayloadDirectory => Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        public string ProductName => engine.GetStringVariable("WixBundleName");

        public Restart Restart
        {
            // Like Display, this uses the command-line value until Initialize writes the settled
            // mode.
            get => (Restart) (engine.GetNumericVariable("SDPRestart") ?? ((long) commandSettings.Restart));
            protected set => engine.SetNumericVariable("SDPRestart", (long) value);
        }

        /// <summary>
        /// Relies on the enum order: any display value ordered after None counts as showing UI,
        /// Passive included.
        /// </summary>
        public bool ShowUI => Display > Display.None;

        /// <summary>
        /// The session's exit code. It stays null until an error, an extraction result or a
        /// successful apply sets it.
        /// </summary>
        public int? Status { get; set; }

        public bool SupportedAction_Modify => engine.GetBooleanVariable("SupportedAction_Modify") == true;

        public bool SupportedAction_Repair => engine.GetBooleanVariable("SupportedAction_Repair") == true;

        public bool SupportedAction_Uninstall => engine.GetBooleanVariable("SupportedAction_Uninstall") == true;

        public Version Version => engine.GetVersionVariable("WixBundleVersion");

        public string FeatureSet => engine.GetStringVariable("FeatureSet");

        /// <summary>
        /// An exact, case-sensitive string comparison. Any other value or an unset variable gives
        /// false.
        /// </summary>
        public bool RestrictedFeatureSet => FeatureSet == "NDA-Restricted";

        /// <summary>
        /// Both limits are clamped so that unset or negative values read as 0.
        /// </summary>
        public long AutoRetryCountLimit => Math.Max(0, engine.GetNumericVariable("AutoRetryCountLimit") ?? 0);

        public long AutoRetryTimeLimit => Math.Max(0, engine.GetNumericVariable("AutoRetryTimeLimit") ?? 0);

        /// <summary>
        /// Set by OnDetectRelatedBundle when a related product has a pending-reboot uninstall key.
        /// OnDetectComplete checks it before everything else.
        /// </summary>
        public bool RestartConflict { get => engine.GetBooleanVariable("SDPRestartConflict") == true; set => SetBoolean("SDPRestartConflict", value); }

        /// <summary>
        /// The container is kept for the Resolve calls made later. CommandSettings uses a
        /// container-controlled lifetime, so all resolvers share one instance. The other types get
        /// a new instance on each Resolve. IEngine and IMutexManager, which Initialize resolves,
        /// are not registered in this method.
        /// </summary>
        public virtual void RegisterUnityTypes(IUnityContainer unityContainer)
        {
            this.unityContainer = unityContainer;

            unityContainer.RegisterType<IErrorHandler, ErrorHandler>();
            unityContainer.RegisterType<IExtractionEngine, ExtractionEngine>();
            unityContainer.RegisterType<ICommandSettings, CommandSettings>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IBundlePackage, BundlePackage>();
            unityContainer.RegisterType<IBundlePackages, BundlePackages>();
            unityContainer.RegisterType<IPackageFeatures, PackageFeatures>();
            unityContainer.RegisterType<IPackageFeatureFactory, PackageFeatureFactory>();
            unityContainer.RegisterType(typeof(IFactory<>), typeof(Factory<>), new TransientLifetimeManager());
        }

        /// <summary>
        /// Prism's second argument keeps a strong reference to the subscriber for the events passed
        /// true. The others hold a weak reference that lasts only as long as this Bundle is
        /// otherwise referenced. Handlers run on the publisher's thread.
        /// </summary>
        public virtual void RegisterUnityEvents(IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;

            eventAggregator.GetEvent<StartEngineEvent>().Subscribe(OnStartEngine, true);
            eventAggregator.GetEvent<StartInstallationEvent>().Subscribe(OnStartInstallation, true);
            eventAggregator.GetEvent<PlanCompleteEvent>().Subscribe(OnPlanComplete, true);
            eventAggregator.GetEvent<DetectPackageBeginEvent>().Subscribe(OnDetectPackageBegin, true);
            eventAggregator.GetEvent<DetectBeginEvent>().Subscribe(OnDetectBegin);
            eventAggregator.GetEvent<DetectCompleteEvent>().Subscribe(OnDetectComplete, true);
            eventAggregator.GetEvent<DetectRelatedBundleEvent>().Subscribe(OnDetectRelatedBundle);
            eventAggregator.GetEvent<DetectRelatedMsiPackageEvent>().Subscribe(OnDetectRelatedMsiPackage);
            eventAggregator.GetEvent<ResolveSourceEvent>().Subscribe(OnResolveSource);
            eventAggregator.GetEvent<ExecutePackageBeginEvent>().Subscribe(OnExecutePackageBegin);
            eventAggregator.GetEvent<ExecuteMsiMessageEvent>().Subscribe(OnExecuteMsiMessage);
            eventAggregator.GetEvent<CancelInstallEvent>().Subscribe(OnCancelInstall);
            eventAggregator.GetEvent<ExecuteProgressEvent>().Subscribe(OnExecuteProgress);
            eventAggregator.GetEvent<ProgressEvent>().Subscribe(OnProgress);
            eventAggregator.GetEvent<ApplyCompleteEvent>().Subscribe(OnApplyComplete);
            eventAggregator.GetEvent<PlanRelatedBundleEvent>().Subscribe(OnPlanRelatedBundle);
            eventAggregator.GetEvent<ErrorEvent<ErrorEventArgs>>().Subscribe(OnError);
            eventAggregator.GetEvent<ShutdownEvent>().Subscribe(OnShutdown);
            eventAggregator.GetEvent<CacheAcquireCompleteEvent>().Subscribe(OnCacheAcquireComplete);
        }

        /// <summary>
        /// The order matters. Services are resolved first. Server Core forces silent display and
        /// turns Prompt into Automatic before the Unknown default is chosen, because Prompt needs
        /// full display. Action is set before the path checks, which depend on it. VerifyAction and
        /// VerifyRestart run last, when display and restart are final. For example, Passive display
        /// with an Unknown restart becomes Never.
        /// </summary>
        public virtual void Initialize()
        {
            commandSettings = unityContainer.Resolve<ICommandSettings>();
            engine = unityContainer.Resolve<IEngine>();
            Packages = unityContainer.Resolve<IBundlePackages>();
            mutexManager = unityContainer.Resolve<IMutexManager>();

            if (Intel.Tools.DeviceManager.Machine.IsServerCore)
            {
                Display = Display.None;

                if (Restart == Restart.Prompt)
                {
                    Restart = Restart.Automatic;
                }
            }

            if (Restart == Restart.Unknown)
            {
                Restart = Display == Display.Full ? Restart.Prompt : Restart.Never;
            }

            // Pins the thread's UI culture to the process UI culture before any LCID override from
            // the command line is applied.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentUICulture;

            string value;

            if ((value = commandSettings.LCID) != null)
            {
                try
                {
                    // The LCID is first read as hexadecimal, so "409" becomes 0x409 = 1033. If
                    // conversion or lookup throws, the text is treated as a culture name such as
                    // "en-US". If that also fails, the exception leaves Initialize.
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(Convert.ToInt32(value, 16));
                }
                catch
                {
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(value);
                }
            }

            // The Action setter only raises the value, so a command-line action lower than one
            // already stored in SDPAction is ignored.
            Action = commandSettings.BundleAction;

            if ((value = commandSettings.InstallFolder) != null)
            {
                VerifyInstallationPath(value);
                InstallFolder = value;
            }

            if ((value = commandSettings.ExtractPath) != null)
            {
                VerifyExtractionPath(ref value);
                ExtractPath = value;
            }

            // An installed bundle starts with its own version as the installed version.
            // Related-bundle detection may replace it later.
            if (IsAlreadyInstalled)
            {
                InstalledVersion = Version;
            }

            VerifyAction();
            VerifyRestart();
        }

        public bool Evaluate(string condition, bool defaultValue = false) =>
            engine.Evaluate(condition, defaultValue);

        public string[] GetFeatureTreeInfo(string packageId, string featureId = null)
        {
            // For example, package "Core" and feature "Docs" read the variable
            // CommonUI_FeatureTree_Core_Docs. A blank feature reads CommonUI_FeatureTree_Core.
            var name = "CommonUI_FeatureTree_" + packageId;
            if (!string.IsNullOrWhiteSpace(featureId))
            {
                name += "_" + featureId;
            }

            return GetStringArray(name);
        }

        public string GetString(string name) => engine.GetStringVariable(name);

        /// <summary>
        /// Empty entries are kept: "a;;b" gives three items. If the variable reads as null, the
        /// result is null rather than an empty array.
        /// </summary>
        public string[] GetStringArray(string name, char separator = ';') => GetString(name)?.Split(separator);

        public List<string> GetStringIndexedList(string name) => engine.GetStringIndexedList(name);

        /// <summary>
        /// A default run on an installed bundle defers detection. OnStartEngine then shows the
        /// action-selection page instead of calling Detect.
        /// </summary>
        public bool IsDetectPhaseDelayed =>
            Action == BundleAction.Default &&
            IsAlreadyInstalled;

        private bool IsApplyPhaseRequired =>
            Action.HasBehavior(BundleActionBehavior.ApplyPhaseRequired);

        public bool IsDetectPhaseRequired =>
            Action.HasBehavior(BundleActionBehavior.DetectPhaseRequired);

        public bool IsExtractPhaseRequired =>
            Action.HasBehavior(BundleActionBehavior.ExtractPhaseRequired);

        private bool IsPlanPhaseRequired =>
            Action.HasBehavior(BundleActionBehavior.PlanPhaseRequired);

        private bool IsUIOnlyAction =>
            Action.HasBehavior(BundleActionBehavior.UIOnly);

        private bool IsUIRequired =>
            Action.HasBehavior(BundleActionBehavior.UIRequired);

        private bool IsInteractiveUIRequired =>
            Action.HasBehavior(BundleActionBehavior.InteractiveUIRequired);

        /// <summary>
        /// An uninstall driven by another bundle's upgrade or detect relation. It skips the
        /// concurrency mutexes and the unsupported-uninstall check.
        /// </summary>
        private bool IsUninstallInTheContextOfAnUpgrade =>
            Action == BundleAction.Uninstall &&
            (commandSettings.Relation == RelationType.Upgrade ||
             commandSettings.Relation == RelationType.Detect);

        protected virtual void OnDetectComplete(int status)
        {
            // A pending reboot from a related product takes precedence over the detect status. The
            // session stops with the restart-pending error.
            if (RestartConflict)
            {
                RaiseError(ErrorRestartPending);
                return;
            }

            if (!Intel.HResult.Succeeded(status))
            {
                RaiseError(status);
                return;
            }

            // On the planning path IsDetecting stays true; OnPlanComplete clears it once planning
            // ends.
            if (IsPlanPhaseRequired)
            {
                Log.WriteLine("Detection is complete. Starting planning");
                engine.Plan(Action.ToLaunchAction());
            }
            else if (Action == BundleAction.About)
            {
                Log.WriteLine("No planning required for About.");
                RaiseDetectionCompleteEvent();
                // About also advances a page, while other actions without a plan only report that
                // detection is complete.
                eventAggregator.GetEvent<NextPageEvent>().Publish();
                IsDetecting = false;
            }
            else
            {
                Log.WriteLine("No planning required.");
                RaiseDetectionCompleteEvent();
                IsDetecting = false;
            }
        }

        protected void RaiseError(int error)
        {
            // Both fields are set so the code becomes the exit status and also overrides the
            // engine status at apply complete. This publishes the non-generic ErrorEvent, not the
            // ErrorEvent<ErrorEventArgs> that OnError handles.
            Status = OverrideError = error;
            eventAggregator.GetEvent<ErrorEvent>().Publish(error);
        }

        public void SetBoolean(string name, bool value)
        {
            engine.SetBooleanVariable(name, value);
        }

        private void RaiseDetectionCompleteEvent()
        {
            eventAggregator.GetEvent<DetectionCompleteEvent>().Publish(new DetectionCompleteEventArgs
            {
                Action = Action,
                IsDowngrade = IsDowngrade,
                IsUpgrade = IsUpgrade
            });
        }

        private string GetMSIPathFromVariable(string name)
        {
            // Blank variables give null. Otherwise engine.FormatString expands variable references
            // first. A path already in MSI form is returned unchanged, and any other path is
            // converted with FormatPath.
            var value = GetString(name);
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            value = engine.FormatString(value);

            if (MsiProperties.IsPathMsiFormatted(value))
            {
                return value;
            }

            value = MsiProperties.FormatPath(value);

            return value;
        }

        private void RetrieveInstallationFolder()
        {
            // Finds the existing product's install folder from the registry, keyed by this
            // bundle's upgrade code. The first non-empty value found is written through the
            // InstallFolder setter.
            var upgradeCode = GetString("MsiUpgradeCode");
            if (string.IsNullOrEmpty(upgradeCode))
            {
                Log.WriteLine("Couldn't read MsiUpgradeCode for installation folder detection");
                return;
            }

            var keys = new List<string>
            {
                "SDF",
                "IIF"
            };

            // Enum.GetValues returns the views in numeric order, so Registry64 is searched before
            // Registry32. For each view, the SDF key is tried before IIF.
            foreach (RegistryView view in Enum.GetValues(typeof(RegistryView))
                                              .Cast<RegistryView>()
                                              .Where(view => view != RegistryView.Default))
            {
                using (var hklm = RegistryKey
                   .OpenBaseKey(RegistryHive.LocalMachine, view))
                {
                    foreach (var key in keys)
                    {
                        var path = $"SOFTWARE\\Intel\\{key}\\Products\\{upgradeCode}";
                        using (var productKey = hklm.OpenSubKey(path))
                        {
                            if (productKey == null)
                            {
                                continue;
                            }

                            var value = Convert.ToString(productKey.GetValue("InstallFolder"));
                            if (string.IsNullOrEmpty(value))
                            {
                                continue;
                            }

                            InstallFolder = value;
                            return;
                        }
                    }
                }
            }
        }

        private void VerifyAction()
        {
            // Modify, Repair and Uninstall need an existing installation.
            switch (Action)
            {
                case BundleAction.Modify:
                case BundleAction.Repair:
                case BundleAction.Uninstall:
                    if (!IsAlreadyInstalled)
                    {
                        Log.WriteException($"Cannot run the '{Action}' action when the bundle is not already installed.");
                        throw new Win32Exception(ErrorInvalidCommandLine);
                    }

                    break;
            }

            // Each action must be enabled by its SupportedAction_ variable. An uninstall that is
            // part of an upgrade is allowed even when uninstall is not enabled.
            if (Action == BundleAction.Modify && !SupportedAction_Modify ||
                Action == BundleAction.Repair && !SupportedAction_Repair ||
                Action == BundleAction.Uninstall && !SupportedAction_Uninstall && !IsUninstallInTheContextOfAnUpgrade)
            {
                Log.WriteException($"The '{Action}' action is not supported by this setup bundle.");
                throw new Win32Exception(ErrorInvalidCommandLine);
            }

            // Passive and silent runs cannot serve UI-only actions or an interactive choice. A
            // default run on an installed bundle falls in this case, because it needs the
            // selection page.
            if (Display == Display.None || Display == Display.Passive)
            {
                if (IsUIOnlyAction || IsInteractiveUIRequired)
                {
                    Log.WriteException($"The '{Action}' action requires full display: '{Display}'");
                    throw new Win32Exception(ErrorInvalidCommandLine);
                }

                if (Action == BundleAction.Default && IsAlreadyInstalled)
                {
                    Log.WriteException($"Full display is required when sidegrading. Display: {Display}");
                    throw new Win32Exception(ErrorInvalidCommandLine);
                }
            }

            // Fully silent runs cannot serve actions that need any UI. Passive runs still pass
            // this check.
            if (Display == Display.None && IsUIRequired)
            {
                Log.WriteException($"The '{Action}' action requires UI. Display: '{Display}'");
                throw new Win32Exception(ErrorInvalidCommandLine);
            }
        }

        private void VerifyInstallationPath(string path)
        {
            // Only the default install action validates the folder. Blank paths pass without a
            // check and are still assigned by Initialize.
            if (Action != BundleAction.Default)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }

            if (!MsiProperties.IsPathValidAndRooted(path))
            {
                Log.WriteException("The installation path is not valid: {0}", path);
                throw new Win32Exception(ErrorInvalidCommandLine);
            }
        }

        private void VerifyExtractionPath(ref string path)
        {
            // The path is checked only for the three extraction actions. For any other action it
            // is stored exactly as given.
            if (Action != BundleAction.Extraction &&
                Action != BundleAction.ExtractionInf &&
                Action != BundleAction.ExtractionMup)
            {
                return;
            }

            if (!MsiProperties.IsPathValid(path))
            {
                Log.WriteException("The extraction path is not valid: {0}", path);
                throw new Win32Exception(ErrorInvalidCommandLine);
            }

            // Returned through ref so ExtractPath holds an absolute path; a relative "out" becomes
            // a folder under the current directory.
            path = Path.GetFullPath(path);
        }

        private void VerifyRestart()
        {
            // Prompt is valid only with full display. With full display the other modes are logged
            // as ignored. Any value outside the listed cases is rejected; Unknown does not get
            // here, because Initialize has already replaced it.
            switch (Restart)
            {
                case Restart.Never:
                case Restart.Automatic:
                case Restart.Always:
                    if (Display == Display.Full)
                    {
                        Log.WriteLine("Display is interactive, ignore restart value: " + Restart);
                    }

                    break;

                case Restart.Prompt:
                    if (Display != Display.Full)
                    {
                        throw new Win32Exception(ErrorInvalidCommandLine);
                    }

                    break;

                default:
                    throw new Win32Exception(ErrorInvalidCommandLine);
            }
        }

        private async void OnStartEngine()
        {
            // Every named concurrency mutex must be locked before any phase starts. The first
            // failure raises the already-running error and stops the session.
            if (!IsUninstallInTheContextOfAnUpgrade)
            {
                foreach (var mutexName in engine.GetStringIndexedList("ConcurrencyMutex"))
                {
                    if (!mutexManager.Lock(mutexName))
                    {
                        RaiseError(ErrorInstallAlreadyRunning);
                        return;
                    }
                }
            }

            // The phase work runs on a thread pool thread, so the engine calls and event
            // publications inside happen off the caller's thread.
            await Task.Run(() =>
            {
                if (IsDetectPhaseRequired)
                {
                    if (!IsDetectPhaseDelayed)
                    {
                        IsDetecting = true;
                        engine.Detect();
                    }
                    else
                    {
                        Log.WriteLine("Already installed. Let select action occur");
                        IsSelectAction = true;
                        eventAggregator.GetEvent<NextPageEvent>().Publish();
                    }
                }
                else if (IsExtractPhaseRequired)
                {
                    Log.WriteLine("Beginning 'Extract' phase.");
                    RaiseDetectionCompleteEvent();
                    eventAggregator.GetEvent<NextPageEvent>().Publish();

                    // Extraction skips detection. The selected extraction mode decides which
                    // engine call runs, and its result becomes Status.
                    var extractionEngine = unityContainer.Resolve<IExtractionEngine>();
                    var extractionFolder = new Folder(ExtractPath);

                    if (Action == BundleAction.Extraction)
                    {
                        Status = extractionEngine.Extract(extractionFolder);
                    }
                    else if (Action == BundleAction.ExtractionInf)
                    {
                        Status = extractionEngine.ExtractInf(extractionFolder);
                    }
                    else if (Action == BundleAction.ExtractionMup)
                    {
                        Status = extractionEngine.ExtractMup(extractionFolder);
                    }
                    else
                    {
                        Status = ErrorExtractionMode;
                        Log.WriteException(string.Format("Extraction called for incorrect run mode: {0}", Action));
                    }

                    // Without UI the session exits at once with the extraction status. With UI, a
                    // second NextPageEvent moves past the page published before extraction began.
                    if (!ShowUI)
                    {
                        eventAggregator.GetEvent<ExitEvent>().Publish(Status.Value);
                        return;
                    }

                    eventAggregator.GetEvent<NextPageEvent>().Publish();
                }
                else
                {
                    RaiseDetectionCompleteEvent();
                    eventAggregator.GetEvent<NextPageEvent>().Publish();
                }
            });
        }

        private void OnStartInstallation()
        {
            // Clears the results of an earlier attempt so that a retry does not report a stale
            // error.
            OverrideError = Status = null;
            replanning = true;
            engine.Plan(Action.ToLaunchAction());
        }

        private void OnPlanComplete(PlanCompleteEventArgs args)
        {
            // A failed plan stops the flow in either mode.
            if (!Intel.HResult.Succeeded(args.Status))
            {
                Log.WriteLine(string.Format("PlanCompleteEvent error: {0}", args.Status));
                RaiseError(args.Status);
                return;
            }

            // The replan started by OnStartInstallation applies at once, but only for actions
            // whose behavior requires an apply phase.
            if (replanning)
            {
                if (IsApplyPhaseRequired)
                {
                    Log.WriteLine("Planning complete. Now applying");
                    engine.Apply(IntPtr.Zero);
                }
            }
            else
            {
                // A downgrade that is not forced needs the user's confirmation. That is possible
                // only with full display and when the variable does not forbid downgrades;
                // otherwise the session fails with the downgrade error.
                if (Action == BundleAction.Default && IsDowngrade && !commandSettings.ForceDowngrade)
                {
                    Log.WriteLine("Downgrade requested. Prompting.");

                    if (Display == Display.Full && !DowngradesForbidden)
                    {
                        RaiseDetectionCompleteEvent();
                    }
                    else
                    {
                        Log.WriteException("Downgrade detected in non-interactive mode, and is not forced.");
                        RaiseError(ErrorDowngradeDetected);
                    }
                }
                else if (Display < Display.Full)
                {
                    Log.WriteLine("Silent mode. Starting install");

                    if (IsApplyPhaseRequired)
                    {
                        engine.Apply(IntPtr.Zero);
                    }
                    else
                    {
                        throw new Exception(string.Format("Invalid action: '{0}'", Action));
                    }
                }
                else
                {
                    // With full display, the UI gets the detection result and starts the install
                    // through StartInstallationEvent. If the selection page is showing, the page
                    // also advances.
                    RaiseDetectionCompleteEvent();

                    if (IsSelectAction)
                    {
                        IsSelectAction = false;
                        eventAggregator.GetEvent<NextPageEvent>().Publish();
                    }
                }

                IsDetecting = false;
            }
        }

        private void OnDetectPackageBegin(string packageId)
        {
            // Packages are deduplicated by Id. A null factory or a null created package is skipped
            // without error.
            if (Packages.Any(package => package.Id == packageId))
            {
                return;
            }

            var package = unityContainer.Resolve<IFactory<IBundlePackage>>()?.Create();
            if (package == null)
            {
                return;
            }

            package.Id = packageId;
            Packages.Add(package);
        }

        private void OnDetectBegin(DetectBeginEventArgs args)
        {
            // Records the installed shared .NET runtimes. For each architecture and each framework
            // subkey, it keeps the highest version among value names whose data is non-zero and
            // stores it in an engine variable.
            using (var registryKeyHklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                // The pattern has no anchors, so the first match is taken: "8.0.1-rc" yields
                // 8.0.1. It allows two to four parts, the range that Version.Parse accepts.
                var regEx = @"\d+\.\d+(\.\d+){0,2}";

                foreach (var arch in new List<string>
                {
                    "x86",
                    "x64"
                })
                {
                    var path = $"Software\\dotnet\\Setup\\InstalledVersions\\{arch}\\sharedfx";
                    using (var parentKey = registryKeyHklm.OpenSubKey(path))
                    {
                        if (parentKey == null)
                        {
                            continue;
                        }

                        foreach (var subKey in parentKey.GetSubKeyNames())
                        {
                            // If no runtime qualifies, 0.0 is stored, under the name ending in _0_
                            // plus the architecture.
                            var maxSubKeyValue = new Version();

                            using (var dotNetKey = parentKey.OpenSubKey(subKey))
                            {
                                foreach (var runtimeName in dotNetKey.GetValueNames())
                                {
                                    try
                                    {
                                        // A missing value reads as 0 and is skipped. Non-numeric
                                        // data makes Convert throw, and the catch below logs it
                                        // and moves on.
                                        if (Convert.ToInt32(dotNetKey.GetValue(runtimeName, 0)) == 0)
                                        {
                                            continue;
                                        }

                                        if (!Regex.IsMatch(runtimeName, regEx))
                                        {
                                            continue;
                                        }

                                        var subKeyValue = Version.Parse(Regex
                                                                       .Match(runtimeName, regEx).Value);

                                        if (subKeyValue <= maxSubKeyValue)
                                        {
                                            continue;
                                        }

                                        maxSubKeyValue = subKeyValue;
                                    }
                                    catch (Exception ex)
                                    {
                                        Log.WriteException(
                                                  "An exception occurred while parsing a .Net version string: " +
                                                  (runtimeName ?? "<null>"));
                                        Log.WriteException(ex);
                                    }
                                }
                            }

                            // For example, subkey Microsoft.NETCore.App on x64 with values 6.0.5
                            // and 8.0.1 sets MicrosoftNETCoreApp_8_x64 to 8.0.1.
                            engine.SetVersionVariable(
                                      $"{subKey.Replace(".", "")}_{maxSubKeyValue.Major}_{arch}",
                                      Engine.NormalizeVersion(maxSubKeyValue));
                        }
                    }
                }
            }
        }

        private void OnDetectComplete(DetectCompleteEventArgs args)
        {
            // The OS condition is checked before the restart conflict and the detect status.
            if (!Evaluate(GetString("OSCheck")))
            {
                RaiseError(ErrorOsNotSupported);
                return;
            }

            OnDetectComplete(args.Status);
        }

        private void OnDetectRelatedBundle(DetectRelatedBundleEventArgs args)
        {
            // An engine variable per bundle tag can override the operation. It is parsed
            // case-insensitively, and a name that is not in the enum makes Enum.Parse throw.
            var value = GetString("SDPRelatedBundle_" + args.BundleTag);

            var relatedBundle = !string.IsNullOrWhiteSpace(value)
                ? (RelatedOperation?) Enum.Parse(typeof(RelatedOperation), value, true)
                : null;

            Log.WriteLine("          Tag: " + args.BundleTag);
            Log.WriteLine("    Operation: " + args.Operation);
            Log.WriteLine("Operation var: " + relatedBundle);

            if (args.RelationType == RelationType.Upgrade)
            {
                InstalledVersion = args.Version;
                // Any upgrade relation other than a downgrade counts as an upgrade, None included.
                // Both Downgrade and None queue the old bundle for forced removal.
                IsUpgrade = args.Operation != RelatedOperation.Downgrade;
                if (args.Operation == RelatedOperation.Downgrade)
                {
                    bundlesToForceRemoval.Add(args.ProductCode);
                    IsDowngrade = true;
                }
                else if (args.Operation == RelatedOperation.None)
                {
                    bundlesToForceRemoval.Add(args.ProductCode);
                }

                RetrieveInstallationFolder();
            }

            if (relatedBundle != null)
            {
                // The MajorUpgrade override queues removal and the Downgrade override only marks a
                // downgrade. Any other override value throws.
                if (relatedBundle == RelatedOperation.MajorUpgrade)
                {
                    IsUpgrade = true;
                    bundlesToForceRemoval.Add(args.ProductCode);

                    Log.WriteLine("    The detected related bundle will be removed.");
                }
                else if (relatedBundle == RelatedOperation.Downgrade)
                {
                    IsDowngrade = true;
                    Log.WriteLine("    The current bundle will be treated as a downgrade to the detected related bundle.");
                }
                else
                {
                    throw new NotImplementedException("    The related bundle operation is not supported: " + relatedBundle);
                }
            }

            // A key named after the product code with a RebootRequired suffix marks a pending
            // reboot. OnDetectComplete turns that into the restart-pending error.
            var pathToRestartKey = $"Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{args.ProductCode}.RebootRequired";
            using (var registryKeyRestartRequired = Registry.LocalMachine.OpenSubKey(pathToRestartKey))
            {
                if (registryKeyRestartRequired != null)
                {
                    Log.WriteLine("Restart conflict detected: " + args.ProductCode);
                    RestartConflict = true;
                }
            }
        }

        private void OnDetectRelatedMsiPackage(DetectRelatedMsiPackageEventArgs args)
        {
            Log.WriteLine("     PackageId: " + args.PackageId);
            Log.WriteLine("     ProductCode: " + args.ProductCode);

            // Each related product code is recorded once, whatever the operation.
            if (!InstalledProductCodes.Contains(args.ProductCode))
            {
                InstalledProductCodes.Add(args.ProductCode);
            }


            if (args.Operation == RelatedOperation.MajorUpgrade)
            {
                // Only the first related MSI sets the installed version, and only if nothing set
                // it earlier.
                if (InstalledVersion == null)
                {
                    InstalledVersion = args.Version;
                }
            }
            else if (args.Operation == RelatedOperation.Downgrade)
            {
                if (InstalledVersion == null)
                {
                    InstalledVersion = args.Version;
                }

                IsDowngrade = true;
            }
        }

        private void OnResolveSource(ResolveSourceEventArgs args)
        {
            // Only sources that have a download location are handled; otherwise the engine's
            // default result stands.
            if (string.IsNullOrWhiteSpace(args.DownloadSource))
            {
                return;
            }

            XPathDocument xmlDocument;
            // DTDs are prohibited and no resolver is set, so reading the data file fetches no
            // external entities.
            using (var reader = XmlReader.Create(BootstrapperAppDataFile,
                new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                xmlDocument = new XPathDocument(reader);
            }

            var navigator = xmlDocument.CreateNavigator();
            var ns = new XmlNamespaceManager(navigator.NameTable);
            ns.AddNamespace("wix", "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData");

            // Selects every attribute of the payload entries for this package and keeps the first
            // attribute named Name.
            var nodes = navigator.Select($@"/wix:BootstrapperApplicationData/wix:WixPayloadProperties[@Package='{args.PackageOrContainerId}']/@*", ns);

            var filename = "";
            while (nodes.MoveNext())
            {
                if (nodes.Current.Name == "Name")
                {
                    filename = nodes.Current.Value;
                    break;
                }
            }

            // If no Name attribute is found, the filename stays empty and the path is the payload
            // directory itself. File.Exists is false for a directory, so the result is Download.
            var path = Path.Combine(PayloadDirectory, filename);

            if (File.Exists(path))
            {
                engine.SetLocalSource(args.PackageOrContainerId, args.PayloadId, path);
                // A payload found next to this assembly is registered as the local source, and the
                // engine retries instead of downloading.
                args.Result = Result.Retry;
            }
            else
            {
                args.Result = Result.Download;
            }
        }

        private void OnExecutePackageBegin(ExecutePackageBeginEventArgs args)
        {
            // The engine polls cancellation through this and the progress callbacks below, each
            // answering Cancel once IsCanceled is set.
            args.Result = IsCanceled ? Result.Cancel : Result.Ok;
        }

        private void OnExecuteMsiMessage(ExecuteMsiMessageEventArgs args)
        {
            args.Result = IsCanceled ? Result.Cancel : Result.Ok;

            // The package taken as currently running is the last one with a planned execute state.
            // Data[0] holds the name of the action that is starting.
            var package = Packages.LastOrDefault(p => p.Execute != ActionState.None);
            if (package != null && package.Id == args.PackageId && args.MessageType == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.InstallMessage.ActionStart &&
                args.Data.Count > 0 && args.Data[0] == "InstallFinalize")
            {
                // InstallFinalize is special event that indicates that all installation stages in the package have been completed.
                //  We don't want to cancel these installations. Otherwise the msi will be in unexpected state at next startup.
                CanCancel = false;
            }

            // A custom action that reports the reboot-required code forces a reboot result, even
            // when the engine itself reports none.
            if (CustomActionProperties.IsSDFCustomActionInfo(args.Data, out int returnValue))
            {
                if (returnValue == ErrorSuccessRebootRequired)
                {
                    OverrideRebootRequired = true;
                }
            }
        }

        private void OnCancelInstall()
        {
            Log.WriteLine("Setting cancelled flag");
            IsCanceled = true;
        }

        private void OnExecuteProgress(ExecuteProgressEventArgs args)
        {
            args.Result = IsCanceled ? Result.Cancel : Result.Ok;
        }

        private void OnProgress(ProgressEventArgs args)
        {
            args.Result = IsCanceled ? Result.Cancel : Result.Ok;
        }

        private void OnApplyComplete(ApplyCompleteEventArgs args)
        {
            // The override comes first; otherwise the low 16 bits of the HRESULT are used.
            // 0x80070643 gives 0x643, which is 1603.
            var hr = OverrideError ?? args.Status & 0xFFFF;

            if (hr == ErrorSuccess)
            {
                Status = hr;

                var restart = args.Restart;

                // Raises the engine's restart level to at least RestartRequired when a custom
                // action asked for a reboot.
                if (OverrideRebootRequired && restart < ApplyRestart.RestartRequired)
                {
                    restart = ApplyRestart.RestartRequired;
                }

                // Silent runs encode the reboot in the exit code. They use the reboot-initiated
                // code when the restart mode is automatic or always, and the reboot-required code
                // otherwise.
                if (restart != ApplyRestart.None && !ShowUI)
                {
                    if (Restart == Restart.Automatic || Restart == Restart.Always)
                    {
                        Status = ErrorSuccessRebootInitiated;
                    }
                    else
                    {
                        Status = ErrorSuccessRebootRequired;
                    }
                }

                if (!ShowUI)
                {
                    eventAggregator.GetEvent<ExitEvent>().Publish(Status.Value);
                    return;
                }

                // With UI, a pending reboot shows the restart page instead of the next page.
                if (OverrideRebootRequired || restart > ApplyRestart.None)
                {
                    eventAggregator.GetEvent<DisplayRestartEvent>().Publish();
                    return;
                }

                eventAggregator.GetEvent<NextPageEvent>().Publish();
            }
            else
            {
                RaiseError(hr);
            }
        }

        private void OnPlanRelatedBundle(PlanRelatedBundleEventArgs args)
        {
            // Only related bundles that the engine planned to leave alone are touched. A bundle
            // queued during detection is then forced to Absent, so it is uninstalled.
            if (args.State != RequestState.None)
            {
                return;
            }

            if (bundlesToForceRemoval.Any(id => id.Equals(args.BundleId, StringComparison.InvariantCultureIgnoreCase)))
            {
                Log.WriteLine("Planning related bundle for uninstall. BundleId: '{0}' State: '{1}' Result: '{2}'",
                    args.BundleId, args.State, args.Result);
                args.State = RequestState.Absent;
            }
        }

        private void OnError(ErrorEventArgs args)
        {
            // A new handler is resolved for each error. A null handler or a return of 0 leaves the
            // error unreported here.
            var value = unityContainer.Resolve<IErrorHandler>()?.HandleError(args) ?? 0;

            if (value != 0)
            {
                RaiseError(value);
            }
        }

        private void OnShutdown(ShutdownEventArgs args)
        {
            // The Never mode with non-full display suppresses any restart at shutdown.
            if (Restart == Restart.Never && Display != Display.Full)
            {
                args.Result = Result.None;
                return;
            }

            // A silent apply that chose the reboot-initiated code restarts the machine on exit.
            if (Status == ErrorSuccessRebootInitiated)
            {
                args.Result = Result.Restart;
                return;
            }

            if (args.Result == Result.Restart)
            {
                Log.WriteException(new Exception(" Error: args.Result == Result.Restart && this.Result != Win32Error.RebootInitiated"));
            }
        }

        private void OnCacheAcquireComplete(CacheAcquireCompleteEventArgs args)
        {
            if (Intel.HResult.Succeeded(args.Status))
            {
                return;
            }

            // Keeps the low 16 bits for logging and classification; status 0x80190194 gives 0x194,
            // which is 404.
            var errorCode = args.Status & 65535;
            Log.WriteException($"An error occurred during cache acquisition: {errorCode} (0x{args.Status:X8})");

            // resolve HTTP errors
            if (Intel.Win32Error.IsHttpError(errorCode))
            {
                // Setting the override makes OnApplyComplete report the download-failed code.
                // Other cache failures leave OverrideError unchanged.
                OverrideError = ErrorDownloadFailed;
                Log.WriteException($" Translating HTTP error to {OverrideError}.");
            }
        }
    }
}
