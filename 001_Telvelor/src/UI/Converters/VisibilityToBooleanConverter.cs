using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;

namespace Telvelor.UI.Converters
{
    /// <summary>
    /// Visible gives true, anything else false; back, true gives Visible and false Collapsed.
    /// </summary>
    public class VisibilityToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            return value is Visibility && (Visibility)value == Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return value is bool && (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
