// Stand-in for AsyncAwaitBestPractices.MVVM's AsyncCommand: an ICommand that runs an asynchronous action.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AsyncAwaitBestPractices.MVVM
{
    /// <summary>
    /// This stub drops handlers; the library's AsyncCommand raises this event.
    /// </summary>
    public class AsyncCommand : ICommand
    {
        private readonly Func<Task> execute;

        public AsyncCommand(Func<Task> execute)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public async void Execute(object parameter) => await execute();
    }
}
