using System;
using System.Globalization;
using static L10N.CultureSupport;

namespace IxraDor.DataConverters
{
    /// <summary>
    /// Provides a set of static methods to convert array information to display-friendly strings.
    /// </summary>
    public sealed class ArrayConverters
    {
        /// <summary>
        /// Gets the free size display as a string.
        /// </summary>
        /// <param name="freeSize">The free size in bytes.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The free size display as a string.</returns>
        public static string GetDisplayFreeSize(ulong freeSize, CultureInfo culture = null)
        {
            // A null culture falls back to the current culture. This culture is used for both the
            // resource lookup and the number formatting.
            culture = culture ?? CultureInfo.CurrentCulture;
            // Free and total sizes share the UT_1_0_54 format string. The value is shown with two
            // decimals and group separators, so 1234.5 renders as "1,234.50" under an English
            // culture.
            return string.Format(
                culture,
                ResourceManagerUI.GetString("UT_1_0_54", culture),
                ByteValueConverters.ConvertBytesToGibiBytesWithDetails(freeSize).ToString("#,##0.00", culture));
        }

        /// <summary>
        /// Gets the total size display.
        /// </summary>
        /// <param name="totalSize">The total size in bytes.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The total size display as a string.</returns>
        public static string GetDisplayTotalSize(ulong totalSize, CultureInfo culture = null)
        {
            culture = culture ?? CultureInfo.CurrentCulture;
            return string.Format(
                culture,
                ResourceManagerUI.GetString("UT_1_0_54", culture),
                ByteValueConverters.ConvertBytesToGibiBytesWithDetails(totalSize).ToString("#,##0.00", culture));
        }

        /// <summary>
        /// Convert the write cache boolean to a string.
        /// </summary>
        /// <param name="isWriteCacheEnabled">Bool indicating if the write cache is enabled.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The write cache display as a string.</returns>
        public static string GetWriteCacheDisplay(bool isWriteCacheEnabled, CultureInfo culture = null)
        {
            // Same null fallback as the size methods, written as an explicit check.
            if (culture == null)
            {
                culture = CultureInfo.CurrentCulture;
            }

            return isWriteCacheEnabled
                ? ResourceManagerUI.GetString("UT_1_0_82", culture)
                : ResourceManagerUI.GetString("UT_1_0_83", culture);
        }
    }
}
