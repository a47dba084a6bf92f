/*
 * Routes the setup's log lines to the one callback that Initialize stores, putting a prefix, and
 * optionally the time, in front of each line. Every WriteLine and WriteException overload goes
 * through Write, which fills the prefix with the current time for each line. Write does nothing
 * until Initialize has set a callback. WriteLine lines go out as Verbose and WriteException lines
 * as Error. The overload that takes a Burn level passes Error through and maps every other Burn
 * level to Verbose.
 */
namespace System
{
    /// <summary>
    /// The level of a log line.
    /// </summary>
    public enum LogLevel
    {
        Verbose,
        Error,
    }

    /// <summary>
    /// The setup's log: each line goes to the callback that the start hands in (Burn's log), with a prefix.
    /// </summary>
    public static class Log
    {
        private static Action<string, LogLevel> callback;
        private static string prefix;

        public static bool IsInitialized => callback != null;

        public static void Initialize(Action<string, LogLevel> logCallback, string linePrefix, bool timestamps)
        {
            // Write fills the {0} slot with DateTime.Now, so a prefix "Setup" with timestamps
            // gives lines such as "Setup 14:03:07.251 message", and without them "Setup message".
            prefix = timestamps ? linePrefix + " {0:HH:mm:ss.fff} " : linePrefix + " ";
            callback = logCallback;
        }

        public static void WriteLine(string message) => Write(message, LogLevel.Verbose);

        public static void WriteLine(string format, params object[] args) => Write(string.Format(Globalization.CultureInfo.InvariantCulture, format, args), LogLevel.Verbose);

        /// <summary>
        /// With no args the format goes out as it stands, so a message that holds braces is not
        /// read as format items.
        /// </summary>
        public static void WriteLine(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel level, string format, params object[] args) =>
            Write(args.Length == 0 ? format : string.Format(Globalization.CultureInfo.InvariantCulture, format, args),
                level == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Error ? LogLevel.Error : LogLevel.Verbose);

        public static void WriteException(string message) => Write(message, LogLevel.Error);

        public static void WriteException(string format, params object[] args) => Write(string.Format(Globalization.CultureInfo.InvariantCulture, format, args), LogLevel.Error);

        public static void WriteException(Exception exception) => Write(exception.ToString(), LogLevel.Error);

        private static void Write(string message, LogLevel level) =>
            callback?.Invoke(string.Format(Globalization.CultureInfo.InvariantCulture, prefix ?? string.Empty, DateTime.Now) + message, level);
    }
}
