namespace Bootstrapper.Core
{
    /// <summary> Interface describing a factory method. </summary>
    public interface IFactory<T>
    {
        /// <summary>
        /// Creates a new instance of the specified type.
        /// </summary>
        /// <returns> A new instance of the specified type. </returns>
        T Create();
    }
}
