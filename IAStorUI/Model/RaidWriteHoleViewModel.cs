/*
 * Wraps one RAID write-hole policy for display and selection. The constructor maps three known
 * policies to localized resource strings, and any other value keeps an empty Name.
 */
using System.Globalization;
using ReactiveUI;
using SSI_Managed;

namespace IAStorUI.Model
{
    using L10N;

    public class RaidWriteHoleViewModel : ReactiveObject
    {
        public string Name { get; } = string.Empty;

        public RaidWriteHoleViewModel(ssi_rwh_policy mode)
        {
            RwhPolicy = mode;

            // The default arm reads Name's initializer, which has already run, so unknown policies
            // end up with string.Empty.
            Name = mode switch
            {
                ssi_rwh_policy.SSI_RWH_PREFER_RWH => string.Format(CultureInfo.CurrentCulture, IAStorUI.UH_5_0_2),
                ssi_rwh_policy.SSI_RWH_JOURNALING_DRIVE => string.Format(CultureInfo.CurrentCulture, IAStorUI.UH_5_0_3),
                ssi_rwh_policy.SSI_RWH_OFF => string.Format(CultureInfo.CurrentCulture, IAStorUI.UH_5_0_4),
                _ => this.Name
            };
        }

        public bool IsSelected
        {
            get => isSelected;
            set => isSelected = this.RaiseAndSetIfChanged(ref isSelected, value);
        }

        public ssi_rwh_policy RwhPolicy { get; set; }

        private bool isSelected;
    }
}
