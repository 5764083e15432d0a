/*
 * A ListBoxItem that uses its own type as the default style key, so ExtListBox containers can be
 * styled separately.
 */
namespace Zalvito.WinControls
{
    using System.Windows;
    using System.Windows.Controls;

    public class ExtListBoxItem : ListBoxItem
    {
        static ExtListBoxItem()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtListBoxItem), new FrameworkPropertyMetadata(typeof(ExtListBoxItem)));
        }

        public ExtListBoxItem()
        {

        }
    }
}
