using System.Windows;
using System.Windows.Input;
using ReactiveUI;

namespace IAStorUI
{
    /// <summary>
    /// Class that controls if a command needs to react or not to <see cref="ICommand"/>.
    /// </summary>
    /// <seealso cref="ReactiveObject" />
    public class CommandProgress : ReactiveObject
    {
        /// <summary>
        /// The is execute in progress
        /// </summary>
        private bool isExecuteInProgress;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is execute in progress.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is execute in progress; otherwise, <c>false</c>.
        /// </value>
        public bool IsExecuteInProgress
        {
            get => isExecuteInProgress;

            set
            {
                // Setting the same value again raises no notification and skips the command
                // requery.
                if (isExecuteInProgress == value)
                {
                    return;
                }

                isExecuteInProgress = value;
                this.RaisePropertyChanged();
                // This runs on the UI dispatcher so WPF re-evaluates CanExecute for commands.
                // Without a running Application it is skipped.
                Application.Current?.Dispatcher.Invoke(CommandManager.InvalidateRequerySuggested);
            }
        }
    }
}
