using System.Globalization;
using SSI_Managed;
using static L10N.CultureSupport;

namespace IxraDor.DataConverters
{
    /// <summary>
    /// Provides a set of static methods to convert volume information to display-friendly strings.
    /// </summary>
    public static class VolumeConverters
    {
        /// <summary>
        /// Gets the total size display of the given <see cref="Volume"/>.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The total size display string.</returns>
        public static string GetDisplayTotalSize(this Volume volume, CultureInfo culture = null)
        {
            // Delegates to the ulong overload, so a volume and a bare byte count always render the
            // same way.
            return volume.Size.GetDisplayTotalSize(culture);
        }

        /// <summary>
        /// Gets the total size display of a volume of the given size.
        /// </summary>
        /// <param name="size">The size in bytes.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The total size display string.</returns>
        public static string GetDisplayTotalSize(this ulong size, CultureInfo culture = null)
        {
            // Size is in bytes and is shown in gibibytes; for example, 1073741824 bytes is 1 GiB.
            return DriveConverters.GetDisplaySizeInGibiBytes(size, culture);
        }

        /// <summary>
        /// Gets the display of the share of the available space that a new volume takes.
        /// </summary>
        /// <param name="percentage">The share in percent.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The percentage display string.</returns>
        public static string GetDisplayVolumePercentage(this double percentage, CultureInfo culture = null)
        {
            // With a null culture, the resource text is looked up in the current UI culture, while
            // the number is formatted in the current culture; the two can differ.
            return string.Format(culture ?? CultureInfo.CurrentCulture, ResourceManagerUI.GetString("UT_2_0_9", culture), percentage);
        }

        /// <summary>
        /// Gets the initialized display of the given <see cref="Volume"/>.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The initialized display string.</returns>
        public static string GetInitializedDisplay(this Volume volume, CultureInfo culture = null)
        {
            // The initialized flag reuses the system-drive bool-to-text mapping, so it shows the
            // same two wordings as the system-volume display.
            return DriveConverters.GetSystemDriveDisplay(volume.Initialized, culture);
        }

        /// <summary>
        /// Gets the sector size display.
        /// </summary>
        /// <param name="blockSize">The block size.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The sector size display string.</returns>
        public static string GetSectorSizeDisplay(uint blockSize, CultureInfo culture = null)
        {
            // This is not an extension method, unlike most of its neighbours, so it must be called
            // as VolumeConverters.GetSectorSizeDisplay(blockSize).
            return DriveConverters.GetSectorSizeDisplay(blockSize, culture);
        }

        /// <summary>
        /// Gets the strip size display of the given <see cref="Volume"/>.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The strip size display string.</returns>
        public static string GetStripSizeVolumeDisplay(this Volume volume, CultureInfo culture = null)
        {
            return volume.StripSize.GetStripSizeVolumeDisplay(culture);
        }

        /// <summary>
        /// Gets the display of the given strip size.
        /// </summary>
        /// <param name="stripSize">The strip size.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The strip size display string.</returns>
        public static string GetStripSizeVolumeDisplay(this ssi_strip_size stripSize, CultureInfo culture = null)
        {
            // The culture is resolved once here so the resource lookup and the number formatting
            // use the same culture.
            culture = culture ?? CultureInfo.CurrentCulture;
            // The number shown is twice the enum's underlying integer; for example, a value of 64
            // is formatted as 128. The int cast keeps the enum name out of the text.
            return string.Format(culture, ResourceManagerUI.GetString("UT_2_0_1", culture), (int)stripSize * 2);
        }

        /// <summary>
        /// Gets the system volume display of the given <see cref="Volume"/>.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The system volume display string.</returns>
        public static string GetSystemVolumeDisplay(this Volume volume, CultureInfo culture = null)
        {
            return volume.SystemVolume.GetSystemVolumeDisplay(culture);
        }

        /// <summary>
        /// Gets the system volume display.
        /// </summary>
        /// <param name="isSystemVolume">Bool indicating if the volume is a system volume.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The system volume display string.</returns>
        public static string GetSystemVolumeDisplay(this bool isSystemVolume, CultureInfo culture = null)
        {
            return DriveConverters.GetSystemDriveDisplay(isSystemVolume, culture);
        }

        /// <summary>
        /// Gets the cache policy display of the given <see cref="Volume"/>.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The cache policy display string.</returns>
        public static string GetVolumeCacheDisplay(this Volume volume, CultureInfo culture = null)
        {
            return volume.CachePolicy.GetVolumeCacheDisplay(culture);
        }

        /// <summary>
        /// Gets the display of the given cache policy.
        /// </summary>
        /// <param name="cachePolicy">The cache policy.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The cache policy display string.</returns>
        public static string GetVolumeCacheDisplay(this ssi_volume_cache_policy cachePolicy, CultureInfo culture = null)
        {
            // The display has only two states: every policy other than Disabled is shown as write
            // cache on, so different non-disabled policies look the same.
            return ArrayConverters.GetWriteCacheDisplay(cachePolicy != ssi_volume_cache_policy.Disabled, culture);
        }

