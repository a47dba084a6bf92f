/*
 * Starts the companion help and icon executables from the application's base directory unless one
 * is already running in the current user's session. A process of the same name in another session
 * does not count. If an executable is not found on disk, nothing is started and no error is
 * raised.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace IAStorUI.Model
{
    public static class ProjectDependenciesManagement
    {
        public static void StartHelpProcess()
        {
            // Processes are matched by name only, without the .exe extension.
            Process[] processesByName = Process.GetProcessesByName("IAStorHelp");

            var currentProcess = Process.GetCurrentProcess();
            var result = false;

            foreach (var process in processesByName)
            {
                if (process.SessionId == currentProcess.SessionId)
                {
                    result = true;
                    break;
                }
            }

            if (result) return;

            var location = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IAStorHelp.exe");

            if (File.Exists(location))
            {
                Process.Start(location);
            }
        }

        /// <summary>
        /// Like StartHelpProcess, but the icon process also needs the user's settings to ask for a
        /// tray icon or email alerts.
        /// </summary>
        public static void StartIconProcess()
        {
            var isNewProcess = true;
            var iconProcesses = Process.GetProcessesByName("IAStorIcon");

            if (iconProcesses.Length > 0)
            {
                var currentProcess = Process.GetCurrentProcess();
                foreach (var process in iconProcesses)
                {
                    if (process.SessionId == currentProcess.SessionId)
                    {
                        isNewProcess = false;
                        break;
                    }
                }
            }

            if (!isNewProcess)
                return;

            // If saved settings cannot be loaded, default settings are used to decide.
            var userSettings = Components.UserSettings.Load() ?? new Components.UserSettings();
            if (userSettings.ShowIcon || userSettings.AreEmailsEnabled())
            {
                var location = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IAStorIcon.exe");

                if (File.Exists(location))
                {
                    Process.Start(location);
                }
            }
        }
    }
}
