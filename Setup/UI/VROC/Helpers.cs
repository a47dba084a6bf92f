/*
 * Opens a URI or file through the Windows shell, logging the launch and any exception.
 */
using System;
using System.Threading.Tasks;

namespace Bootstrapper.UI.VROC
{
    public static class Helpers
    {
        public static async Task LaunchUrl(string uri)
        {
            try
            {
                // Runs on a pool thread; the task completes once Start returns, not when the
                // opened program exits.
                await Task.Run(() =>
                {
                    using (System.Diagnostics.Process process = new System.Diagnostics.Process())
                    {
                        process.StartInfo.FileName = uri;
                        process.StartInfo.UseShellExecute = true;
                        process.StartInfo.Verb = "open";
                        Log.WriteLine($"Launching: {uri}");
                        process.Start();
                    }
                });
            }
            catch (Exception ex)
            {
                // Not rethrown, so callers see no error.
                Log.WriteException(ex);
            }
        }
    }
}
