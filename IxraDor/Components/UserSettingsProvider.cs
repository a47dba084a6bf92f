using System.IO;

namespace Components
{
    /// <summary>
    /// Holds the user's settings and watches the settings file for changes made by another program.
    /// </summary>
    public class UserSettingsProvider
    {
        public UserSettingsProvider()
        {
            // Only this one file is watched, for writes, size changes and renames. It raises no
            // events until a caller sets EnableRaisingEvents.
            UserSettingsWatcher = new FileSystemWatcher(PathProvider.GetUserApplicationDataDirectory(), UserSettings.FileName)
            {
                NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.Size | NotifyFilters.FileName,
            };
        }

        /// <summary>
        /// Gets or sets the settings in use.
        /// </summary>
        public UserSettings IconSettings { get; set; } = new UserSettings();

        /// <summary>
        /// Gets the watcher of the settings file.
        /// </summary>
        public FileSystemWatcher UserSettingsWatcher { get; }
    }
}
