#region

using Components;
using L10N;

#endregion

namespace IAStorUI.Helpers
{
    /// <summary>
    /// Exposes extension methods for converting <see cref="SchedulerRecurrence"/>
    /// to a string representation.
    /// </summary>
    public static class SchedulerConverters
    {
        /// <summary>
        /// Converts the specified <see cref="SchedulerRecurrence"/> to a string value.
        /// </summary>
        /// <param name="recurrence">The recurrence.</param>
        public static string ScheduleRecurrenceToString(this SchedulerRecurrence recurrence)
        {
            // Daily, Weekly, Monthly and Custom each map to a localized string. Any other value,
            // including a number outside the enum, falls back to UT_1_0_58 instead of throwing.
            return recurrence switch
            {
                SchedulerRecurrence.Daily => L10N.IAStorUI.U_8_0_69,
                SchedulerRecurrence.Weekly => L10N.IAStorUI.U_8_0_70,
                SchedulerRecurrence.Monthly => L10N.IAStorUI.U_8_0_71,
                SchedulerRecurrence.Custom => L10N.IAStorUI.U_8_0_72,
                _ => L10N.IAStorUI.UT_1_0_58
            };
        }

        /// <summary>
        /// Converts the specified <see cref="SchedulerRecurrence"/> to a frequency string value.
        /// If the recurrence is unknown, the value is empty.
        /// </summary>
        /// <param name="recurrence">The recurrence.</param>
        public static string SchedulerRecurrenceToFrequency(this SchedulerRecurrence recurrence)
        {
            // Daily has no case here, so it returns an empty string just like an unrecognised
            // value.
            return recurrence switch
            {
                SchedulerRecurrence.Weekly => L10N.IAStorUI.U_8_0_73,
                SchedulerRecurrence.Monthly => L10N.IAStorUI.U_8_0_74,
                SchedulerRecurrence.Custom => L10N.IAStorUI.U_8_0_75,
                _ => string.Empty
            };
        }
    }
}
