/*
 * Observable flag marking a command as running. Whenever the flag changes value, WPF re-queries
 * every command's CanExecute.
 */
using System.Windows;
using System.Windows.Input;
using ReactiveUI;

namespace IAStorUI.Model
{
    public class CommandProgress : ReactiveObject
    {
        private bool isExecuteInProgress;

        public bool IsExecuteInProgress
        {
            get => isExecuteInProgress;
            set
            {
                if (isExecuteInProgress == value) return;
                isExecuteInProgress = value;
                this.RaisePropertyChanged();
                // The re-query is marshalled onto the UI dispatcher so the setter can be called
                // from any thread. It is skipped when Application.Current is null.
                Application.Current?.Dispatcher.Invoke(CommandManager.InvalidateRequerySuggested);
            }
        }
    }
}
