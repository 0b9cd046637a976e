/*
 * Turns a brush into a color for bindings. A solid brush gives its color, a linear gradient gives
 * the color of one stop, and anything else gives null; ConvertBack always returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Schirmfoto.Commons.View.Converters
{
    [ValueConversion(typeof(Brush), typeof(Color))]
    public class BrushToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is SolidColorBrush solidColorBrush)
            {
                return solidColorBrush.Color;
            }
            if (value is LinearGradientBrush gradientBrush)
            {
                int index = 0;
                // The parameter picks the gradient stop; a missing or non-numeric parameter leaves
                // index 0, and an index past the last stop makes the GradientStops indexer throw.
                int.TryParse(parameter?.ToString(), out index);

                return gradientBrush.GradientStops[index].Color;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
