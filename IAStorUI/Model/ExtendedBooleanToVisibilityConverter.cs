/*
 * Two WPF value converters between bool and Visibility. ExtendedBooleanToVisibilityConverter is
 * one-way and accepts an "invert" parameter. VisibilityToBooleanConverter converts in both
 * directions.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace IAStorUI.Model
{
    [ValueConversion(typeof(Visibility), typeof(bool))]
    public class ExtendedBooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast throws when the bound value is null or not a bool.
            bool boolean = (bool)value;
            bool invert = false;
            
            if (parameter is string textualParameter)
            {
                // Any parameter other than the string invert, in any letter case, leaves the
                // normal mapping.
                if (string.Compare(textualParameter, "invert", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    invert = true;
                }
            }

            Visibility bindingValue = Visibility.Collapsed;
            // Normally true maps to Visible and false to Collapsed. With invert, false maps to
            // Visible and true to Collapsed. Hidden is never produced.
            if ((invert && !boolean) || (!invert && boolean))
            {
                bindingValue = Visibility.Visible;
            }

            return bindingValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Usable only in one-way bindings, because writing back throws.
            throw new NotSupportedException();
        }
    }

    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class VisibilityToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Hidden and Collapsed both read as false, so a round trip turns Hidden into
            // Collapsed.
            return (Visibility)value == Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
