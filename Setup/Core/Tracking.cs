namespace Bootstrapper.Core
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Microsoft.Win32;

    /// <summary>
    /// The driver packages that Windows keeps in its driver store.
    /// </summary>
    public static class Tracking
    {
        /// <summary>
        /// Each DriverPackages subkey names a package folder in FileRepository, and its INF name is
        /// the part before the first '_'. For example, "iaahci.inf_amd64_x" gives
        /// "...\FileRepository\iaahci.inf_amd64_x\iaahci.inf".
        /// </summary>
        public static IEnumerable<DriverTrackingEntry> GetDriverTrackingEntries()
        {
            using var packages = Registry.LocalMachine.OpenSubKey(@"SYSTEM\DriverDatabase\DriverPackages");
            var repository = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "DriverStore", "FileRepository");
            // A missing key gives an empty list. ToList reads everything before the key is
            // disposed at the end of the method.
            return (packages?.GetSubKeyNames() ?? new string[0])
                .Select(name => new DriverTrackingEntry(Path.Combine(repository, name, name.Substring(0, Math.Max(name.IndexOf('_'), 0)))))
                .ToList();
        }
    }

    /// <summary>
    /// A driver package of the driver store: the path of its INF file.
    /// </summary>
    public class DriverTrackingEntry
    {
        public DriverTrackingEntry(string driverStoreLocation)
        {
            DriverStoreLocation = driverStoreLocation;
        }

        public string DriverStoreLocation { get; }
    }
}
