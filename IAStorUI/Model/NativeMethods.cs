using System.Runtime.InteropServices;

namespace IAStorUI.Model
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Compares two strings as Windows Explorer sorts file names: digits as numbers.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int StrCmpLogicalW(string psz1, string psz2);
    }
}
