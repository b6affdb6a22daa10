using System;
using System.Globalization;
using System.Windows.Data;

namespace AutoDataGridWithSyncfusion.CommonConverters
{
    /// <summary>
    /// From a tab view model and a property name (the DockingAdapter's TabContent), gives the value
    /// of the view model's property of that name, or the view model itself where it has none.
    /// </summary>
    public class TabContentConverter : IMultiValueConverter
    {
        public static readonly TabContentConverter Instance = new TabContentConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var viewModel = values.Length > 0 ? values[0] : null;
            var name = values.Length > 1 ? values[1] as string : null;
            var property = viewModel == null || string.IsNullOrEmpty(name) ? null : viewModel.GetType().GetProperty(name);
            return property == null ? viewModel : property.GetValue(viewModel);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
