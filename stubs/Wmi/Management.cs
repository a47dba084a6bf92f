// Stand-in for WMI: Win32_BIOS, Win32_ComputerSystem, Win32_OperatingSystem and Win32_Processor answered from this
// machine's own data (Environment, /proc, /sys). Only the members that the project's files call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace System.Management
{
    public class ObjectQuery
    {
        public ObjectQuery(string queryString)
        {
            QueryString = queryString;
        }

        internal string QueryString { get; }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties;

        internal ManagementObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        /// <summary>
        /// An unknown property gives null here, whereas the real indexer throws a
        /// ManagementException.
        /// </summary>
        public object this[string propertyName] => properties.TryGetValue(propertyName, out var value) ? value : null;
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly ObjectQuery query;

        public ManagementObjectSearcher(ObjectQuery query)
        {
            this.query = query;
        }

        public IEnumerable<ManagementObject> Get()
        {
            // Only the query's last word is matched as the class name, so a query with a WHERE
            // clause yields nothing, and an unknown class yields no objects where WMI throws.
            var className = query.QueryString.Split(' ').Last();
            switch (className)
            {
                case "Win32_BIOS":
                    yield return new ManagementObject(new Dictionary<string, object>
                    {
                        ["Manufacturer"] = ReadSys("bios_vendor"),
                        ["SMBIOSBIOSVersion"] = ReadSys("bios_version"),
                    });
                    break;
                case "Win32_ComputerSystem":
                    yield return new ManagementObject(new Dictionary<string, object>
                    {
                        ["Manufacturer"] = ReadSys("sys_vendor"),
                        ["Model"] = ReadSys("product_name"),
                    });
                    break;
                case "Win32_OperatingSystem":
                    yield return new ManagementObject(new Dictionary<string, object>
                    {
                        ["Caption"] = RuntimeInformation.OSDescription,
                        ["Version"] = Environment.OSVersion.Version.ToString(),
                        ["CSName"] = Environment.MachineName,
                    });
                    break;
                case "Win32_Processor":
                    yield return new ManagementObject(new Dictionary<string, object>
                    {
                        ["Manufacturer"] = CpuInfo("vendor_id") ?? CpuInfo("CPU implementer"),
                        ["Caption"] = CpuInfo("model name") ?? RuntimeInformation.ProcessArchitecture.ToString(),
                        ["MaxClockSpeed"] = long.TryParse(ReadFile("/sys/devices/system/cpu/cpu0/cpufreq/cpuinfo_max_freq"), out var khz) ? khz / 1000 : 0L,
                    });
                    break;
            }
        }

        public void Dispose()
        {
        }

        private static string ReadSys(string name) => ReadFile("/sys/class/dmi/id/" + name);

        private static string ReadFile(string path)
        {
            try
            {
                return File.ReadAllText(path).Trim();
            }
            catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
            {
                return string.Empty;
            }
        }

        private static string CpuInfo(string key) =>
            ReadFile("/proc/cpuinfo").Split('\n')
                .Select(line => line.Split(new[] { ':' }, 2))
                .Where(parts => parts.Length == 2 && parts[0].Trim() == key)
                .Select(parts => parts[1].Trim())
                .FirstOrDefault();
    }
}
