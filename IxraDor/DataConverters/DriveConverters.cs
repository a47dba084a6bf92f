using System;
using System.Globalization;
using SSI_Managed;
using static L10N.CultureSupport;

namespace IxraDor.DataConverters
{
    /// <summary>
    /// This class has a set of utility method to handle drive conversions (string display helper methods etc).
    /// </summary>
    public static class DriveConverters
    {
        /// <summary>
        /// Gets the command queuing type display string.
        /// </summary>
        /// <param name="isNcqSupported">Bool indicating if NCQ is supported for the drive.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The display string for the command queuing type of the drive.</returns>
        public static string GetCommandQueuingTypeDisplay(bool isNcqSupported, CultureInfo culture = null)
        {
            return !isNcqSupported
                       ? ResourceManagerUI.GetString("UT_10_5_31", culture)
                       : ResourceManagerUI.GetString("UT_3_0_40", culture);
        }

        /// <summary>
        /// Gets the command queuing type display string.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The display string for the command queuing type of the drive.</returns>
        public static string GetCommandQueuingTypeDisplay(this Drive drive, CultureInfo culture = null)
        {
            // Only ATA drives can report NCQ, and every other type shows as not supported. The
            // cast assumes an ATA-typed drive is a SataDrive.
            return drive.Type != ssi_drive_type.SSI_DRIVE_TYPE_ATA
                       ? GetCommandQueuingTypeDisplay(isNcqSupported: false, culture)
                       : GetCommandQueuingTypeDisplay(((SataDrive)drive).NcqSupport, culture);
        }

        /// <summary>
        /// Gets the size of the drive in gibibytes as a string.
        /// </summary>
        public static string GetDisplaySizeInGibiBytes(ulong size, CultureInfo culture = null)
        {
            // The null fallback here applies to the format provider and the resource lookup alike.
            culture = culture ?? CultureInfo.CurrentCulture;
            // When either the UI culture or the given culture is ar-SA, the grouped "#,##0.00"
            // pattern is skipped for the default double format. For example, 1610612736 bytes is
            // 1.5 GiB and shows as "1.5" instead of "1.50". Elsewhere, 5368709120000 bytes shows
            // as "5,000.00" in en-US.
            return string.Format(
                culture,
                ResourceManagerUI.GetString("UT_1_0_54", culture),
                CultureInfo.CurrentUICulture.Name.Equals("ar-SA", StringComparison.OrdinalIgnoreCase) ||
                culture.Name.Equals("ar-SA", StringComparison.OrdinalIgnoreCase)
                    ? ByteValueConverters.ConvertBytesToGibiBytesWithDetails(size).ToString(culture)
                    : ByteValueConverters.ConvertBytesToGibiBytesWithDetails(size).ToString("#,##0.00", culture));
        }

        /// <summary>
        /// Gets the drive data cache display.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The drive data cache display string.</returns>
        public static string GetDriveDataCacheDisplay(this Drive drive, CultureInfo culture = null)
        {
            return GetDriveDataCacheDisplay(drive.WriteCacheEnabled, culture);
        }

        /// <summary>
        /// Gets the drive data cache display.
        /// </summary>
        /// <param name="isWriteCacheEnabled">Bool indicating if the write cache is enabled for the drive.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The drive data cache display string.</returns>
        public static string GetDriveDataCacheDisplay(this bool isWriteCacheEnabled, CultureInfo culture = null)
        {
            // Unlike the encryption lookups, a null culture is replaced by CurrentCulture before
            // the resource lookup.
            culture = culture ?? CultureInfo.CurrentCulture;
            return !isWriteCacheEnabled
                       ? ResourceManagerUI.GetString("UT_3_0_38", culture)
                       : ResourceManagerUI.GetString("UT_1_0_99", culture);
        }

        /// <summary>
        /// Gets the encryption ability display of the given <see cref="Drive"/>.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The encryption ability display string.</returns>
        public static string GetDriveEncryptionAbilityDisplay(this Drive drive, CultureInfo culture = null)
        {
            return drive.EncryptionAbility.GetDriveEncryptionAbilityDisplay(culture);
        }

        /// <summary>
        /// Gets the encryption ability display.
        /// </summary>
        /// <param name="ability">The <see cref="ssi_encryption_ability"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The encryption ability display string.</returns>
        public static string GetDriveEncryptionAbilityDisplay(this ssi_encryption_ability ability, CultureInfo culture = null)
        {
            // Only NONE and SED have their own texts. Any other value shows the UT_2_0_12 text.
            switch (ability)
            {
                case ssi_encryption_ability.SSI_ENCRYPTION_ABILITY_NONE:
                    return ResourceManagerUI.GetString("UT_2_0_10", culture);
                case ssi_encryption_ability.SSI_ENCRYPTION_ABILITY_SED:
                    return ResourceManagerUI.GetString("UT_2_0_11", culture);
                default:
                    return ResourceManagerUI.GetString("UT_2_0_12", culture);
            }
        }

