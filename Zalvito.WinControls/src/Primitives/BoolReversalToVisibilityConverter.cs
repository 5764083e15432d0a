/*
 * Converts a bool to Visibility with the sense flipped: true hides the element and false shows it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zalvito.WinControls.Primitives
{
    /// <summary>
    /// Bool反转Visibility转换器
    /// </summary>
    public class BoolReversalToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool b = (bool)value;
            return b ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only Visible maps back to false; Collapsed and Hidden both map back to true.
            bool b = ((Visibility)value == Visibility.Visible) ? false : true;
            return b;
        }
    }
}
