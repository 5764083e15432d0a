/*
 * Turns an index into a left or top margin of index times Offset, which can step items along a row
 * or a column.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Zalvito.WinControls.Primitives
{
	public class ThicknessOffsetConverter : IValueConverter
	{
		public ThicknessOffsetConverter()
		{
			this.Offset = 0;
			this.Orientation = Orientation.Horizontal;
		}

		public double Offset { get; set; }

		public Orientation Orientation { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Index 3 with Offset 20 gives a left margin of 60 when horizontal, or a top margin of
			// 60 when vertical. The other sides stay 0.
			int index = (int)value;
			if (this.Orientation == Orientation.Horizontal)
			{
				return new Thickness(index * this.Offset, 0, 0, 0);
			}
			else
			{
				return new Thickness(0, index * this.Offset, 0, 0);
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			Thickness thickness = (Thickness)value;

			// Reads back only the side that Convert sets, divides it by Offset, and returns a
			// double.
			if (this.Orientation == Orientation.Horizontal)
			{
				return thickness.Left / this.Offset;
			}
			else
			{
				return thickness.Top / this.Offset;
			}
		}
	}
}
