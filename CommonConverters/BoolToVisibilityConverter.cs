/*
 * Converts a boolean, or a string that parses as one, to Visibility: true shows, false hides with
 * the parameter if it is a Visibility, else Collapsed. ConvertBack ignores the parameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CommonConverters
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        public static readonly BoolToVisibilityConverter Instance = new BoolToVisibilityConverter();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility parameterCollapsed;
            parameterCollapsed = parameter != null && parameter is Visibility
                                     ? (Visibility)parameter
                                     : Visibility.Collapsed;
            if (value is bool)
            {
                return (bool)value ? Visibility.Visible : parameterCollapsed;
            }

            if (value is string)
            {
                bool parsed;
                if (Boolean.TryParse((string)value, out parsed))
                {
                    return parsed ? Visibility.Visible : parameterCollapsed;
                }

                // An unparseable string hides the element, as false does.
                return parameterCollapsed;
            }

            // Any other value, null included, throws.
            throw new ArgumentNullException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object result = true;
            if (value is Visibility)
            {
                // Only Visible gives true, so any hidden state, whatever parameter Convert used,
                // maps back to false; non-Visibility input stays true.
                result = (Visibility)value == Visibility.Visible;
            }

            return result;
        }
    }
}
