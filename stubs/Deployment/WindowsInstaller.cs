// Stand-in for Intel's Windows Installer helpers (Intel.Deployment.WindowsInstaller): MSI path properties, the messages
// of the deployment framework's custom actions, and the driver packages of an MSI (the DIFx MsiDriverPackages table)
// with their files, extracted from the MSI's embedded cabinets through the WiX DTF libraries.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Deployment.Compression;
using Microsoft.Deployment.Compression.Cab;
using Microsoft.Deployment.WindowsInstaller;

namespace Intel.Deployment.WindowsInstaller
{
    public static class MsiProperties
    {
        // An MSI folder property is a full path that ends with a separator.
        public static string FormatPath(string path) =>
            string.IsNullOrWhiteSpace(path) ? path : Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

        public static bool IsPathMsiFormatted(string path) =>
            IsPathValidAndRooted(path) && path.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal);

        public static bool IsPathValid(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }

            try
            {
                return Path.GetFullPath(path).Length > 0;
            }
            catch (Exception ex) when (ex is ArgumentException or NotSupportedException or PathTooLongException or System.Security.SecurityException)
            {
                return false;
            }
        }

        public static bool IsPathValidAndRooted(string path) => IsPathValid(path) && Path.IsPathRooted(path);
    }

    // The deployment framework's custom actions report through MSI messages whose first field names the record:
    // "SDFCustomActionError" with the error code to return, or "SDFCustomActionInfo" with the custom action's result.
    public static class CustomActionProperties
    {
        private const string ErrorRecord = "SDFCustomActionError";
        private const string InfoRecord = "SDFCustomActionInfo";

        public static bool IsSDFCustomActionError(IList<string> data, ref int errorCode)
        {
            if (!TryRead(data, ErrorRecord, out var code))
            {
                return false;
            }

            errorCode = code;
            return true;
        }

        public static bool IsSDFCustomActionInfo(IList<string> data, out int returnValue) => TryRead(data, InfoRecord, out returnValue);

        private static bool TryRead(IList<string> data, string record, out int value)
        {
            value = 0;
            return data != null && data.Count >= 2 && string.Equals(data[0], record, StringComparison.OrdinalIgnoreCase) && int.TryParse(data[1], out value);
        }
    }

    public class MediaCabinet
    {
        private readonly Database database;

        internal MediaCabinet(Database database, string cabinet)
        {
            this.database = database;
            Cabinet = cabinet;
        }

        internal string Cabinet { get; }

        public bool IsEmbedded => Cabinet.StartsWith("#", StringComparison.Ordinal);

        // Extracts the given files of this cabinet into a temporary folder and sets their ExtractPath.
        public void ExtractFiles(IEnumerable<FileRow> files, EventHandler<ArchiveProgressEventArgs> progressHandler)
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var cabinetPath = Path.Combine(folder, Cabinet.TrimStart('#'));
            using (var view = database.OpenView("SELECT `Data` FROM `_Streams` WHERE `Name` = '{0}'", Cabinet.TrimStart('#')))
            {
                view.Execute();
                using var record = view.Fetch() ?? throw new FileNotFoundException("The cabinet is not in the package.", Cabinet);
                record.GetStream(1, cabinetPath);
            }

            var mine = files.Where(file => file.Media.MediaCabinet == this).ToList();
            new CabInfo(cabinetPath).UnpackFiles(mine.Select(file => file.Id).ToList(), folder, mine.Select(file => file.Id).ToList(), progressHandler);
            mine.ForEach(file => file.ExtractPath = Path.Combine(folder, file.Id));
        }
    }

    public class MediaRow
    {
        internal MediaRow(int lastSequence, MediaCabinet cabinet)
        {
            LastSequence = lastSequence;
            MediaCabinet = cabinet;
        }

        internal int LastSequence { get; }

        public MediaCabinet MediaCabinet { get; }
    }

    public class FileRow
    {
        public string Id { get; internal set; }

        public string FileName { get; internal set; }

        public MediaRow Media { get; internal set; }

        public string ExtractPath { get; internal set; }
    }

    public class DriverRow
    {
        public string Id { get; internal set; }

        public FileRow SetupFile { get; internal set; }

        public List<FileRow> Files { get; } = new List<FileRow>();

        public Dictionary<string, string> RelativeFilePaths { get; } = new Dictionary<string, string>();
    }

    public class DriverTable
    {
        public List<DriverRow> Rows { get; } = new List<DriverRow>();

        public static DriverTable GetTable(Database database)
        {
            var media = database.ExecuteQuery("SELECT `LastSequence`, `Cabinet` FROM `Media` ORDER BY `LastSequence`")
                .Cast<object>().Select((value, index) => (value, index)).GroupBy(pair => pair.index / 2)
                .Select(group => new MediaRow(Convert.ToInt32(group.First().value), new MediaCabinet(database, Convert.ToString(group.Last().value))))
                .ToList();

            var table = new DriverTable();
            if (!database.Tables.Contains("MsiDriverPackages"))
            {
                return table;
            }

            foreach (string component in database.ExecuteQuery("SELECT `Component` FROM `MsiDriverPackages`"))
            {
                var keyPath = (string)database.ExecuteScalar("SELECT `KeyPath` FROM `Component` WHERE `Component` = '{0}'", component);
                var row = new DriverRow { Id = component };
                using (var view = database.OpenView("SELECT `File`, `FileName`, `Sequence` FROM `File` WHERE `Component_` = '{0}'", component))
                {
                    view.Execute();
                    for (var record = view.Fetch(); record != null; record = view.Fetch())
                    {
                        using (record)
                        {
                            var sequence = record.GetInteger(3);
                            var file = new FileRow
                            {
                                Id = record.GetString(1),
                                FileName = record.GetString(2).Split('|').Last(),
                                Media = media.First(medium => medium.LastSequence >= sequence),
                            };
                            row.Files.Add(file);
                            row.RelativeFilePaths[file.Id] = file.FileName;
                            if (file.Id == keyPath)
                            {
                                row.SetupFile = file;
                            }
                        }
                    }
                }

                table.Rows.Add(row);
            }

            return table;
        }
    }
}
