/*
 * Defines a Button that carries two extra dependency properties for its style to use: an arbitrary
 * CommandControl object (default null) and a CommandControlEnable flag (default true). The static
 * constructor registers both properties. It also points the default style key at this type, so the
 * theme style keyed by CommandContainer is applied instead of the plain Button style.
 */
namespace Zalvito.WinControls
{
    using System.Windows.Controls;
    using System.Windows;

    public class CommandContainer : Button
    {
        public CommandContainer()
        {
            // In hover mode Click fires when the pointer moves over the control, without a press.
            this.ClickMode = ClickMode.Hover;
        }

        static CommandContainer()
        {
            CommandControlProperty = DependencyProperty.Register("CommandControl", typeof(object)
                , typeof(CommandContainer), new PropertyMetadata(null));
            CommandControlEnableProperty = DependencyProperty.Register("CommandControlEnable", typeof(bool)
                , typeof(CommandContainer), new PropertyMetadata(true));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CommandContainer), new FrameworkPropertyMetadata(typeof(CommandContainer)));
        }

        public static readonly DependencyProperty CommandControlProperty;
        public object CommandControl
        {
            get { return GetValue(CommandControlProperty); }
            set { SetValue(CommandControlProperty, value); }
        }
        public static readonly DependencyProperty CommandControlEnableProperty;
        public bool CommandControlEnable
        {
            get { return (bool)GetValue(CommandControlEnableProperty); }
            set { SetValue(CommandControlEnableProperty, value); }
        }
    }
}
