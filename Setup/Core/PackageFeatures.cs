namespace Bootstrapper.Core
{
    using System.Collections.ObjectModel;

    using Intel.Deployment.Package;

    using Microsoft.Deployment.WindowsInstaller;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    /// <summary>
    /// Defines a collection of <see cref="PackageFeature"/> objects.
    /// </summary>
    public class PackageFeatures : ObservableCollection<IPackageFeature>, IPackageFeatures
    {
        /// <summary>
        /// Gets the <see cref="IPackageFeature"/> by its id.
        /// </summary>
        /// <param name="id">
        /// The id of the feature to return.
        /// </param>
        /// <returns>
        /// The <see cref="IPackageFeature"/> by id or <see langword="null"/> if the feature id doesn't exist for the package or container.
        /// </returns>
        public IPackageFeature Get(string id)
        {
            // Linear scan in insertion order. If the collection holds duplicate ids, the first one
            // wins.
            foreach (var feature in this)
            {
                // The comparison is ordinal and case-sensitive. A null id matches a feature whose
                // Id is null.
                if (feature.Id != id)
                {
                    continue;
                }

                return feature;
            }

            // Reached for an empty collection or when no id matches.
            return null;
        }
    }
}
