using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using Components;
using IAStorIcon;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IAStorIcon.Tests
{
    /// <summary>
    /// One user folder for the test run (the tray keeps its settings provider for the process), a fresh copy of the
    /// sample state file for each test, and Mono's event log in files.
    /// </summary>
    public sealed class TrayTestBed
    {
        public static readonly string UserFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "iastoricon-" + Guid.NewGuid())).FullName;

        public TrayTestBed(UserSettings settings = null)
        {
            // These variables are set before the folder is cleared and the settings are written,
            // so those steps and any program started later see the same locations.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", UserFolder);
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + EventLogFolder);
            // Only the files at the top of the application data folder are removed, which clears
            // what the previous test left there.
            foreach (var file in Directory.GetFiles(PathProvider.GetUserApplicationDataDirectory()))
            {
                File.Delete(file);
            }

            if (Directory.Exists(EventLogFolder))
            {
                // The folder is deleted whole, so EventLogText reads only what this test logs.
                Directory.Delete(EventLogFolder, recursive: true);
            }

            (settings ?? new UserSettings()).Write();
            StatePath = Path.Combine(UserFolder, "state.xml");
            // The copy overwrites the old file, so edits from an earlier test's Change do not
            // carry over.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-state.xml"), StatePath, overwrite: true);
            Environment.SetEnvironmentVariable("SSI_STANDIN_STATE", StatePath);
        }

        public static string EventLogFolder => Path.Combine(UserFolder, "eventlog");

        public string StatePath { get; }

        public void Change(string id, string attribute, string value)
        {
            var state = XElement.Load(StatePath);
            foreach (var element in state.Elements())
            {
                if ((string)element.Attribute("Id") == id)
                {
                    element.SetAttributeValue(attribute, value);
                }
            }

            state.Save(StatePath);
        }

        public static string EventLogText() =>
            Directory.Exists(EventLogFolder)
                ? string.Join("\n", Directory.GetFiles(EventLogFolder, "*", SearchOption.AllDirectories).Select(File.ReadAllText))
                : string.Empty;

        public static object TrayIcon(StorageIcon icon) =>
            ((NotifyIcon)typeof(IconForm).GetField("notifyIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(icon.IconForm)).Icon;

        // Mono shows a balloon tip as a form of its own that bears the message.
        public static bool BalloonShown(string message) =>
            Application.OpenForms.Cast<Form>().Any(form => form.Text == message);

        // Pumps the form's messages until the condition holds.
        public static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                // The condition is checked first, so the method returns at once when it already
                // holds; after 15 seconds the assertion fails the test.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(15), "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }
    }

    /// <summary>A mail listener on 127.0.0.1 that takes the messages of plain SMTP sessions.</summary>
    public sealed class MailListener : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which Port reads back once the listener has
        /// started.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public MailListener()
        {
            listener.Start();
            Task.Run(Serve);
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public List<string> Messages { get; } = new List<string>();

        /// <summary>
        /// Stopping the listener makes the pending accept fail, which ends the Serve loop.
        /// </summary>
        public void Dispose() => listener.Stop();

        private async Task Serve()
        {
            while (true)
            {
                using var client = await listener.AcceptTcpClientAsync();
                using var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                writer.WriteLine("220 localhost");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.StartsWith("DATA", StringComparison.OrdinalIgnoreCase))
                    {
                        writer.WriteLine("354 go on");
                        var message = new StringBuilder();
                        // The lines up to the lone dot make up the message; the loop then falls
                        // through to 250 OK, the reply to the finished DATA.
                        while ((line = reader.ReadLine()) != ".")
                        {
                            message.AppendLine(line);
                        }

                        // Messages is locked because the test thread reads it while this task adds
                        // to it.
                        lock (Messages)
                        {
                            Messages.Add(message.ToString());
                        }
                    }
                    else if (line.StartsWith("QUIT", StringComparison.OrdinalIgnoreCase))
                    {
                        writer.WriteLine("221 bye");
                        break;
                    }

                    writer.WriteLine("250 OK");
                }
            }
        }
    }
}
