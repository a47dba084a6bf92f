namespace Bootstrapper.Core
{
    using Intel.Deployment.Framework;

    using Unity;

    /// <summary>
    /// Defines a factory object for performing all factory operations.
    /// </summary>
    /// <typeparam name="T">
    /// The type of object to create.
    /// </typeparam>
    public class Factory<T> : IFactory<T>
    {
        #region Fields

        /// <summary>
        /// The Unity container/resolver.
        /// </summary>
        private readonly IUnityContainer unityContainer;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Factory{T}"/> class.
        /// </summary>
        /// <param name="unityContainer">
        /// The Unity container/resolver.
        /// </param>
        public Factory(IUnityContainer unityContainer)
        {
            // The container is kept rather than a resolved object, so registrations made after
            // this factory is built still apply when Create runs.
            this.unityContainer = unityContainer;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Creates a new object of <typeparamref name="T"/>.
        /// </summary>
        /// <returns>
        /// A new instance of <typeparamref name="T"/>.
        /// </returns>
        public T Create()
        {
            // Returns whatever the container's registration for T yields on each call. With a
            // singleton-style lifetime that is the same object every time, not a new one.
            return this.unityContainer.Resolve<T>();
        }

        #endregion
    }
}
