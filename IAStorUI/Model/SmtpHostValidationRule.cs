/*
 * Checks an SMTP host name typed as text. It first rejects an empty value, then rejects one longer
 * than the limit, and last rejects any character outside letters, digits, underscore, hyphen and
 * period. Non-string values pass, and each failure carries its own localized message.
 */
#region Using directives

using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

#endregion

namespace IAStorUI.Model
{
    public class SmtpHostValidationRule : ValidationRule
    {
        /// <summary>
        /// The comparison below is strict, so a 256-character host passes and a 257-character host
        /// fails.
        /// </summary>
        private const int HostLengthLimit = 256;

        /// <summary>
        /// The pattern uses "*", so it would match an empty string. Emptiness is therefore rejected
        /// by the earlier check, not here.
        /// </summary>
        private static readonly Regex ValidHostAddressRegex = new(@"^[a-zA-Z0-9_\-\.]*$", RegexOptions.Compiled);

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value is not string host)
            {
                return ValidationResult.ValidResult;
            }

            if (string.IsNullOrEmpty(host))
            {
                return new ValidationResult(false, L10N.IAStorUI.UH_1_0_92.ToString(cultureInfo));
            }

            if (host.Length > HostLengthLimit)
            {
                return new ValidationResult(false, L10N.IAStorUI.UH_1_0_177.ToString(cultureInfo));
            }

            return ValidHostAddressRegex.IsMatch(host)
                ? ValidationResult.ValidResult
                : new ValidationResult(false, L10N.IAStorUI.UH_1_0_90.ToString(cultureInfo));
        }
    }
}
