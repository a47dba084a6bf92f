/*
 * Turns a controller's trial values into what the trial banner needs: whether to show it, the days
 * left and the state. A missing value becomes zero days or the not-available state.
 */
using SSI_Managed;

namespace IAStorUI.Model
{
    public static class TrialConverters
    {
        public static bool GetDisplayTrialState(this ssi_trial_state trialState)
        {
            switch (trialState)
            {
                // Only these two states show the banner.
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
            // A ushort widened to int and narrowed back always fits, so checked never throws here.
            return checked ((ushort) (remainingDays != null ? (int) remainingDays.Value : 0));
        }

        public static ssi_trial_state TrialStateConverter(
          DynamicData.Binding.PropertyValue<VmdController, ssi_trial_state> vmdTrialState)
        {
            return vmdTrialState == null ? ssi_trial_state.SSI_TRIAL_STATE_NA : vmdTrialState.Value;
        }
    }
}