        /// <summary>
        /// Gets the encryption status display of the given <see cref="Drive"/>.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The encryption status display string.</returns>
        public static string GetDriveEncryptionStatusDisplay(this Drive drive, CultureInfo culture = null)
        {
            return drive.EncryptionStatus.GetDriveEncryptionStatusDisplay(culture);
        }

        /// <summary>
        /// Gets the encryption status display.
        /// </summary>
        /// <param name="status">The <see cref="ssi_encryption_status"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The encryption status display string.</returns>
        public static string GetDriveEncryptionStatusDisplay(this ssi_encryption_status status, CultureInfo culture = null)
        {
            // Only LOCKED and UNLOCKED have their own texts. Any other value shows the UT_2_0_15
            // text.
            switch (status)
            {
                case ssi_encryption_status.SSI_ENCRYPTION_STATUS_LOCKED:
                    return ResourceManagerUI.GetString("UT_2_0_13", culture);
                case ssi_encryption_status.SSI_ENCRYPTION_STATUS_UNLOCKED:
                    return ResourceManagerUI.GetString("UT_2_0_14", culture);
                default:
                    return ResourceManagerUI.GetString("UT_2_0_15", culture);
            }
        }

        /// <summary>
        /// Gets the port number of the given <see cref="Drive"/>.
        /// </summary>
        /// <param name="drive">The drive to get the port number of.</param>
        /// <returns>The port number of the given <see cref="Drive"/>.</returns>
        public static byte GetDrivePortNumber(this Drive drive)
        {
            // This depends on the numeric order of ssi_drive_type. Types ordered below SCU use the
            // bus as the port and the rest use the target, so reordering the enum changes the
            // field used.
            return drive.Type < ssi_drive_type.SSI_DRIVE_TYPE_SCU
                       ? drive.ScsiAddress.Bus
                       : drive.ScsiAddress.Target;
        }

        /// <summary>
        /// Gets the drive location display string.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> to use.</param>
        /// <param name="controllerFriendlyName">The friendly name string for the controller.
        /// This can be obtained from the management instances responsible for the drive instance.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The drive location display string.</returns>
        public static string GetDriveLocationDisplay(
            this Drive drive,
            string controllerFriendlyName,
            CultureInfo culture = null)
        {
            // The port is chosen as in GetDrivePortNumber. Unlike GetLocationDisplay, members of
            // another controller still show their host and port here. The resource lookups get the
            // culture as passed, possibly null, while the format provider falls back to
            // CurrentCulture.
            return string.Format(
                culture ?? CultureInfo.CurrentCulture,
                ResourceManagerUI.GetString("U_8_0_178", culture),
                controllerFriendlyName,
                drive.ScsiAddress.Host,
                ResourceManagerUI.GetString("I_3_0_2", culture),
                drive.Type >= ssi_drive_type.SSI_DRIVE_TYPE_SCU ? drive.ScsiAddress.Target : drive.ScsiAddress.Bus);
        }

        /// <summary>
        /// Gets the drive status display.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The drive status display string.</returns>
        public static string GetDriveStatusDisplay(this Drive drive, CultureInfo culture = null)
        {
            return drive.Status.GetDriveStatusDisplay(culture);
        }

