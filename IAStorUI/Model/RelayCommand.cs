/*
 * Three ICommand implementations for binding view actions: a synchronous one with an object
 * parameter, an async one with no parameter, and an async one with a typed parameter. Each hooks
 * CanExecuteChanged to CommandManager.RequerySuggested, so WPF re-queries whenever its input state
 * changes. Each also reports itself as not executable while IsExecuteInProgress is set. The async
 * commands set that flag themselves around the awaited task, while the synchronous command leaves
 * it to callers.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Components;

namespace IAStorUI.Model
{
    /// <summary>
    /// Provides a simple ICommand that can be bound to UI elements.
    /// </summary> 
    public class RelayCommand : ICommand
    {
        private readonly Predicate<object> canExecute;
        private readonly Action<object> execute;

        /// <summary>
        /// Holds the in-progress flag that CanExecute checks.
        /// </summary>
        private readonly CommandProgress isExecuting = new CommandProgress();

        /// <summary>
        /// With no predicate, the command is executable whenever it is not in progress.
        /// </summary>
        public RelayCommand(Action<object> execute) : this(execute, _ => true)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool IsExecuteInProgress
        {
            get => isExecuting.IsExecuteInProgress;
            set => isExecuting.IsExecuteInProgress = value;
        } 

        // ICommand
        public bool CanExecute(object parameters) => !IsExecuteInProgress && canExecute.Invoke(parameters);
        /// <summary>
        /// Runs the action directly. It does not change IsExecuteInProgress, so a caller that wants
        /// to block repeat runs must set it.
        /// </summary>
        public void Execute(object parameters) => execute(parameters);
    }

    public class RelayCommandAsync : ICommand
    {
        private readonly Func<bool> canExecute;
        private readonly Func<Task> execute;

        private readonly CommandProgress isExecuting = new CommandProgress();

        public RelayCommandAsync(Func<Task> execute) : this(execute, () => true)
        {
        }

        public RelayCommandAsync(Func<Task> execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool IsExecuteInProgress
        {
            get => isExecuting.IsExecuteInProgress;
            set => isExecuting.IsExecuteInProgress = value;
        } 

        // RelayCommandAsync
        public bool CanExecute() => !IsExecuteInProgress && canExecute.Invoke();

        /// <summary>
        /// The flag is cleared in finally, so a faulted or cancelled task does not leave the
        /// command disabled.
        /// </summary>
        public async Task ExecuteAsync()
        {
            try
            {
                IsExecuteInProgress = true;
                await execute.Invoke();
            }
            finally
            {
                IsExecuteInProgress = false;
            }
        }

        // ICommand
        bool ICommand.CanExecute(object parameter) => CanExecute();
        /// <summary>
        /// WPF calls this synchronously, so the returned task is not awaited here.
        /// </summary>
        void ICommand.Execute(object parameter) => ExecuteAsync().Forget();
    }

    public class RelayCommandAsync<T> : ICommand
    {
        private readonly Func<T, bool> canExecute;
        private readonly Func<T, Task> execute;

        private readonly CommandProgress isExecuting = new CommandProgress();

        public RelayCommandAsync(Func<T, Task> execute) : this(execute, _ => true)
        {
        }

        public RelayCommandAsync(Func<T, Task> execute, Func<T, bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool IsExecuteInProgress
        {
            get => isExecuting.IsExecuteInProgress;
            set => isExecuting.IsExecuteInProgress = value;
        } 

        // RelayCommandAsync
        public bool CanExecute(T parameter) => !IsExecuteInProgress && canExecute.Invoke(parameter);

        /// <summary>
        /// Same in-progress handling as the parameterless version.
        /// </summary>
        public async Task ExecuteAsync(T parameter)
        {
            try
            {
                IsExecuteInProgress = true;
                await execute.Invoke(parameter);
            }
            finally
            {
                IsExecuteInProgress = false;
            }
        }

        // ICommand
        bool ICommand.CanExecute(object parameter) => CanExecute((T)parameter);
        /// <summary>
        /// The object parameter is cast to T, so a parameter of another type throws
        /// InvalidCastException.
        /// </summary>
        void ICommand.Execute(object parameter) => ExecuteAsync((T)parameter).Forget();
    }
}
