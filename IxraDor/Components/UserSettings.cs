using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Components
{
    /// <summary>
    /// The user's settings of the tray icon (notifications and e-mail alerts) and of the scheduled verification,
    /// kept in a file in the user's application-data folder.
    /// </summary>
    public class UserSettings
    {
        /// <summary>
        /// The name of the settings file.
        /// </summary>
        public const string FileName = "UserSettings.xml";

        /// <summary>
        /// These initializers are also the values a property keeps when the file lacks its element,
        /// since XmlSerializer sets only the elements it reads.
        /// </summary>
        public bool ShowIcon { get; set; } = true;

        public bool ShowError { get; set; } = true;

        public bool ShowWarning { get; set; } = true;

        public bool ShowInformation { get; set; } = true;

        public bool EmailErrors { get; set; }

        public bool EmailWarnings { get; set; }

        public bool EmailInformation { get; set; }

        public string SmtpHost { get; set; } = string.Empty;

        /// <summary>
        /// 25 is the standard SMTP port and is used until the user sets another.
        /// </summary>
        public int Port { get; set; } = 25;

        public string SenderAddress { get; set; } = string.Empty;

        public string RecipientAddress1 { get; set; } = string.Empty;

        public string RecipientAddress2 { get; set; } = string.Empty;

        public string RecipientAddress3 { get; set; } = string.Empty;

        public bool IsEnabled { get; set; }

        public int Recurrence { get; set; }

        public int SelectedDays { get; set; }

        public int Frequency { get; set; } = 1;

        public int MonthDayFrequency { get; set; } = 1;

        public DateTime StartSchedule { get; set; }

        public DateTime NextSchedule { get; set; }

        public bool AutoRepair { get; set; }

        /// <summary>
        /// Gets the path of the settings file.
        /// </summary>
        /// <returns>The path of the settings file.</returns>
        public static string GetFilePath()
        {
            // This is the same folder and file name the provider's watcher observes, so writing
            // here raises its events.
            return Path.Combine(PathProvider.GetUserApplicationDataDirectory(), FileName);
        }

        /// <summary>
        /// Reads the settings file.
        /// </summary>
        /// <returns>The settings, or <c>null</c> when the file is missing or cannot be read.</returns>
        public static UserSettings Load()
        {
            // A missing file, no access, or content the serializer rejects gives null. Any other
            // exception still reaches the caller.
            try
            {
                using var stream = File.OpenRead(GetFilePath());
                return (UserSettings)new XmlSerializer(typeof(UserSettings)).Deserialize(stream);
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or InvalidOperationException or XmlException)
            {
                return null;
            }
        }

        /// <summary>
        /// Indicates whether an e-mail alert is enabled for any severity.
        /// </summary>
        /// <returns><c>true</c> if e-mails are sent for errors, warnings or information; otherwise <c>false</c>.</returns>
        public bool AreEmailsEnabled()
        {
            return EmailErrors || EmailWarnings || EmailInformation;
        }

        /// <summary>
        /// Writes the settings file.
        /// </summary>
        public void Write()
        {
            // File.Create truncates an existing file. Unlike Load, failures here are not caught
            // and go to the caller.
            using var stream = File.Create(GetFilePath());
            new XmlSerializer(typeof(UserSettings)).Serialize(stream, this);
        }
    }
}
