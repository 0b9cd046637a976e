using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Schirmfoto.Commons.View.Converters
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BoolToVisibilityConverter : IValueConverter
    {
        public enum Option
        {
            None,
            Invert
        }

        /// <summary>
        /// Collapsed gives up the element's layout space, while Hidden keeps it.
        /// </summary>
        private Visibility _invisibility = Visibility.Collapsed; //collapse or hide

        public Visibility Invisibility
        {
            get { return _invisibility; }
            set
            {
                // Visible would make both results visible, so it is rejected.
                if (value == Visibility.Visible)
                {
                    //forbidden
                    throw new ArgumentOutOfRangeException("value", "Invisibility cannot be `Visible`.");
                }
                _invisibility = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to invert the incoming boolean value.
        /// Defaults to `false`.
        /// </summary>
        public bool Inverted { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool boolValue;
            // Non-bool input, null included, returns UnsetValue so the binding falls back to its
            // fallback value.
            if (value is bool)
                boolValue = (bool)value;
            else //malformed
                return DependencyProperty.UnsetValue;

            // The parameter may be an Option value or its name as text. Unrecognised text counts
            // as None.
            if (parameter != null)
            {
                //at this point, handle parameter options any way we like
                Option option = parameter is Option ? (Option)parameter :
                    Enum.TryParse(parameter.ToString(), out option) ? option : Option.None;
                switch (option)
                {
                    case Option.Invert:
                        boolValue = !boolValue;
                        break;
                }
            }

            // Invert the result when inverted, or outright return it as is.
            if (Inverted)
            {
                // The parameter's Invert and the Inverted property stack. With both set they
                // cancel: true gives Visible.
                boolValue = !boolValue;
            }
            return boolValue ? Visibility.Visible : Invisibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visibility;
            if (value is Visibility)
                visibility = (Visibility)value;
            else //malformed
                return DependencyProperty.UnsetValue;

            // Hidden and Collapsed both map back to false.
            bool result = visibility == Visibility.Visible;

            if (parameter != null)
            {
                //at this point, handle parameter options any way we like
                Option option = parameter is Option ? (Option)parameter :
                        Enum.TryParse(parameter.ToString(), out option) ? option : Option.None;
                switch (option)
                {
                    case Option.Invert:
                        result = !result;
                        break;
                }
            }

            // The same inversions as in Convert are applied, so a value converted and then
            // converted back comes out unchanged.
            return Inverted ? !result : result;
        }
    }
}
