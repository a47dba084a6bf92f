using System;
using System.Globalization;
using System.Resources;

namespace L10N
{
    /// <summary>
    /// Gives the localized strings of the storage programs.
    /// </summary>
    public static class CultureSupport
    {
        /// <summary>
        /// Gets the culture in which messages are also written when the user's culture is another.
        /// </summary>
        public static CultureInfo EnglishCulture { get; } = new CultureInfo("en-US");

        /// <summary>
        /// Gets the resource manager of the help strings.
        /// </summary>
        public static ResourceManager ResourceManagerHelp => IAStorHelp.ResourceManager;

        /// <summary>
        /// Gets the resource manager of the user interface strings.
        /// </summary>
        public static ResourceManager ResourceManagerUI => IAStorUI.ResourceManager;

        /// <summary>
        /// Indicates whether the given culture is an English one.
        /// </summary>
        /// <param name="culture">The culture to check.</param>
        /// <returns><c>true</c> if the culture's language is English; otherwise <c>false</c>.</returns>
        public static bool IsEnglishCulture(CultureInfo culture)
        {
            // Only the two-letter language is compared, so en-GB and en-US both count as English.
            // A null culture throws NullReferenceException.
            return string.Equals(culture.TwoLetterISOLanguageName, EnglishCulture.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
