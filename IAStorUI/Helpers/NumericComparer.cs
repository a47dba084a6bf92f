#region

using System;
using System.Collections.Generic;
using System.ComponentModel;

#endregion

namespace IAStorUI.Helpers
{
    /// <summary>
    /// Provides a comparison of <see cref="IComparable"/> values in a given sort direction.
    /// </summary>
    public sealed class NumericComparer<T> : Comparer<T>
        where T : IComparable
    {
        /// <summary>
        /// The direction is fixed at construction. The static Compare calls CompareTo on lhs for
        /// Ascending and on rhs otherwise, so for a reference type T that operand must not be null.
        /// Example, descending: comparing 2 with 10 gives a positive result.
        /// </summary>
        private readonly ListSortDirection direction;

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericComparer{T}"/> class.
        /// </summary>
        /// <param name="direction">The <see cref="ListSortDirection"/> to use for sorting.</param>
        public NumericComparer(ListSortDirection direction)
            => this.direction = direction;

        /// <summary>
        /// Compares two values according to the specified sort direction.
        /// </summary>
        /// <param name="direction">The sort direction</param>
        /// <param name="lhs">The left-hand-side operand to compare.</param>
        /// <param name="rhs">The right-hand-side operand to compare.</param>
        /// <returns>Returns a signed integer that indicates the relative values of lhs and rhs:</returns>
        public static int Compare(ListSortDirection direction, T lhs, T rhs)
            => direction == ListSortDirection.Ascending ? lhs.CompareTo(rhs) : rhs.CompareTo(lhs);

        /// <inheritdoc />
        public override int Compare(T lhs, T rhs)
            => NumericComparer<T>.Compare(this.direction, lhs, rhs);
    }
}
