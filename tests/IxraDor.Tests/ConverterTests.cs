/*
 * Checks how drives are shown: the port and link rate for each drive type, the location and status
 * of a drive owned by another controller, drive event messages, and severity names. Each test gets
 * a new copy of the sample state through the state field. Any edit made with Change has to come
 * before StandInState.Management(), because the management object reads the file when it is built.
 */
using System;
using System.Linq;
using IxraDor.DataConverters;
using SSI_Managed;
using Xunit;
using static L10N.CultureSupport;

namespace IxraDor.Tests
{
    public class ConverterTests
    {
        /// <summary>
        /// Ids of two drives in the sample state, written in the same braced form as the file's Id
        /// attributes.
        /// </summary>
        private const string NvmeId = "{1A2B3C4D-0000-0000-0000-000000001001}";
        private const string SataId = "{1A2B3C4D-0000-0000-0000-000000002001}";

        /// <summary>
        /// A field initializer runs for each test instance, so the copy of the state and its
        /// environment variables are in place before the test body runs.
        /// </summary>
        private readonly StandInState state = new StandInState();

        [Fact]
        public void PortAndLinkRateFollowTheDriveType()
        {
            // With its link width set to 0, this drive shows 8 Gb/s, while the other NVMe drive,
            // left unchanged, shows 32 Gb/s.
            state.Change(xml => StandInState.Element(xml, NvmeId).SetAttributeValue("NegotiatedLinkWidth", "0"));
            var management = StandInState.Management();
            var nvme = Drive(management, NvmeId);
            var sata = Drive(management, SataId);

            // The port number comes from a different part of the SCSI address for each type: the
            // target for NVMe and the bus for SATA.
            Assert.Equal(nvme.ScsiAddress.Target, nvme.GetDrivePortNumber());
            Assert.Equal(sata.ScsiAddress.Bus, sata.GetDrivePortNumber());
            Assert.Equal("8 Gb/s", nvme.GetNegotiatedLinkRateDisplay(EnglishCulture));
            Assert.Equal("32 Gb/s", Drive(management, "{1A2B3C4D-0000-0000-0000-000000001002}").GetNegotiatedLinkRateDisplay(EnglishCulture));
            Assert.Equal("6 Gb/s", sata.GetNegotiatedLinkRateDisplay(EnglishCulture));
        }

        [Fact]
        public void DriveOfAnotherControllerHasNoPort()
        {
            state.Change(xml => StandInState.Element(xml, SataId).SetAttributeValue("Status", "SSI_DRIVE_STATUS_MEMBER_OTHER_CONTROLLER"));
            var management = StandInState.Management();
            // A drive owned by another controller shows Unknown for both the controller number and
            // the port.
            Assert.Equal("Intel(R) Virtual RAID on CPU SATA Controller Unknown, Port Unknown", Drive(management, SataId).GetLocationDisplay(management, EnglishCulture));
            Assert.Equal("Member of another controller", Drive(management, SataId).GetDriveStatusDisplay(EnglishCulture));
        }

        [Fact]
        public void DriveEventMessagesNameTypeAndUsageAndUnknownTypesThrow()
        {
            var management = StandInState.Management();
            var removed = StorageEvent.CreateRemovedDriveEvent(Drive(management, SataId));
            Assert.Equal("A disk (available) was removed.", removed.GetMessage(EnglishCulture));
            var unhandled = new StorageEvent(EventSeverity.Warning, EventType.DriveAdded, SSI_Managed.Guid.Empty, "1");
            // An event type that GetMessage has no text for throws ArgumentOutOfRangeException
            // instead of returning a message.
            Assert.Throws<ArgumentOutOfRangeException>(() => unhandled.GetMessage(EnglishCulture));
        }

        [Fact]
        public void SeverityNamesFallBackToUnknown()
        {
            Assert.Equal("Information", EventSeverity.Info.NotificationSeverityToString(EnglishCulture));
            Assert.Equal("Unknown", EventSeverity.None.NotificationSeverityToString(EnglishCulture));
        }

        /// <summary>
        /// Single() throws if no drive, or more than one, has the id. The id's ToString text must
        /// match the given string exactly.
        /// </summary>
        private static Drive Drive(StorageManagementBase management, string id) =>
            management.Drives.Values.Single(drive => drive.Id.ToString() == id);
    }
}
