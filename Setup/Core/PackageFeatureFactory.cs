namespace Bootstrapper.Core
{
    using Intel.Deployment.Framework;
    using Intel.Deployment.Package;

    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    /// <summary>
    /// Defines a factory object for <see cref="IPackageFeature"/> objects.
    /// </summary>
    public class PackageFeatureFactory : IPackageFeatureFactory
    {
        #region Fields

        /// <summary>
        /// The bundle.
        /// </summary>
        private readonly IBundle bundle;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PackageFeatureFactory"/> class.
        /// </summary>
        /// <param name="bundle">
        /// The bundle.
        /// </param>
        public PackageFeatureFactory(IBundle bundle)
        {
            // The same bundle is handed to every feature this factory creates.
            this.bundle = bundle;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Creates an instance of a <see cref="IPackageFeature"/> class.
        /// </summary>
        /// <param name="packageId">
        /// The package id.
        /// </param>
        /// <param name="featureId">
        /// The feature id.
        /// </param>
        /// <param name="state">
        /// The detected state.
        /// </param>
        /// <returns>
        /// A new <see cref="IPackageFeature"/> class.
        /// </returns>
        public IPackageFeature Create(string packageId, string featureId, FeatureState state)
        {
            // No caching: each call builds a separate PackageFeature, even when called twice with
            // the same package and feature ids.
            return new PackageFeature(this.bundle, packageId, featureId, state);
        }

        #endregion
    }
}
