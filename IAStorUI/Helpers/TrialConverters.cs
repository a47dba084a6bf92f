#region

using DynamicData.Binding;
using SSI_Managed;

#endregion

namespace IAStorUI.Helpers
{
    /// <summary>
    /// Provides converter methods for <see cref="ssi_trial_state"/> and <see cref="ushort"/> types.
    /// </summary>
    public static class TrialConverters
    {
        /// <summary>
        /// Gets whether to display the nag screen based on the supplied <see cref="ssi_trial_state"/>.
        /// </summary>
        /// <param name="trialState">The <see cref="ssi_trial_state"/> of the VMD controller.</param>
        public static bool GetDisplayTrialState(this ssi_trial_state trialState)
        {
            // Only the expired evaluation and service-recommended states return true. Every other
            // value returns false, including SSI_TRIAL_STATE_GOOD, which TrialStateConverter
            // returns for a null input.
            return trialState switch
            {
                ssi_trial_state.SSI_TRIAL_STATE_EVAL_EXPIRED => true,
                ssi_trial_state.SSI_TRIAL_STATE_SERVICE_RECOMMENDED => true,
                _ => false
            };
        }

        /// <summary>
        /// Converter method to translate a <see cref="PropertyValue{Model, Type}"/> to a <see cref="ushort"/> number.
        /// </summary>
        /// <param name="remainingDays">The supplied <see cref="PropertyValue{Model, Type}"/> with a Model type of
        /// <see cref="VmdController"/> and a Type of <see cref="ushort"/>.</param>
        public static ushort TrialDaysConverter(PropertyValue<VmdController, ushort> remainingDays) =>
            remainingDays?.Value ?? 0;

        /// <summary>
        /// Converter method to translate a VMD trial state to a displayable <see cref="ssi_trial_state"/>.
        /// </summary>
        /// <param name="vmdTrialState">The supplied <see cref="PropertyValue{Model, Type}"/> with a Model type of
        /// <see cref="VmdController"/> and a Type of <see cref="ssi_trial_state"/>.</param>
        public static ssi_trial_state TrialStateConverter(
            PropertyValue<VmdController, ssi_trial_state> vmdTrialState) =>
            vmdTrialState?.Value ?? ssi_trial_state.SSI_TRIAL_STATE_GOOD;
    }
}
