/*
 * Mirrors a double around MaxValue. The same subtraction serves both directions, so each direction
 * undoes the other.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zalvito.WinControls.Primitives
{
	public class DoubleReversalConverter : IValueConverter
	{
		public DoubleReversalConverter()
		{
			// With the default of 1, a value of 0.25 becomes 0.75 and converts back to 0.25.
			this.MaxValue = 1;
		}

		public double MaxValue { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			double source = (double)value;
			return this.MaxValue - source;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			double source = (double)value;
			return this.MaxValue - source;
		}
	}
}
