/*
 * Converts an int to a bool by its sign, with IsReversal flipping the sense in both directions.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zalvito.WinControls.Primitives
{
    /// <summary>
    /// 整形到Bool转换器
    /// </summary>
    public class IntToBoolConverter : IValueConverter
    {
        /// <summary>
        /// 正序反序
        /// </summary>
        public bool IsReversal { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast needs a boxed int, so null or any other numeric type throws.
            int integer = (int)value;

            if (!IsReversal)
            {
                // Zero and negatives count as false, so -3 gives false.
                return integer > 0;
            }
            else
            {
                return integer <= 0;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool b = (bool)value;

            if (!IsReversal)
            {
                // The back direction yields only 0 or 1, so a source value of 5 round-trips to 1.
                return b ? 1 : 0;
            }
            else
            {
                return b ? 0 : 1;
            }
        }
    }
}
