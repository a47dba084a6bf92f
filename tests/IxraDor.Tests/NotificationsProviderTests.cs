using System.IO;
using System.Linq;
using System.Xml.Linq;
using SSI_Managed;
using Xunit;

namespace IxraDor.Tests
{
    public class NotificationsProviderTests
    {
        private readonly StandInState state = new StandInState();
        private readonly StorageManagementBase management;

        public NotificationsProviderTests()
        {
            management = StandInState.Management();
        }

        [Fact]
        public void EventsAreWrittenReadBackAndRemovedOneAndAll()
        {
            var drive = management.Drives.Values.OfType<VmdDrive>().First();
            var volume = management.Volumes.Values.Single();
            var failed = StorageEvent.CreateDriveFailedEvent(drive);
            var degraded = StorageEvent.CreateVolumeDegradedEvent(volume);

            Assert.True(NotificationsProvider.SerializeStorageEvent(failed));
            Assert.True(NotificationsProvider.SerializeStorageEvent(degraded));
            Assert.True(NotificationsProvider.SerializeStorageEvent(StorageEvent.Empty));
            Assert.Equal(new[] { failed, degraded }, NotificationsProvider.DeserializeStorageEvents());

            NotificationsProvider.RemoveNotificationFromXmlFile(failed);
            Assert.Equal(new[] { degraded }, NotificationsProvider.DeserializeStorageEvents());

            NotificationsProvider.RemoveNotificationFromXmlFile(null, removeAll: true);
            Assert.Empty(NotificationsProvider.DeserializeStorageEvents());
        }

        [Fact]
        public void TheOldestEventsGoPastOneThousand()
        {
            var volume = management.Volumes.Values.Single();
            var first = StorageEvent.CreateVolumeCreatedEvent(volume);
            NotificationsProvider.SerializeStorageEvent(first);
            var file = XElement.Load(NotificationsProvider.GetFilePath());
            var copy = new XElement(file.Elements().Single());
            copy.Element("Id")!.Value = "older";
            file.AddFirst(Enumerable.Repeat(copy, 999));
            file.Save(NotificationsProvider.GetFilePath());

            var latest = StorageEvent.CreateVolumeDeletedEvent(volume);
            Assert.True(NotificationsProvider.SerializeStorageEvent(latest));

            var events = NotificationsProvider.DeserializeStorageEvents();
            Assert.True(events.Count <= 1000);
            Assert.Equal(latest, events.Last());
            Assert.Equal(first, events[^2]);
        }

        [Fact]
        public void AnUnreadableFileReadsAsNoEvents()
        {
            File.WriteAllText(NotificationsProvider.GetFilePath(), "<Notifications>");
            Assert.Empty(NotificationsProvider.DeserializeStorageEvents());
        }
    }
}
