/*
 * Starts a help executable that sits beside the application, passing an optional location as its
 * command line. Each launch first asks the process it started last time to close, then starts a
 * new one; disposal makes the same close request once.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace IAStorUI.Model
{
    public class HelpMediator : IDisposable
    {
        public const string HelpExeFileName = "IAStorHelp";

        private readonly string helpPath;
        private Process helpProcess;
        private bool isDisposed;

        /// <summary>
        /// The path gets no extension and is resolved against the application base directory, not
        /// the working directory.
        /// </summary>
        public HelpMediator() => helpPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, HelpExeFileName);

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        public bool Launch(string location)
        {
            try
            {
                // Close the instance of application already running
                CloseRunningInstance();

                // A null or empty location starts the executable with no arguments; otherwise the
                // location string is passed as its command line.
                ProcessStartInfo startInfo = string.IsNullOrEmpty(location)
                                           ? new ProcessStartInfo(helpPath)
                                           : new ProcessStartInfo(helpPath, location);

                helpProcess?.Dispose();
                helpProcess = new Process
                {
                    StartInfo = startInfo
                };

                return helpProcess.Start();
            }
            catch
            {
                // Any failure, such as an executable that cannot be started, is reported as false
                // rather than thrown.
                return false;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                CloseRunningInstance();
                helpProcess?.Dispose();
            }

            isDisposed = true;
        }

        private void CloseRunningInstance()
        {
            if (helpProcess is null || helpProcess.HasExited)
            {
                return;
            }

            // Close only runs after the close request is sent, and it frees this Process object's
            // resources; if there is no main window to signal, the process keeps running.
            if (helpProcess.CloseMainWindow())
            {
                helpProcess.Close();
            }
        }
    }
}
