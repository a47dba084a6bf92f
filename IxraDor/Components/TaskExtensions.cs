using System.Threading.Tasks;

namespace Components
{
    /// <summary>
    /// Extends <see cref="Task"/>.
    /// </summary>
    public static class TaskExtensions
    {
        /// <summary>
        /// Lets the task run on without waiting for it; a fault is observed so that it does not end the process.
        /// </summary>
        /// <param name="task">The task to let run.</param>
        public static void Forget(this Task task)
        {
            // Reading Exception marks the fault as observed, so it is not reported as an
            // unobserved task exception.
            task.ContinueWith(completed => _ = completed.Exception, TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
