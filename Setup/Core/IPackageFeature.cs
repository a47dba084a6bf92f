using System.ComponentModel;

namespace Bootstrapper.Core
{
    /// <summary> An interface representing a feature within a package. </summary>
    public interface IPackageFeature : INotifyPropertyChanged
    {
        /// <summary> The id of the feature. </summary>
        string Id { get; }

        /// <summary> The Id of the parent package. </summary>
        string PackageId { get; }
    }
}
