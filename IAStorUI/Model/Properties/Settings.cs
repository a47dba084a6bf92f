using System.Configuration;

namespace IAStorUI.Model.Properties
{
    /// <summary>
    /// The window's user settings: the columns shown in the drives list, and whether the previous version's settings
    /// are still to be taken over.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized makes the one shared instance usable from several threads.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SelectedColumns
        {
            get => (string)this[nameof(SelectedColumns)];
            set => this[nameof(SelectedColumns)] = value;
        }

        /// <summary>
        /// True until cleared, so new settings start out asking to take over the previous version's
        /// values.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UpgradeRequired
        {
            get => (bool)this[nameof(UpgradeRequired)];
            set => this[nameof(UpgradeRequired)] = value;
        }
    }
}
