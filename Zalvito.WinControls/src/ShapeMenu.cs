/*
 * Lookless control with no members of its own; its look comes entirely from the style keyed to
 * ShapeMenu.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvito.WinControls
{
    public class ShapeMenu : Control
    {
        static ShapeMenu()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ShapeMenu), new FrameworkPropertyMetadata(typeof(ShapeMenu)));
        }

        public ShapeMenu()
        {
        }
    }
}
