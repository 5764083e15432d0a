/*
 * Holds four small converters. One reads a single side of a Thickness plus an offset. One adds a
 * per-side offset to a Thickness. Two map between bool and Visibility with optional reversal. None
 * keeps state besides its settable properties.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zalvito.WinControls.Primitives
{
    /// <summary>
    /// 转换为宽度 
    /// </summary>
    public sealed class ThicknessToDoubleConverter : IValueConverter
    {
        /// <summary>
        /// 偏移量
        /// </summary>
        public double Offset { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Thickness data = (Thickness)value;
            // Without a parameter, the top side is used.
            if (parameter == null)
            {
                return data.Top + Offset;
            }
            // The side name is matched case-insensitively. For Thickness(1,2,3,4), Offset 5 and
            // the parameter "Right", the result is 8. An unrecognised name yields null.
            switch (parameter.ToString().ToLower())
            {
                case "left":
                    return data.Left + Offset;
                case "top":
                    return data.Top + Offset;
                case "right":
                    return data.Right + Offset;
                case "bottom":
                    return data.Bottom + Offset;
                default:
                    break;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Builds a uniform Thickness with every side set to the value, without subtracting
            // Offset or consulting the parameter.
            return new Thickness((double)value);
        }
    }

    /// <summary>
    /// 增加边框宽度
    /// </summary>
    public sealed class NewThicknessConverter : IValueConverter
    {
        public NewThicknessConverter()
        {
            // A zero offset leaves the input unchanged until Offset is set.
            this.Offset = new Thickness(0);
        }
        public Thickness Offset { get; set; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Thickness data = (Thickness)value;
            // Adds each side separately, so (1,1,1,1) with Offset (2,0,2,0) becomes (3,1,3,1).
            return new Thickness(data.Left + this.Offset.Left, data.Top + this.Offset.Top, data.Right + this.Offset.Right, data.Bottom + this.Offset.Bottom);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Thickness data = (Thickness)value;
            // Subtracts the same per-side offset, which undoes Convert exactly.
            return new Thickness(data.Left - this.Offset.Left, data.Top - this.Offset.Top, data.Right - this.Offset.Right, data.Bottom - this.Offset.Bottom);
        }
    }

    /// <summary>
    /// Bool到Visibility转换器
    /// </summary>
    public class BoolToVisibilityConverter : IValueConverter
    {
        public bool IsReversal { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool b = (bool)value;

            // IsReversal defaults to false, which gives the usual mapping of true to Visible.
            if (!IsReversal)
            {
                return b ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                return b ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visibility = (Visibility)value;

            if (!IsReversal)
            {
                // Hidden counts as not visible, the same as Collapsed.
                return visibility == Visibility.Visible;
            }
            else
            {
                return visibility != Visibility.Visible;
            }
        }
    }

    /// <summary>
    /// Visibility到Bool转换器
    /// </summary>
    public class VisibilityToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Maps in the opposite direction to BoolToVisibilityConverter with the same IsReversal
        /// meaning, so a bool survives a round trip through the two.
        /// </summary>
        public bool IsReversal { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visibility = (Visibility)value;

            if (!IsReversal)
            {
                // When not reversed, only Visible gives true, and both Hidden and Collapsed give
                // false.
                return visibility == Visibility.Visible;
            }
            else
            {
                return visibility != Visibility.Visible;
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool b = (bool)value;

            if (!IsReversal)
            {
                return b ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                return b ? Visibility.Collapsed : Visibility.Visible;
            }
        }
    }
}
