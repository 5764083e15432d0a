/*
 * Lookless arrow control whose appearance comes from the style keyed to its type; it exposes
 * Direction, a dependency property defaulting to ArrowDirection.Down, for that style to use.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvito.WinControls
{
    public class ShapeArrow : Control
    {
        public static readonly DependencyProperty DirectionProperty;

        public ShapeArrow()
        {
        }

        static ShapeArrow()
        {
            DirectionProperty = DependencyProperty.Register("Direction", typeof(ArrowDirection), typeof(ShapeArrow), new PropertyMetadata(ArrowDirection.Down));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ShapeArrow), new FrameworkPropertyMetadata(typeof(ShapeArrow)));
        }

        public ArrowDirection Direction
        {
            get { return (ArrowDirection)GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }
    }
}
