/*
 * Checks the notification file: storing events, reading them back in order, removing one or all,
 * the limit of 1000 entries that drops the oldest, round trips through XmlSerializer and
 * DataContractSerializer, and a broken file. The state field gives each test a new sample state
 * and a new user folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using System.Xml.Serialization;
using SSI_Managed;
using Xunit;

namespace IxraDor.Tests
{
    public class NotificationsProviderTests
    {
        /// <summary>
        /// This field is never read. Field initializers run before the constructor body, so its
        /// environment variables are set by the time Management() runs.
        /// </summary>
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
            // Storing the empty event still reports success, but the read-back below shows it is
            // not kept.
            Assert.True(NotificationsProvider.SerializeStorageEvent(StorageEvent.Empty));
            Assert.Equal(new[] { failed, degraded }, NotificationsProvider.DeserializeStorageEvents());

            NotificationsProvider.RemoveNotificationFromXmlFile(failed);
            Assert.Equal(new[] { degraded }, NotificationsProvider.DeserializeStorageEvents());

            // With removeAll, the event argument may be null.
            NotificationsProvider.RemoveNotificationFromXmlFile(null, removeAll: true);
            Assert.Empty(NotificationsProvider.DeserializeStorageEvents());
        }

        [Fact]
        public void TheOldestEventsGoPastOneThousand()
        {
            var volume = management.Volumes.Values.Single();
            var first = StorageEvent.CreateVolumeCreatedEvent(volume);
            NotificationsProvider.SerializeStorageEvent(first);
            // The file is rebuilt as 999 copies named "older" before the one real event, 1000
            // entries in all. LINQ to XML copies an element that already has a parent, so each
            // repeat is a separate entry.
            var file = XElement.Load(NotificationsProvider.GetFilePath());
            var copy = new XElement(file.Elements().Single());
            copy.Element("Id")!.Value = "older";
            file.AddFirst(Enumerable.Repeat(copy, 999));
            file.Save(NotificationsProvider.GetFilePath());

            var latest = StorageEvent.CreateVolumeDeletedEvent(volume);
            // Adding one more event makes 1001 entries. The asserts show the oldest is dropped:
            // latest is last and first is just before it.
            Assert.True(NotificationsProvider.SerializeStorageEvent(latest));

            var events = NotificationsProvider.DeserializeStorageEvents();
            Assert.True(events.Count <= 1000);
            Assert.Equal(latest, events.Last());
            Assert.Equal(first, events[^2]);
        }

        [Fact]
        public void EventsKeepTheirContentThroughTheXmlAndDataContractSerializers()
        {
            var volume = management.Volumes.Values.Single();
            var created = StorageEvent.CreateVolumeCreatedEvent(volume);
            var noData = new StorageEvent(EventSeverity.Info, EventType.VolumeDeleted, volume.Id);
            var list = new XmlSerializer(typeof(List<StorageEvent>));
            var text = new StringWriter();
            list.Serialize(text, new List<StorageEvent> { noData, created });

            var read = (List<StorageEvent>)list.Deserialize(new StringReader(text.ToString()));
            Assert.Equal(new[] { noData, created }, read);
            // Finding the event in a HashSet shows that a read-back copy has the same hash code as
            // well as being equal.
            Assert.Contains(created, new HashSet<StorageEvent>(read));

            var contract = new DataContractSerializer(typeof(StorageEvent));
            var stream = new MemoryStream();
            contract.WriteObject(stream, created);
            // The stream has to be rewound after writing, or ReadObject would start at its end.
            stream.Position = 0;
            Assert.Equal(created, contract.ReadObject(stream));
        }

        [Fact]
        public void AnUnreadableFileReadsAsNoEvents()
        {
            // The root element is never closed, and reading gives an empty list rather than an
            // exception.
            File.WriteAllText(NotificationsProvider.GetFilePath(), "<Notifications>");
            Assert.Empty(NotificationsProvider.DeserializeStorageEvents());
        }
    }
}
