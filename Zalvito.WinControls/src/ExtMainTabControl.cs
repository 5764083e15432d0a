/*
 * Adds a start menu to ExtTabControl: a title, content, button style, two visibility switches and
 * an IsStartMenuContentOpened flag whose changes raise StartMenuContentOpeneChanged. Each tab item
 * added through AddItem gets a left-button handler that closes the open start menu, and RemoveItem
 * detaches that handler again, so the two overrides must stay paired. While the control has no
 * items and the start menu is visible, the change callback undoes any attempt to close the menu.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Zalvito.WinControls
{
    public class ExtMainTabControl : ExtTabControl
    {
        /// <summary>
        /// Raised from OnIsStartMenuContentOpenedChanged after an accepted change of
        /// IsStartMenuContentOpened, but not for a closing that the callback reverses at once.
        /// </summary>
        public event EventHandler StartMenuContentOpeneChanged;

        /// <summary>
        /// StartMenuVisibility defaults to Visible and is part of both checks that force the start
        /// menu open.
        /// </summary>
        public static readonly DependencyProperty StartMenuVisibilityProperty;
        /// <summary>
        /// Registered without metadata, so its default is the Visibility enum's zero value,
        /// Visible.
        /// </summary>
        public static readonly DependencyProperty ExtendMenuVisibilityProperty;


        #region static
        public static readonly DependencyProperty StartMenuTitleProperty;
        public static readonly DependencyProperty StartMenuTitleTemplateProperty;
        public static readonly DependencyProperty StartMenuContentProperty;
        public static readonly DependencyProperty StartMenuContentTemplateProperty;
        public static readonly DependencyProperty StartButtonStyleProperty;
        public static readonly DependencyProperty IsStartMenuContentOpenedProperty;

        static ExtMainTabControl()
        {
            // Points the default style key at this type, so the control looks up a template of its
            // own instead of the one its base class uses.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtMainTabControl), new FrameworkPropertyMetadata(typeof(ExtMainTabControl))); //设置TabControl模式

            // The start title defaults to the string "开始"; any object can replace it, and
            // StartMenuTitleTemplate can render it.
            StartMenuTitleProperty = DependencyProperty.Register("StartMenuTitle", typeof(object), typeof(ExtMainTabControl), new PropertyMetadata("开始"));
            StartMenuTitleTemplateProperty = DependencyProperty.Register("StartMenuTitleTemplate", typeof(DataTemplate), typeof(ExtMainTabControl));
            StartMenuContentProperty = DependencyProperty.Register("StartMenuContent", typeof(object), typeof(ExtMainTabControl));
            StartMenuContentTemplateProperty = DependencyProperty.Register("StartMenuContentTemplate", typeof(DataTemplate), typeof(ExtMainTabControl));
            StartButtonStyleProperty = DependencyProperty.Register("StartButtonStyle", typeof(Style), typeof(ExtMainTabControl));
            // The change callback forwards to the virtual instance method, so subclasses can react
            // without registering their own metadata.
            IsStartMenuContentOpenedProperty = DependencyProperty.Register("IsStartMenuContentOpened", typeof(bool), typeof(ExtMainTabControl), new PropertyMetadata(false,
                 new PropertyChangedCallback((d, e) => (d as ExtMainTabControl).OnIsStartMenuContentOpenedChanged())));

            ExtendMenuVisibilityProperty = DependencyProperty.Register("ExtendMenuVisibility", typeof(Visibility), typeof(ExtMainTabControl));
            StartMenuVisibilityProperty = DependencyProperty.Register("StartMenuVisibility", typeof(Visibility), typeof(ExtMainTabControl), new PropertyMetadata(Visibility.Visible));

        }

        public ExtMainTabControl()
        {
        }
        #endregion


        #region public projproty
        public Visibility ExtendMenuVisibility
        {
            get { return (System.Windows.Visibility)(base.GetValue(ExtendMenuVisibilityProperty)); }
            set { base.SetValue(ExtendMenuVisibilityProperty, value); }
        }

        public Visibility StartMenuVisibility
        {
            get { return (System.Windows.Visibility)base.GetValue(StartMenuVisibilityProperty); }
            set { base.SetValue(StartMenuVisibilityProperty, value); }
        }


        public object StartMenuTitle { get { return GetValue(StartMenuTitleProperty); } set { SetValue(StartMenuTitleProperty, value); } }
        public DataTemplate StartMenuTitleTemplate
        {
            get
            {
                return GetValue(StartMenuTitleTemplateProperty) as DataTemplate;
            }
            set
            {
                SetValue(StartMenuTitleTemplateProperty, value);
            }
        }
        public object StartMenuContent { get { return GetValue(StartMenuContentProperty); } set { SetValue(StartMenuContentProperty, value); } }
        public DataTemplate StartMenuContentTemplate
        {
            get
            {
                return GetValue(StartMenuContentTemplateProperty) as DataTemplate;
            }
            set
            {
                SetValue(StartMenuContentTemplateProperty, value);
            }
        }
        public Style StartButtonStyle
        {
            get
            {
                return GetValue(StartButtonStyleProperty) as Style;
            }
            set
            {
                SetValue(StartButtonStyleProperty, value);
            }
        }
        public bool IsStartMenuContentOpened
        {
            get { return (bool)GetValue(IsStartMenuContentOpenedProperty); }
            set { SetValue(IsStartMenuContentOpenedProperty, value); }
        }
        #endregion
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        #region protected

        protected override void AddItem(int index, ExtTabItem item)
        {
            // Subscribing here lets a click on any tab item dismiss the start menu; RemoveItem
            // unsubscribes the same handler so removed items stop calling into this control.
            item.MouseLeftButtonDown += item_MouseLeftButtonDown;
            base.AddItem(index, item);
        }
        protected override void RemoveItem(ExtTabItem item)
        {
            item.MouseLeftButtonDown -= item_MouseLeftButtonDown;

            if (Items.Count == 0 && (Visibility)StartMenuVisibility == Visibility.Visible)
            {
                IsStartMenuContentOpened = true;
            }
            base.RemoveItem(item);
        }

        void item_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click on a tab only ever closes the start menu; it never opens it.
            if (IsStartMenuContentOpened)
            {
                IsStartMenuContentOpened = false;
            }
        }

        protected virtual void OnIsStartMenuContentOpenedChanged()
        {
            // Example: with zero items and a visible start menu, setting the flag to false lands
            // here and sets it back to true. That nested change re-enters this method and raises
            // the event for true, and the outer call returns without raising it for false.
            if (Items.Count == 0 && IsStartMenuContentOpened == false && (Visibility)StartMenuVisibility == Visibility.Visible)
            {
                IsStartMenuContentOpened = true;
                return;
            }
            if (StartMenuContentOpeneChanged != null)
                StartMenuContentOpeneChanged(this, new EventArgs());
        }
        #endregion
    }
}
