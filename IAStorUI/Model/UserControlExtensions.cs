using SSI_Managed;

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
                default:
                    return L10N.IAStorUI.UT_1_0_58;
            }
        }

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

    public static class TrialConverters
    {
        public static bool GetDisplayTrialState(this ssi_trial_state trialState)
        {
            switch (trialState)
            {
                case ssi_trial_state.SSI_TRIAL_STATE_SHOW_ALERT:
                case ssi_trial_state.SSI_TRIAL_STATE_WARNING:
                    return true;
                default:
                    return false;
            }
        }

        public static ushort TrialDaysConverter(
          DynamicData.Binding.PropertyValue<VmdController, ushort> remainingDays)
        {
            return checked ((ushort) (remainingDays != null ? (int) remainingDays.Value : 0));
        }

        public static ssi_trial_state TrialStateConverter(
          DynamicData.Binding.PropertyValue<VmdController, ssi_trial_state> vmdTrialState)
        {
            return vmdTrialState == null ? ssi_trial_state.SSI_TRIAL_STATE_NA : vmdTrialState.Value;
        }
    }
}
