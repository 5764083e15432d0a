/*
 * Stateless control whose only setup points its default style key at ShapeRefresh, so that style
 * supplies its whole appearance.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvito.WinControls
{
    public class ShapeRefresh : Control
    {
        static ShapeRefresh()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ShapeRefresh), new FrameworkPropertyMetadata(typeof(ShapeRefresh)));
        }

        public ShapeRefresh()
        {
        }

    }

}
