using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Bootstrapper.Core
{
    /// <summary>
    /// Package Feature factory.
    /// </summary>
    public interface IPackageFeatureFactory
    {
        /// <summary>
        /// Creates an IPackageFeature.
        /// </summary>
        /// <param name="packageId">The parent package Id.</param>
        /// <param name="featureId">The feature Id.</param>
        /// <param name="state">The state.</param>
        /// <returns>An IPackagefeature.</returns>
        IPackageFeature Create(string packageId, string featureId, FeatureState state);
    }
}