        /// <summary>
        /// Gets the drive status display.
        /// </summary>
        /// <param name="driveStatus">The <see cref="ssi_drive_status"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The drive status display string.</returns>
        public static string GetDriveStatusDisplay(this ssi_drive_status driveStatus, CultureInfo culture = null)
        {
            culture = culture ?? CultureInfo.CurrentCulture;
            // Statuses without a case, including any unknown value, show the UT_1_0_58 text. The
            // usage fallback and the unknown location fields use the same text.
            switch (driveStatus)
            {
                case ssi_drive_status.SSI_DRIVE_STATUS_PNP_DETECTED:
                    return ResourceManagerUI.GetString("UT_1_0_90", culture);
                case ssi_drive_status.SSI_DRIVE_STATUS_MEMBER_OTHER_CONTROLLER:
                    return ResourceManagerUI.GetString("UT_1_0_89", culture);
                case ssi_drive_status.SSI_DRIVE_STATUS_PASSTHROUGH:
                    return ResourceManagerUI.GetString("UT_1_0_67", culture);
                case ssi_drive_status.SSI_DRIVE_STATUS_READY:
                    return ResourceManagerUI.GetString("UT_1_0_91", culture);
                case ssi_drive_status.SSI_DRIVE_STATUS_NOT_SUPPORTED:
                    return ResourceManagerUI.GetString("UT_5_0_3", culture);
                case ssi_drive_status.SSI_DRIVE_STATUS_IN_USE_BY_OS:
                    return ResourceManagerUI.GetString("UT_1_0_65", culture);
                case ssi_drive_status.SSI_DRIVE_STATUS_NOT_INITIALIZED:
                    return ResourceManagerUI.GetString("UT_1_0_73", culture);
                case ssi_drive_status.SSI_DRIVE_STATUS_INITIALIZING:
                    return ResourceManagerUI.GetString("UT_5_0_2", culture);
                case ssi_drive_status.SSI_DRIVE_STATUS_EXTERNAL_STORAGE:
                    return ResourceManagerUI.GetString("UT_8_5_0", culture);
                default:
                    return ResourceManagerUI.GetString("UT_1_0_58", culture);
            }
        }

        /// <summary>
        /// Gets the drive usage display.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The drive usage display string.</returns>
        public static string GetDriveUsageDisplay(this Drive drive, CultureInfo culture = null)
        {
            return drive.Usage.GetDriveUsageDisplay(culture);
        }

        /// <summary>
        /// Gets the drive usage display.
        /// </summary>
        /// <param name="driveUsage">The <see cref="ssi_drive_usage"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The drive usage display string.</returns>
        public static string GetDriveUsageDisplay(this ssi_drive_usage driveUsage, CultureInfo culture = null)
        {
            culture = culture ?? CultureInfo.CurrentCulture;
            // Usages without a case fall back to the same UT_1_0_58 text as unknown statuses.
            switch (driveUsage)
            {
                case ssi_drive_usage.SSI_DRIVE_USAGE_CREATE:
                    return ResourceManagerUI.GetString("UT_9_5_67", culture);
                case ssi_drive_usage.SSI_DRIVE_USAGE_MEMBER:
                    return ResourceManagerUI.GetString("U_8_0_166", culture);
                case ssi_drive_usage.SSI_DRIVE_USAGE_PASSTHROUGH:
                    return ResourceManagerUI.GetString("UT_3_0_60", culture);
                case ssi_drive_usage.SSI_DRIVE_USAGE_MIGRATION:
                    return ResourceManagerUI.GetString("UT_1_0_93", culture);
                case ssi_drive_usage.SSI_DRIVE_USAGE_EXTERNAL_STORAGE:
                    return ResourceManagerUI.GetString("UT_5_0_1", culture);
                default:
                    return ResourceManagerUI.GetString("UT_1_0_58", culture);
            }
        }

        /// <summary>
        /// Gets the drive location display.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> to use.</param>
        /// <param name="controllerFriendlyName">The friendly name string for the controller.
        /// This can be obtained from the management instances responsible for the drive instance.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The drive location display string.</returns>
        public static string GetLocationDisplay(this Drive drive, string controllerFriendlyName, CultureInfo culture = null)
        {
            culture = culture ?? CultureInfo.CurrentCulture;
            // For a drive that is a member on another controller, host and port are both replaced
            // with the UT_1_0_58 text and the controller name is kept. Both branches pass four
            // arguments, so one format resource serves both.
            return drive.Status != ssi_drive_status.SSI_DRIVE_STATUS_MEMBER_OTHER_CONTROLLER
                       ? string.Format(
                           culture,
                           ResourceManagerUI.GetString("U_8_0_178", culture),
                           controllerFriendlyName,
                           drive.ScsiAddress.Host,
                           ResourceManagerUI.GetString("I_3_0_2", culture),
                           drive.Type >= ssi_drive_type.SSI_DRIVE_TYPE_SCU
                               ? drive.ScsiAddress.Target
                               : drive.ScsiAddress.Bus)
                       : string.Format(
                           culture,
                           ResourceManagerUI.GetString("U_8_0_178", culture),
                           controllerFriendlyName,
                           ResourceManagerUI.GetString("UT_1_0_58", culture),
                           ResourceManagerUI.GetString("I_3_0_2", culture),
                           ResourceManagerUI.GetString("UT_1_0_58", culture));
        }

