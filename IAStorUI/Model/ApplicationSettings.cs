/*
 * Stores the user's chosen grid columns as one semicolon-separated setting. At startup, it carries
 * stored settings forward once when the upgrade flag is set.
 */
using System.Collections.Generic;
using System.Linq;

namespace IAStorUI.Model
{
    public static class ApplicationSettings
    {
        public static IEnumerable<string> GetSelectedColumns()
        {
            // A setting that was never saved yields no columns. An empty string still splits into
            // one empty entry.
            if(Properties.Settings.Default.SelectedColumns == null)
                return Enumerable.Empty<string>();

            return Properties.Settings.Default.SelectedColumns.Split(';');
        }

        public static void PrepareConfiguration()
        {
            try
            {
                if (Properties.Settings.Default.UpgradeRequired)
                {
                    // UpgradeRequired is cleared and saved right after Upgrade, so settings are
                    // pulled forward once rather than on every start.
                    Properties.Settings.Default.Upgrade();
                    Properties.Settings.Default.UpgradeRequired = false;
                    Properties.Settings.Default.Save();
                }
            }
            catch (System.Configuration.ConfigurationErrorsException)
            {
                // If the stored configuration cannot be read, the current in-memory values are
                // written back out.
                Properties.Settings.Default.Save();
            }
        }

        public static void SetSelectedColumns(params string[] columns)
        {
            // A column name containing ';' would come back as two names from GetSelectedColumns.
            Properties.Settings.Default.SelectedColumns = string.Join(';', columns);
            Properties.Settings.Default.Save();
        }
    }
}
