/*
 * Turns an ssi_status from the native storage layer into a localized message for display. Most
 * statuses map to one fixed string. Cancellation picks one of two strings depending on whether
 * existing data is kept. Any status not listed here, including success values, gets the same
 * generic message.
 */
using SSI_Managed;

namespace IAStorUI.Model
{
    public static class NativeSsiExceptionExtensions
    {
        public static string ToPrintableMessage(this ssi_status status, bool keepWithExistingData = false)
        {
            switch (status)
            {
                case ssi_status.update_truncated:
                    return L10N.IAStorUI.U_8_0_141;
                case ssi_status.operation_temporarily_not_supported_error:
                    return L10N.IAStorUI.U_8_0_126;
                case ssi_status.migration_not_supported_for_rwv:
                    return L10N.IAStorUI.U_8_0_125;
                case ssi_status.operation_volume_under_reset:
                    return L10N.IAStorUI.U_8_0_124;
                case ssi_status.operation_cancelled:
                    // keepWithExistingData only matters for this case; every other case ignores
                    // it.
                    return keepWithExistingData ? L10N.IAStorUI.UD_9_5_253 : L10N.IAStorUI.U_8_0_139;
                case ssi_status.raid_stale_metadata:
                    return L10N.IAStorUI.U_8_0_127;
                case ssi_status.fw_update_profile_not_compatible_error:
                    return L10N.IAStorUI.U_8_0_131;
                case ssi_status.fw_update_disk_db_no_disks_eligible_for_update_error:
                    return L10N.IAStorUI.U_8_0_132;
                case ssi_status.operation_volume_in_use_error:
                    return L10N.IAStorUI.U_8_0_128;
                case ssi_status.operation_failed_low_resources:
                    return L10N.IAStorUI.U_8_0_134;
                case ssi_status.migration_not_supported_for_selected_disks_error:
                    return L10N.IAStorUI.U_8_0_135;
                case ssi_status.operation_volume_set_mirror_failed_error:
                    return L10N.IAStorUI.U_8_0_136;
                case ssi_status.operation_rollback_command_processed:
                    return L10N.IAStorUI.U_8_0_138;
                // This is the fallback for every unlisted status.
                default:
                  return L10N.IAStorUI.U_8_0_140;
            }
        }
    }

}
