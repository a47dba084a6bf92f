// Stand-in for the storage driver's managed API: the ssi_* enums that the project's files use.
// Where the files spell one meaning in several ways, the spellings are one value.
namespace SSI_Managed
{
    public enum ssi_status
    {
        SSI_STATUS_SUCCESS = 0,
        SSI_STATUS_NOT_AVAILABLE = 1,
    }

    public enum ssi_controller_type
    {
        SSI_CONTROLLER_TYPE_UNKNOWN = 0,
        SSI_CONTROLLER_TYPE_AHCI = 1,
        SSI_CONTROLLER_STORAGE_RAID = SSI_CONTROLLER_TYPE_AHCI,
        SSI_CONTROLLER_TYPE_VMD = 2,
        SSI_RAIDTECH_VMD = SSI_CONTROLLER_TYPE_VMD,
        SSI_CONTROLLER_VROC_SATA_RAID = SSI_CONTROLLER_TYPE_VMD,
    }

    public enum ssi_drive_type : byte
    {
        SSI_DRIVE_TYPE_NONE = 0,
        SSI_DRIVE_TYPE_ATA = 1,
        SSI_DRIVE_ATA = SSI_DRIVE_TYPE_ATA,
        SSI_DRIVE_TYPE_ATAPI = 2,
        SSI_DRIVE_CDROM = SSI_DRIVE_TYPE_ATAPI,
        SSI_DRIVE_TYPE_SCU = 3,
        SSI_DRIVE_TYPE_VMD = 4,
        SSI_DRIVE_NVME = SSI_DRIVE_TYPE_VMD,
        SSI_MEDIA_TYPE_SSD = 5,
        SSI_MEDIA_TYPE_HYBRID = 6,
    }

    public enum ssi_drive_usage : byte
    {
        SSI_UNASSIGNED_USAGE = 0,
        SSI_DRIVE_USAGE_PASSTHROUGH = SSI_UNASSIGNED_USAGE,
        SSI_RAID_USAGE = 1,
        SSI_DRIVE_USAGE_MEMBER = SSI_RAID_USAGE,
        SSI_CACHE_USAGE = 2,
        DISK_USAGE_JOURNAL = 3,
        Journaling = DISK_USAGE_JOURNAL,
        SSI_DRIVE_USAGE_SPARE = 4,
        SSI_DRIVE_USAGE_LOGICAL = SSI_DRIVE_USAGE_SPARE,
        SSI_DRIVE_USAGE_CREATE = 5,
        SSI_DRIVE_USAGE_MIGRATION = 6,
        SSI_DRIVE_USAGE_EXTERNAL_STORAGE = 7,
    }

    public enum ssi_drive_status
    {
        SSI_DRIVE_STATUS_NORMAL = 0,
        SSI_DRIVE_STATUS_READY = SSI_DRIVE_STATUS_NORMAL,
        SSI_DRIVE_STATUS_UNUSED = SSI_DRIVE_STATUS_NORMAL,
        New = 1,
        DISK_STATUS_FAILED = 2,
        Failed = DISK_STATUS_FAILED,
        DISK_STATUS_MISSING = 3,
        Missing = DISK_STATUS_MISSING,
        DISK_STATUS_SMART_ERROR = 4,
        SSI_DRIVE_STATUS_PNP_DETECTED = 5,
        SSI_DRIVE_STATUS_MEMBER_OTHER_CONTROLLER = 6,
        SSI_DRIVE_STATUS_PASSTHROUGH = 7,
        SSI_DRIVE_STATUS_NOT_SUPPORTED = 9,
        SSI_DRIVE_STATUS_IN_USE_BY_OS = 10,
        SSI_DRIVE_STATUS_NOT_INITIALIZED = 11,
        SSI_DRIVE_STATUS_INITIALIZING = 12,
        SSI_DRIVE_STATUS_EXTERNAL_STORAGE = 13,
        SSI_DRIVE_STATUS_UNSUPPORTED_BUS_DEVICE = 14,
    }

    public enum ssi_volume_state
    {
        VOLUME_STATE_NORMAL = 0,
        VOLUME_STATE_DEGRADED = 1,
        Degraded = VOLUME_STATE_DEGRADED,
        VOLUME_STATE_FAILED = 2,
        Failed = VOLUME_STATE_FAILED,
        VOLUME_STATE_INITIALIZING = 3,
        VOLUME_STATE_REBUILDING = 4,
        VOLUME_STATE_VERIFYING = 5,
        VOLUME_STATE_FIXING = 6,
        VOLUME_STATE_MIGRATING = 7,
    }

    public enum ssi_raid_level
    {
        SSI_RAID_LEVEL_RAID0 = 0,
        SSI_RAID_LEVEL_RAID1 = 1,
        SSI_RAID_LEVEL_1 = SSI_RAID_LEVEL_RAID1,
        SSI_RAID_LEVEL_RAID5 = 5,
        SSI_RAID_LEVEL_5 = SSI_RAID_LEVEL_RAID5,
        SSI_RAID_LEVEL_RAID10 = 10,
    }

    public enum ssi_strip_size
    {
        SSI_STRIP_SIZE_4 = 4,
        SSI_STRIP_SIZE_8 = 8,
        SSI_STRIP_SIZE_16 = 16,
        SSI_STRIP_SIZE_32 = 32,
        SSI_STRIP_SIZE_64 = 64,
        SSI_STRIP_SIZE_128 = 128,
    }

    public enum ssi_volume_cache_policy
    {
        Disabled = 0,
        Enabled = 1,
    }

    public enum ssi_rwh_policy
    {
        SSI_RWH_OFF = 0,
        SSI_RWH_JOURNALING_DRIVE = 1,
    }

    public enum ssi_sku_mode
    {
        SSI_SKU_MODE_UNKNOWN = 0,
        SSI_SKU_MODE_CPP = 1,
        SSI_SKU_MODE_HVMD = 2,
        SSI_SKU_MODE_SVMD = 3,
        SSI_SKU_MODE_SVMD_HPT = 4,
        SSI_SKU_MODE_CPP_BYPASS = 5,
    }

    public enum ssi_trial_state
    {
        SSI_TRIAL_STATE_NA = 0,
        SSI_TRIAL_STATE_GOOD = 1,
        ssi_ts_evaluation = 2,
        ssi_ts_ended = 3,
    }

    public enum ssi_ata_negotiated_link_rate
    {
        SSI_NLR_UNKNOWN = 0,
        SSI_NLR_1_5_GBPS = 1,
        SSI_NLR_3_0_GBPS = 2,
        SSI_NLR_6_0_GBPS = 3,
        SSI_NLR_12_0_GBPS = 4,
    }
}
