/*
 * Turns a double into a Thickness with only the right side set to its negation, and reads that
 * side back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CommonConverters
{
    public class DoubleToRightExtensionConverter : IValueConverter
    {
        public static readonly DoubleToRightExtensionConverter Instance = new DoubleToRightExtensionConverter();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed double; 10 gives a right margin of -10.
            return new Thickness(0, 0, -(double)value, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                Thickness val;
                val = (Thickness)value;
                return -val.Right;
            }
            catch
            {
                // Non-Thickness input gives 0.
                return 0d;
            }
        }
    }
}