        /// <summary>
        /// Gets the drive location display.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> to use.</param>
        /// <param name="management">The management instance responsible for the drive instance.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The drive location display string.</returns>
        public static string GetLocationDisplay(this Drive drive, StorageManagementBase management, CultureInfo culture = null)
        {
            return drive.GetLocationDisplay(management.ControllerDeviceIdToFriendlyName(drive, culture), culture);
        }

        /// <summary>
        /// Gets the negotiated link rate display.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The negotiated link rate display string.</returns>
        public static string GetNegotiatedLinkRateDisplay(this Drive drive, CultureInfo culture = null)
        {
            // Types other than VMD and ATA give an empty string rather than a formatted rate.
            switch (drive.Type)
            {
                case ssi_drive_type.SSI_DRIVE_TYPE_VMD:
                    // The per-lane rate is multiplied by the lane count, and a width of 0 counts
                    // as one lane instead of giving 0. For example, GEN3 at width 4 gives 8.0 × 4
                    // = 32.
                    return GetNegotiatedLinkRateDisplay(
                        ((VmdDrive)drive).NegotiatedLinkWidth == 0
                            ? ((VmdDrive)drive).NegotiatedLinkRate.LinkSpeedForNvmeDrive()
                            : ((VmdDrive)drive).NegotiatedLinkRate.LinkSpeedForNvmeDrive() *
                              ((VmdDrive)drive).NegotiatedLinkWidth,
                        culture);
                case ssi_drive_type.SSI_DRIVE_TYPE_ATA:
                    return GetNegotiatedLinkRateDisplay(
                        ((SataDrive)drive).NegotiatedLinkRate.LinkSpeedForSataDrive(),
                        culture);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the negotiated link rate display.
        /// </summary>
        /// <param name="value">The link rate value to use.</param>
        /// <param name="culture">The culture to translate to.</param>
        /// <returns>The negotiated link rate display string.</returns>
        public static string GetNegotiatedLinkRateDisplay(double value, CultureInfo culture = null)
        {
            // The default double format is used, so 2.5 shows with the culture's decimal separator
            // and without a fixed number of decimals.
            culture = culture ?? CultureInfo.CurrentCulture;
            return string.Format(
                culture,
                ResourceManagerUI.GetString("U_8_0_37", culture),
                value.ToString(culture));
        }

        /// <summary>
        /// Gets the PCH connected display.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The PCH connected display string.</returns>
        public static string GetPchConnectedDisplay(this Drive drive, CultureInfo culture = null)
        {
            // Every non-VMD drive shows as not PCH-connected.
            return drive.Type != ssi_drive_type.SSI_DRIVE_TYPE_VMD
                       ? GetPchConnectedDisplay(isPchConnected: false, culture)
                       : GetPchConnectedDisplay((VmdDrive)drive, culture);
        }

        /// <summary>
        /// Gets the PCH connected display.
        /// </summary>
        /// <param name="drive">The <see cref="VmdDrive"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The PCH connected display string.</returns>
        public static string GetPchConnectedDisplay(this VmdDrive drive, CultureInfo culture = null)
        {
            return GetPchConnectedDisplay(drive.PchAttached, culture);
        }

        /// <summary>
        /// Gets the PCH connected display.
        /// </summary>
        /// <param name="isPchConnected">Bool indicating if the drive is connected to the PCH.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The PCH connected display string.</returns>
        public static string GetPchConnectedDisplay(bool isPchConnected, CultureInfo culture = null)
        {
            culture = culture ?? CultureInfo.CurrentCulture;
            // The test is inverted, so false selects UH_1_0_53 and true selects UH_1_0_52.
            return !isPchConnected
                       ? ResourceManagerUI.GetString("UH_1_0_53", culture)
                       : ResourceManagerUI.GetString("UH_1_0_52", culture);
        }

        /// <summary>
        /// Gets the logical sector size display.
        /// </summary>
        /// <param name="blockSize">The block size.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The logical sector size display string.</returns>
        public static string GetSectorSizeDisplay(this uint blockSize, CultureInfo culture = null)
        {
            culture = culture ?? CultureInfo.CurrentCulture;
            // The "0,0" pattern groups thousands and forces at least two digits. In en-US, 512
            // shows as "512", 4096 as "4,096" and 0 as "00".
            return string.Format(
                culture,
                ResourceManagerUI.GetString("UT_9_5_66", culture),
                blockSize.ToString("0,0", culture));
        }

        /// <summary>
        /// Gets the drive's socket number display.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The socket number display string.</returns>
        public static string GetSocketNumberDisplay(this Drive drive, CultureInfo culture = null)
        {
            // Non-VMD drives show the same U_8_0_174 text as PCH-attached VMD drives. Only other
            // VMD drives show a socket number.
            return drive.Type != ssi_drive_type.SSI_DRIVE_TYPE_VMD
                       ? ResourceManagerUI.GetString("U_8_0_174", culture)
                       : GetSocketNumberDisplay((VmdDrive)drive, culture);
        }

        /// <summary>
        /// Gets the drive's socket number display.
        /// </summary>
        /// <param name="drive">The <see cref="VmdDrive"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The socket number display string.</returns>
        public static string GetSocketNumberDisplay(this VmdDrive drive, CultureInfo culture = null)
        {
            return drive.PchAttached
                       ? ResourceManagerUI.GetString("U_8_0_174", culture)
                       : drive.SocketNumber.ToString(culture);
        }

        /// <summary>
        /// Gets the is system drive display.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The is system drive display string.</returns>
        public static string GetSystemDriveDisplay(this Drive drive, CultureInfo culture = null)
        {
            return GetSystemDriveDisplay(drive.SystemDrive, culture);
        }

        /// <summary>
        /// Gets the is system drive display.
        /// </summary>
        /// <param name="isSystemDrive">Bool indicating if the drive is a system drive.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The is system drive display string.</returns>
        public static string GetSystemDriveDisplay(bool isSystemDrive, CultureInfo culture = null)
        {
            culture = culture ?? CultureInfo.CurrentCulture;
            return !isSystemDrive
                       ? ResourceManagerUI.GetString("UT_1_0_81", culture)
                       : ResourceManagerUI.GetString("UT_1_0_80", culture);
        }

        /// <summary>
        /// Gets the drive type display.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> to use.</param>
        /// <returns>The drive type display string.</returns>
        public static string GetTypeDisplay(this Drive drive)
        {
            // These names are fixed literals and are not localized. ATA drives split on IsSsd, and
            // unlisted types give an empty string.
            switch (drive.Type)
            {
                case ssi_drive_type.SSI_DRIVE_TYPE_VMD:
                    return "NVMe*";
                case ssi_drive_type.SSI_DRIVE_TYPE_ATA:
                    return ((SataDrive)drive).IsSsd ? "SATA SSD" : "SATA HDD";
                case ssi_drive_type.SSI_DRIVE_TYPE_ATAPI:
                    return "ATAPI";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the link speed of the PCIe link for NVMe and VMD drives.
        /// </summary>
        /// <param name="speed">
        /// The type of speed the link supports.
        /// </param>
        /// <returns>The link speed given the link speed type.</returns>
        public static double LinkSpeedForNvmeDrive(this ssi_pci_link_rate speed)
        {
            // These are the per-lane transfer rates of the PCIe generations in GT/s. An unknown
            // rate gives 0, and the caller's multiplication by the width keeps it 0.
            switch (speed)
            {
                case ssi_pci_link_rate.SSI_PCI_LINK_RATE_GEN1:
                    return 2.5;
                case ssi_pci_link_rate.SSI_PCI_LINK_RATE_GEN2:
                    return 5.0;
                case ssi_pci_link_rate.SSI_PCI_LINK_RATE_GEN3:
                    return 8.0;
                case ssi_pci_link_rate.SSI_PCI_LINK_RATE_GEN4:
                    return 16.0;
                case ssi_pci_link_rate.SSI_PCI_LINK_RATE_GEN5:
                    return 32.0;
                case ssi_pci_link_rate.SSI_PCI_LINK_RATE_GEN6:
                    return 64.0;
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// Gets the link speed of the SATA link for SATA drives.
        /// </summary>
        /// <param name="speed">
        /// The type of speed the link supports.
        /// </param>
        /// <returns>The link speed given the link speed type.</returns>
        public static double LinkSpeedForSataDrive(this ssi_ata_negotiated_link_rate speed)
        {
            // These are the SATA line rates in Gb/s. An unrecognised rate gives 0, which is still
            // formatted as a rate text.
            switch (speed)
            {
                case ssi_ata_negotiated_link_rate.SSI_NLR_1_5_GBPS:
                    return 1.5;
                case ssi_ata_negotiated_link_rate.SSI_NLR_3_0_GBPS:
                    return 3.0;
                case ssi_ata_negotiated_link_rate.SSI_NLR_6_0_GBPS:
                    return 6.0;
                case ssi_ata_negotiated_link_rate.SSI_NLR_12_0_GBPS:
                    return 12.0;
                default:
                    return 0.0;
            }
        }
    }
}
