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
            object Temp01;
            Temp01 = Visibility.Visible;
            Visibility parameterCollapsed;
            // The parameter chooses the hidden state; without a Visibility parameter, false
            // collapses the element.
            parameterCollapsed = parameter != null && parameter is Visibility
                                     ? (Visibility)parameter
                                     : Visibility.Collapsed;
            if (value is bool)
            {
                Temp01 = (bool)value ? Visibility.Visible : parameterCollapsed;
                return Temp01;
            }

            if (value is string)
            {
                bool Temp02;
                if (Boolean.TryParse((string)value, out Temp02))
                {
                    Temp01 = Temp02 ? Visibility.Visible : parameterCollapsed;
                    return Temp01;
                }

                // A string that does not parse as a boolean hides the element, the same as false.
                Temp01 = parameterCollapsed;
                return Temp01;
            }

            // Values that are neither bool nor string, null included, throw.
            throw new ArgumentNullException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object Temp01;
            Temp01 = true;
            if (value is Visibility)
            {
                // Hidden and Collapsed both map back to false. Non-Visibility input gives true.
                Temp01 = (Visibility)value == Visibility.Visible;
            }

            return Temp01;
        }
    }
}
