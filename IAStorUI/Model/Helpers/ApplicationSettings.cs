using IAStorUI.Model.Properties;
using System;
using System.Collections.Generic;

namespace IAStorUI.Model.Helpers
{
    public static class ApplicationSettings
    {
        /// <summary>
        /// Prepares settings for use.
        /// </summary>
        public static void PrepareConfiguration()
        {
            try
            {
                // Upgrade copies user settings from the previous version. The flag is cleared and
                // saved so this runs once.
                if (Settings.Default.UpgradeRequired)
                {
                    Settings.Default.Upgrade();
                    Settings.Default.UpgradeRequired = false;
                    Settings.Default.Save();
                }
            }
            catch (System.Configuration.ConfigurationErrorsException)
            {
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Stores user selected columns in Settings.
        /// </summary>
        /// <param name="columns">Columns selected by the user for display on Drives page.</param>
        public static void SetSelectedColumns(params string[] columns)
        {
            // Entries are joined with ';', so a column name must not contain ';'.
            Settings.Default.SelectedColumns = string.Join(';', columns);
            Settings.Default.Save();
        }

        /// <summary>
        /// Returns list with columns selected by the user for display in DataGrid on the Drives page.
        /// </summary>
        /// <returns>IEnumerable with selected drives page columns.</returns>
        public static IEnumerable<string> GetSelectedColumns() => Settings.Default.SelectedColumns.Split(';');
    }
}
