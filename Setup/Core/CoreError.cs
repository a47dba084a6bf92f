using Microsoft.Win32;
using System.IO;

namespace Bootstrapper.Core
{
    /// <summary> Core error enumeration values. </summary>
    public static class CoreError
    {
        /// <summary> The resource id prefix to indicate an error message. </summary>
        public const string ResourceIdErrorMessageIndicator = "ErrorMessage_";

        /// <summary> The error code base for this project. </summary>
        public const int ErrorBase = 20000;

        /// <summary> Can't install because a reboot is pending. </summary>
        public const int RebootPending = 20001;

        /// <summary> We are running on an operating system that isn't support (Windows XP). </summary>
        public const int InvalidOperatingSystem = 20002;

        /// <summary> We've run on a device we can't support. </summary>
        public const int NoDeviceMatch = 20004;

        /// <summary> Did not extract properly. </summary>
        public const int Extract = 20007;

        /// <summary> Path length has been exceeded. </summary>
        public const int BadPath = 20009;

        #region bundle/chain engine errors

        /// <summary> A downgrade version was detected. </summary>
        public const int DowngradeRefused = 20005;

        /// <summary> A downgrade is being forced. </summary>
        public const int DowngradeDetected = 20008;

        #endregion

        /// <summary>
        /// An error occurred retrieving the build configuration (WixBundleElevated variable not found).
        /// </summary>
        public const int InvalidBuildConfig = 20010;

        /// <summary> An error occurred performing a network operation. </summary>
        public const int NetworkError = 20011;
    }
}
