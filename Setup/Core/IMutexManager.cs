using System;

namespace Bootstrapper.Core
{
    /// <summary> Interface describing locking behavior. </summary>
    public interface IMutexManager : IDisposable
    {
        /// <summary> Attempts to lock to specified id. </summary>
        /// <param name="id"> The identifier. </param>
        /// <returns> true if the object is now locked, false otherwise. </returns>
        bool Lock(string id);

        /// <summary> Unlocks the specified identifier. </summary>
        /// <param name="id"> The identifier. </param>
        /// <returns> true if this instance holds a lock with the specified id, false otherwise. </returns>
        bool Unlock(string id);
    }
}
