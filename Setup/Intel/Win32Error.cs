namespace Intel
{
    /// <summary>
    /// The HRESULT results that Burn reports.
    /// </summary>
    public static class HResult
    {
        /// <summary>
        /// A set sign bit marks failure; zero and positive values succeed.
        /// </summary>
        public static bool Succeeded(int status) => status >= 0;
    }

    /// <summary>
    /// Windows error codes that the setup interprets.
    /// </summary>
    public static class Win32Error
    {
        public const int RebootInitiated = 1641;

        // WinHTTP errors (12001 to 12186) and HTTP status results that Burn reports as HRESULT_FROM_WIN32.
        public static bool IsHttpError(int errorCode)
        {
            // The low 16 bits carry the Win32 code of an HRESULT_FROM_WIN32. For example,
            // 0x80072EE7 gives 12007, and a plain 12007 matches too.
            var code = errorCode & 0xFFFF;
            return code >= 12001 && code <= 12186;
        }
    }
}
