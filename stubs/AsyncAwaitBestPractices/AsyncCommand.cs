// Stand-in for AsyncAwaitBestPractices.MVVM's AsyncCommand: an ICommand that runs an asynchronous action, not twice
// at once; a fault of the action is handed to the handler given, else rethrown.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AsyncAwaitBestPractices.MVVM
{
    public class AsyncCommand : ICommand
    {
        private readonly Func<Task> execute;
        private readonly Func<object, bool> canExecute;
        private readonly Action<Exception> onException;
        private bool isExecuting;

        public AsyncCommand(Func<Task> execute, Func<object, bool> canExecute = null, Action<Exception> onException = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
            this.onException = onException;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => !isExecuting && (canExecute?.Invoke(parameter) ?? true);

        public async void Execute(object parameter)
        {
            isExecuting = true;
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            try
            {
                await execute();
            }
            catch (Exception ex) when (onException != null)
            {
                onException(ex);
            }
            finally
            {
                isExecuting = false;
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
