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
            return DriveConverters.GetDisplaySizeInGibiBytes(volume.TotalSize, culture);
        }

        /// <summary>
        /// Gets the initialized display of the given <see cref="Volume"/>.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The initialized display string.</returns>
        public static string GetInitializedDisplay(this Volume volume, CultureInfo culture = null)
        {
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
            culture = culture ?? CultureInfo.CurrentCulture;
            return string.Format(culture, ResourceManagerUI.GetString("UT_2_0_1", culture), (int)volume.StripSize);
        }

        /// <summary>
        /// Gets the system volume display of the given <see cref="Volume"/>.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The system volume display string.</returns>
        public static string GetSystemVolumeDisplay(this Volume volume, CultureInfo culture = null)
        {
            return DriveConverters.GetSystemDriveDisplay(volume.SystemVolume, culture);
        }

        /// <summary>
        /// Gets the cache policy display of the given <see cref="Volume"/>.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> to use.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The cache policy display string.</returns>
        public static string GetVolumeCacheDisplay(this Volume volume, CultureInfo culture = null)
        {
            return ArrayConverters.GetWriteCacheDisplay(volume.CachePolicy != ssi_volume_cache_policy.Disabled, culture);
        }

        /// <summary>
        /// Indicates whether the action running on a volume in the given state can be cancelled.
        /// </summary>
        /// <param name="state">The state of the volume.</param>
        /// <returns><c>true</c> while a verification runs; otherwise <c>false</c>.</returns>
        public static bool GetVolumeCanCancelAction(ssi_volume_state state)
        {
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
            switch (volume.RaidLevel)
            {
                case ssi_raid_level.SSI_RAID_LEVEL_RAID0:
                    return ResourceManagerUI.GetString("UH_1_0_6", culture);
                case ssi_raid_level.SSI_RAID_LEVEL_RAID1:
                    return ResourceManagerUI.GetString("UH_1_0_7", culture);
                case ssi_raid_level.SSI_RAID_LEVEL_RAID10:
                    return ResourceManagerUI.GetString("UH_1_0_8", culture);
                case ssi_raid_level.SSI_RAID_LEVEL_RAID5:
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
            return volume.RwhPolicy == ssi_rwh_policy.SSI_RWH_OFF
                       ? ResourceManagerUI.GetString("UT_1_0_83", culture)
                       : ResourceManagerUI.GetString("UT_2_0_8", culture);
        }
    }
}
