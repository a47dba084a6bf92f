#region

using System.Collections.Generic;
using System.ComponentModel;

#endregion

namespace IAStorUI.Helpers
{
    /// <summary>
    /// Base class for comparers that sort in a given <see cref="ListSortDirection"/>.
    /// </summary>
    public abstract class DirectionComparer<T> : Comparer<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DirectionComparer{T}"/> class.
        /// </summary>
        /// <param name="direction">The sort direction.</param>
        protected DirectionComparer(ListSortDirection direction)
            => Direction = direction;

        /// <summary>
        /// Gets the sort direction.
        /// </summary>
        protected ListSortDirection Direction { get; }
    }
}
