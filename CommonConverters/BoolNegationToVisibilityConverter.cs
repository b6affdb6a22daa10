/*
 * Converts a boolean, or a string that parses as one, to an inverted Visibility: true hides and
 * false shows. The hidden state is the converter parameter if it is a Visibility, else Collapsed.
 * ConvertBack applies the same parameter rule in reverse.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CommonConverters
{
    public class BoolNegationToVisibilityConverter : IValueConverter
    {
        public static readonly BoolNegationToVisibilityConverter Instance = new BoolNegationToVisibilityConverter();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility parameterCollapsed;
            parameterCollapsed = parameter != null && parameter is Visibility
                                     ? (Visibility)parameter
                                     : Visibility.Collapsed;
            if (value is bool)
            {
                return (bool)value ? parameterCollapsed : Visibility.Visible;
            }

            if (value is string)
            {
                bool parsed;
                if (Boolean.TryParse((string)value, out parsed))
                {
                    return parsed ? parameterCollapsed : Visibility.Visible;
                }

                // An unparseable string shows the element, as false does.
                return Visibility.Visible;
            }

            // Any other value, null included, throws.
            throw new ArgumentNullException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-Visibility input counts as true.
            object result = true;
            if (value is Visibility)
            {
                Visibility parameterCollapsed;
                parameterCollapsed = parameter != null && parameter is Visibility
                                         ? (Visibility)parameter
                                         : Visibility.Collapsed;
                // True only when the value equals the hidden state; with no parameter, Hidden
                // gives false since only Collapsed matches.
                result = (Visibility)value == parameterCollapsed;
            }

            return result;
        }
    }
}
