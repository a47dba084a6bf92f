// Stand-in for Intel's device manager library (Intel.Tools.DeviceManager): reads a driver's INF file (its version and
// the operating systems and hardware ids of its models) and compares them with this machine: its PCI devices as the
// system lists them (Windows: its registry's PCI device instances; elsewhere: sysfs), and its Windows installation type.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace Intel.Tools.DeviceManager
{
    public enum OSProductType
    {
        Unknown = 0,
        Workstation = 1,
        DomainController = 2,
        Server = 3,
    }

    public static class Machine
    {
        public static bool IsServerCore
        {
            get
            {
                using var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                return string.Equals(key?.GetValue("InstallationType") as string, "Server Core", StringComparison.OrdinalIgnoreCase);
            }
        }

        // The hardware ids of the PCI devices present, as PCI\VEN_xxxx&DEV_xxxx.
        internal static IEnumerable<string> PresentHardwareIds
        {
            get
            {
                // Windows names each PCI device instance VEN_xxxx&DEV_xxxx&SUBSYS_xxxxxxxx&REV_xx.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    using var pci = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\PCI");
                    return (pci?.GetSubKeyNames() ?? new string[0]).Select(name => @"PCI\" + string.Join("&", name.Split('&').Take(2)).ToUpperInvariant()).ToList();
                }

                const string devices = "/sys/bus/pci/devices";
                if (!Directory.Exists(devices))
                {
                    return Enumerable.Empty<string>();
                }

                return Directory.GetDirectories(devices).Select(device =>
                    string.Format(CultureInfo.InvariantCulture, @"PCI\VEN_{0}&DEV_{1}", ReadId(device, "vendor"), ReadId(device, "device")));
            }
        }

        private static string ReadId(string device, string name) =>
            File.ReadAllText(Path.Combine(device, name)).Trim().Replace("0x", string.Empty).ToUpperInvariant();
    }

    public class DriverVersion
    {
        internal DriverVersion(Version version)
        {
            Version = version;
        }

        public Version Version { get; }
    }

    public sealed class InfFile : IDisposable
    {
        private readonly Dictionary<string, List<string>> sections = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        public InfFile(string path)
        {
            List<string> section = null;
            foreach (var raw in File.ReadAllLines(path))
            {
                // This stub cuts everything after the first semicolon, even inside a quoted
                // string, and joins no lines. The INF format keeps a quoted semicolon as text and
                // continues a line that ends with a backslash.
                var line = raw.Split(';')[0].Trim();
                if (line.StartsWith("[", StringComparison.Ordinal) && line.EndsWith("]", StringComparison.Ordinal))
                {
                    var name = line.Substring(1, line.Length - 2).Trim();
                    if (!sections.TryGetValue(name, out section))
                    {
                        section = new List<string>();
                        sections.Add(name, section);
                    }
                }
                else if (line.Length > 0)
                {
                    section?.Add(line);
                }
            }

            // DriverVer = date, version
            var driverVer = Value("Version", "DriverVer")?.Split(',') ?? new string[0];
            Version = new DriverVersion(driverVer.Length > 1 ? new Version(driverVer[1].Trim()) : new Version(0, 0));
        }

        public DriverVersion Version { get; }

        // The driver has a model for a PCI device that is present.
        public bool MatchesHardware => Machine.PresentHardwareIds.Any(present => HardwareIds.Any(id => id.StartsWith(present, StringComparison.OrdinalIgnoreCase)));

        private IEnumerable<(string Section, string[] Decorations)> Models =>
            Entries("Manufacturer").SelectMany(entry =>
            {
                var parts = entry.Split(',').Select(part => part.Trim()).ToArray();
                return parts.Length == 1
                    ? new[] { (parts[0], new string[0]) }
                    : parts.Skip(1).Select(decoration => (parts[0] + "." + decoration, decoration.Split('.')));
            });

        private IEnumerable<string> HardwareIds =>
            Models.SelectMany(model => Entries(model.Section)).SelectMany(entry => entry.Split(',').Skip(1).Select(id => id.Trim()));

        // The driver has a model section decorated for the operating system: NT[architecture][.major[.minor[.product type[.suite[.build]]]]].
        public bool IsInstallableOnOS(bool isNT, string architecture, Version version, OSProductType productType) =>
            isNT && Models.Any(model => model.Decorations.Length == 0 || Matches(model.Decorations, architecture, version, productType));

        public void Dispose()
        {
        }

        private static bool Matches(string[] decoration, string architecture, Version version, OSProductType productType)
        {
            var platform = Regex.Match(decoration[0], "^NT(.*)$", RegexOptions.IgnoreCase);
            if (!platform.Success || (platform.Groups[1].Value.Length > 0 && !string.Equals(platform.Groups[1].Value, architecture, StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }

            int Part(int index) => decoration.Length > index && int.TryParse(decoration[index], out var value) ? value : 0;
            var required = new Version(Part(1), Part(2), Part(5));
            // The suite mask, the fifth decoration part, is never compared in this stub, while
            // Windows also requires the suite a decoration names.
            return version >= required && (decoration.Length < 4 || decoration[3].Length == 0 || Part(3) == (int)productType);
        }

        private IEnumerable<string> Entries(string section) =>
            sections.TryGetValue(section, out var lines)
                ? lines.Select(line => line.Contains("=") ? line.Substring(line.IndexOf('=') + 1).Trim() : line)
                : Enumerable.Empty<string>();

        private string Value(string section, string key) =>
            sections.TryGetValue(section, out var lines)
                ? lines.Where(line => line.Contains("=") && string.Equals(line.Substring(0, line.IndexOf('=')).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    .Select(line => line.Substring(line.IndexOf('=') + 1).Trim()).FirstOrDefault()
                : null;
    }
}
