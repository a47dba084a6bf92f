namespace Bootstrapper.Core
{
    /// <summary>
    /// Windows Installer error codes that the setup returns.
    /// </summary>
    public static class ErrorCodes
    {
        public const int ERROR_CANCELLED = 1223;
        public const int ERROR_INSTALL_USEREXIT = 1602;
        public const int ERROR_INVALID_COMMAND_LINE = 1639;
        /// <summary>
        /// 1641 and 3010 both report success that also started or still needs a reboot.
        /// </summary>
        public const int ERROR_SUCCESS_REBOOT_INITIATED = 1641;
        public const int ERROR_SUCCESS_REBOOT_REQUIRED = 3010;
    }
}
