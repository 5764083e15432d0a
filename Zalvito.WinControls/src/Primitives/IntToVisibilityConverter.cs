/*
 * Shows or collapses an element depending on whether a number is positive, with IsReversal
 * flipping the sense. The back direction returns 1 or 0.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zalvito.WinControls.Primitives
{
    /// <summary>
    /// 整形到Visibility转换器
    /// </summary>
    public class IntToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// 正序反序
        /// </summary>
        public bool IsReversal { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Convert.ToSingle accepts any convertible numeric type, which a direct cast would
            // not, and it turns null into 0.
            var number = System.Convert.ToSingle(value);

            if (!IsReversal)
            {
                // Only strictly positive numbers count, so 0.5 shows the element while 0 and -1
                // collapse it.
                if (number > 0)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            else
            {
                if (number > 0)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden is not Visible, so it converts back the same way as Collapsed.
            Visibility visibility = (Visibility)value;

            if (!IsReversal)
            {
                return visibility == Visibility.Visible ? 1 : 0;
            }
            else
            {
                return visibility == Visibility.Visible ? 0 : 1;
            }
        }
    }
}
