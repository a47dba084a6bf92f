/*
 * Checks the system report that SystemReportProvider gathers from the sample state. The report has
 * three parts: system information with an optional title, software, and hardware. The hardware
 * part lists arrays, volumes, spares and drives with their locations and serial numbers. With the
 * state's contents removed, the hardware part is an empty string.
 */
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using SSI_Managed;
using Xunit;

namespace IxraDor.Tests
{
    public class SystemReportProviderTests
    {
        private readonly StandInState state = new StandInState();

        [Fact]
        public async Task ReportListsTheControllersArraysVolumesAndDrives()
        {
            var management = StandInState.Management();
            // insertHeader adds the "System Report" title in front of the system information part.
            var reports = await new SystemReportProvider(management).GatherSystemReport(L10N.CultureSupport.EnglishCulture, insertHeader: true);

            Assert.Equal(3, reports.Length);
            Assert.StartsWith("System Report\n\nSystem Information", reports[0].ToString());
            var software = reports[1].ToString();
            Assert.Contains("Storage controller: Intel(R) Volume Management Device NVMe RAID Controller", software);
            Assert.Contains("Intel(R) VROC driver version: 8.5.0.1592", software);
            var hardware = reports[2].ToString();
            Assert.Contains("Array: Array_0000", hardware);
            Assert.Contains("Volume: Volume_0000", hardware);
            Assert.Contains("Type: RAID 1", hardware);
            Assert.Contains("Size: 476.93 GB", hardware);
            Assert.Contains("SKU mode: Hardware VMD", hardware);
            Assert.Contains("Number of spares: 1", hardware);
            Assert.Contains("Spare: PHLJ000300AB1P0FGN", hardware);
            Assert.Contains("Disk location: Intel(R) Virtual RAID on CPU SATA Controller 1, Port 1", hardware);
            Assert.Contains("Type: SATA SSD", hardware);
            Assert.Contains("Disk location: Intel(R) Volume Management Device NVMe RAID Controller 0, Port 2", hardware);
            Assert.Contains("Socket number: 1", hardware);
            // Every loaded drive must appear by its serial number, so no drive is left out of the
            // hardware part.
            foreach (var drive in management.Drives.Values)
            {
                Assert.Contains("Serial number: " + drive.SerialNumber, hardware);
            }
        }

        [Fact]
        public async Task ReportWithoutControllersHasNoHardwarePart()
        {
            // RemoveNodes empties the root, so there are no controllers, arrays, volumes or
            // drives. The edit comes before Management() so the new object reads the empty state.
            state.Change(xml => xml.RemoveNodes());
            // Without insertHeader and with the invariant culture, only the empty hardware part is
            // checked.
            var reports = await new SystemReportProvider(StandInState.Management()).GatherSystemReport(CultureInfo.InvariantCulture);
            Assert.Equal(string.Empty, reports[2].ToString());
        }
    }
}
