/*
 * Exposes a TimeSpan as its total milliseconds in a double, so 1.5 seconds becomes 1500, and
 * rebuilds the TimeSpan from milliseconds in the back direction.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zalvito.WinControls.Primitives
{
	public class TimeSpanToDoubleConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			TimeSpan timeSpan = (TimeSpan)value;
			return timeSpan.TotalMilliseconds;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			double milliSeconds = (double)value;
			return TimeSpan.FromMilliseconds(milliSeconds);
		}
	}
}