        /// <summary>
        /// Indicates whether the action running on a volume in the given state can be cancelled.
        /// </summary>
        /// <param name="state">The state of the volume.</param>
        /// <returns><c>true</c> while a verification runs; otherwise <c>false</c>.</returns>
        public static bool GetVolumeCanCancelAction(ssi_volume_state state)
        {
            // Both verifying and fixing count as cancellable. Every other state, including
            // initializing, rebuilding and migrating, returns false.
            return state == ssi_volume_state.VOLUME_STATE_VERIFYING || state == ssi_volume_state.VOLUME_STATE_FIXING;
        }

        /// <summary>
        /// Gets the RAID level display of the given <see cref="Volume"/>.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The RAID level display string.</returns>
        public static string GetVolumeRaidLevelDisplay(this Volume volume, CultureInfo culture = null)
        {
            return volume.RaidLevel.GetVolumeRaidLevelDisplay(culture);
        }

        /// <summary>
        /// Gets the display of the given RAID level.
        /// </summary>
        /// <param name="raidLevel">The RAID level.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The RAID level display string.</returns>
        public static string GetVolumeRaidLevelDisplay(this ssi_raid_level raidLevel, CultureInfo culture = null)
        {
            // Only RAID 0, 1, 5 and 10 have their own text. Any other level gets the same fallback
            // text as an unknown volume state.
            switch (raidLevel)
            {
                case ssi_raid_level.SSI_RAID_LEVEL_RAID0:
                    return ResourceManagerUI.GetString("UH_1_0_6", culture);
                case ssi_raid_level.SSI_RAID_LEVEL_RAID1:
                    return ResourceManagerUI.GetString("UH_1_0_7", culture);
                case ssi_raid_level.SSI_RAID_LEVEL_RAID5:
                    return ResourceManagerUI.GetString("UH_1_0_8", culture);
                case ssi_raid_level.SSI_RAID_LEVEL_RAID10:
                    return ResourceManagerUI.GetString("UH_1_0_9", culture);
                default:
                    return ResourceManagerUI.GetString("UT_1_0_58", culture);
            }
        }

        /// <summary>
        /// Indicates whether a volume in the given state shows its state icon.
        /// </summary>
        /// <param name="state">The state of the volume.</param>
        /// <returns><c>true</c> unless the volume is normal; otherwise <c>false</c>.</returns>
        public static bool GetVolumeShowStateIcon(ssi_volume_state state)
        {
            // Every state other than normal shows the icon, including values this code does not
            // name.
            return state != ssi_volume_state.VOLUME_STATE_NORMAL;
        }

        /// <summary>
        /// Gets the status display of the given <see cref="Volume"/>.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The status display string.</returns>
        public static string GetVolumeStatusDisplay(this Volume volume, CultureInfo culture = null)
        {
            // An unlisted state falls to the default text rather than throwing, so new enum values
            // still display.
            switch (volume.State)
            {
                case ssi_volume_state.VOLUME_STATE_NORMAL:
                    return ResourceManagerUI.GetString("UT_2_0_2", culture);
                case ssi_volume_state.VOLUME_STATE_DEGRADED:
                    return ResourceManagerUI.GetString("UT_2_0_3", culture);
                case ssi_volume_state.VOLUME_STATE_FAILED:
                    return ResourceManagerUI.GetString("UT_2_0_4", culture);
                case ssi_volume_state.VOLUME_STATE_INITIALIZING:
                    return ResourceManagerUI.GetString("UT_5_0_2", culture);
                case ssi_volume_state.VOLUME_STATE_REBUILDING:
                    return ResourceManagerUI.GetString("UT_2_0_5", culture);
                case ssi_volume_state.VOLUME_STATE_VERIFYING:
                    return ResourceManagerUI.GetString("UT_2_0_6", culture);
                case ssi_volume_state.VOLUME_STATE_FIXING:
                    return ResourceManagerUI.GetString("UT_2_0_7", culture);
                case ssi_volume_state.VOLUME_STATE_MIGRATING:
                    return ResourceManagerUI.GetString("UT_1_0_93", culture);
                default:
                    return ResourceManagerUI.GetString("UT_1_0_58", culture);
            }
        }

        /// <summary>
        /// Gets the RAID write hole policy display of the given <see cref="Volume"/>.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The RAID write hole policy display string.</returns>
        public static string RaidWriteHoleDisplay(this Volume volume, CultureInfo culture = null)
        {
            return volume.RwhPolicy.RaidWriteHoleDisplay(culture);
        }

        /// <summary>
        /// Gets the display of the given RAID write hole policy.
        /// </summary>
        /// <param name="rwhPolicy">The RAID write hole policy.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The RAID write hole policy display string.</returns>
        public static string RaidWriteHoleDisplay(this ssi_rwh_policy rwhPolicy, CultureInfo culture = null)
        {
            // Only SSI_RWH_OFF gets the first text; every other policy, including ones added
            // later, gets the second.
            return rwhPolicy == ssi_rwh_policy.SSI_RWH_OFF
                       ? ResourceManagerUI.GetString("UT_1_0_83", culture)
                       : ResourceManagerUI.GetString("UT_2_0_8", culture);
        }
    }
}
