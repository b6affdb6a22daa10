/*
 * Turns a double into a top-only margin of seven twelfths of it, and recovers the double from a
 * Thickness.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CommonConverters
{
    public class DoubleToTogglerMarginConverter : IValueConverter
    {
        public static readonly DoubleToTogglerMarginConverter Instance = new DoubleToTogglerMarginConverter();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed double; 24 gives Thickness(0, 14, 0, 0).
            return new Thickness(0, (double)value * 7d / 12d, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Reading back Thickness(0, 14, 0, 0) takes the largest side, 14, and yields 24.
                Thickness val;
                val = (Thickness)value;
                // Undoes the 7/12 scaling of the largest side. A non-Thickness value gives 0.
                return Math.Max(Math.Max(val.Right, val.Top), Math.Max(val.Bottom, val.Left)) * 12d / 7d;
            }
            catch
            {
                return 0d;
            }
        }
    }
}
