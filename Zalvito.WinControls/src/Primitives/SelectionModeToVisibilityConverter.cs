/*
 * Shows an element only when a selector allows extended selection, and collapses it for Single and
 * Multiple.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Zalvito.WinControls.Primitives
{
	/// <summary>
	/// SelectionMode转Visibility
	/// <para>当SelectionMode为Extended时，则返回Visibility.Visible，否则返回Visibility.Collapsed</para>
	/// </summary>
	public sealed class SelectionModeToVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			SelectionMode data = (SelectionMode)value;
			// Multiple is collapsed like Single, and the back direction returns Single for it, so
			// Multiple does not survive a round trip.
			if (data != SelectionMode.Extended)
			{
				return Visibility.Collapsed;
			}
			else
			{
				return Visibility.Visible;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Visible goes back to Extended, anything else to Single.
			return (Visibility)value == Visibility.Visible ? SelectionMode.Extended : SelectionMode.Single;
		}
	}
}
