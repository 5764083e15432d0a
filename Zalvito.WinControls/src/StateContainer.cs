/*
 * Content control that adds only its own default style key, so a style targeting StateContainer
 * supplies the template around its content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvito.WinControls
{
    public class StateContainer : ContentControl
    {
        static StateContainer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StateContainer), new FrameworkPropertyMetadata(typeof(StateContainer)));

        }
        public StateContainer()
        { }
    }
}
