/*
 * Opens a Windows Explorer view of a path, doing the process start on a worker task. An existing
 * file is shown selected in its folder. Otherwise the path, or its parent when the path is not a
 * folder, is opened through the shell. Errors are logged, not thrown.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace Intel.Deployment.Framework
{
    public static class Launch
    {
        public static async Task Explorer(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    Log.WriteLine("Opening folder containing: " + path);
                    await Task.Run(() =>
                    {
                        using (Process explorer = new Process())
                        {
                            explorer.StartInfo.FileName = "explorer.exe";
                            // The "/select," switch makes Explorer open the containing folder with
                            // the file highlighted.
                            explorer.StartInfo.Arguments = "/select, " + path.WithQuotes();
                            explorer.StartInfo.UseShellExecute = true;
                            explorer.Start();
                        }
                    });
                    return;
                }
                else
                {
                    string directory = path;

                    // A path that is neither a file nor a folder falls back to its parent. For
                    // example, C:\Logs\missing.txt opens C:\Logs if that folder exists. GetParent
                    // gives null at a root, and Directory.Exists(null) returns false.
                    if (!Directory.Exists(directory))
                        directory = Directory.GetParent(directory)?.FullName;

                    if (Directory.Exists(directory))
                    {
                        Log.WriteLine("Opening folder: " + directory);
                        await Task.Run(() =>
                        {
                            using (Process open = new Process())
                            {
                                // With UseShellExecute and the "open" verb, the folder path itself
                                // is handed to the shell to open.
                                open.StartInfo.FileName = directory;
                                open.StartInfo.UseShellExecute = true;
                                open.StartInfo.Verb = "open";
                                open.Start();
                            }
                        });
                        return;
                    }
                }

                // Reached only when neither branch found an existing file or folder.
                Log.WriteLine("Unable to find file or folder: " + path);
            }
            catch (Exception ex) { Log.WriteException(ex); }
        }
    }
}
