/*
 * Backs a preferences page that edits notification-icon and email-alert settings kept in one
 * static settings object shared by every instance. Initialize loads that object from disk and
 * copies its values into backing fields. Each property setter then copies its new value back into
 * the shared object, and the show-flag setters also write it out through SaveSettings. Between
 * HandleLoadedEvent and HandleUnloadedEvent, a file watcher on the same provider reloads the
 * object when the file changes, and SaveSettings pauses that watcher around its own writes.
 * SendTestEmailAsync builds an SMTP message from the current properties and reports the outcome in
 * a dialog.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Management;
using System.Net;
using System.Net.Mail;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Components;
using L10N;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using ReactiveUI;
using static L10N.IAStorUI;

namespace IAStorUI.Pages.ViewModels
{
    public class PreferencesViewModel : ReactiveObject
    {
        /// <summary>
        /// Static, so every PreferencesViewModel instance reads and writes the same IconSettings
        /// object and watcher; replacing IconSettings in Initialize or in the watcher handler
        /// affects all instances at once.
        /// </summary>
        private static readonly UserSettingsProvider UserSettingsProvider = new UserSettingsProvider();

        /// <summary>
        /// 25 is the standard SMTP port; like the defaults below, it holds only until Initialize
        /// copies the stored value over it.
        /// </summary>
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

        private bool emailStorageSystemErrors;

        private bool emailStorageSystemInformation;

        private bool emailStorageSystemWarnings;

        /// <summary>
        /// An equal value is ignored; otherwise the value goes into the shared settings object
        /// without a SaveSettings call, so in this class it reaches the file only when a later
        /// SaveSettings writes the object. The other email, address, port and host setters follow
        /// the same pattern.
        /// </summary>
        public bool EmailStorageSystemErrors
        {
            get => this.emailStorageSystemErrors;
            set
            {
                if (this.emailStorageSystemErrors == value)
                {
                    return;
                }

                this.emailStorageSystemErrors = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.EmailErrors = this.EmailStorageSystemErrors;
            }
        }

        public bool EmailStorageSystemInformation
        {
            get => this.emailStorageSystemInformation;
            set
            {
                if (this.emailStorageSystemInformation == value)
                {
                    return;
                }

                this.emailStorageSystemInformation = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.EmailInformation = this.EmailStorageSystemInformation;
            }
        }

        public bool EmailStorageSystemWarnings
        {
            get => this.emailStorageSystemWarnings;
            set
            {
                if (this.emailStorageSystemWarnings == value)
                {
                    return;
                }

                this.emailStorageSystemWarnings = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.EmailWarnings = this.EmailStorageSystemWarnings;
            }
        }

        /// <summary>
        /// Gets or sets the port.
        /// </summary>
        /// <value>The port.</value>
        public int Port
        {
            get => this.port;
            set
            {
                if (this.port == value)
                {
                    return;
                }

                this.port = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.Port = this.Port;
            }
        }

        /// <summary>
        /// Gets or sets the first address to receive the email.
        /// </summary>
        /// <value>The recipient address 1.</value>
        public string RecipientAddress1
        {
            get => this.recipientAddress1;
            set
            {
                if (this.recipientAddress1 == value)
                {
                    return;
                }

                this.recipientAddress1 = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.RecipientAddress1 = this.RecipientAddress1;
            }
        }

        /// <summary>
        /// Gets or sets the second address to receive the email.
        /// </summary>
        /// <value>The recipient address 2.</value>
        public string RecipientAddress2
        {
            get => this.recipientAddress2;
            set
            {
                if (this.recipientAddress2 == value)
                {
                    return;
                }

                this.recipientAddress2 = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.RecipientAddress2 = this.RecipientAddress2;
            }
        }

        /// <summary>
        /// Gets or sets the third address to receive the email.
        /// </summary>
        /// <value>The recipient address 3.</value>
        public string RecipientAddress3
        {
            get => this.recipientAddress3;
            set
            {
                if (this.recipientAddress3 == value)
                {
                    return;
                }

                this.recipientAddress3 = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.RecipientAddress3 = this.RecipientAddress3;
            }
        }

        /// <summary>
        /// Gets or sets the sender address.
        /// </summary>
        /// <value>The sender address.</value>
        public string SenderAddress
        {
            get => this.senderAddress;
            set
            {
                if (this.senderAddress == value)
                {
                    return;
                }

                this.senderAddress = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.SenderAddress = this.SenderAddress;
            }
        }

        /// <summary>
        /// Gets the send test email command.
        /// </summary>
        /// <value>The send test email command.</value>
        public RelayCommandAsync SendTestEmailCommand
        {
            // Each read creates a new RelayCommandAsync wrapping SendTestEmailAsync, so two reads
            // return two distinct command objects.
            get => new RelayCommandAsync(this.SendTestEmailAsync);
        }

        /// <summary>
        /// Gets an value indicating whether show storage system icon.
        /// </summary>
        public bool ShowIcon
        {
            // The getter reads the shared settings, not the showIcon field, so raising a change
            // for ShowIcon makes a bound control show whatever the settings hold; the decline path
            // below relies on this to revert the toggle.
            get => UserSettingsProvider.IconSettings.ShowIcon;
            set
            {
                // Turning the icon on takes effect at once; turning it off first asks the user to
                // confirm.
                if (value)
                {
                    this.RaiseAndSetIfChanged(ref this.showIcon, true);
                    UserSettingsProvider.IconSettings.ShowIcon = this.showIcon;
                    SaveSettings();
                    ProjectDependenciesManagement.StartIconProcess();
                }
                else
                {
                    // Invoke returns as soon as the async lambda reaches its first pending await,
                    // so the setter returns while the dialog is still open, and the stored value
                    // changes only after the user answers.
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        var parentWindow = Application.Current.MainWindow as MetroWindow;

                        var result = await parentWindow.ShowMessageAsync(UD_1_0_197, UD_1_0_198, MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings { AffirmativeButtonText = U_1_0_89, NegativeButtonText = U_1_0_90 }).ConfigureAwait(false);

                        // On any non-affirmative answer, nothing is stored; raising ShowIcon makes
                        // the control re-read the getter, which still returns the stored value, so
                        // the toggle flips back.
                        if (result != MessageDialogResult.Affirmative)
                        {
                            this.RaisePropertyChanged(nameof(ShowIcon));
                            return;
                        }

                        // Only after confirmation are the field and the shared settings cleared
                        // and written; here the icon process is started only through SaveSettings.
                        this.RaiseAndSetIfChanged(ref this.showIcon, false);
                        UserSettingsProvider.IconSettings.ShowIcon = this.showIcon;
                        SaveSettings();
                    });
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the show storage system
        /// errors.
        /// </summary>
        /// <value>The show storage system errors.</value>
        public bool ShowStorageSystemErrors
        {
            get => this.showStorageSystemErrors;
            set
            {
                if (this.showStorageSystemErrors == value)
                {
                    return;
                }

                this.showStorageSystemErrors = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.ShowError = this.ShowStorageSystemErrors;
                // Unlike the email and SMTP setters, the show-flag setters write the settings
                // right away, which also calls StartIconProcess.
                SaveSettings();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the show storage system
        /// information.
        /// </summary>
        /// <value>The show storage system information.</value>
        public bool ShowStorageSystemInformation
        {
            get => this.showStorageSystemInformation;
            set
            {
                if (this.showStorageSystemInformation == value)
                {
                    return;
                }

                this.showStorageSystemInformation = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.ShowInformation = this.ShowStorageSystemInformation;
                SaveSettings();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the show storage system
        /// warnings.
        /// </summary>
        /// <value>The show storage system warnings.</value>
        public bool ShowStorageSystemWarnings
        {
            get => this.showStorageSystemWarnings;
            set
            {
                if (this.showStorageSystemWarnings == value)
                {
                    return;
                }

                this.showStorageSystemWarnings = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.ShowWarning = this.ShowStorageSystemWarnings;
                SaveSettings();
            }
        }

        /// <summary>
        /// Gets or sets the SMTP host.
        /// </summary>
        /// <value>The SMTP host.</value>
        public string SmtpHost
        {
            get => this.smtpHost;
            set
            {
                if (this.smtpHost == value)
                {
                    return;
                }

                this.smtpHost = value;
                this.RaisePropertyChanged();
                UserSettingsProvider.IconSettings.SmtpHost = this.SmtpHost;
            }
        }

        /// <summary>
        /// Saves the settings and handles all actions once saved.
        /// </summary>
        public static void SaveSettings()
        {
            // Watcher events are off around Write, so the file change this method causes does not
            // fire UserSettingsWatcherOnChanged and reload what was just written. If Write or
            // StartIconProcess throws, the last line is skipped and the watcher stays off.
            UserSettingsProvider.UserSettingsWatcher.EnableRaisingEvents = false;
            UserSettingsProvider.IconSettings.Write();
            ProjectDependenciesManagement.StartIconProcess();
            UserSettingsProvider.UserSettingsWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Handles the loaded event.
        /// </summary>
        public void HandleLoadedEvent()
        {
            // Attaches this instance to the static watcher; HandleUnloadedEvent must remove the
            // same handler, or the static provider keeps this view model reachable and keeps
            // reloading into it.
            UserSettingsProvider.UserSettingsWatcher.Changed += this.UserSettingsWatcherOnChanged;
        }

        /// <summary>
        /// Handles the un loaded event.
        /// </summary>
        public void HandleUnloadedEvent()
        {
            UserSettingsProvider.UserSettingsWatcher.Changed -= this.UserSettingsWatcherOnChanged;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            // If Load returns null, a fresh UserSettings replaces the shared object.
            UserSettingsProvider.IconSettings = UserSettings.Load() ?? new UserSettings();
            // Values go straight into backing fields, so no setter runs: nothing is copied back or
            // saved and no change notifications are raised. Initialize should therefore run before
            // the view first reads these properties.
            this.showIcon = UserSettingsProvider.IconSettings.ShowIcon;
            this.showStorageSystemInformation = UserSettingsProvider.IconSettings.ShowInformation;
            this.showStorageSystemWarnings = UserSettingsProvider.IconSettings.ShowWarning;
            this.showStorageSystemErrors = UserSettingsProvider.IconSettings.ShowError;
            this.emailStorageSystemInformation = UserSettingsProvider.IconSettings.EmailInformation;
            this.emailStorageSystemWarnings = UserSettingsProvider.IconSettings.EmailWarnings;
            this.emailStorageSystemErrors = UserSettingsProvider.IconSettings.EmailErrors;
            this.smtpHost = UserSettingsProvider.IconSettings.SmtpHost;
            this.port = UserSettingsProvider.IconSettings.Port;
            this.senderAddress = UserSettingsProvider.IconSettings.SenderAddress;
            this.recipientAddress1 = UserSettingsProvider.IconSettings.RecipientAddress1;
            this.recipientAddress2 = UserSettingsProvider.IconSettings.RecipientAddress2;
            this.recipientAddress3 = UserSettingsProvider.IconSettings.RecipientAddress3;
        }

        /// <summary>
        /// Sends the test email asynchronous.
        /// </summary>
        /// <returns>Return the Task.</returns>
        public async Task SendTestEmailAsync()
        {
            // Task.Run only moves to a pool thread to call Dispatcher.Invoke, which brings the
            // work back to the UI thread. Invoke returns once the async lambda reaches its first
            // pending await, and that result is not awaited, so the returned task completes
            // without waiting for the send or the dialog.
            await Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        // The client is created outside the try so that the code after the catch
                        // blocks can dispose it when sending fails synchronously; host and port
                        // are read at this moment.
                        var client = new SmtpClient(this.SmtpHost, this.Port);

                        var parentWindow = Application.Current.MainWindow as MetroWindow;

                        var dialogController = await parentWindow.ShowProgressAsync(U_1_0_1991, U_1_0_199 + Environment.NewLine + U_1_0_1994, true, new MetroDialogSettings { NegativeButtonText = U_1_0_122, DialogResultOnCancel = MessageDialogResult.Affirmative }).ConfigureAwait(false);

                        dialogController.SetIndeterminate();

                        // errorMessage is set by the catch blocks and also captured by
                        // Client_SendCompleted, so one variable carries both synchronous and
                        // asynchronous failure text.
                        var errorMessage = string.Empty;
                        try
                        {
                            // Throws ArgumentException with ParamName "from" or "to" when the
                            // sender or first recipient is null or empty; a malformed address
                            // throws FormatException instead, which the last catch handles.
                            var mailMessage =
                                new MailMessage(this.SenderAddress, this.RecipientAddress1, UD_1_0_1992, UD_1_0_1993);

                            // Attached before sending starts, so a cancel disposes the client and
                            // message and closes the dialog.
                            dialogController.Canceled += async (_, _) =>
                            {
                                client.Dispose();
                                mailMessage.Dispose();
                                await dialogController.CloseAsync().ConfigureAwait(false);
                            };

                            // Blank second or third recipients are skipped rather than rejected; a
                            // non-empty malformed one makes To.Add throw into the catches below.
                            if (!string.IsNullOrEmpty(this.RecipientAddress2))
                            {
                                mailMessage.To.Add(this.RecipientAddress2);
                            }

                            if (!string.IsNullOrEmpty(this.RecipientAddress3))
                            {
                                mailMessage.To.Add(this.RecipientAddress3);
                            }

                            // The message comes back as the user token, so the handler disposes
                            // the message and the client before it looks at the outcome.
                            void Client_SendCompleted(object sender, AsyncCompletedEventArgs args)
                            {
                                // A completion whose token is not a MailMessage is ignored, and
                                // nothing is disposed.
                                if (args.UserState is not MailMessage eventMailMessage)
                                {
                                    return;
                                }

                                eventMailMessage.Dispose();
                                client.Dispose();

                                // A cancelled send leaves the dialog untouched.
                                if (args.Cancelled)
                                {
                                    return;
                                }

                                if (args.Error != null)
                                {
                                    // An SmtpException wrapping a WebException gets its own text;
                                    // every other error gets the general one.
                                    errorMessage = args.Error switch
                                    {
                                        SmtpException when args.Error.InnerException is WebException => UD_1_0_1998,

                                        _ => UD_1_0_1996
                                    };
                                }

                                // Sets the bar to 1, the maximum, and shows either the success
                                // text or the chosen error under the same heading line.
                                dialogController.SetProgress(1);
                                dialogController.SetMessage(string.IsNullOrEmpty(errorMessage) ? U_1_0_199 + Environment.NewLine + UD_1_0_1995 : U_1_0_199 + Environment.NewLine + errorMessage);
                            }

                            client.SendCompleted += Client_SendCompleted;
                            // The message is passed both as the mail to send and as the user
                            // token, which is how Client_SendCompleted gets it back through
                            // args.UserState.
                            client.SendAsync(mailMessage, mailMessage);
                        }
                        catch (ArgumentException ex)
                        {
                            // A missing sender or first recipient maps to the general text; any
                            // other argument error shows the exception's own message.
                            errorMessage = ex.ParamName switch
                                {
                                    "from" => UD_1_0_1996,
                                    "to" => UD_1_0_1996,
                                    _ => ex.Message
                                };
                        }
                        catch (InvalidOperationException)
                        {
                            // SendAsync throws this when the host is empty, the port is zero or a
                            // send is already in progress.
                            errorMessage = UD_1_0_1996;
                        }
                        catch
                        {
                            errorMessage = UD_1_0_1996;
                        }

                        // This runs right after SendAsync starts, so errorMessage is set only if a
                        // catch ran and no send is pending; failures of an accepted send are
                        // reported later by Client_SendCompleted.
                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                            client.Dispose();
                            dialogController.SetMessage(U_1_0_199 + Environment.NewLine + errorMessage);
                        }
                    });
                }).ConfigureAwait(false);
        }

        /// <summary>
        /// Reloads the user settings when the settings file changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void UserSettingsWatcherOnChanged(object sender, FileSystemEventArgs e)
        {
            // FileSystemWatcher can raise several Changed events for one save; events stay off
            // during the reload so those do not re-enter this handler.
            UserSettingsProvider.UserSettingsWatcher.EnableRaisingEvents = false;
            UserSettingsProvider.IconSettings = UserSettings.Load() ?? new UserSettings();
            UserSettingsProvider.UserSettingsWatcher.EnableRaisingEvents = true;

            // Only the four show flags are copied and announced. The email and SMTP fields keep
            // their earlier values while the shared object now holds the reloaded ones.
            this.showIcon = UserSettingsProvider.IconSettings.ShowIcon;
            this.showStorageSystemInformation = UserSettingsProvider.IconSettings.ShowInformation;
            this.showStorageSystemWarnings = UserSettingsProvider.IconSettings.ShowWarning;
            this.showStorageSystemErrors = UserSettingsProvider.IconSettings.ShowError;

            this.RaisePropertyChanged(nameof(this.ShowIcon));
            this.RaisePropertyChanged(nameof(this.ShowStorageSystemInformation));
            this.RaisePropertyChanged(nameof(this.ShowStorageSystemWarnings));
            this.RaisePropertyChanged(nameof(this.ShowStorageSystemErrors));
        }
    }
}
