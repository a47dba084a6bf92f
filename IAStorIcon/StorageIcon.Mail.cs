using System;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Threading.Tasks;
using Components;

namespace IAStorIcon
{
    public partial class StorageIcon
    {
        // Sends an e-mail alert through the user's SMTP host to the user's recipients; a failure is not reported.
        // It sends before it returns, as its callers wait for it on the form's thread.
        private static Task SendMessage(UserSettings settings, string subject, StringBuilder body)
        {
            var recipients = new[] { settings.RecipientAddress1, settings.RecipientAddress2, settings.RecipientAddress3 }
                .Where(address => !string.IsNullOrWhiteSpace(address))
                .ToArray();
            if (string.IsNullOrWhiteSpace(settings.SmtpHost) || recipients.Length == 0)
                return Task.CompletedTask;

            try
            {
                using var client = new SmtpClient(settings.SmtpHost, settings.Port);
                using var message = new MailMessage(settings.SenderAddress, string.Join(",", recipients), subject, body.ToString());
                client.Send(message);
            }
            catch (Exception ex) when (ex is SmtpException or FormatException or ArgumentException or InvalidOperationException)
            {
            }

            return Task.CompletedTask;
        }
    }
}
