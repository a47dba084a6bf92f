using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Components;
using IxraDor;
using IxraDor.DataConverters;

namespace IAStorIcon
{
    /// <summary>
    /// The hidden form that holds the tray icon and shows its balloon tips.
    /// </summary>
    public class IconForm : Form
    {
        private static readonly string TrayText = L10N.IAStorUI.ProductName;
        private const int BalloonTimeout = 10000;

        private readonly UserSettingsProvider userSettingsProvider;
        private readonly NotifyIcon notifyIcon = new NotifyIcon { Text = TrayText };
        private bool showError, showWarning, showInformation;

        public IconForm(UserSettingsProvider userSettingsProvider)
        {
            this.userSettingsProvider = userSettingsProvider;
            ShowInTaskbar = false;
            // Creates the window handle now, before the form is ever shown, so that InvokeRequired
            // and Invoke work for calls from other threads.
            CreateHandle();
        }

        public bool IsIconVisible => notifyIcon.Visible;

        public void SetTrayIcon(Icon icon) => RunOnFormThread(() => notifyIcon.Icon = icon);

        public void ShowTrayIcon() => RunOnFormThread(() => notifyIcon.Visible = true);

        public void HideTrayIcon() => notifyIcon.Visible = false;

        public void ShowBalloonTip(StorageEvent @event, ToolTipIcon icon)
        {
            // Error uses showError, Warning uses showWarning, and any other icon uses
            // showInformation. All three are false until RefreshNotificationsState runs, so no
            // balloon is shown before then.
            if (icon == ToolTipIcon.Error ? showError : icon == ToolTipIcon.Warning ? showWarning : showInformation)
            {
                ShowBalloonTip(@event.Severity.NotificationSeverityToString(), @event.GetMessage(CultureInfo.CurrentCulture), icon);
            }
        }

        public void ShowBalloonTip(string message, ToolTipIcon icon) => ShowBalloonTip(TrayText, message, icon);

        /// <summary>
        /// Takes the severities whose balloon tips the user's settings show.
        /// </summary>
        public void RefreshNotificationsState()
        {
            var settings = userSettingsProvider.IconSettings;
            (showError, showWarning, showInformation) = (settings.ShowError, settings.ShowWarning, settings.ShowInformation);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                notifyIcon.Dispose();
            }

            base.Dispose(disposing);
        }

        private void ShowBalloonTip(string title, string message, ToolTipIcon icon) =>
            RunOnFormThread(() => notifyIcon.ShowBalloonTip(BalloonTimeout, title, message, icon));

        private void RunOnFormThread(Action action)
        {
            if (InvokeRequired)
            {
                // Invoke blocks the calling thread until the action has run on the form's thread.
                Invoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
