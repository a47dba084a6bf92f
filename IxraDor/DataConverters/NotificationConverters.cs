using System.Globalization;
using L10N;

namespace IxraDor.DataConverters
{
    /// <summary>
    /// Provides a set of static methods to convert notification information to display-friendly strings.
    /// </summary>
    public static class NotificationConverters
    {
        /// <summary>
        /// The <see cref="EventSeverity"/> to extend.
        /// </summary>
        /// <param name="notificationType">The type of notification.</param>
        /// <param name="culture">The culture to display in.</param>
        /// <returns>The notification severity display as a string.</returns>
        public static string NotificationSeverityToString(this EventSeverity notificationType, CultureInfo culture = null)
        {
            // Each branch falls back to the current culture when none is given. Severities other
            // than Information, Warning and Error map to UT_1_0_58, the same fallback text the
            // controller converters use.
            switch (notificationType)
            {
                case EventSeverity.Information:
                    return IAStorUI.U_3_0_21.ToString(culture ?? CultureInfo.CurrentCulture);
                case EventSeverity.Warning:
                    return IAStorUI.UT_3_0_13.ToString(culture ?? CultureInfo.CurrentCulture);
                case EventSeverity.Error:
                    return IAStorUI.UT_3_0_14.ToString(culture ?? CultureInfo.CurrentCulture);
                default:
                    return IAStorUI.UT_1_0_58.ToString(culture ?? CultureInfo.CurrentCulture);
            }
        }
    }
}
