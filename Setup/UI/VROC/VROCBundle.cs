/*
 * Extends the base bundle with VROC detection whose results drive the wizard pages.
 * RegisterUnityTypes must run before Initialize, which resolves the command settings and engine
 * from the stored container. When detection completes it flags AHCI removal if a tracked AHCI
 * driver INF matches hardware, resets SuppressGUI from the nogui switch, probes PowerShell for an
 * installed UWP app on install or uninstall, and picks the restart policy before the base handler
 * runs. RemoveUWPApp and SuppressGUI live in engine variables rather than fields.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Bootstrapper.Core;
using Intel.Deployment.Framework;
using Intel.Deployment.Package;
using Intel.Tools.DeviceManager;
using Unity;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Unity.Lifetime;

namespace Bootstrapper.UI.VROC
{
    public interface IVROCBundle : IBundle, INotifyPropertyChanged
    {
        bool UWPAppDetected { get; }
        bool RemoveUWPApp { get; set; }
        bool SuppressGUI { get; }
        bool WillRemoveAHCI { get; }
    }

    public class VROCBundle : Bootstrapper.Core.Bundle, IVROCBundle
    {
        // dependency injection
        IUnityContainer unityContainer;

        // bundle implementation
        VROCCommandSettings commandSettings;
        IEngine engine;  // just a convenience reference, not a new instance

        // state tracking
        bool uwpAppDetected;
        bool willRemoveAHCI;

        public override void RegisterUnityTypes(IUnityContainer unityContainer)
        {
            base.RegisterUnityTypes(unityContainer);

            // Kept so Initialize can resolve services later.
            this.unityContainer = unityContainer;

            // Singleton mapping, which lets Initialize cast the resolved ICommandSettings back to
            // VROCCommandSettings.
            unityContainer.RegisterType<ICommandSettings, VROCCommandSettings>(new ContainerControlledLifetimeManager());
        }

        public override void Initialize()
        {
            base.Initialize();

            commandSettings = unityContainer.Resolve<ICommandSettings>() as VROCCommandSettings;
            engine = unityContainer.Resolve<IEngine>();

            if (!commandSettings.InstallDrivers)
            {
                // legacy variable support
                SetBoolean("VROC_SuppressDrivers", true);
            }
        }

        protected override void OnDetectComplete(int status)
        {
            CheckManagedAHCIInstalled();
            SuppressGUI = commandSettings.SuppressGUIInstallation;

            // VersionNT > v6.1 is a Burn condition true only above Windows 7, so older systems
            // skip the PowerShell probe.
            if ((Action == BundleAction.Install || Action == BundleAction.Uninstall) && Evaluate("VersionNT > v6.1"))
            {
                DetectUWPApp();                
            }

            if (!IsAlreadyInstalled && (InstalledVersion == Version) && Action.HasBehavior(BundleActionBehavior.RejectSameVersion))
            {
                RaiseError(0x662);
            }

            // Without UI the switch alone picks Automatic or Never; with UI only the switch can
            // change Restart, otherwise its current value stays.
            if (!ShowUI)
            {
                Restart = commandSettings.AutomaticRestart ? Restart.Automatic : Restart.Never;
            }
            else if (commandSettings.AutomaticRestart)
            {
                Restart = Restart.Automatic;
            }

            base.OnDetectComplete(status);
        }

        /// <summary>
        /// Returns true only when the INF exists, loads, and reports MatchesHardware; a missing
        /// file or any exception yields false after logging.
        /// </summary>
        bool CheckDevicePresence(string infFilePath)
        {
            if (File.Exists(infFilePath))
            {
                try
                {
                    using (InfFile tempInfFile = new InfFile(infFilePath))
                    {
                        return tempInfFile.MatchesHardware;
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteException($"An error occured while attempting to detect device presence: {infFilePath}");
                    Log.WriteException("Not a critical error, continuing. Stack trace below.");
                    Log.WriteException(ex);
                }
            }
            else
            {
                Log.WriteLine($"File not found: {infFilePath}");
                Log.WriteLine("Not an error, skipping device presence check.");
            }

            return false;
        }

        void DetectUWPApp()
        {
            string appName = "AppUp.IntelVirtualRAIDonCPUIntelVROC";
            string powershellArgs = string.Format("-NoLogo -NonInteractive (Get-AppxPackage {0}).Version", appName);
            // The executable path is read from the bundle variable PowerShell.exe; when no file
            // exists there the probe is skipped.
            string powershellPath = GetString("PowerShell.exe");
            string version = String.Empty;

            if (File.Exists(powershellPath))
            {
                try
                {
                    Log.WriteLine($@"Running command: ""{powershellPath}"" {powershellArgs}");
                    // On an exception version stays empty, so the app is treated as absent.
                    version = DetectAppxPackage_RunPowershellCommand(powershellPath, powershellArgs);
                }
                catch (Exception ex)
                {
                    Log.WriteException("An error occurred while retrieving the installed UWP app version, details below.");
                    Log.WriteException("Not a critical error, continuing...");
                    Log.WriteException(ex);
                }

                if (!String.IsNullOrEmpty(version))
                {
                    // The emptiness test above ran on the untrimmed output, so whitespace-only
                    // output still counts as a found app.
                    version = version.Trim();
                    Log.WriteLine($"Found installed UWP app, version: {version}");
                    UWPAppDetected = true;
                    
                    // Update UI options based on UWPAppDetected state
                    if (!commandSettings.SuppressGUIInstallation)
                    {
                        // With GUI allowed removal defaults on; under nogui RemoveUWPApp is left
                        // untouched.
                        RemoveUWPApp = true;
                    }
                }
            }
            else
            {
                Log.WriteException("Powershell executable not found. Skipping UWP app removal.");
            }
        }

        /// <summary>
        /// Runs the executable hidden with stdout redirected and returns every output line
        /// concatenated without separators; any failure is rethrown wrapped with the command line.
        /// </summary>
        protected string DetectAppxPackage_RunPowershellCommand(string powershellExe, string arguments)
        {
            string output = String.Empty;

            try
            {
                var processStartInfo = new ProcessStartInfo
                {
                    FileName = powershellExe,
                    Arguments = arguments,
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    WorkingDirectory = Directory.GetCurrentDirectory(),
                    CreateNoWindow = true
                };

                using (Process process = new Process())
                {
                    process.StartInfo = processStartInfo;
                    process.OutputDataReceived += (object sender, DataReceivedEventArgs e) =>
                    {
                        // The final null Data at end of stream appends nothing.
                        output += e.Data;
                    };

                    process.Start();
                    process.BeginOutputReadLine();
                    // The parameterless WaitForExit also waits for redirected asynchronous output
                    // to finish, so output is complete on return.
                    process.WaitForExit();

                    return output;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Process failed: '{0}' '{1}'", powershellExe, arguments), ex);
            }
        }

        /// <summary>
        /// Sets WillRemoveAHCI when a driver tracking entry's store path ends in one of the two
        /// AHCI INF names, ignoring case, and that INF passes CheckDevicePresence.
        /// </summary>
        void CheckManagedAHCIInstalled()
        {
            var ahci_detection_inf = new[] { "iaahci.inf", "iaahcib.inf" };
            var driver_tracking_entries = Tracking.GetDriverTrackingEntries();
            // The query is lazy: CheckDevicePresence runs only for entries passing the name
            // filters, and Any stops at the first match.
            var ahciDriversFound = driver_tracking_entries
                .Where(entry => !_String.IsBlank(entry.DriverStoreLocation))
                .Where(entry => ahci_detection_inf.Contains(Path.GetFileName(entry.DriverStoreLocation), StringComparer.OrdinalIgnoreCase))
                .Where(entry => this.CheckDevicePresence(entry.DriverStoreLocation));

            if (ahciDriversFound.Any())
            {
                // Only ever set true here, so a later call without a match keeps an earlier true.
                WillRemoveAHCI = true;
            }
        }

        #region IVROCBundle

        public bool UWPAppDetected { get => uwpAppDetected; set => SetProperty(ref uwpAppDetected, value); }

        public bool RemoveUWPApp
        {
            // Reads as true when the engine holds no value for the variable.
            get => engine.GetBooleanVariable("VROC_RemoveUWPApp") ?? true;
            set
            {
                engine.SetBooleanVariable("VROC_RemoveUWPApp", value);
                RaisePropertyChanged();

                // ensure we are showing the appropriate warning view
                if (!value)
                {
                    // Declining removal forces SuppressGUI on; accepting restores the nogui switch
                    // value.
                    SuppressGUI = true;
                }
                else
                {
                    SuppressGUI = commandSettings.SuppressGUIInstallation;
                }
            }
        }

        public bool SuppressGUI
        {
            // Reads as false when the engine holds no value.
            get => engine.GetBooleanVariable("VROC_SuppressGUI") ?? false;
            set
            {
                engine.SetBooleanVariable("VROC_SuppressGUI", value);
                // Raised by hand because the value lives in the engine, not a backing field.
                RaisePropertyChanged();
            }
        }

        public bool WillRemoveAHCI { get => willRemoveAHCI; set => SetProperty(ref willRemoveAHCI, value); }

        #endregion
    }
}
