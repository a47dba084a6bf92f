/*
 * Compares the application's product version with the versions of installed drivers for supported
 * controllers, and returns a localized warning when they drift apart. GetVrocDriversVersions
 * queries WMI signed-driver records, keeps those whose PCI device ID parses to a key of
 * SupportedHardware.SupportedControllers, and yields each DriverVersion lazily.
 * GetVersionMismatchString sorts those versions and checks the oldest first. It checks the newest
 * only when the oldest passes. It returns an empty string when nothing mismatches or no matching
 * driver is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Management;
using System.Text.RegularExpressions;
using Components;
using Resources = L10N.IAStorUI;

namespace IAStorUI.Model.Helpers
{
    public class VersionChecker
    {
        /// <summary>
        /// Parsed once, at type initialization, from the product version in the file version info
        /// of the calling assembly's file.
        /// </summary>
        public static readonly Version ProductVersion =
            new(System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetCallingAssembly().Location).ProductVersion ?? string.Empty);

        public static string GetVersionMismatchString()
        {
            List<Version> driversVersions = GetVrocDriversVersions().OrderBy(version => version).ToList();
            string messageText = string.Empty;

            if (driversVersions.Count <= 0)
            {
                return messageText;
            }

            Version version = ProductVersion;
            Version first = driversVersions.First();
            // A driver mismatches on any major difference, or on a minor difference greater than
            // one. For example, app 8.2 with driver 8.0 mismatches, while app 8.2 with driver 8.1
            // passes on to the newest-driver check.
            if (Math.Abs(version.Major - first.Major) > 0)
            {
                // U_6_0_1 is chosen when the driver is older than the application, and U_6_0_2
                // when it is newer.
                messageText = first.Major < version.Major ? Resources.U_6_0_1 : Resources.U_6_0_2;
            }
            else if (Math.Abs(version.Minor - first.Minor) > 1)
            {
                messageText = first.Minor < version.Minor ? Resources.U_6_0_1 : Resources.U_6_0_2;
            }
            else
            {
                // Reached only when the oldest driver is within tolerance, so a message comes from
                // the newest driver alone. When both ends are out of range, the oldest driver
                // decides.
                first = driversVersions.Last();
                if (Math.Abs(version.Major - first.Major) > 0)
                {
                    messageText = first.Major < version.Major ? Resources.U_6_0_1 : Resources.U_6_0_2;
                }
                else if (Math.Abs(version.Minor - first.Minor) > 1)
                {
                    messageText = first.Minor < version.Minor ? Resources.U_6_0_1 : Resources.U_6_0_2;
                }
            }

            return messageText;
        }

        public static IEnumerable<Version> GetVrocDriversVersions()
        {
            var deviceIds = SupportedHardware.SupportedControllers.Select(controller => controller.Key).ToList();
            var queryControllers = new System.Management.ObjectQuery("SELECT DeviceID,DriverVersion FROM Win32_PnpSignedDriver WHERE ClassGuid LIKE \"{4d36e97b-e325-11ce-bfc1-08002be10318}\" AND DriverProviderName LIKE \"Intel Corporation\"");
            // Anchored at the start of the DeviceID; entries that do not match are skipped.
            var deviceIdRegex = new Regex(@"^PCI\\VEN_8086&DEV_(?'id'[A-Fa-f0-9]*)");

            using var driverSearcher = new ManagementObjectSearcher(queryControllers);
            using var drivers = driverSearcher.Get();
            foreach (ManagementBaseObject managementBaseObject in drivers)
            {
                // Disposes each WMI object when its iteration ends.
                using var driver = managementBaseObject;
                Match deviceIdMatch = deviceIdRegex.Match(managementBaseObject["DeviceID"].ToString() ?? string.Empty);
                if (!deviceIdMatch.Success)
                {
                    continue;
                }

                // The captured digits are read as hexadecimal, so "1A2B" becomes 6699 and is
                // compared with the supported controller keys.
                ushort deviceId = ushort.Parse(deviceIdMatch.Groups["id"].ToString(), NumberStyles.AllowHexSpecifier, CultureInfo.CurrentCulture);
                if (deviceIds.Contains(deviceId))
                {
                    // Because this is an iterator, the WMI query runs only when the result is
                    // enumerated, and the searcher is disposed when enumeration finishes.
                    yield return new Version(managementBaseObject["DriverVersion"].ToString() ?? string.Empty);
                }
            }
        }
    }
}
