/*
 * Scales a double to seven tenths of its value, so 20 becomes 14; the conversion is one-way,
 * because ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zalvito.WinControls
{
    public class PlaceholderFontSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (double)value * 3.5 / 5;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
