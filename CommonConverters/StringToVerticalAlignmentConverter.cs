/*
 * Maps a bound string to a VerticalAlignment value and the value back to its name, sharing one
 * converter through Instance.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CommonConverters
{
    public class StringToVerticalAlignmentConverter : IValueConverter
    {
        private static StringToVerticalAlignmentConverter _instance;
        public static StringToVerticalAlignmentConverter Instance 
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new StringToVerticalAlignmentConverter();
                }

                return _instance;
            }
            set { _instance = value; }
        }

        static StringToVerticalAlignmentConverter()
        {
            Instance = new StringToVerticalAlignmentConverter();
        }

        #region Implementation of IValueConverter

        public object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            // Enum.Parse here is case-sensitive, so "Center" works but "center" throws; a null or
            // non-string value throws rather than falling back.
            return Enum.Parse(typeof(VerticalAlignment), o as String);
        }

        public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
        {
            // Returns the enum name, so VerticalAlignment.Top becomes "Top"; a null value throws.
            return o.ToString();
        }

        #endregion
    }
}
