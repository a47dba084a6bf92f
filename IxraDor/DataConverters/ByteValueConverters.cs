using System;

namespace IxraDor.DataConverters
{
    /// <summary>
    /// Provides a set of static methods to convert bytes to other units of storage.
    /// </summary>
    public static class ByteValueConverters
    {
        /// <summary>
        /// Converts a value from bytes to gibibytes for detailed display.
        /// </summary>
        /// <param name="bytes">The bytes value to convert.</param>
        /// <returns>The gibibytes value of the bytes, rounded to two decimal places.</returns>
        public static double ConvertBytesToGibiBytesWithDetails(ulong bytes) =>
            Math.Round(bytes / 1073741824d, 2, MidpointRounding.AwayFromZero);

        /// <summary>
        /// Convert a value from bytes to mebibytes.
        /// </summary>
        /// <param name="bytes">The bytes value to convert.</param>
        /// <returns>The mebibytes value of the bytes, rounded to two decimal places.</returns>
        public static ulong ConvertBytesToMebiBytes(this ulong bytes) =>
            (ulong)Math.Round(bytes / 1048576d, 2, MidpointRounding.AwayFromZero);
    }
}
