#region

using System;

#endregion

namespace IAStorUI.Helpers
{
    /// <summary>
    /// Provides helper methods for packing booleans into an integer bit field and unpacking them again.
    /// </summary>
    public static class DataExtensions
    {
        /// <summary>
        /// Packs up to 32 booleans into an integer.
        /// </summary>
        /// <param name="source">The booleans to pack.</param>
        public static int BitPackBooleans(params bool[] source)
        {
            int packed = 0;
            // Bit positions start from 32 - source.Length, so the first element lands in bit n-1
            // and the last in bit 0. Example: {true, false, true} gives binary 101, which is 5.
            int shifted = 32 - source.Length;

            // This check runs before the loop, so more than 32 flags throw before any bit is set.
            // An empty array returns 0.
            if (source.Length > 32)
                throw new ArgumentOutOfRangeException(nameof(source));

            foreach (bool val in source)
            {
                if (val)
                    packed |= 1 << (31 - shifted);

                shifted++;
            }

            return packed;
        }

        /// <summary>
        /// Unpacks the 32 bits of an integer into booleans.
        /// </summary>
        /// <param name="value">The packed value.</param>
        public static bool[] BitUnpackBooleans(int value)
        {
            const int BITS = 32;
            // Index i holds bit i, so index 0 is the least significant bit. All 32 entries are
            // always returned, whatever the value.
            var array = new bool[BITS];

            //Unpack BITS booleans
            for (var i = 0; i < BITS; i++)
            {
                //Set the bool from the bit at position i
                array[i] = (value & (1 << i)) != 0;
            }

            return array;
        }
    }
}
