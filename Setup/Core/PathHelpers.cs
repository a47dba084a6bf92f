using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Bootstrapper.Core
{
    /// <summary>
    /// String checks.
    /// </summary>
    public static class _String
    {
        public static bool IsBlank(string value) => string.IsNullOrWhiteSpace(value);
    }

    /// <summary>
    /// Compares paths as the file system does: full paths, case-insensitive, without a trailing separator.
    /// </summary>
    public static class PathComparer
    {
        /// <summary>
        /// Both paths go through GetFullPath, so relative paths resolve against the current
        /// directory. For example, "C:\Temp\" and "c:\temp" are equivalent.
        /// </summary>
        public static bool IsEquivalent(string path1, string path2) =>
            string.Equals(Normalize(path1), Normalize(path2), StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// GetFullPath throws on null, empty or invalid paths. Trailing separators of either kind
        /// are trimmed.
        /// </summary>
        internal static string Normalize(string path) => Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
    }

    /// <summary>
    /// Path lists.
    /// </summary>
    public static class _Path
    {
        /// <summary>
        /// Keeps the first path of each equivalent group, in order of first appearance. "C:\A\",
        /// "c:\a" and "C:\B" give "C:\A\" and "C:\B".
        /// </summary>
        public static IEnumerable<string> DistinctPaths(IEnumerable<string> paths) =>
            paths.GroupBy(PathComparer.Normalize, StringComparer.OrdinalIgnoreCase).Select(group => group.First());
    }

    /// <summary>
    /// A folder, created when it does not exist.
    /// </summary>
    public class Folder
    {
        public Folder(string path)
        {
            // CreateDirectory does nothing when the folder exists and returns its absolute path.
            FullName = Directory.CreateDirectory(path).FullName;
        }

        public string FullName { get; }
    }

    /// <summary>
    /// A new folder under the temporary folder, deleted with its contents when disposed.
    /// </summary>
    public sealed class TempFolder : Folder, IDisposable
    {
        private TempFolder(string path)
            : base(path)
        {
        }

        /// <summary>
        /// The random name gives a new folder under the temporary folder; the base constructor
        /// creates it.
        /// </summary>
        public static TempFolder Create() => new TempFolder(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));

        /// <summary>
        /// Disposing a second time does nothing, because the folder is already gone.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists(FullName))
            {
                Directory.Delete(FullName, recursive: true);
            }
        }
    }
}
