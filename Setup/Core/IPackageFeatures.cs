using System.Collections.Generic;
using System.Collections.Specialized;

namespace Bootstrapper.Core
{
    /// <summary> Package feature collection interface. </summary>
    public interface IPackageFeatures : ICollection<IPackageFeature>, INotifyCollectionChanged
    {
        /// <summary> Retrieve the feature with the specified Id. </summary>
        /// <returns> A reference to the specified feature. </returns>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">The specified package could not be found.</exception>
        IPackageFeature Get(string id);
    }
}
