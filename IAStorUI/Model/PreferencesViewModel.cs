/*
 * Keeps the notification-area icon and email-alert preferences for a preferences view, and mirrors
 * each one into the shared UserSettingsProvider.IconSettings object, which IconSettings.Write()
 * persists. Initialize loads stored settings into the backing fields without raising
 * notifications. After that, each setter writes its value through to IconSettings. The Show*
 * toggles save at once, but email and SMTP values wait for the next SaveSettings call. A watcher
 * handler, attached in HandleLoadedEvent and removed in HandleUnloadedEvent, reloads the display
 * toggles when the stored settings change from outside. SaveSettings pauses that watcher so its
 * own write does not echo back, and SendTestEmailAsync sends a test message over SMTP behind a
 * progress dialog.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Components;
using MahApps.Metro.Controls.Dialogs;
using ReactiveUI;

namespace IAStorUI.Model
{
    using L10N;

    public class PreferencesViewModel : ReactiveObject
    {
        public SystemDataViewModel DataModel { get; }

        public PreferencesViewModel(SystemDataViewModel dataModel) => DataModel = dataModel;

        /// <summary>
        /// Computed from the three email flags; SaveSettings reads it to decide whether to reset
        /// the SMTP fields to their defaults.
        /// </summary>
        public bool EmailsEnabled => EmailStorageSystemErrors || EmailStorageSystemWarnings || EmailStorageSystemInformation;

        /// <summary>
        /// The email and SMTP setters all follow this pattern: ignore an unchanged value, notify,
        /// then copy into IconSettings without saving, so the value reaches storage only when some
        /// later path calls SaveSettings.
        /// </summary>
        public bool EmailStorageSystemErrors
        {
            get => emailStorageSystemErrors;
            set
            {
                if (emailStorageSystemErrors == value)
                {
                    return;
                }

                emailStorageSystemErrors = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.EmailErrors = EmailStorageSystemErrors;
            }
        }

        public bool EmailStorageSystemInformation
        {
            get => emailStorageSystemInformation;
            set
            {
                if (emailStorageSystemInformation == value)
                {
                    return;
                }

                emailStorageSystemInformation = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.EmailInformation = EmailStorageSystemInformation;
            }
        }

        public bool EmailStorageSystemWarnings
        {
            get => emailStorageSystemWarnings;
            set
            {
                if (emailStorageSystemWarnings == value)
                {
                    return;
                }

                emailStorageSystemWarnings = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.EmailWarnings = EmailStorageSystemWarnings;
            }
        }

        /// <summary>
        /// Starts at 25 and is reset to 25 by SetEmailDefaults; passed unchanged to the SmtpClient
        /// constructor in SendTestEmailAsync.
        /// </summary>
        public int Port
        {
            get => port;
            set
            {
                if (port == value)
                {
                    return;
                }

                port = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.Port = Port;
            }
        }

        public string RecipientAddress1
        {
            get => recipientAddress1;
            set
            {
                if (recipientAddress1 == value)
                {
                    return;
                }

                recipientAddress1 = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.RecipientAddress1 = RecipientAddress1;
            }
        }

        public string RecipientAddress2
        {
            get => recipientAddress2;
            set
            {
                if (recipientAddress2 == value)
                {
                    return;
                }

                recipientAddress2 = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.RecipientAddress2 = RecipientAddress2;
            }
        }

        public string RecipientAddress3
        {
            get => recipientAddress3;
            set
            {
                if (recipientAddress3 == value)
                {
                    return;
                }

                recipientAddress3 = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.RecipientAddress3 = RecipientAddress3;
            }
        }

        public string SenderAddress
        {
            get => senderAddress;
            set
            {
                if (senderAddress == value)
                {
                    return;
                }

                senderAddress = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.SenderAddress = SenderAddress;
            }
        }

        public RelayCommandAsync SendTestEmailCommand => new RelayCommandAsync(SendTestEmailAsync);

        /// <summary>
        /// The getter reads IconSettings directly rather than the showIcon field. The setter has no
        /// equality check, so assigning true again still saves and calls StartIconProcess again.
        /// </summary>
        public bool ShowIcon
        {
            get => UserSettingsProvider.IconSettings.ShowIcon;
            set
            {
                if (value)
                {
                    showIcon = true;
                    UserSettingsProvider.IconSettings.ShowIcon = showIcon;
                    SaveSettings();
                    ProjectDependenciesManagement.StartIconProcess();
                    this.RaisePropertyChanged();
                }
                else
                {
                    // The async lambda passed to Invoke runs as a fire-and-forget delegate, so the
                    // setter returns once the confirmation dialog is awaited, and the result is
                    // applied later on the dispatcher.
                    Application.Current.Dispatcher.Invoke( async () =>
                    {
                        if (!await DataModel.DialogProvider.ShowHideNotificationAreaBaseMessageDialog())
                        {
                            // The user declined. Raising a change without altering anything makes
                            // bindings re-read the getter, which still returns true, so a bound
                            // toggle snaps back on.
                            this.RaisePropertyChanged(nameof(ShowIcon));
                            return;
                        }

                        showIcon = false;
                        UserSettingsProvider.IconSettings.ShowIcon = showIcon;
                        SaveSettings();
                        this.RaisePropertyChanged();
                    });
                }
            }
        }

        /// <summary>
        /// Unlike the email setters, each Show* setter saves immediately, and because it goes
        /// through SaveSettings, every toggle also calls StartIconProcess.
        /// </summary>
        public bool ShowStorageSystemErrors
        {
            get => showStorageSystemErrors;
            set
            {
                if (showStorageSystemErrors == value)
                {
                    return;
                }

                showStorageSystemErrors = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.ShowError = ShowStorageSystemErrors;
                SaveSettings();
            }
        }

        public bool ShowStorageSystemInformation
        {
            get => showStorageSystemInformation;
            set
            {
                if (showStorageSystemInformation == value)
                {
                    return;
                }

                showStorageSystemInformation = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.ShowInformation = ShowStorageSystemInformation;
                SaveSettings();
            }
        }

        public bool ShowStorageSystemWarnings
        {
            get => showStorageSystemWarnings;
            set
            {
                if (showStorageSystemWarnings == value)
                {
                    return;
                }

                showStorageSystemWarnings = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.ShowWarning = ShowStorageSystemWarnings;
                SaveSettings();
            }
        }

        public string SmtpHost
        {
            get => smtpHost;
            set
            {
                if (smtpHost == value)
                {
                    return;
                }

                smtpHost = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.SmtpHost = SmtpHost;
            }
        }

        /// <summary>
        /// Must be paired with HandleUnloadedEvent: the provider is static, so a handler left
        /// attached keeps this instance reachable and keeps reacting to settings changes.
        /// </summary>
        public void HandleLoadedEvent()
        {
            UserSettingsProvider.UserSettingsWatcher.Changed += UserSettingsWatcherOnChanged;
        }

        public void HandleUnloadedEvent()
        {
            UserSettingsProvider.UserSettingsWatcher.Changed -= UserSettingsWatcherOnChanged;
        }

        /// <summary>
        /// Assigns backing fields directly, so no PropertyChanged is raised and nothing is written
        /// back. Until it runs, properties report the field initializers (for example Port 25 and
        /// all Show flags true).
        /// </summary>
        public void Initialize()
        {
            // A null result from Load falls back to a fresh UserSettings, and that object becomes
            // the shared IconSettings for every instance.
            UserSettings settings = UserSettings.Load() ?? new UserSettings();
            UserSettingsProvider.IconSettings = settings;
            showIcon = settings.ShowIcon;
            showStorageSystemInformation = settings.ShowInformation;
            showStorageSystemWarnings = settings.ShowWarning;
            showStorageSystemErrors = settings.ShowError;
            emailStorageSystemInformation = settings.EmailInformation;
            emailStorageSystemWarnings = settings.EmailWarnings;
            emailStorageSystemErrors = settings.EmailErrors;
            smtpHost = settings.SmtpHost;
            port = settings.Port;
            senderAddress = settings.SenderAddress;
            recipientAddress1 = settings.RecipientAddress1;
            recipientAddress2 = settings.RecipientAddress2;
            recipientAddress3 = settings.RecipientAddress3;
        }

        public void SaveSettings()
        {
            // Events are switched off during the write, because otherwise this write would trigger
            // UserSettingsWatcherOnChanged and reload the settings just saved.
            UserSettingsProvider.UserSettingsWatcher.EnableRaisingEvents = false;

            if (!EmailsEnabled)
            {
                // For example, with all three email flags cleared, saving after toggling
                // ShowStorageSystemWarnings writes Port 25 and an empty host, sender and
                // recipients. The reset goes through the setters, so IconSettings holds these
                // values before Write runs.
                SetEmailDefaults();
            }

            UserSettingsProvider.IconSettings.Write();
            ProjectDependenciesManagement.StartIconProcess();
            UserSettingsProvider.UserSettingsWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Builds an SmtpClient from the current SmtpHost and Port and shows a cancelable
        /// indeterminate progress dialog on the main window. It then sends from SenderAddress to
        /// RecipientAddress1, adding the second and third recipients if they are non-empty. Errors
        /// thrown while building or starting the send are shown through the catch blocks, and
        /// results of the send itself through SendCompleted.
        /// </summary>
        public async Task SendTestEmailAsync()
        {
            await Application.Current.Dispatcher.InvokeAsync( async () =>
            {
                SmtpClient client = new SmtpClient(SmtpHost, Port);

                //
                // show indeterminate dialog
                //
                MahApps.Metro.Controls.MetroWindow mainWindow = Application.Current.MainWindow as MahApps.Metro.Controls.MetroWindow;
                ProgressDialogController dialogController = await DialogManager.ShowProgressAsync(mainWindow, IAStorUI.U_1_0_1991, IAStorUI.U_1_0_199 + System.Environment.NewLine + IAStorUI.U_1_0_1994, isCancelable: true, new MetroDialogSettings()
                {
                    NegativeButtonText = IAStorUI.U_1_0_122,
                    DialogResultOnCancel = MessageDialogResult.Affirmative
                });
                // The bar stays indeterminate until SendCompleted sets it to full.
                dialogController.SetIndeterminate();

                //
                // send message
                //
                MailMessage? mailMessage = default;
                // Both the catch blocks and the SendCompleted handler write into this captured
                // string; an empty value means no error has been recorded.
                string errorMessage = string.Empty;
                // Cancel disposes the client and any message already created, then closes the
                // dialog. A later SendCompleted reporting Cancelled disposes the message and
                // client and returns without touching the dialog.
                dialogController.Canceled += async (_, e) =>
                {
                    client.Dispose();
                    mailMessage?.Dispose();

                    await dialogController.CloseAsync();
                };

                try
                {
                    mailMessage = new MailMessage(SenderAddress, RecipientAddress1, IAStorUI.UD_1_0_1992, IAStorUI.UD_1_0_1993);

                    if (!string.IsNullOrEmpty(RecipientAddress2))
                    {
                        mailMessage.To.Add(RecipientAddress2);
                    }

                    if (!string.IsNullOrEmpty(RecipientAddress3))
                    {
                        mailMessage.To.Add(RecipientAddress3);
                    }

                    // The handler gets the message back from UserState, which SendAsync sets, and
                    // disposes the message and client before inspecting the outcome. Both dispose
                    // calls run even when the send was cancelled.
                    client.SendCompleted += (e, args) =>
                    {
                        // Set completed status
                        if (args.UserState is not MailMessage completedMailMessage)
                        {
                            return;
                        }

                        completedMailMessage.Dispose();
                        client.Dispose();

                        if (args.Cancelled)
                        {
                            // Already handled
                            return;
                        }

                        if (args.Error is not null)
                        {
                            // An SmtpException wrapping a timed-out SocketException or a
                            // WebException maps to UD_1_0_1998; every other error maps to
                            // UD_1_0_1996.
                            errorMessage = args.Error switch
                            {
                                SmtpException when args.Error.InnerException is SocketException { SocketErrorCode: SocketError.TimedOut } => IAStorUI.UD_1_0_1998,
                                SmtpException when args.Error.InnerException is WebException => IAStorUI.UD_1_0_1998,
                                _ => IAStorUI.UD_1_0_1996
                            };
                        }

                        // Replaces the indeterminate bar with a full bar before the result text is
                        // shown. The dialog is not closed here, so it stays open until the user
                        // cancels it.
                        dialogController.SetProgress(1.0);
                        if (string.IsNullOrEmpty(errorMessage))
                        {
                            dialogController.SetMessage(IAStorUI.U_1_0_199 + System.Environment.NewLine + IAStorUI.UD_1_0_1995);
                        }
                        else
                        {
                            dialogController.SetMessage(IAStorUI.U_1_0_199 + System.Environment.NewLine + errorMessage);
                        }
                    };

                    // The message is passed as both the payload and the user state, so the
                    // completion handler can recover and dispose it.
                    client.SendAsync(mailMessage, mailMessage);
                }
                catch (ArgumentException argumentException)
                {
                    // ArgumentExceptions naming the "from" or "to" parameter show the generic
                    // UD_1_0_1996 text; any other ArgumentException shows its own message.
                    errorMessage = argumentException.ParamName switch
                    {
                        "from" => IAStorUI.UD_1_0_1996,
                        "to" => IAStorUI.UD_1_0_1996,
                        _ => argumentException.Message
                    };
                }
                catch (InvalidOperationException)
                {
                    errorMessage = IAStorUI.UD_1_0_1996;
                }
                catch
                {
                    errorMessage = IAStorUI.UD_1_0_1996;
                }

                // A non-empty message here comes from the catch blocks. The client and any created
                // message are disposed, and the error replaces the dialog text while the bar stays
                // indeterminate.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    client.Dispose();
                    mailMessage?.Dispose();
                    dialogController.SetMessage(IAStorUI.U_1_0_199 + System.Environment.NewLine + errorMessage);
                }
            });
        }

        /// <summary>
        /// Static, so every PreferencesViewModel shares one IconSettings object and one watcher.
        /// </summary>
        private static readonly UserSettingsProvider UserSettingsProvider = new UserSettingsProvider();

        /// <summary>
        /// Each assignment goes through its property setter, so only changed values raise
        /// PropertyChanged and get copied into IconSettings. Nothing is saved here; SaveSettings
        /// writes right after this call.
        /// </summary>
        private void SetEmailDefaults()
        {
            Port = 25;
            RecipientAddress1 = string.Empty;
            RecipientAddress2 = string.Empty;
            RecipientAddress3 = string.Empty;
            SenderAddress = string.Empty;
            SmtpHost = string.Empty;
        }

        /// <summary>
        /// Disables events while reloading from storage, then copies only the four display flags
        /// into their fields. The email and SMTP fields keep their previous values even though
        /// IconSettings has been replaced.
        /// </summary>
        private void UserSettingsWatcherOnChanged(object sender, FileSystemEventArgs e)
        {
            UserSettingsProvider.UserSettingsWatcher.EnableRaisingEvents = false;
            UserSettingsProvider.IconSettings = UserSettings.Load() ?? new UserSettings();
            UserSettingsProvider.UserSettingsWatcher.EnableRaisingEvents = true;
            showIcon = UserSettingsProvider.IconSettings.ShowIcon;
            showStorageSystemInformation = UserSettingsProvider.IconSettings.ShowInformation;
            showStorageSystemWarnings = UserSettingsProvider.IconSettings.ShowWarning;
            showStorageSystemErrors = UserSettingsProvider.IconSettings.ShowError;
            // ShowIcon reads IconSettings directly, so it already reflects the reload; this call
            // only tells bindings to re-read it.
            this.RaisePropertyChanged(nameof(ShowIcon));
            this.RaisePropertyChanged(nameof(ShowStorageSystemInformation));
            this.RaisePropertyChanged(nameof(ShowStorageSystemWarnings));
            this.RaisePropertyChanged(nameof(ShowStorageSystemErrors));
        }
        
        /// <summary>
        /// These initializers are the values seen before Initialize runs, and the starting state
        /// before any settings have been loaded.
        /// </summary>
        private bool emailStorageSystemErrors;
        private bool emailStorageSystemInformation;
        private bool emailStorageSystemWarnings;
        private int port = 25;
        private string recipientAddress1 = string.Empty;
        private string recipientAddress2 = string.Empty;
        private string recipientAddress3 = string.Empty;
        private string senderAddress = string.Empty;
        private bool showIcon = true;
        private bool showStorageSystemErrors = true;
        private bool showStorageSystemInformation = true;
        private bool showStorageSystemWarnings = true;
        private string smtpHost = string.Empty;
    }
}
