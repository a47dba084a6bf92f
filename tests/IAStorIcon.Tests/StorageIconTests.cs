using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Components;
using IAStorIcon.Properties;
using IxraDor;
using Xunit;

namespace IAStorIcon.Tests
{
    public class StorageIconTests
    {
        /// <summary>
        /// Change matches the Id attribute as text, so these must be written exactly as in
        /// sample-state.xml, braces and upper case included.
        /// </summary>
        private const string VolumeId = "{1A2B3C4D-0000-0000-0000-000000000101}";
        private const string DriveId = "{1A2B3C4D-0000-0000-0000-000000001001}";
        private const string VmdControllerId = "{6B29FC40-CA47-1067-B31D-00DD010662DA}";

        [Fact]
        public void IconFollowsTheSystemStateAndShowsNoServiceWithoutTheDriver()
        {
            var bed = new TrayTestBed();
            using (var icon = new StorageIcon())
            {
                Assert.True(icon.IconForm.IsIconVisible);
                Assert.Same(Resources.TrayDiskNormal, TrayTestBed.TrayIcon(icon));

                bed.Change(VolumeId, "State", "Degraded");
                // TrayIcon returns object, so == here compares references, just as Assert.Same
                // does above.
                TrayTestBed.WaitFor(() => TrayTestBed.TrayIcon(icon) == Resources.TrayDiskWarning);

                bed.Change(VolumeId, "State", "Failed");
                TrayTestBed.WaitFor(() => TrayTestBed.TrayIcon(icon) == Resources.TrayDiskError);
            }

            File.Delete(bed.StatePath);
            using (var icon = new StorageIcon())
            {
                Assert.Same(Resources.TrayNoServiceWarning, TrayTestBed.TrayIcon(icon));
            }
        }

        [Fact]
        public void StorageEventIsSavedAndLoggedWhereTheSettingsShowIt()
        {
            var bed = new TrayTestBed(new UserSettings { ShowWarning = false });
            using var icon = new StorageIcon();

            bed.Change(VolumeId, "State", "Degraded");
            bed.Change(DriveId, "Status", "Failed");
            TrayTestBed.WaitFor(() => TrayTestBed.EventLogText().Contains("The disk on Controller 0, Port 1 has failed."));

            var events = NotificationsProvider.DeserializeStorageEvents();
            Assert.Equal(new[] { EventType.VolumeDegraded, EventType.DriveFailed }, events.Select(@event => @event.Type).ToArray());
            var log = TrayTestBed.EventLogText();
            // The saved events above show that the degraded volume was handled, so its missing log
            // line comes from ShowWarning = false, not from timing.
            Assert.DoesNotContain("Volume Volume_0000 is degraded.", log);
        }

        [Fact]
        public void MailGoesToTheRecipientsForTheEnabledSeverities()
        {
            using var listener = new MailListener();
            var bed = new TrayTestBed(new UserSettings
            {
                EmailErrors = true,
                SmtpHost = "127.0.0.1",
                Port = listener.Port,
                SenderAddress = "vroc@localhost",
                RecipientAddress1 = "admin@localhost",
                RecipientAddress3 = "operator@localhost",
            });
            using var icon = new StorageIcon();

            bed.Change(VolumeId, "State", "Degraded");
            // Waiting until the degraded event is saved keeps it apart from the failure; with only
            // EmailErrors set, the warning must send no mail, which Single below checks.
            TrayTestBed.WaitFor(() => NotificationsProvider.DeserializeStorageEvents().Any());
            bed.Change(VolumeId, "State", "Failed");
            TrayTestBed.WaitFor(() => listener.Messages.Count > 0);

            var message = listener.Messages.Single();
            Assert.Contains("To: admin@localhost, operator@localhost", message);
            Assert.Contains("Subject: Intel(R) VROC error on " + Environment.MachineName, message);
            // The listener stored lines with AppendLine, so where Environment.NewLine is \n the
            // first blank line ends the headers; the body lines after it are joined and decoded as
            // base64 UTF-8 text.
            var body = Encoding.UTF8.GetString(Convert.FromBase64String(string.Concat(message.Split(new[] { "\n\n" }, 2, StringSplitOptions.None)[1].Split('\n'))));
            Assert.StartsWith("Volume Volume_0000 has failed.", body);
            Assert.Contains("System Report", body);
            Assert.Contains("Serial number: PHLJ000100AB1P0FGN", body);
        }

        [Fact]
        public void TrialBalloonShowsAtStartAndExpiryTurnsTheIconToWarning()
        {
            var bed = new TrayTestBed();
            using var icon = new StorageIcon();
            TrayTestBed.WaitFor(() => TrayTestBed.BalloonShown("The Intel(R) VROC trial period is running: 87 days remain."));

            bed.Change(VmdControllerId, "TrialState", "ssi_ts_ended");
            TrayTestBed.WaitFor(() => TrayTestBed.TrayIcon(icon) == Resources.TrayDiskWarning);
            TrayTestBed.WaitFor(() => TrayTestBed.BalloonShown("The Intel(R) VROC trial period has expired."));
        }

        [Fact]
        public void ProgramReportsDegradedVolumesAtStartAndEndsWhenIconAndMailsAreOff()
        {
            var bed = new TrayTestBed(new UserSettings { ShowIcon = false, EmailWarnings = true });
            // The volume is changed before the program starts, so it is already degraded at
            // startup and has to be reported then.
            bed.Change(VolumeId, "State", "Degraded");
            // With UseShellExecute off, the child inherits this process's environment, so it uses
            // the bed's state file, settings folder and event log.
            using var program = Process.Start(new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IAStorIcon.exe")) { UseShellExecute = false });
            try
            {
                TrayTestBed.WaitFor(() => NotificationsProvider.DeserializeStorageEvents().Any(@event => @event.Type == EventType.VolumeDegraded));
                Assert.False(program.HasExited);

                // Mono's file watcher takes a moment to start watching.
                Thread.Sleep(1000);
                // The icon stays off and no mail is enabled now, so the program is expected to end
                // by itself.
                new UserSettings { ShowIcon = false }.Write();
                Assert.True(program.WaitForExit(15000));
            }
            finally
            {
                // The program is killed only if it outlived the check, so a failing test leaves no
                // program running.
                if (!program.HasExited)
                {
                    program.Kill();
                }
            }
        }

        [Fact]
        public void SystemStateMapsToTheEmailSeverity()
        {
            Assert.Equal(EventSeverity.Error, StorageIcon.SystemStateToEventSeverity(SystemState.Error));
            Assert.Equal(EventSeverity.Warning, StorageIcon.SystemStateToEventSeverity(SystemState.TrialExpired));
            Assert.Equal(EventSeverity.Info, StorageIcon.SystemStateToEventSeverity(SystemState.Trial));
        }
    }
}
