using System.Configuration;

namespace IAStorUI.Model.Properties
{
    /// <summary>
    /// The window's user settings: the columns shown in the drives list.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SelectedColumns
        {
            get => (string)this[nameof(SelectedColumns)];
            set => this[nameof(SelectedColumns)] = value;
        }
    }
}
