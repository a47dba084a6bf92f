using System;
using System.IO;

namespace Components
{
    /// <summary>
    /// Provides the folders in which the storage programs keep their files.
    /// </summary>
    public static class PathProvider
    {
        /// <summary>
        /// Gets the folder of the current user's application data for the storage programs, creating it if needed.
        /// </summary>
        /// <returns>The folder path.</returns>
        public static string GetUserApplicationDataDirectory()
        {
            // The Create option makes the application data folder exist before the subfolders are
            // added.
            var directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "Intel", "VROC");
            // Creates the missing subfolders and does nothing when they exist.
            Directory.CreateDirectory(directory);
            return directory;
        }
    }
}
