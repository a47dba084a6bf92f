/*
 * Base for view models that gather subscriptions and other disposables in CleanUp and release them
 * together on Dispose. It also exposes the application's dispatcher for UI-thread work, or the
 * current thread's dispatcher when no application exists.
 */
using System;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Threading;
using ReactiveUI;

namespace IAStorUI.Model
{
    public class BaseViewModel : ReactiveObject, IDisposable
    {
        public Dispatcher CurrentDispatcher => Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;

        private bool isDisposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here, so CleanUp is disposed at most once.
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                CleanUp.Dispose();
            }

            isDisposed = true;
        }

        protected CompositeDisposable CleanUp { get; } = new CompositeDisposable();
    }
}
