/*
 * Checks an email address field for a WPF binding. Non-string values pass. When CanAddressBeEmpty
 * is set, null or empty text passes. Otherwise, text that is null, empty or only whitespace fails
 * with a localized message.
 */
#region Using directives

using System.Globalization;
using System.Windows.Controls;

#endregion

namespace IAStorUI.Model
{
    public class EmailAddressValidationRule : ValidationRule
    {
        public bool CanAddressBeEmpty { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value is not string email)
            {
                return ValidationResult.ValidResult;
            }

            // The empty allowance covers only a truly empty string: with the flag set, "   " skips
            // this branch and still fails the whitespace check below.
            if (CanAddressBeEmpty && string.IsNullOrEmpty(email))
            {
                return ValidationResult.ValidResult;
            }

            return string.IsNullOrWhiteSpace(email)
                ? new ValidationResult(false, L10N.IAStorUI.UH_1_0_183.ToString(cultureInfo))
                : ValidationResult.ValidResult;
        }
    }
}
