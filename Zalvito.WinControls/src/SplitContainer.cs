/*
 * A templated two-pane container whose layout is set by a SplitState value. The state's name goes
 * to the VisualStateManager twice: once as it is, and once as an orientation state, "Horizontal"
 * for names starting with "Hor" and "Vertical" for the rest. The template must therefore define
 * states with those names. The children, the scrollbar visibility of each pane and the split sizes
 * are plain dependency properties for the template to bind. The state changes either by setting
 * SplitState or through UpdateSplitStateCommand, and each real change applies the visual states
 * again and raises SplitStateChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zalvito.WinControls
{
    public class SplitContainer : Control
    {
        /// <summary>
        /// Defaults to HorCenter, so a new container starts in the Horizontal orientation state.
        /// </summary>
        public static readonly DependencyProperty SplitStateProperty =
            DependencyProperty.Register("SplitState", typeof(SplitState), typeof(SplitContainer), new PropertyMetadata(SplitState.HorCenter, OnSplitStateChanged));

        public static readonly DependencyProperty FirstChildProperty =
            DependencyProperty.Register("FirstChild", typeof(UIElement), typeof(SplitContainer), new PropertyMetadata(null, OnFirstChildChanged));

        public static readonly DependencyProperty SecondChildProperty =
            DependencyProperty.Register("SecondChild", typeof(UIElement), typeof(SplitContainer), new PropertyMetadata(null, OnSecondChildChanged));

        public static readonly DependencyProperty FirstVScrollBarVisibilityProperty =
            DependencyProperty.Register("FirstVScrollBarVisibility", typeof(ScrollBarVisibility), typeof(SplitContainer), new PropertyMetadata(ScrollBarVisibility.Disabled));

        public static readonly DependencyProperty FirstHScrollBarVisibilityProperty =
            DependencyProperty.Register("FirstHScrollBarVisibility", typeof(ScrollBarVisibility), typeof(SplitContainer), new PropertyMetadata(ScrollBarVisibility.Disabled));

        public static readonly DependencyProperty SecondVScrollBarVisibilityProperty =
            DependencyProperty.Register("SecondVScrollBarVisibility", typeof(ScrollBarVisibility), typeof(SplitContainer), new PropertyMetadata(ScrollBarVisibility.Disabled));

        public static readonly DependencyProperty SecondHScrollBarVisibilityProperty =
            DependencyProperty.Register("SecondHScrollBarVisibility", typeof(ScrollBarVisibility), typeof(SplitContainer), new PropertyMetadata(ScrollBarVisibility.Disabled));

        /// <summary>
        /// Defaults to one star, a proportional size, while HorSplitPostion defaults to a fixed 200
        /// pixels. The template decides which rows or columns each one sizes.
        /// </summary>
        public static readonly DependencyProperty VerSplitPostionProperty =
            DependencyProperty.Register("VerSplitPostion", typeof(GridLength), typeof(SplitContainer), new PropertyMetadata(new GridLength(1, GridUnitType.Star)));

        public static readonly DependencyProperty HorSplitPostionProperty =
            DependencyProperty.Register("HorSplitPostion", typeof(GridLength), typeof(SplitContainer), new PropertyMetadata(new GridLength(200, GridUnitType.Pixel)));


        public SplitState SplitState
        {
            get { return (SplitState)GetValue(SplitStateProperty); }
            set { SetValue(SplitStateProperty, value); }
        }

        public UIElement FirstChild
        {
            get { return GetValue(FirstChildProperty) as UIElement; }
            set { SetValue(FirstChildProperty, value); }
        }

        public UIElement SecondChild
        {
            get { return GetValue(SecondChildProperty) as UIElement; }
            set { SetValue(SecondChildProperty, value); }
        }

        public ScrollBarVisibility FirstVScrollBarVisibility
        {
            get { return (ScrollBarVisibility)GetValue(FirstVScrollBarVisibilityProperty); }
            set { SetValue(FirstVScrollBarVisibilityProperty, value); }
        }

        public ScrollBarVisibility FirstHScrollBarVisibility
        {
            get { return (ScrollBarVisibility)GetValue(FirstHScrollBarVisibilityProperty); }
            set { SetValue(FirstHScrollBarVisibilityProperty, value); }
        }

        public ScrollBarVisibility SecondVScrollBarVisibility
        {
            get { return (ScrollBarVisibility)GetValue(SecondVScrollBarVisibilityProperty); }
            set { SetValue(SecondVScrollBarVisibilityProperty, value); }
        }

        public ScrollBarVisibility SecondHScrollBarVisibility
        {
            get { return (ScrollBarVisibility)GetValue(SecondHScrollBarVisibilityProperty); }
            set { SetValue(SecondHScrollBarVisibilityProperty, value); }
        }

        public GridLength VerSplitPostion
        {
            get { return (GridLength)GetValue(VerSplitPostionProperty); }
            set { SetValue(VerSplitPostionProperty, value); }
        }

        public GridLength HorSplitPostion
        {
            get { return (GridLength)GetValue(HorSplitPostionProperty); }
            set { SetValue(HorSplitPostionProperty, value); }
        }

        /// <summary>
        /// The command is created on first access and then cached, so every binding gets the same
        /// instance.
        /// </summary>
        private ICommand _updateSplitStateCommand;
        public ICommand UpdateSplitStateCommand
        {
            get
            {
                if (_updateSplitStateCommand == null)
                {
                    _updateSplitStateCommand = new ActionCommand(d =>
                    {
                        // A null parameter is ignored and the state stays as it is.
                        if (d == null)
                        {
                            return;
                        }

                        SplitState state;
                        // The parameter goes through ToString, so a SplitState value or its name
                        // as a string both work, such as "HorCenter". The parse is case-sensitive,
                        // and text that does not parse leaves the state unchanged.
                        if (Enum.TryParse<SplitState>(d.ToString(), out state))
                        {
                            SplitState = state;
                            // If the parsed state equals the current one, the property callback
                            // does not fire, so this call still applies the visual states. If it
                            // differs, the states are applied twice, both times without
                            // transitions.
                            UpdateSplitControlState();
                        }
                    }, null);
                }
                return _updateSplitStateCommand;
            }
        }

        /// <summary>
        /// Raised from OnSplitStateChanged, and only when the SplitState value actually changes. A
        /// command carrying the current state does not raise it.
        /// </summary>
        public event EventHandler SplitStateChanged;

        #region Constructor

        static SplitContainer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SplitContainer), new FrameworkPropertyMetadata(typeof(SplitContainer)));
        }

        /// <summary>
        /// The container itself takes neither tab stops nor focus, so keyboard focus goes to the
        /// controls inside the panes.
        /// </summary>
        public SplitContainer()
        {
            this.IsTabStop = false;
            this.Focusable = false;
        }
        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The property callback runs only when the value changes, so the default state would
            // never reach the template without this call.
            UpdateSplitControlState();
        }

        private static void OnSplitStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SplitContainer).OnSplitStateChanged(e);
        }

        /// <summary>
        /// Visual states are updated before the event is raised, so handlers see the new layout. An
        /// override that skips base loses both.
        /// </summary>
        protected virtual void OnSplitStateChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateSplitControlState();
            SplitStateChanged?.Invoke(this, new EventArgs());
        }

        private static void OnFirstChildChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnSecondChildChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private void UpdateSplitControlState()
        {
            // Transitions are off, so a state change snaps straight to the new layout.
            VisualStateManager.GoToState(this, SplitState.ToString(), false);
            // For example, HorCenter gives "Horizontal", and any state name that does not start
            // with "Hor" gives "Vertical".
            VisualStateManager.GoToState(this, SplitState.ToString().StartsWith("Hor") ? Orientation.Horizontal.ToString() : Orientation.Vertical.ToString(), false);
        }
    }
}
