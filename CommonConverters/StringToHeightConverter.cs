/*
 * Turns a bound string into a double for height-style bindings, returning NaN when it cannot be
 * read, and shares one converter through Instance.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CommonConverters
{
    public class StringToHeightConverter : IValueConverter
    {
        private static StringToHeightConverter _instance;
        public static StringToHeightConverter Instance 
        {
            get
            {
                // Recreates the converter if Instance was set to null, so the getter never returns
                // null.
                if (_instance == null)
                {
                    _instance = new StringToHeightConverter();
                }

                return _instance;
            }
            set { _instance = value; }
        }

        static StringToHeightConverter()
        {
            Instance = new StringToHeightConverter();
        }

        #region Implementation of IValueConverter

        public object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            Double result = double.NaN;
            // A non-string value becomes null through the as cast, so TryParse fails and NaN is
            // returned; parsing uses the current thread culture rather than the culture argument,
            // so "120" gives 120.0.
            if (Double.TryParse(o as String, out result))
            {
                return result;
            }

            return double.NaN;
        }

        public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
