/*
 * Wraps one RAID write-hole policy with a localized display name, fixed in the constructor, and a
 * selection flag that raises change notifications.
 */
using System.Globalization;
using ReactiveUI;
using IxraDor;
using IAStorUI.Pages.ViewModels;
using L10N;
using SSI_Managed;
using static L10N.IAStorUI;

namespace IAStorUI.Pages.ViewModels
{
    public class RaidWriteHoleViewModel : ReactiveObject
    {
        private bool isSelected;

        public RaidWriteHoleViewModel(ssi_rwh_policy mode)
        {
            this.RwhPolicy = mode;
            // A policy outside the three handled values keeps Name as string.Empty, because
            // property initializers run before the constructor body; setting RwhPolicy later does
            // not change Name.
            this.Name = mode switch
            {
                ssi_rwh_policy.SSI_RWH_POLICY_ON => string.Format(
                    CultureInfo.CurrentCulture,
                    UH_5_0_2),
                ssi_rwh_policy.SSI_RWH_POLICY_AUTO => string.Format(
                    CultureInfo.CurrentCulture,
                    UH_5_0_3),
                ssi_rwh_policy.SSI_RWH_POLICY_OFF => string.Format(
                    CultureInfo.CurrentCulture,
                    UH_5_0_4),
                _ => this.Name
            };
        }

        public bool IsSelected
        {
            get => this.isSelected;
            set => this.isSelected = this.RaiseAndSetIfChanged(ref this.isSelected, value);
        }

        public string Name { get; } = string.Empty;

        public ssi_rwh_policy RwhPolicy { get; set; }
    }
}
