/*
 * One-way converter for a reference id: it gives an empty string when reference arrows are on, and
 * otherwise "REF-" plus the value's text, so 7 becomes "REF-7". ConvertBack is not supported.
 */
using System;
using Windows.UI.Xaml.Data;

namespace PyTutor.UI.Converter
{
    public class ReferaneToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            if (Settings.ShowReferanceArrows)
                return string.Empty;
            else
                return "REF-" + value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotImplementedException();
        }
    }
}
