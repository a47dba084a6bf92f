/*
 * Builds a localized plain-text system report in three sections. The sections are system data
 * (operating system, computer, processor and BIOS, read through WMI), software data (application
 * version, culture and per-controller driver versions) and hardware data (arrays, volumes,
 * controllers and drives from the shared storage management object). GatherSystemReport starts the
 * three section builders, awaits them together, can prepend a report header, and trims one
 * trailing line break from each non-empty section. Every builder does its work synchronously and
 * returns a completed task, so all the work runs while the task arrays are being built. Each line
 * is a ResourceManagerUI label looked up in the given culture, followed by its value.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using IxraDor.DataConverters;
using static L10N.CultureSupport;
using SSI_Managed;
using Array = SSI_Managed.Array;

namespace IxraDor;

public class SystemReportProvider
{
    /// <summary>
    /// Source of the controllers, arrays, volumes and drives read by the software and hardware
    /// builders. The constructor stores it without a null check, so a null value fails only when
    /// those builders run.
    /// </summary>
    private readonly StorageManagementBase management;

    public SystemReportProvider(StorageManagementBase management)
    {
        this.management = management;
    }

    /// <summary>
    /// Joins the version label to the entry assembly's version. If there is no entry assembly, or
    /// it has no version, only the label is returned.
    /// </summary>
    public static string GetUxVersion(CultureInfo currentCulture)
    {
        System.Version? uxVersion = Assembly.GetEntryAssembly()?.GetName().Version;

        return string.Format(ResourceManagerUI.GetString("UT_1_0_17", currentCulture) + uxVersion?.ToString());
    }

    public async Task<StringBuilder[]> GatherSystemReport(CultureInfo currentCulture, bool insertHeader = false)
    {
        // A null culture falls back to the current thread's culture, so every later lookup and
        // number format has a culture to use.
        currentCulture ??= CultureInfo.CurrentCulture;

        // The array order is system, software, hardware, and the returned array keeps that order.
        // Index 0 is therefore always the system section, which is where the report header goes.
        Task<StringBuilder>[] tasks = new[]
        {
                GetSystemInformationAsync(currentCulture, insertHeader),
                GetSoftwareInformationAsync(currentCulture, insertHeader),
                GetHardwareInformationAsync(currentCulture, insertHeader)
            };

        StringBuilder[] reports = await Task.WhenAll(tasks).ConfigureAwait(false);

        if (insertHeader)
        {
            // The report header goes in front of the system section's own header, which that
            // section already wrote when insertHeader is true. The result is the report title, a
            // blank line, and then the section title.
            reports[0].Insert(0, ResourceManagerUI.GetString("UT_1_0_30", currentCulture) + "\n\n");
        }

        foreach (StringBuilder report in reports)
        {
            // Each non-empty section ends with an AppendLine, so it is at least one line break
            // long and the Remove cannot run out of range. On Windows, for example, the
            // two-character "\r\n" is cut from the end. The hardware section is empty when there
            // are no controllers, and this check keeps Remove from being called with a negative
            // start.
            if (report.Length > 0)
            {
                // Remove the last extra newline
                report.Remove(report.Length - Environment.NewLine.Length, Environment.NewLine.Length);
            }
        }

        return reports;
    }

    /// <summary>
    /// Takes a processor clock speed, which is MaxClockSpeed as read in
    /// GetProcessorInformationAsync. Values below 1000 are shown as whole numbers with the
    /// UT_1_0_75 suffix. Larger values are divided by 1000 as a float and get the UT_1_0_76 suffix.
    /// For example, 3400 prints as "3.4" under en-US and "3,4" under de-DE, and 950 prints as
    /// "950".
    /// </summary>
    private static string FormatSpeed(long speed, CultureInfo currentCulture)
    {
        if (speed < 1000)
        {
            return speed.ToString(currentCulture) + ResourceManagerUI.GetString("UT_1_0_75", currentCulture);
        }
        else
        {
            return (speed / 1000.0f).ToString(currentCulture) + ResourceManagerUI.GetString("UT_1_0_76", currentCulture);
        }
    }

    /// <summary>
    /// Writes one line per Win32_BIOS instance, giving the manufacturer and the SMBIOS version
    /// after one label. A missing property interpolates as empty text. The report is complete
    /// before the using block disposes the searcher.
    /// </summary>
    private static Task<StringBuilder> GetBiosInformationAsync(CultureInfo currentCulture)
    {
        StringBuilder report = new StringBuilder();

        using (ManagementObjectSearcher biosSearcher = new ManagementObjectSearcher(new ObjectQuery("SELECT * FROM Win32_BIOS")))
        {
            foreach (ManagementObject bios in biosSearcher.Get())
            {
                report.AppendLine($"{ResourceManagerUI.GetString("UT_1_0_24", currentCulture)}{bios["Manufacturer"]}, {bios["SMBIOSBIOSVersion"]}");
            }

            return Task.FromResult(report);
        }
    }

    private static Task<StringBuilder> GetComputerInformationAsync(CultureInfo currentCulture)
    {
        StringBuilder report = new StringBuilder();

        // Writes a manufacturer line and a model line for each Win32_ComputerSystem instance. A
        // null property becomes null through ?.ToString() and concatenates as empty text.
        using (ManagementObjectSearcher computerSearcher = new ManagementObjectSearcher(new ObjectQuery("SELECT * FROM Win32_ComputerSystem")))
        {
            foreach (ManagementObject computer in computerSearcher.Get())
            {
                report.AppendLine(ResourceManagerUI.GetString("UT_1_0_21", currentCulture) + computer["Manufacturer"]?.ToString());
                report.AppendLine(ResourceManagerUI.GetString("UT_1_0_22", currentCulture) + computer["Model"]?.ToString());
            }

            return Task.FromResult(report);
        }
    }

    private static Task<StringBuilder> GetOperatingSystemInformationAsync(CultureInfo currentCulture)
    {
        StringBuilder report = new StringBuilder();

        using (ManagementObjectSearcher operatingSystemSearcher = new ManagementObjectSearcher(new ObjectQuery("SELECT * FROM Win32_OperatingSystem")))
        {
            foreach (ManagementObject operatingSystem in operatingSystemSearcher.Get())
            {
                report.AppendLine(ResourceManagerUI.GetString("UT_1_0_18", currentCulture) + operatingSystem["Caption"]?.ToString());
                // The version line mixes sources. The WMI Version string is followed by the
                // service pack and build number from .NET's Environment.OSVersion, which come from
                // the runtime and not from the WMI object.
                report.AppendLine($"{ResourceManagerUI.GetString("UT_1_0_19", currentCulture)}{operatingSystem["Version"]} {Environment.OSVersion.ServicePack} {Environment.OSVersion.Version.Build}");
                report.AppendLine(ResourceManagerUI.GetString("UT_1_0_20", currentCulture) + operatingSystem["CSName"]?.ToString());
            }

            return Task.FromResult(report);
        }
    }

    private static Task<StringBuilder> GetProcessorInformationAsync(CultureInfo currentCulture)
    {
        StringBuilder report = new StringBuilder();

        // Writes one line per Win32_Processor instance, so a machine with several sockets gets
        // several lines.
        using (ManagementObjectSearcher processorSearcher = new ManagementObjectSearcher(new ObjectQuery("SELECT * FROM Win32_Processor")))
        {
            foreach (ManagementObject processor in processorSearcher.Get())
            {
                // A missing MaxClockSpeed becomes 0L, which prints as "0" with the smaller-unit
                // suffix. The culture is passed to Convert.ToInt64 only as its format provider.
                report.AppendLine($"{ResourceManagerUI.GetString("UT_1_0_23", currentCulture)}{processor["Manufacturer"]} {processor["Caption"]} {FormatSpeed(Convert.ToInt64(processor["MaxClockSpeed"] ?? 0L, currentCulture), currentCulture)}");
            }

            return Task.FromResult(report);
        }
    }

    /// <summary>
    /// Joins the OS, computer, processor and BIOS parts in that fixed order. There is no separator
    /// between parts, because each part already ends every line with a line break.
    /// </summary>
    private static async Task<StringBuilder> GetSystemInformationAsync(CultureInfo currentCulture, bool insertHeader = false)
    {
        Task<StringBuilder>[] tasks = new[]
        {
                GetOperatingSystemInformationAsync(currentCulture),
                GetComputerInformationAsync(currentCulture),
                GetProcessorInformationAsync(currentCulture),
                GetBiosInformationAsync(currentCulture)
            };

        StringBuilder[] results = await Task.WhenAll(tasks).ConfigureAwait(false);
        StringBuilder allResults = new StringBuilder();

        // With a header, the section starts with its title line and a blank line.
        // GatherSystemReport may then put the report title in front of this.
        if (insertHeader)
        {
            allResults.AppendLine(ResourceManagerUI.GetString("H_1_0_235", currentCulture));
            allResults.AppendLine();
        }

        foreach (StringBuilder result in results)
        {
            allResults.Append(result);
        }

        return allResults;
    }

    /// <summary>
    /// Lists arrays controller by controller, with controllers in descending DeviceId order, the
    /// same order the other storage builders use. Arrays on each controller are listed by name. An
    /// array with no member volumes or no member drives gets no block at all.
    /// </summary>
    private StringBuilder GetArrayInformation(CultureInfo currentCulture)
    {
        StringBuilder report = new StringBuilder();

        foreach (Controller controller in management.Controllers.Values.OrderByDescending(controller => controller.DeviceId))
        {
            foreach (Array array in controller.GetControllerMemberArrays(management).OrderBy(array => array.Name))
            {
                Volume[] volumes = array.GetArrayMemberVolumes(management).OrderBy(volume => volume.Name).ToArray();
                Drive[] drives = array.GetArrayMemberDrives(management).OrderBy(drive => drive.ScsiAddress).ToArray();

                if (volumes.Length != 0 && drives.Length != 0)
                {
                    report.AppendLine(ResourceManagerUI.GetString("UT_3_0_53", currentCulture) + array.Name);
                    report.AppendLine(ResourceManagerUI.GetString("UT_1_0_11", currentCulture) + ArrayConverters.GetDisplayTotalSize(array.TotalSize, currentCulture));
                    report.AppendLine(ResourceManagerUI.GetString("UT_1_0_36", currentCulture) + ArrayConverters.GetDisplayFreeSize(array.FreeSize, currentCulture));
                    // This count comes from every volume in the management object whose ArrayId
                    // matches the array. It is not taken from the length of the ordered member
                    // list below, so the two come from separate lookups.
                    int volumesNumber = management.Volumes.Values.Count(volume => volume.ArrayId.Equals(array.Id));
                    report.AppendLine(ResourceManagerUI.GetString("UT_1_0_39", currentCulture) + volumesNumber.ToString());

                    foreach (Volume volume in volumes)
                    {
                        // Volume names and the drive serial numbers further down share the
                        // UT_1_0_38 label. Which list a line belongs to is shown only by the count
                        // line that comes before it.
                        report.AppendLine(ResourceManagerUI.GetString("UT_1_0_38", currentCulture) + volume.Name);
                    }

                    int drivesNumber = management.Drives.Values.Count(drive => drive.ArrayId.Equals(array.Id));
                    report.AppendLine(ResourceManagerUI.GetString("UT_3_0_54", currentCulture) + drivesNumber.ToString());

                    foreach (Drive drive in drives)
                    {
                        report.AppendLine(ResourceManagerUI.GetString("UT_1_0_38", currentCulture) + drive.SerialNumber);
                    }

                    // The array write-cache line appears only for STORAGE_RAID controllers. Other
                    // controller types skip it.
                    if (controller.Type == ssi_controller_type.SSI_CONTROLLER_STORAGE_RAID)
                    {
                        report.AppendLine(ResourceManagerUI.GetString("UT_1_0_35", currentCulture) + ArrayConverters.GetWriteCacheDisplay(array.WriteCacheEnabled, currentCulture));
                    }

                    // A blank line ends each array block, which keeps blocks apart once sections
                    // are joined.
                    report.AppendLine();
                }
            }
        }

        return report;
    }

    /// <summary>
    /// Writes one block per controller, in descending DeviceId order. Each block gives the name and
    /// type, the volumes, the spares, several identity values, and then every member drive by
    /// serial number.
    /// </summary>
    private StringBuilder GetControllerInformation(CultureInfo currentCulture)
    {
        StringBuilder report = new StringBuilder();

        foreach (Controller controller in management.Controllers.Values.OrderByDescending(controller => controller.DeviceId))
        {
            Volume[] volumes = controller.GetControllerMemberVolumes(management).OrderBy(volume => volume.Name).ToArray();

            // U+200E, the left-to-right mark, is placed after the name. It keeps the name's text
            // direction when the label is in a right-to-left language.
            report.AppendLine(ResourceManagerUI.GetString("UT_3_0_17", currentCulture) + controller.Name + '\u200E');

            report.AppendLine(ResourceManagerUI.GetString("UT_3_0_18", currentCulture) + ControllerConverters.GetControllerTypeDisplay(controller, currentCulture));
            if (controller.Type == ssi_controller_type.SSI_CONTROLLER_VROC_SATA_RAID)
            {
                // Only VROC SATA RAID controllers get this line. The U_5_0_12 resource is a
                // composite format string that receives the hardware SKU mode text.
                report.AppendLine(string.Format(currentCulture, ResourceManagerUI.GetString("U_5_0_12", currentCulture), ControllerConverters.GetControllerHardwareSkuModeDisplay(controller, currentCulture)));
            }

            int volumesNumber = volumes.Length;
            report.AppendLine(ResourceManagerUI.GetString("UT_1_0_39", currentCulture) + volumesNumber.ToString());

            foreach (Volume volume in volumes)
            {
                report.AppendLine(ResourceManagerUI.GetString("UT_3_0_25", currentCulture) + volume.Name);
            }

            Drive[] drives = controller.GetControllerMemberDrives(management).OrderBy(drive => drive.ScsiAddress).ToArray();
            // Spares are drives whose Usage is SPARE, counted among this controller's member
            // drives ordered by SCSI address.
            Drive[] spareDrives = drives.Where(drive => drive.Usage == ssi_drive_usage.SSI_DRIVE_USAGE_SPARE).ToArray();
            int totalSparesNumber = spareDrives.Length;
            report.AppendLine(ResourceManagerUI.GetString("UT_3_0_22", currentCulture) + totalSparesNumber.ToString());

            foreach (Drive drive in spareDrives)
            {
                report.AppendLine(ResourceManagerUI.GetString("UT_3_0_23", currentCulture) + drive.SerialNumber);
            }

            // This count also requires Status UNUSED, so it is a subset of the spare count above.
            // For example, three spares with one unused print "3" here and "1" on the previous
            // count line.
            int dedicatedSpareDrivesNumber = drives.Count(drive => drive.Status == ssi_drive_status.SSI_DRIVE_STATUS_UNUSED && drive.Usage == ssi_drive_usage.SSI_DRIVE_USAGE_SPARE);
            report.AppendLine(ResourceManagerUI.GetString("UT_3_0_24", currentCulture) + dedicatedSpareDrivesNumber.ToString());
            report.AppendLine(ResourceManagerUI.GetString("UT_3_0_49", currentCulture) + ControllerConverters.GetControllerRohiDisplay(controller, currentCulture));
            report.AppendLine(ResourceManagerUI.GetString("UT_3_0_29", currentCulture) + ControllerConverters.GetControllerVendorIdDisplay(controller, currentCulture));
            report.AppendLine(ResourceManagerUI.GetString("UT_3_0_30", currentCulture) + ControllerConverters.GetControllerDeviceIdDisplay(controller, currentCulture));
            report.AppendLine(ResourceManagerUI.GetString("UT_3_0_43", currentCulture) + ControllerConverters.GetControllerHardwareRevisionDisplay(controller, currentCulture));

            // Every member drive is listed again by serial number, spares included, after the
            // identity lines.
            foreach (Drive drive in drives)
            {
                report.AppendLine(ResourceManagerUI.GetString("UT_3_0_55", currentCulture) + drive.SerialNumber);
            }

            report.AppendLine();
        }

        return report;
    }

    /// <summary>
    /// Walks every drive in the management object in SCSI-address order, not controller by
    /// controller, so drives with no controller appear too. CD-ROM drives get a short block with
    /// location, type and model. All other drives get the full block.
    /// </summary>
    private StringBuilder GetDriveInformation(CultureInfo currentCulture)
    {
        StringBuilder report = new StringBuilder();

        foreach (Drive drive in management.Drives.Values.OrderBy(drive => drive.ScsiAddress))
        {
            if (drive.Type == ssi_drive_type.SSI_DRIVE_CDROM)
            {
                report.AppendLine(ResourceManagerUI.GetString("UT_5_3_1", currentCulture) + DriveConverters.GetLocationDisplay(drive, management, currentCulture));
                report.AppendLine(ResourceManagerUI.GetString("UT_3_0_18", currentCulture) + DriveConverters.GetTypeDisplay(drive));
                report.AppendLine(ResourceManagerUI.GetString("UT_1_0_6", currentCulture) + drive.ModelNumber);
                report.AppendLine();
            }
            else
            {
                report.AppendLine(ResourceManagerUI.GetString("UT_3_0_37", currentCulture) + DriveConverters.GetLocationDisplay(drive, management, currentCulture));
                report.AppendLine(ResourceManagerUI.GetString("UT_1_0_1", currentCulture) + DriveConverters.GetDriveStatusDisplay(drive, currentCulture));
                report.AppendLine(ResourceManagerUI.GetString("UT_3_0_18", currentCulture) + DriveConverters.GetTypeDisplay(drive));
                report.AppendLine(ResourceManagerUI.GetString("UT_1_0_47", currentCulture) + DriveConverters.GetDriveUsageDisplay(drive, currentCulture));
                report.AppendLine(ResourceManagerUI.GetString("UT_1_0_7", currentCulture) + drive.SerialNumber);

                // For drives on an unsupported bus, the block ends after the serial number. The
                // blank line is written before continue so the next drive's block stays separate.
                if (drive.Status == ssi_drive_status.SSI_DRIVE_STATUS_UNSUPPORTED_BUS_DEVICE)
                {
                    report.AppendLine();
                    continue;
                }

                report.AppendLine(ResourceManagerUI.GetString("UT_1_0_11", currentCulture) + DriveConverters.GetDisplaySizeInGibiBytes(drive.TotalSize, currentCulture));
                report.AppendLine(ResourceManagerUI.GetString("UT_1_0_10", currentCulture) + DriveConverters.GetSystemDriveDisplay(drive, currentCulture));
                report.AppendLine(ResourceManagerUI.GetString("UT_1_0_35", currentCulture) + DriveConverters.GetDriveDataCacheDisplay(drive, currentCulture));
                report.AppendLine(ResourceManagerUI.GetString("UT_1_0_9", currentCulture) + DriveConverters.GetCommandQueuingTypeDisplay(drive, currentCulture));
                report.AppendLine(ResourceManagerUI.GetString("UT_1_0_6", currentCulture) + drive.ModelNumber);

                // The path id depends on the order of the drive-type enum. Types whose value is
                // greater than SSI_DRIVE_ATA report the SCSI target, while ATA and lower values
                // report the SCSI bus.
                uint pathId = drive.Type > ssi_drive_type.SSI_DRIVE_ATA ? drive.ScsiAddress.Target : drive.ScsiAddress.Bus;
                report.AppendLine(ResourceManagerUI.GetString("UT_3_0_44", currentCulture) + pathId.ToString());

                report.AppendLine(ResourceManagerUI.GetString("UT_1_0_8", currentCulture) + drive.FirmwareRevision);
                report.AppendLine(ResourceManagerUI.GetString("UT_1_0_12", currentCulture) + DriveConverters.GetSectorSizeDisplay(drive.PhysicalBlockSize, currentCulture));
                report.AppendLine(ResourceManagerUI.GetString("UT_1_0_13", currentCulture) + DriveConverters.GetSectorSizeDisplay(drive.LogicalBlockSize, currentCulture));
                if (drive.Type == ssi_drive_type.SSI_DRIVE_NVME)
                {
                    // This requires every NVMe drive object to be a VmdDrive. Any other type makes
                    // the cast throw InvalidCastException, and that stops the whole hardware
                    // section.
                    VmdDrive driveAsVmdDrive = (VmdDrive)drive;
                    report.AppendLine(ResourceManagerUI.GetString("U_8_0_45", currentCulture) + DriveConverters.GetSocketNumberDisplay(driveAsVmdDrive, currentCulture));
                    report.AppendLine(ResourceManagerUI.GetString("U_8_0_46", currentCulture) + driveAsVmdDrive.VmdControllerNumber);
                    report.AppendLine(ResourceManagerUI.GetString("U_8_0_47", currentCulture) + driveAsVmdDrive.RootPortOffset);
                    report.AppendLine(ResourceManagerUI.GetString("U_8_0_48", currentCulture) + driveAsVmdDrive.PhysicalSlotNumber);
                }

                // Unlike the other lines, this one puts two extra spaces between the label and its
                // value.
                report.AppendLine(ResourceManagerUI.GetString("U_8_0_111", currentCulture) + "  " + DriveConverters.GetPchConnectedDisplay(drive, currentCulture));

                report.AppendLine();
            }
        }

        return report;
    }

    /// <summary>
    /// When the management object has no controllers, this returns an empty builder. No header is
    /// written in that case, not even when one was requested, and GatherSystemReport then skips
    /// trimming this section.
    /// </summary>
    private Task<StringBuilder> GetHardwareInformationAsync(CultureInfo currentCulture, bool insertHeader = false)
    {
        StringBuilder report = new StringBuilder();
        if (!management.Controllers.Any())
        {
            return Task.FromResult(report);
        }

        if (insertHeader)
        {
            report.AppendLine(ResourceManagerUI.GetString("H_1_0_237", currentCulture));
            report.AppendLine();
        }

        // The layout is an optional header, then the UT_3_0_16 title with arrays and volumes, then
        // the UT_1_0_79 title with controllers and drives. Each sub-builder ends its blocks with a
        // blank line, so the titles follow straight after them.
        report.AppendLine(ResourceManagerUI.GetString("UT_3_0_16", currentCulture));
        report.AppendLine();
        report.Append(GetArrayInformation(currentCulture));
        report.Append(GetVolumeInformation(currentCulture));
        report.AppendLine(ResourceManagerUI.GetString("UT_1_0_79", currentCulture));
        report.AppendLine();
        report.Append(GetControllerInformation(currentCulture));
        report.Append(GetDriveInformation(currentCulture));

        return Task.FromResult(report);
    }

    /// <summary>
    /// Writes the application version and the culture's native name once. Then each controller gets
    /// its friendly name, driver lines for its type, the application version again, and its pre-OS
    /// driver version.
    /// </summary>
    private Task<StringBuilder> GetSoftwareInformationAsync(CultureInfo currentCulture, bool insertHeader = false)
    {
        StringBuilder report = new StringBuilder();

        if (insertHeader)
        {
            report.AppendLine(ResourceManagerUI.GetString("H_1_0_236", currentCulture));
            report.AppendLine();
        }

        System.Version? uxVersion = Assembly.GetEntryAssembly()?.GetName().Version;
        report.AppendLine(ResourceManagerUI.GetString("UT_1_0_17", currentCulture) + uxVersion?.ToString());
        report.AppendLine(ResourceManagerUI.GetString("UT_1_0_32", currentCulture) + currentCulture.NativeName);

        foreach (Controller controller in management.Controllers.Values.OrderByDescending(controller => controller.DeviceId))
        {
            report.AppendLine(ResourceManagerUI.GetString("UT_1_0_25", currentCulture) + ControllerConverters.ControllerDeviceIdToFriendlyName(controller, currentCulture));

            // STORAGE_RAID controllers show the maximum drive count and the OS driver version.
            // VROC SATA RAID controllers show only the OS driver version, under a different label.
            // Other controller types show neither.
            if (controller.Type == ssi_controller_type.SSI_CONTROLLER_STORAGE_RAID)
            {
                report.AppendLine(ResourceManagerUI.GetString("UT_1_0_26", currentCulture) + controller.MaxDrivesPerController.ToString());
                report.AppendLine(ResourceManagerUI.GetString("UT_1_0_28", currentCulture) + controller.OsDriverVersion?.ToString());
            }
            else if (controller.Type == ssi_controller_type.SSI_CONTROLLER_VROC_SATA_RAID)
            {
                report.AppendLine(ResourceManagerUI.GetString("UT_5_0_7", currentCulture) + controller.OsDriverVersion?.ToString());
            }

            report.AppendLine(ResourceManagerUI.GetString("UT_1_0_34", currentCulture) + uxVersion?.ToString());
            // A null driver version becomes null through ?.ToString() and leaves the value after
            // the label empty.
            report.AppendLine(ResourceManagerUI.GetString("UT_1_0_27", currentCulture) + controller.PreosDriverVersion?.ToString());
        }

        return Task.FromResult(report);
    }

    /// <summary>
    /// Lists volumes controller by controller, in descending controller DeviceId order, with
    /// volumes ordered by name. A volume with no member drives is skipped. That also keeps the Max
    /// call below from running on an empty sequence, which would throw InvalidOperationException.
    /// </summary>
    private StringBuilder GetVolumeInformation(CultureInfo currentCulture)
    {
        StringBuilder report = new StringBuilder();

        foreach (Controller controller in management.Controllers.Values.OrderByDescending(controller => controller.DeviceId))
        {
            foreach (Volume volume in controller.GetControllerMemberVolumes(management).OrderBy(volume => volume.Name))
            {
                Drive[] volumeDrives = volume.GetVolumeMemberDrives(management).ToArray();
                if (volumeDrives.Length != 0)
                {
                    report.AppendLine(ResourceManagerUI.GetString("UT_1_0_49", currentCulture) + volume.Name);
                    report.AppendLine(ResourceManagerUI.GetString("UT_1_0_1", currentCulture) + VolumeConverters.GetVolumeStatusDisplay(volume, currentCulture));
                    report.AppendLine(ResourceManagerUI.GetString("UT_1_0_43", currentCulture) + VolumeConverters.GetVolumeRaidLevelDisplay(volume, currentCulture));
                    report.AppendLine(ResourceManagerUI.GetString("UT_1_0_11", currentCulture) + VolumeConverters.GetDisplayTotalSize(volume, currentCulture));
                    report.AppendLine(ResourceManagerUI.GetString("UT_1_0_41", currentCulture) + VolumeConverters.GetSystemVolumeDisplay(volume, currentCulture));
                    report.AppendLine(ResourceManagerUI.GetString("UT_1_0_44", currentCulture) + VolumeConverters.GetStripSizeVolumeDisplay(volume, currentCulture));

                    if (controller.Type == ssi_controller_type.SSI_CONTROLLER_STORAGE_RAID)
                    {
                        // The volume cache line appears only for STORAGE_RAID controllers.
                        report.AppendLine(ResourceManagerUI.GetString("UT_1_0_42", currentCulture) + VolumeConverters.GetVolumeCacheDisplay(volume, currentCulture));
                    }

                    // Every RAID level except RAID 1 gets the initialized line. RAID 5 volumes
                    // also get the write-hole and verify-error lines, while the bad-block count is
                    // written for all volumes.
                    if (volume.RaidLevel != ssi_raid_level.SSI_RAID_LEVEL_1)
                    {
                        report.AppendLine(ResourceManagerUI.GetString("UT_9_5_61", currentCulture) + VolumeConverters.GetInitializedDisplay(volume, currentCulture));
                    }

                    if (volume.RaidLevel == ssi_raid_level.SSI_RAID_LEVEL_5)
                    {
                        report.AppendLine(ResourceManagerUI.GetString("UT_5_0_8", currentCulture) + VolumeConverters.RaidWriteHoleDisplay(volume, currentCulture));
                    }

                    if (volume.RaidLevel == ssi_raid_level.SSI_RAID_LEVEL_5)
                    {
                        report.AppendLine(ResourceManagerUI.GetString("UT_9_5_62", currentCulture) + volume.VerifyErrors.ToString());
                    }

                    report.AppendLine(ResourceManagerUI.GetString("UT_9_5_63", currentCulture) + volume.VerifyBadBlocks.ToString());
                    // The physical sector size shown is the largest physical block size among the
                    // member drives. For example, members with 512 and 4096 print 4096. The
                    // logical size comes from the volume itself.
                    report.AppendLine(ResourceManagerUI.GetString("UT_1_0_12", currentCulture) + VolumeConverters.GetSectorSizeDisplay(volumeDrives.Max(drive => drive.PhysicalBlockSize), currentCulture));
                    report.AppendLine(ResourceManagerUI.GetString("UT_1_0_13", currentCulture) + VolumeConverters.GetSectorSizeDisplay(volume.LogicalBlockSize, currentCulture));
                    report.AppendLine();
                }
            }
        }

        return report;
    }
}
