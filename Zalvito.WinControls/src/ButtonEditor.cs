/*
 * Extends a text editor with an extra button that the control template supplies under the name
 * PART_ExtendButton. Clicking that button, or pressing F8 while the button is visible, goes
 * through OnExtendButtonClick, which raises ExtendButtonClick to its subscribers. The button's
 * visibility, content and tool tip are dependency properties for the template to bind to. When no
 * content has been set, OnApplyTemplate fills it with whatever LoadDefaultExtendButtonContent
 * returns, and derived classes can override that method.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace Zalvito.WinControls
{
    public class ButtonEditor : TextEditor
    {
        /// <summary>
        /// The button found in the current template. It is null when the template has no such part
        /// or the part is not a ButtonBase. It is kept so that its Click handler can be detached
        /// when the template is applied again.
        /// </summary>
        protected ButtonBase _extendButton;

        /// <summary>
        /// Registers the three properties before any instance exists. It also points the default
        /// style key at this type, so the theme style for ButtonEditor is used instead of the base
        /// class style.
        /// </summary>
        static ButtonEditor()
        {
            // Defaults to Visible, and OnKeyDown reads this value to decide whether F8 does
            // anything.
            ExtendButtonVisibilityProperty = DependencyProperty.Register("ExtendButtonVisibility", typeof(Visibility),
                typeof(ButtonEditor), new PropertyMetadata(Visibility.Visible));
            ExtendButtonContentProperty = DependencyProperty.Register("ExtendButtonContent", typeof(object),
                typeof(ButtonEditor), new PropertyMetadata(null));
            ExtendButtonToolTipProperty = DependencyProperty.Register("ExtendButtonToolTip", typeof(object),
                typeof(ButtonEditor), new PropertyMetadata(null));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ButtonEditor), new FrameworkPropertyMetadata(typeof(ButtonEditor)));
        }

        public ButtonEditor()
        {
        }

        public static readonly DependencyProperty ExtendButtonVisibilityProperty;
        public Visibility ExtendButtonVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Visibility)GetValue(ExtendButtonVisibilityProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ExtendButtonVisibilityProperty, value); }
        }

        public static readonly DependencyProperty ExtendButtonContentProperty;
        public object ExtendButtonContent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return GetValue(ExtendButtonContentProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ExtendButtonContentProperty, value); }
        }

        public static readonly DependencyProperty ExtendButtonToolTipProperty;
        public object ExtendButtonToolTip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return GetValue(ExtendButtonToolTipProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ExtendButtonToolTipProperty, value); }
        }

        /// <summary>
        /// The event's backing delegate is a plain field, so handlers are called directly and are
        /// not routed through the element tree, despite the RoutedEventHandler type.
        /// </summary>
        private RoutedEventHandler _extendButtonClick;
        public event RoutedEventHandler ExtendButtonClick
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                this._extendButtonClick += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this._extendButtonClick -= value;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Detach from the previous template's button first, or a reapplied template would
            // leave the old button still raising the event.
            if (this._extendButton != null)
            {
                this._extendButton.Click -= RaiseSelectorButtonClick;
            }

            // FindName returns null when the part is missing, and the as-cast gives null when the
            // part is not a ButtonBase; in both cases the button is simply left unwired.
            this._extendButton = this.Template.FindName("PART_ExtendButton", this) as ButtonBase;
            if (this._extendButton != null)
            {
                this._extendButton.Click += RaiseSelectorButtonClick;
            }

            // Default content is filled in only when none is set, so content supplied by a user or
            // a style is kept each time the template is applied.
            if (this.ExtendButtonContent == null)
            {
                this.ExtendButtonContent = this.LoadDefaultExtendButtonContent();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // F8 is checked after the base key handling, and the key is not marked handled here.
            base.OnKeyDown(e);
            if (e.Key == Key.F8)
            {
                // A hidden or collapsed button also turns off the shortcut, so F8 acts only when
                // the button could be clicked.
                if (this.ExtendButtonVisibility != Visibility.Visible)
                    return;
                this.OnExtendButtonClick();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RaiseSelectorButtonClick(object d, RoutedEventArgs e)
        {
            this.OnExtendButtonClick();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnExtendButtonClick()
        {
            // The delegate is null when nobody has subscribed. The sender is this editor, and the
            // arguments are created without a routed event.
            if (this._extendButtonClick != null)
            {
                this._extendButtonClick(this, new RoutedEventArgs());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual object LoadDefaultExtendButtonContent()
        {
            return new ShapeEdit();
        }
    }
}
