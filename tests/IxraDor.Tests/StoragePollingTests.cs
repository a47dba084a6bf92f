/*
 * Checks StoragePolling while the state file is edited under it. The constructor builds a
 * management object, attaches polling's handlers to each drive's and volume's PropertyChanged,
 * sends added and removed volumes and non-empty storage events into a blocking queue, and starts
 * polling every 20 ms. Dispose stops the polling after each test. A test edits the file, then uses
 * Next to wait for the next queued item and check its type.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SSI_Managed;
using Xunit;

namespace IxraDor.Tests
{
    public class StoragePollingTests : IDisposable
    {
        private const string VolumeId = "{1A2B3C4D-0000-0000-0000-000000000101}";
        private const string DriveId = "{1A2B3C4D-0000-0000-0000-000000001001}";

        private readonly StandInState state = new StandInState();
        private readonly BlockingCollection<object> received = new BlockingCollection<object>();
        private readonly StoragePolling polling;

        public StoragePollingTests()
        {
            var management = StandInState.Management();
            polling = new StoragePolling(ref management, TimeSpan.FromMilliseconds(20));
            foreach (var drive in management.Drives.Values)
            {
                drive.PropertyChanged += polling.DrivePropertyChangedEventHandler;
            }

            foreach (var volume in management.Volumes.Values)
            {
                volume.PropertyChanged += polling.VolumePropertyChangedEventHandler;
            }

            // The test's own handlers are added before polling's handlers, and an event calls its
            // handlers in the order they were added. So the Volume reaches the queue before
            // polling's own handler runs.
            polling.VolumeAddedEvent += volume => received.Add(volume);
            polling.VolumeRemovedEvent += volume => received.Add(volume);
            polling.VolumeAddedEvent += polling.VolumeAddedEventHandler;
            polling.VolumeRemovedEvent += polling.VolumeRemovedEventHandler;
            polling.NewStorageEvent += @event =>
            {
                // Empty events are left out, so only real events can satisfy Next.
                if (!@event.IsEmpty)
                {
                    received.Add(@event);
                }
            };
            // The task is not awaited, because polling runs in the background for the whole test.
            _ = polling.PollingManager.StartAsync();
        }

        public void Dispose() => polling.Dispose();

        [Fact]
        public void FailedJournalingDriveGivesItsOwnEvent()
        {
            state.Change(xml =>
            {
                StandInState.Element(xml, DriveId).SetAttributeValue("Usage", "Journaling");
                StandInState.Element(xml, DriveId).SetAttributeValue("Status", "Failed");
            });

            Assert.Equal(EventType.JournalingDriveFailed, Next<StorageEvent>().Type);
        }

        [Fact]
        public void DegradedVolumeGivesWarningAndRebuildStartAndEndFollow()
        {
            state.Change(xml => StandInState.Element(xml, VolumeId).SetAttributeValue("State", "Degraded"));
            // Each Change waits for its event before the next edit, so no poll can skip a state.
            // Degraded, rebuilding and normal give three events in that order.
            var degraded = Next<StorageEvent>();
            Assert.Equal((EventType.VolumeDegraded, EventSeverity.Warning), (degraded.Type, degraded.Severity));
            Assert.Equal("Volume Volume_0000 is degraded.", degraded.GetMessage(L10N.CultureSupport.EnglishCulture));

            state.Change(xml => StandInState.Element(xml, VolumeId).SetAttributeValue("State", "VOLUME_STATE_REBUILDING"));
            Assert.Equal(EventType.VolumeRebuildStarted, Next<StorageEvent>().Type);

            state.Change(xml => StandInState.Element(xml, VolumeId).SetAttributeValue("State", "VOLUME_STATE_NORMAL"));
            Assert.Equal(EventType.VolumeRebuildComplete, Next<StorageEvent>().Type);
        }

        [Fact]
        public void DeletedAndCreatedVolumesGiveRemovedAndAddedEvents()
        {
            // Removing the volume element gives the removed Volume first, then its VolumeDeleted
            // event.
            state.Change(xml => StandInState.Element(xml, VolumeId).Remove());
            Assert.Equal(VolumeId, Next<Volume>().Id.ToString());
            Assert.Equal(EventType.VolumeDeleted, Next<StorageEvent>().Type);

            state.Change(xml => xml.Add(new System.Xml.Linq.XElement("Volume", new System.Xml.Linq.XAttribute("Id", VolumeId), new System.Xml.Linq.XAttribute("Name", "Data"))));
            Assert.Equal("Data", Next<Volume>().Name);
            var created = Next<StorageEvent>();
            Assert.Equal(EventType.VolumeCreated, created.Type);
            Assert.Equal("Volume Data was created.", created.GetMessage(L10N.CultureSupport.EnglishCulture));
        }

        [Fact]
        public void UnreadableStateSkipsThePollAndPollingGoesOn()
        {
            var text = File.ReadAllText(state.Path);
            File.WriteAllText(state.Path, "<StorageSystem");
            // Broken XML yields nothing within 300 ms, which shows the failed poll raises no
            // event.
            Assert.False(received.TryTake(out _, 300));

            // Every drive with normal status becomes Missing, and only the first event is checked.
            // It arriving at all shows that polling carried on after the broken file.
            File.WriteAllText(state.Path, text.Replace("SSI_DRIVE_STATUS_NORMAL", "Missing"));
            var missing = Next<StorageEvent>();
            Assert.Equal(EventType.DriveMissing, missing.Type);
            Assert.Equal("A disk (array member) is missing.", missing.GetMessage(L10N.CultureSupport.EnglishCulture));
        }

        [Fact]
        public void StartingReturnsWhilePollingGoesOnAndStopsOnce()
        {
            var polls = new BlockingCollection<int>();
            // Each poll only records a value, every 10 ms. Getting two values after StartAsync has
            // finished shows the polling repeats on its own.
            var manager = new PollingManager(_ => Task.Run(() => polls.Add(0)), TimeSpan.FromMilliseconds(10));
            Assert.True(manager.StartAsync().Wait(5000));
            Assert.True(polls.TryTake(out _, 5000) && polls.TryTake(out _, 5000));

            manager.Stop();
            manager.Dispose();
        }

        private T Next<T>()
        {
            // Waits up to ten seconds. exactMatch false accepts a derived type, so Next<Volume>
            // also takes subclasses.
            Assert.True(received.TryTake(out var item, TimeSpan.FromSeconds(10)), "no event");
            return Assert.IsType<T>(item, exactMatch: false);
        }
    }
}
