/*
 * Compares this program's product version with the versions of installed drivers for supported
 * storage controllers and returns a localized warning string when they drift apart.
 * GetVrocDriversVersions queries a CIM session, filters drivers by PCI device ID and lazily yields
 * their versions. GetVersionMismatchString sorts them and tests the oldest, then the newest,
 * against the product version's major and minor numbers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Components;
using Microsoft.Management.Infrastructure;

namespace IAStorUI.Model;

public class VersionChecker
{
    /// <summary>
    /// Read once, from the file version info of the assembly that triggers type initialization.
    /// </summary>
    public static readonly Version ProductVersion = new(FileVersionInfo.GetVersionInfo(Assembly.GetCallingAssembly().Location).ProductVersion ?? string.Empty);

    public static string GetVersionMismatchString()
    {
        List<Version> versions;
        try
        {
            // The query runs lazily, so a PlatformNotSupportedException from the CIM session is
            // raised inside ToList and caught here.
            versions = GetVrocDriversVersions().OrderBy(version => version).ToList();
        }
        catch (PlatformNotSupportedException)
        {
            return string.Empty;
        }

        string mismatchString = string.Empty;

        // No matching drivers means no warning.
        if (versions.Count <= 0)
        {
            return mismatchString;
        }
        else
        {
            var UIMajor = ProductVersion.Major;
            var UIMinor = ProductVersion.Minor;

            // Checks to see if the lowest driver version is different than the UI version.
            var lowestVersion = versions.First();
            // Any major difference warns, with U_6_0_1 when the driver is lower and U_6_0_2 when
            // higher. Minor numbers may differ by one: UI 8.5 with driver 8.4 passes, while 8.3
            // warns.
            if (Math.Abs(UIMajor - lowestVersion.Major) > 0)
            {
                mismatchString = (lowestVersion.Major < UIMajor) ? L10N.IAStorUI.U_6_0_1 : L10N.IAStorUI.U_6_0_2;
            }
            else if (Math.Abs(UIMinor - lowestVersion.Minor) > 1)
            {
                mismatchString = (lowestVersion.Minor < UIMinor) ? L10N.IAStorUI.U_6_0_1 : L10N.IAStorUI.U_6_0_2;
            }
            else
            {
                // Checks to see if the highest driver version is different than the UI version.
                var highestVersion = versions.Last();
                // Reached only if the oldest driver passes both tests, so the newest gets the same
                // two tests.
                if (Math.Abs(UIMajor - highestVersion.Major) > 0)
                {
                    mismatchString = (highestVersion.Major < UIMajor) ? L10N.IAStorUI.U_6_0_1 : L10N.IAStorUI.U_6_0_2;
                }
                else if (Math.Abs(UIMinor - highestVersion.Minor) > 1)
                {
                    mismatchString = (highestVersion.Minor < UIMinor) ? L10N.IAStorUI.U_6_0_1 : L10N.IAStorUI.U_6_0_2;
                }
            }

            return mismatchString;
        }
    }

    /* Query the CIM system library to get the driver versions of the supported storage controllers */
    public static IEnumerable<Version> GetVrocDriversVersions()
    {
        var deviceIds = SupportedHardware.SupportedControllers
             .Select(controller => controller.Key).ToList();

        var namespaceName = @"root\cimv2";

        var queryExpression = "SELECT DeviceID, DriverVersion FROM Win32_PnpSignedDriver WHERE ClassGuid LIKE '{4d36e97b-e325-11ce-bfc1-08002be10318}' AND DriverProviderName LIKE 'Intel Corporation'";

        // Captures the hex digits after DEV_ in Intel PCI IDs; for example, DEV_1234 parses to
        // 0x1234 and is kept only if it is a supported controller key.
        var deviceIdRegex = new Regex(@"^PCI\\VEN_8086&DEV_(?'id'[A-Fa-f0-9]*)");

        // The session stays open until enumeration finishes or the caller disposes the enumerator.
        using var session = CimSession.Create(computerName: null);
        var queryInstances = session.QueryInstances(namespaceName, "WQL", queryExpression);

        foreach (var driver in queryInstances)
        {
            var deviceIdString = driver.CimInstanceProperties["DeviceID"].Value.ToString() ?? string.Empty;
            var deviceIdMatch = deviceIdRegex.Match(deviceIdString);
            if (!deviceIdMatch.Success)
            {
                continue;
            }
            var deviceId = ushort.Parse(deviceIdMatch.Groups["id"].Value, NumberStyles.AllowHexSpecifier, CultureInfo.CurrentCulture);
            if (!deviceIds.Contains(deviceId))
            {
                continue;
            }

            var driverVersionString = driver.CimInstanceProperties["DriverVersion"].Value.ToString() ?? string.Empty;
            yield return new Version(driverVersionString);
        }
    }
}
