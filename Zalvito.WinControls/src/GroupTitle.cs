/*
 * A lookless control that cannot be tabbed to and whose theme style draws a title from five
 * dependency properties: the content, its DataTemplate, the visibility of a background, a width
 * and a minimum width. Each CLR property only forwards to GetValue or SetValue, so bindings and
 * styles read and write the same values.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Zalvito.WinControls
{
	public class GroupTitle : Control
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GroupTitle()
		{
			// Makes the control take its look from the theme style keyed by the GroupTitle type.
			this.DefaultStyleKey = typeof(GroupTitle);
			// Keeps keyboard Tab navigation from stopping on the title.
			IsTabStop = false;
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
		static GroupTitle()
		{
		}
		public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(object), typeof(GroupTitle), new PropertyMetadata((PropertyChangedCallback)null));
		public static readonly DependencyProperty TitleTemplateProperty = DependencyProperty.Register("TitleTemplate", typeof(DataTemplate), typeof(GroupTitle), new PropertyMetadata((PropertyChangedCallback)null));
		public static readonly DependencyProperty TitleBackgroudVisibilityProperty = DependencyProperty.Register("TitleBackgroudVisibility", typeof(Visibility), typeof(GroupTitle), new PropertyMetadata(System.Windows.Visibility.Visible));
		/// <summary>
		/// NaN is the WPF value for an automatic width when this is bound to a Width.
		/// </summary>
		public static readonly DependencyProperty TitleWidthProperty = DependencyProperty.Register("TitleWidth", typeof(double), typeof(GroupTitle), new PropertyMetadata(double.NaN));
		/// <summary>
		/// Minimum width is 100 device-independent units unless a style or a caller overrides it.
		/// </summary>
		public static readonly DependencyProperty TitleMinWidthProperty = DependencyProperty.Register("TitleMinWidth", typeof(double), typeof(GroupTitle), new PropertyMetadata(100.0D));
		public object Title
		{
			get
			{
				return GetValue(TitleProperty);
			}
			set
			{
				SetValue(TitleProperty, value);
			}

		}
		public DataTemplate TitleTemplate
		{
			get
			{
				return GetValue(TitleTemplateProperty) as DataTemplate;
			}
			set
			{
				SetValue(TitleTemplateProperty, value);
			}
		}
		public Visibility TitleBackgroudVisibility
		{
			get
			{
				return (Visibility)GetValue(TitleBackgroudVisibilityProperty);
			}
			set
			{
				SetValue(TitleBackgroudVisibilityProperty, value);
			}
		}
		public double TitleWidth
		{
			get
			{
				return (double)GetValue(TitleWidthProperty);
			}
			set
			{
				SetValue(TitleWidthProperty, value);
			}
		}
		public double TitleMinWidth
		{
			get
			{
				return (double)GetValue(TitleMinWidthProperty);
			}
			set
			{
				SetValue(TitleMinWidthProperty, value);
			}
		}
	}
}
