/*
 * Accepts a TCP port typed as text when it parses as an integer from 1 to 65535. Non-string values
 * pass unchecked.
 */
#region Using directives

using System.Globalization;
using System.Windows.Controls;

#endregion

namespace IAStorUI.Model
{
    public class PortValidationRule : ValidationRule
    {
        private const ushort TcpPortMaxRange = 65535;

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value is not string portString)
            {
                return ValidationResult.ValidResult;
            }

            // Example: "1" and "65535" pass. "0", "65536", "-5" and "abc" all fail, because
            // TryParse must succeed and both range bounds must hold.
            if (int.TryParse(portString, out var portNumber) && portNumber > 0 && portNumber <= TcpPortMaxRange)
            {
                return ValidationResult.ValidResult;
            }

            return new ValidationResult(false, L10N.IAStorUI.UH_1_0_180);
        }
    }
}
