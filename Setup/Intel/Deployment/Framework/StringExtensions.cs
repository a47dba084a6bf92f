namespace Intel.Deployment.Framework
{
    /// <summary>
    /// "C:\Program Files" becomes "\"C:\Program Files\""; quotes already inside are left unchanged.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Puts the text in double quotes, as a command-line argument.
        /// </summary>
        public static string WithQuotes(this string text) => "\"" + text + "\"";
    }
}
