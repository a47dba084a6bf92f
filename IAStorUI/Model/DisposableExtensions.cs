/*
 * Lets several disposables be added to a CompositeDisposable in one call, in argument order.
 */
namespace IAStorUI.Model
{
    public static class DisposableExtensions
    {
        public static void Add(this System.Reactive.Disposables.CompositeDisposable compositeDisposable, params System.IDisposable[] disposables)
        {
            foreach (var disposable in disposables)
            {
                compositeDisposable.Add(disposable);
            }
        }
    }
}
