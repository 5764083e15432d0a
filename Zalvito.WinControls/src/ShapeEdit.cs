/*
 * Stateless control that only overrides its default style key, so a style targeting ShapeEdit
 * defines its whole look.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvito.WinControls
{
    public class ShapeEdit : Control
    {
        static ShapeEdit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ShapeEdit), new FrameworkPropertyMetadata(typeof(ShapeEdit)));
        }

        public ShapeEdit()
        {
        }
    
    }
}
