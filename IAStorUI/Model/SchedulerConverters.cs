/*
 * Maps a scheduler recurrence to localized text, once as a recurrence label and once as a
 * frequency phrase.
 */
namespace IAStorUI.Model
{
    public static class SchedulerConverters
    {
        public static string ScheduleRecurrenceToString(
          this Components.SchedulerRecurrence recurrence)
        {
            switch (recurrence)
            {
                case Components.SchedulerRecurrence.Daily:
                    return L10N.IAStorUI.U_8_0_69;
                case Components.SchedulerRecurrence.Weekly:
                    return L10N.IAStorUI.U_8_0_70;
                case Components.SchedulerRecurrence.Monthly:
                    return L10N.IAStorUI.U_8_0_71;
                case Components.SchedulerRecurrence.Quarterly:
                    return L10N.IAStorUI.U_8_0_72;
                // Any recurrence not listed above gets this fallback label.
                default:
                    return L10N.IAStorUI.UT_1_0_58;
            }
        }

        /// <summary>
        /// Daily has no case here, so it returns an empty string, as any other unlisted value does.
        /// </summary>
        public static string SchedulerRecurrenceToFrequency(
          this Components.SchedulerRecurrence recurrence)
        {
            switch (recurrence)
            {
                case Components.SchedulerRecurrence.Weekly:
                    return L10N.IAStorUI.U_8_0_73;
                case Components.SchedulerRecurrence.Monthly:
                    return L10N.IAStorUI.U_8_0_74;
                case Components.SchedulerRecurrence.Quarterly:
                    return L10N.IAStorUI.U_8_0_75;
                default:
                    return string.Empty;
            }
        }
    }
}
