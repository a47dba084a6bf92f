#region

using System;
using System.Collections.Generic;
using System.ComponentModel;

#endregion

namespace IAStorUI.Helpers
{
    /// <summary>
    /// Provides a custom string comparison that sorts embedded digit sequences by numeric value.
    /// </summary>
    public sealed class NaturalStringComparer : Comparer<string>
    {
        /// <summary>
        /// This field is used only by the instance Compare override. The static overload takes its
        /// direction on each call.
        /// </summary>
        private readonly ListSortDirection direction;

        /// <summary>
        /// Initializes a new instance of the <see cref="NaturalStringComparer"/> class.
        /// </summary>
        /// <param name="direction">The sort direction.</param>
        public NaturalStringComparer(ListSortDirection direction)
            => this.direction = direction;

        /// <summary>
        /// Compares two strings in a case-insensitive manner. Embedded digit sequences are recognized and are sorted
        /// according to their numeric value.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This function is based on the <see cref="NativeMethods.StrCmpLogicalW"/> function, which recognizes
        /// embedded digits in strings and performs a custom comparison based on the numeric value of these digits.
        /// Whereas a conventional string comparison that uses the <see cref="StringComparison.Ordinal"/> mode
        /// might return that "img12.png" is "less than" "img2.png", a comparison that uses the
        /// <see cref="Compare(ListSortDirection, string, string)"/> method returns that "img12.png" is
        /// "greater than" "img2.png".
        /// </para>
        /// </remarks>
        /// <param name="direction">The sort direction.</param>
        /// <param name="lhs">The left-hand-side operand to compare.</param>
        /// <param name="rhs">The right-hand-side operand to compare.</param>
        /// <returns>Returns a signed integer that indicates the relative values of lhs and rhs:</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="lhs"/> or <paramref name="rhs"/> is <c>null</c>.
        /// </exception>
        public static int Compare(ListSortDirection direction, string lhs, string rhs)
        {
            // Both operands must be non-null. The checks run before the native call, so a null
            // never reaches StrCmpLogicalW.
            if (lhs is null)
            {
                throw new ArgumentNullException(nameof(lhs));
            }

            if (rhs is null)
            {
                throw new ArgumentNullException(nameof(rhs));
            }

            // Descending order swaps the arguments rather than negating the result. Any value
            // other than Ascending is treated as descending.
            return direction == ListSortDirection.Ascending
                ? NativeMethods.StrCmpLogicalW(lhs, rhs)
                : NativeMethods.StrCmpLogicalW(rhs, lhs);
        }

        /// <inheritdoc />
        public override int Compare(string lhs, string rhs)
            => Compare(this.direction, lhs, rhs);
    }
}
