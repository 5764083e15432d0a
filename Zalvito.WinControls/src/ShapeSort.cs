/*
 * Lookless control with no state of its own; a style keyed to ShapeSort supplies everything it
 * displays.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvito.WinControls
{
    public class ShapeSort : Control
    {
        static ShapeSort()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ShapeSort), new FrameworkPropertyMetadata(typeof(ShapeSort)));
        }

        public ShapeSort()
        {
        }

    }
}
