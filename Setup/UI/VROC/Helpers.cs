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
                await Task.Run(() =>
                {
                    using (System.Diagnostics.Process myProcess = new System.Diagnostics.Process())
                    {
                        myProcess.StartInfo.FileName = uri;
                        myProcess.StartInfo.UseShellExecute = true;
                        myProcess.StartInfo.Verb = "open";
                        Log.WriteLine($"Launching: {uri}");
                        myProcess.Start();
                    }
                });
            }
            catch (Exception ex)
            {
                Log.WriteException(ex);
            }
        }
    }
}
