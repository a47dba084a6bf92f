// Stand-in for the storage driver's managed API: the ssi_* enums that the project's files use.
// Where the files spell one meaning in several ways, the spellings are one value.
namespace SSI_Managed
{
    public enum ssi_status
    {
        SSI_STATUS_SUCCESS = 0,
        SSI_STATUS_NOT_AVAILABLE,
        SSI_STATUS_INVALID_PARAMETER,
        SSI_STATUS_INVALID_STATE,
        update_truncated,
        operation_temporarily_not_supported_error,
        migration_not_supported_for_rwv,
        operation_volume_under_reset,
        operation_cancelled,
        raid_stale_metadata,
        fw_update_profile_not_compatible_error,
        fw_update_disk_db_no_disks_eligible_for_update_error,
        operation_volume_in_use_error,
        operation_failed_low_resources,
        migration_not_supported_for_selected_disks_error,
        operation_volume_set_mirror_failed_error,
        operation_rollback_command_processed,
    }

    public enum ssi_controller_type
    {
        SSI_CONTROLLER_TYPE_UNKNOWN = 0,
        SSI_CONTROLLER_TYPE_AHCI = 1,
        SSI_CONTROLLER_STORAGE_RAID = SSI_CONTROLLER_TYPE_AHCI,
        SSI_CNTR_TYPE_AHCI = SSI_CONTROLLER_TYPE_AHCI,
        SSI_CONTROLLER_TYPE_VMD = 2,
        SSI_RAIDTECH_VMD = SSI_CONTROLLER_TYPE_VMD,
        SSI_CONTROLLER_VROC_SATA_RAID = SSI_CONTROLLER_TYPE_VMD,
        SSI_CNTR_TYPE_VMD = SSI_CONTROLLER_TYPE_VMD,
        SSI_CTRLR_TYPE_VMD = SSI_CONTROLLER_TYPE_VMD,
        Vmd = SSI_CONTROLLER_TYPE_VMD,
    }

    public enum ssi_drive_type : byte
    {
        SSI_DRIVE_TYPE_NONE = 0,
        SSI_DRIVE_TYPE_ATA = 1,
        SSI_DRIVE_ATA = SSI_DRIVE_TYPE_ATA,
        SSI_ATA_DEVICE = SSI_DRIVE_TYPE_ATA,
        Sata = SSI_DRIVE_TYPE_ATA,
        SSI_DRIVE_TYPE_ATAPI = 2,
        SSI_DRIVE_CDROM = SSI_DRIVE_TYPE_ATAPI,
        SataOptical = SSI_DRIVE_TYPE_ATAPI,
        SSI_DRIVE_TYPE_SCU = 3,
        SSI_DRIVE_TYPE_VMD = 4,
        SSI_DRIVE_NVME = SSI_DRIVE_TYPE_VMD,
        SSI_DEVICE_NVME = SSI_DRIVE_TYPE_VMD,
        VmdNvme = SSI_DRIVE_TYPE_VMD,
        SSI_MEDIA_TYPE_SSD = 5,
        SSI_MEDIA_TYPE_HYBRID = 6,
    }

    public enum ssi_drive_usage : byte
    {
        SSI_UNASSIGNED_USAGE = 0,
        SSI_DRIVE_USAGE_PASSTHROUGH = SSI_UNASSIGNED_USAGE,
        SSI_DRIVE_USAGE_AVAILABLE = SSI_UNASSIGNED_USAGE,
        usage_none = SSI_UNASSIGNED_USAGE,
        usage_unused = SSI_UNASSIGNED_USAGE,
        SSI_RAID_USAGE = 1,
        SSI_DRIVE_USAGE_MEMBER = SSI_RAID_USAGE,
        Array = SSI_RAID_USAGE,
        SSI_CACHE_USAGE = 2,
        DISK_USAGE_JOURNAL = 3,
        Journaling = DISK_USAGE_JOURNAL,
        SSI_DRIVE_USAGE_RWH = DISK_USAGE_JOURNAL,
        SSI_DRIVE_USAGE_SPARE = 4,
        SSI_DRIVE_USAGE_CREATE = 5,
        SSI_DRIVE_USAGE_MIGRATION = 6,
        SSI_DRIVE_USAGE_EXTERNAL_STORAGE = 7,
        usage_unknown = 8,
    }

    public enum ssi_drive_status
    {
        SSI_DRIVE_STATUS_NORMAL = 0,
        SSI_DRIVE_STATUS_READY = SSI_DRIVE_STATUS_NORMAL,
        SSI_DRIVE_STATUS_UNUSED = SSI_DRIVE_STATUS_NORMAL,
        New = 1,
        DISK_STATUS_FAILED = 2,
        Failed = DISK_STATUS_FAILED,
        FAILED = DISK_STATUS_FAILED,
        SSI_DRIVE_FAILED = DISK_STATUS_FAILED,
        HardwareError = DISK_STATUS_FAILED,
        DISK_STATUS_MISSING = 3,
        Missing = DISK_STATUS_MISSING,
        SSI_DRIVE_OFFLINE = DISK_STATUS_MISSING,
        NOT_CONNECTED = DISK_STATUS_MISSING,
        DISK_STATUS_SMART_ERROR = 4,
        FailurePredicted = DISK_STATUS_SMART_ERROR,
        SSI_DRIVE_STATUS_PNP_DETECTED = 5,
        SSI_DRIVE_STATUS_MEMBER_OTHER_CONTROLLER = 6,
        SSI_DRIVE_REMOTE = SSI_DRIVE_STATUS_MEMBER_OTHER_CONTROLLER,
        SSI_DRIVE_STATUS_PASSTHROUGH = 7,
        SSI_DRIVE_STATUS_NOT_SUPPORTED = 8,
        Unsupported = SSI_DRIVE_STATUS_NOT_SUPPORTED,
        SSI_DRIVE_STATUS_IN_USE_BY_OS = 9,
        SSI_DRIVE_STATUS_NOT_INITIALIZED = 10,
        SSI_DRIVE_STATUS_INITIALIZING = 11,
        SSI_DRIVE_STATUS_EXTERNAL_STORAGE = 12,
        SSI_DRIVE_STATUS_UNSUPPORTED_BUS_DEVICE = 13,
        REBUILD = 14,
        Restoring = REBUILD,
        VerifyingAndFixing = 15,
        BeingRemoved = 16,
        Jammed = 17,
    }

