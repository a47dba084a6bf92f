namespace Bootstrapper.Core
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Intel.Deployment.Framework;

    /// <summary>
    /// Defines a mutex (that we control).
    /// </summary>
    internal class AutoReleaseMutex : IDisposable
    {
        /// <summary>
        /// The thread+disposal-safe mutex object.
        /// </summary>
        private readonly Mutex mutex;

        /// <summary>
        /// The task scheduler to ensure thread safety.
        /// </summary>
        private readonly TaskScheduler taskScheduler;

        /// <summary>
        /// The unique identifier (based on the provided localized name) of this mutex.
        /// </summary>
        private readonly string id;

        /// <summary>
        /// Determines if redundant calls to <see cref="Dispose(bool)"/> should be ignored.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Whether or not the lock has succeeded.
        /// </summary>
        private bool locked;

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoReleaseMutex"/> class.
        /// </summary>
        /// <param name="id">
        /// The name of the mutex to create.
        /// </param>
        public AutoReleaseMutex(string id)
        {
            this.id = id;
            // This throws InvalidOperationException when the constructing thread has no
            // synchronization context, so an instance can only be created on such a thread. Every
            // later WaitOne and ReleaseMutex is sent back to that context, because a mutex is
            // owned by the thread that acquired it.
            this.taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            // The mutex is created without initial ownership, and ownership is taken only through
            // Lock.
            this.mutex = new Mutex(false, id);
        }

        #endregion

        /// <summary>
        /// Synchronizes access for the mutex locked state value.
        /// </summary>
        private bool Locked
        {
            get
            {
                // This monitor lock guards the managed flag only and does not affect ownership of
                // the named mutex.
                lock (this.mutex)
                {
                    return this.locked;
                }
            }
            set
            {
                lock (this.mutex)
                {
                    this.locked = value;
                }
            }
        }

        /// <summary>
        /// Runs the function authoritatively tyring to be on the same task schedule as the calling thread. This
        /// allows for true method calls on the same thread used to lock the mutex. This is done to avoid possible
        /// issues with aspecs of mutex.WaitOne and mutex.ReleaseMutex being tied to a specific thread.
        /// </summary>
        /// <param name="func">
        /// The function.
        /// </param>
        /// <returns>
        /// The same value that would be produced directly by func.
        /// </returns>
        private bool RunFunc(Func<bool> func)
        {
            // Result blocks the caller until the context runs func, so the context's thread must
            // be able to process queued work while this waits. Exceptions escaping func arrive
            // wrapped in AggregateException.
            return Task.Factory.StartNew(func, CancellationToken.None, TaskCreationOptions.None, this.taskScheduler).Result;
        }

        #region Public Methods and Operators

        /// <summary>
        /// Attempts to lock the mutex and returns if successful.
        /// </summary>
        /// <returns>
        /// The locked and was successful status.
        /// </returns>
        public bool Lock()
        {
            return this.RunFunc(
                () =>
                    {
                        try
                        {
                            Log.WriteLine("Locking mutex: " + id);
                            // A zero timeout makes this a try-lock. It returns false at once if
                            // another process or thread holds the mutex, and never waits.
                            var lockSucceeded = this.mutex.WaitOne(TimeSpan.Zero, true);
                            Log.WriteLine($"Locking result of {lockSucceeded} for mutex: {id}");

                            this.Locked = lockSucceeded;
                            return lockSucceeded;
                        }
                        catch (AbandonedMutexException)
                        {
                            // here an exception is an indication that we got a hold of the mutex we are waiting for
                            this.Locked = true;
                            return true;                        
                        }
                    });
        }

        /// <summary>
        /// Attempts to unlock the mutex and returns if successful.
        /// </summary>
        /// <returns>
        /// The unlocked and was successful status.
        /// </returns>
        public bool Unlock()
        {
            return this.RunFunc(
                () =>
                    {
                        try
                        {
                            Log.WriteLine("Unlocking mutex: " + this.id);
                            // This throws when the scheduler's thread does not own the mutex. The
                            // general catch then returns false and Locked stays true.
                            this.mutex.ReleaseMutex();
                            Log.WriteLine("Unlocked mutex: " + this.id);

                            this.Locked = false;
                            return true;
                        }
                        catch (ObjectDisposedException)
                        {
                            // A disposed handle counts as already released, though Locked is left
                            // as it was.
                            return true;
                        }
                        catch (Exception e)
                        {
                            Log.WriteException(e);
                            return false;
                        }
                    });
        }

        #endregion

        #region IDisposable Support

        protected void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Cleanup failures are only logged, and disposedValue is set regardless, so a
                    // failed cleanup is never retried.
                    try
                    {
                        if (this.Locked)
                        {
                            this.Unlock();
                        }

                        // The handle is disposed even when Unlock returned false.
                        this.mutex.Dispose();
                    }
                    catch (Exception e)
                    {
                        Log.WriteException(e);
                    }
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        #endregion
    }

    /// <summary>
    /// Defines a set of <see cref="AutoReleaseMutex"/> objects that can be globally locked and unlocked.
    /// </summary>
    internal class MutexManager : IMutexManager, IDisposable
    {
        /// <summary>
        /// Defines a keyword for a shared global mutex that's available to all sessions.
        /// </summary>
        private const string GlobalMutexId = @"Global\EABA5729-DAE5-41FE-B7EE-FB2ACF650217";

        /// <summary>
        /// Holds a dictionary of mutexes.
        /// </summary>
        private readonly Dictionary<string, AutoReleaseMutex> mutexes = new Dictionary<string, AutoReleaseMutex>();

        #region IDisposable Support

        /// <summary>
        /// Determines if redundant calls to <see cref="Dispose(bool)"/> should be ignored.
        /// </summary>
        private bool disposedValue = false;

        #region Public Methods and Operators

        /// <summary>
        /// Disposes all <see cref="AutoReleaseMutex"/> objects in the managed list.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (this.disposedValue)
            {
                return;
            }

            if (disposing)
            {
                // Disposing each entry also releases any mutex still held. The dictionary itself
                // is left populated.
                foreach (var autoReleaseMutex in this.mutexes.Values)
                {
                    autoReleaseMutex.Dispose();
                }
            }

            this.disposedValue = true;
        }

        /// <summary>
        /// Locks a mutex associated with the specified id.
        /// </summary>
        /// <param name="id">
        /// The unique id for identifying a mutex or group of mutexes. The special keyword for all mutexes can
        /// be specified using "ALL"
        /// </param>
        /// <returns>
        /// Whether or not the lock(s) were successfully locked.
        /// </returns>
        public bool Lock(string id)
        {
            // The dictionary key is the id as passed and is compared case-sensitively, while the
            // ALL check below ignores case. An id already held here returns true without touching
            // the mutex again.
            if (this.mutexes.ContainsKey(id))
            {
                return true;
            }

            var mutexId = id;
            if (id.Equals("ALL", StringComparison.OrdinalIgnoreCase))
            {
                // The Global prefix places the named mutex in the namespace shared by all
                // sessions.
                mutexId = GlobalMutexId;
            }

            var mutex = new AutoReleaseMutex(mutexId);
            if (mutex.Lock())
            {
                // Only a mutex that was acquired is stored, so every stored entry is one this
                // manager must release.
                this.mutexes[id] = mutex;
                return true;
            }

            // A failed attempt keeps nothing, and its handle is closed before returning.
            mutex.Dispose();
            return false;
        }

        /// <summary>
        /// Unlocks a mutex (if locked already) associated with the specified id.
        /// </summary>
        /// <param name="id">
        /// The unique id for identifying a mutex or group of mutexes. The special keyword for all mutexes can
        /// be specified using "ALL"
        /// </param>
        /// <returns>
        /// Whether or not the lock(s) were successfully unlocked.
        /// </returns>
        public bool Unlock(string id)
        {
            // An id that was never locked, or is already unlocked, counts as success.
            if (!this.mutexes.ContainsKey(id))
            {
                return true;
            }

            var mutex = this.mutexes[id];
            // If release fails the entry is kept, so a later Unlock or Dispose can try again.
            if (mutex.Unlock())
            {
                mutex.Dispose();
                this.mutexes.Remove(id);
                return true;
            }

            return false;
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        #endregion

        #endregion
    }
}
