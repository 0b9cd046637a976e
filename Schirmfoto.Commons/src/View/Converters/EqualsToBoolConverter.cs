/*
 * Reports whether a bound value matches the converter parameter and, going back, writes the
 * parameter to the source when the target becomes true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Schirmfoto.Commons.View.Converters
{
    [ValueConversion(typeof(object), typeof(bool), ParameterType = typeof(object))]
    public class EqualsToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue)
            {
                return true;
            }

            if (value != null)
            {
                // The string fallback lets a XAML string parameter match a non-string value, for
                // example an enum value AllDisplays against the parameter text "AllDisplays".
                return value.Equals(parameter) || value.ToString().Equals(parameter?.ToString());
            }

            // A null value matches a null or empty parameter.
            return parameter == null || string.IsNullOrEmpty(parameter.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only true writes the parameter back. False or null leaves the source untouched.
            if (!Equals(value, true))
            {
                return Binding.DoNothing;
            }

            return parameter;
        }
    }
}