    public enum ssi_volume_state
    {
        VOLUME_STATE_NORMAL = 0,
        Normal = VOLUME_STATE_NORMAL,
        SSI_VMGR_VOL_STATE_NORMAL = VOLUME_STATE_NORMAL,
        VOLUME_STATE_DEGRADED = 1,
        Degraded = VOLUME_STATE_DEGRADED,
        DEGRADED = VOLUME_STATE_DEGRADED,
        VOLUME_STATE_FAILED = 2,
        Failed = VOLUME_STATE_FAILED,
        volume_failed = VOLUME_STATE_FAILED,
        SSI_VMGR_VOL_STATE_FAILED = VOLUME_STATE_FAILED,
        NEED_INITIALIZE = 3,
        volume_normal_init = NEED_INITIALIZE,
        VOLUME_STATE_INITIALIZING = 4,
        INITIALIZE = VOLUME_STATE_INITIALIZING,
        VOLUME_STATE_REBUILDING = 5,
        REBUILD = VOLUME_STATE_REBUILDING,
        VOLUME_STATE_VERIFYING = 6,
        VERIFY = VOLUME_STATE_VERIFYING,
        VOLUME_STATE_FIXING = 7,
        VERIFY_AND_FIX = VOLUME_STATE_FIXING,
        VOLUME_STATE_MIGRATING = 8,
        MIGRATE = VOLUME_STATE_MIGRATING,
    }

    // The RL family names RAID 5 "RTP" and RAID 10 "RAID5", as the RAID level view model's size estimate shows.
    public enum ssi_raid_level
    {
        SSI_RAID_LEVEL_Unknown = -1,
        SSI_RL_RAID_NONE = SSI_RAID_LEVEL_Unknown,
        SSI_RAID_LEVEL_RAID0 = 0,
        SSI_RL_RAID0 = SSI_RAID_LEVEL_RAID0,
        Raid0 = SSI_RAID_LEVEL_RAID0,
        SSI_RAID_LEVEL_RAID1 = 1,
        SSI_RAID_LEVEL_1 = SSI_RAID_LEVEL_RAID1,
        SSI_RL_RAID1 = SSI_RAID_LEVEL_RAID1,
        Raid1 = SSI_RAID_LEVEL_RAID1,
        SSI_RAID_LEVEL_RAID5 = 5,
        SSI_RAID_LEVEL_5 = SSI_RAID_LEVEL_RAID5,
        SSI_RL_RTP = SSI_RAID_LEVEL_RAID5,
        SSI_LVL_POR = SSI_RAID_LEVEL_RAID5,
        Raid5 = SSI_RAID_LEVEL_RAID5,
        SSI_RAID_LEVEL_RAID10 = 10,
        SSI_RL_RAID5 = SSI_RAID_LEVEL_RAID10,
        Raid10 = SSI_RAID_LEVEL_RAID10,
    }

    // A strip size value is half the size in KB, as the strip size view model displays it.
    public enum ssi_strip_size
    {
        SSI_STRIP_SIZE_Unknown = 0,
        SSI_STRIP_SIZE_4 = 2,
        SSI_STRIP_SIZE_8 = 4,
        SSI_STRIP_SIZE_16 = 8,
        SSI_STRIP_SIZE_32 = 16,
        SSI_STRIP_SIZE_64 = 32,
        SSI_STRIP_SIZE_128 = 64,
    }

    public enum ssi_volume_cache_policy
    {
        Disabled = 0,
        Enabled = 1,
        EnabledManaged = Enabled,
        SSI_VOLUME_CACHE_POLICY_WB_BACK_PROTECTED = Enabled,
    }

    public enum ssi_rwh_policy
    {
        SSI_RWH_OFF = 0,
        SSI_RWH_PREFER_RWH = 1,
        SSI_RWH_JOURNALING_DRIVE = 2,
    }

    public enum ssi_sku_mode
    {
        SSI_SKU_MODE_UNKNOWN = 0,
        SSI_SKU_MODE_CPP = 1,
        SSI_SKU_MODE_HVMD = 2,
        SSI_SKU_MODE_SVMD = 3,
        SSI_SKU_MODE_SVMD_HPT = 4,
        SSI_SKU_MODE_CPP_BYPASS = 5,
        SSI_SKU_MODE_ADVANCED = 6,
        SSI_SKU_ES2_AUIO = 7,
        Raid = 8,
        PSF = 9,
        RSTe = 10,
        RSTe_SATA = 11,
    }

    public enum ssi_trial_state
    {
        SSI_TRIAL_STATE_NA = 0,
        NOT_APPLICABLE = SSI_TRIAL_STATE_NA,
        SSI_TRIAL_STATE_GOOD = 1,
        ssi_ts_evaluation = 2,
        TRIAL_ACTIVE = ssi_ts_evaluation,
        SSI_TRIAL_STATE_SHOW_ALERT = ssi_ts_evaluation,
        ssi_ts_ended = 3,
        TRIAL_EXPIRED = ssi_ts_ended,
        SSI_TRIAL_STATE_WARNING = ssi_ts_ended,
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
