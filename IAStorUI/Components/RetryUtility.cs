using System;
using System.Collections.Generic;
using System.Threading;

namespace Components
{
    /// <summary>
    /// Runs an action until it succeeds, waiting between the tries.
    /// </summary>
    public static class RetryUtility
    {
        /// <summary>
        /// Runs the action until it runs without an exception.
        /// </summary>
        /// <param name="action">The action to run.</param>
        /// <param name="retryInterval">The time to wait after a failed try.</param>
        /// <param name="maxAttemptCount">The number of tries.</param>
        /// <exception cref="AggregateException">Every try failed; it holds their exceptions.</exception>
        public static void Execute(Action action, TimeSpan retryInterval, int maxAttemptCount)
        {
            var exceptions = new List<Exception>();
            for (var attempt = 0; attempt < maxAttemptCount; attempt++)
            {
                if (attempt > 0)
                {
                    Thread.Sleep(retryInterval);
                }

                try
                {
                    action();
                    return;
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }

            throw new AggregateException(exceptions);
        }
    }
}
