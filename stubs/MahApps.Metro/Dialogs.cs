// Stand-in for MahApps.Metro's dialogs: a message dialog is a plain message box and a progress dialog a plain window.
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace MahApps.Metro.Controls.Dialogs
{
    public enum MessageDialogStyle
    {
        Affirmative,
    }

    public enum MessageDialogResult
    {
        Canceled = -1,
        Affirmative = 1,
    }

    public class MetroDialogSettings
    {
        public string AffirmativeButtonText { get; set; } = "OK";

        public string NegativeButtonText { get; set; } = "Cancel";

        public MessageDialogResult DialogResultOnCancel { get; set; } = MessageDialogResult.Canceled;
    }

    public static class DialogManager
    {
        /// <summary>
        /// This stub blocks in a modal MessageBox, ignores style and settings and always returns
        /// Affirmative; MahApps shows an in-window dialog and returns the button pressed.
        /// </summary>
        public static Task<MessageDialogResult> ShowMessageAsync(MetroWindow window, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            _ = window is null ? MessageBox.Show(message, title) : MessageBox.Show(window, message, title);
            return Task.FromResult(MessageDialogResult.Affirmative);
        }

        public static Task<ProgressDialogController> ShowProgressAsync(MetroWindow window, string title, string message, bool isCancelable = false, MetroDialogSettings settings = null)
        {
            var controller = new ProgressDialogController(window, title, message, isCancelable, settings ?? new MetroDialogSettings());
            return Task.FromResult(controller);
        }
    }

    public class ProgressDialogController
    {
        private readonly Window dialog;
        private readonly TextBlock text;
        private readonly ProgressBar progress = new ProgressBar { Height = 16, Minimum = 0, Maximum = 1 };

        internal ProgressDialogController(Window owner, string title, string message, bool isCancelable, MetroDialogSettings settings)
        {
            text = new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap };
            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(text);
            panel.Children.Add(progress);
            if (isCancelable)
            {
                var cancel = new Button { Content = settings.NegativeButtonText, HorizontalAlignment = HorizontalAlignment.Right };
                cancel.Click += (sender, e) => Canceled?.Invoke(this, EventArgs.Empty);
                panel.Children.Add(cancel);
            }

            // This opens a separate window centred on the owner, unlike MahApps, which shows the
            // progress dialog as an overlay inside the MetroWindow.
            dialog = new Window { Title = title, Owner = owner, Content = panel, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            dialog.Show();
        }

        public event EventHandler Canceled;

        public void SetIndeterminate() => progress.IsIndeterminate = true;

        public void SetMessage(string message) => text.Text = message;

        public void SetProgress(double value)
        {
            progress.IsIndeterminate = false;
            progress.Value = value;
        }

        public Task CloseAsync()
        {
            dialog.Close();
            return Task.CompletedTask;
        }
    }
}
