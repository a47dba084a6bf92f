/*
 * Runs an asynchronous handler repeatedly on a thread-pool task until one shared cancellation
 * token is cancelled. Each round waits for the handler to finish and then sleeps the interval, so
 * the period is the handler's run time plus the interval. Stop cancels the token and blocks until
 * the loop ends; Dispose calls Stop and then releases the token source, only once.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

namespace IxraDor
{
    public class PollingManager : IDisposable
    {
        private readonly Func<CancellationToken, Task> handler;
        private readonly TimeSpan interval;
        /// <summary>
        /// One source serves the whole lifetime; once cancelled it stays cancelled, so a later
        /// StartAsync creates a task that is cancelled before its delegate runs.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource;

        private Task? pollingTask;
        private bool isDisposed = false;

        public PollingManager(Func<CancellationToken, Task> handler, TimeSpan interval)
        {
            this.handler = handler;
            this.interval = interval;
            this.cancellationTokenSource = new CancellationTokenSource();
        }

        public Task StartAsync()
        {
            this.pollingTask = Task.Run(async () =>
            {
                while (true)
                {
                    // Check cancellation before polling
                    this.cancellationTokenSource.Token.ThrowIfCancellationRequested();

                    // Call the handler
                    await this.handler(this.cancellationTokenSource.Token).ConfigureAwait(false);

                    // Check cancellation before sleeping
                    this.cancellationTokenSource.Token.ThrowIfCancellationRequested();
                    // Passing the token lets Stop interrupt the sleep at once instead of waiting
                    // out the full interval.
                    await Task.Delay(this.interval, this.cancellationTokenSource.Token).ConfigureAwait(false);
                }
            }, this.cancellationTokenSource.Token);

            // The loop's task is kept in pollingTask rather than returned, so callers observe its
            // end through Stop.
            return Task.CompletedTask;
        }

        public void Stop()
        {
            this.cancellationTokenSource.Cancel();
            try
            {
                // Blocks until the loop observes cancellation; a handler that ignores the token
                // delays this until it returns.
                this.pollingTask?.Wait();
            }
            catch (AggregateException)
            {
                // Ignore the OperationCanceledException as it's expected when cancelling
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this.isDisposed)
            {
                return;
            }

            if (disposing)
            {
                this.Stop();
                this.cancellationTokenSource.Dispose();
            }

            this.isDisposed = true;
        }
    }
}
