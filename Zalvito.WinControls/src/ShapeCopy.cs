/*
 * Lookless control with no state of its own; everything it draws comes from the default style
 * keyed to ShapeCopy.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvito.WinControls
{
    public class ShapeCopy : Control
    {
        static ShapeCopy()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ShapeCopy), new FrameworkPropertyMetadata(typeof(ShapeCopy)));
        }

        public ShapeCopy()
        {
        }

    }

}
