/*
 * A templated control that turns its IsIndicating flag into one of two visual states, "Indicating"
 * or "Free", in the IndicatorStates group. Title, Progress, IsIndeterminate and
 * BackgroundOpacityMask are only stored here for the template to bind. The state is applied
 * without animation when the template is applied, and with transitions on each later change of
 * IsIndicating.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zalvito.WinControls
{
    /// <summary>
    /// These names must match the states in the control template, because UpdateIndicatingState
    /// passes them to GoToState as plain strings.
    /// </summary>
    [TemplateVisualState(Name = "Indicating", GroupName = "IndicatorStates")]
    [TemplateVisualState(Name = "Free", GroupName = "IndicatorStates")]
    public class ProgressIndicator : Control
    {
        /// <summary>
        /// Defaults to false, so a new control starts in "Free". The change callback picks the
        /// visual state again each time the value actually changes.
        /// </summary>
        public static readonly DependencyProperty IsIndicatingProperty =
            DependencyProperty.Register("IsIndicating", typeof(bool), typeof(ProgressIndicator), new PropertyMetadata(false, OnIsIndicatingChanged));

        public static readonly DependencyProperty IsIndeterminateProperty =
            DependencyProperty.Register("IsIndeterminate", typeof(bool), typeof(ProgressIndicator), new PropertyMetadata(true));

        /// <summary>
        /// No coercion or range check is done here, so any double is stored as given and the
        /// template decides how to show it.
        /// </summary>
        public static readonly DependencyProperty ProgressProperty =
            DependencyProperty.Register("Progress", typeof(double), typeof(ProgressIndicator), new PropertyMetadata(0.0));

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(ProgressIndicator), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty BackgroundOpacityMaskProperty =
            DependencyProperty.Register("BackgroundOpacityMask", typeof(Brush), typeof(ProgressIndicator), new PropertyMetadata());

        static ProgressIndicator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProgressIndicator), new FrameworkPropertyMetadata(typeof(ProgressIndicator)));
        }

        public ProgressIndicator()
        {
        }

        /// <summary>
        /// If the sender is not a ProgressIndicator, the method returns without doing anything.
        /// </summary>
        private static void OnIsIndicatingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as ProgressIndicator;
            if (view == null)
            {
                return;
            }
            view.UpdateIndicatingState();
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public double Progress
        {
            get { return (double)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        public bool IsIndicating
        {
            get { return (bool)GetValue(IsIndicatingProperty); }
            set { SetValue(IsIndicatingProperty, value); }
        }

        public bool IsIndeterminate
        {
            get { return (bool)GetValue(IsIndeterminateProperty); }
            set { SetValue(IsIndeterminateProperty, value); }
        }

        public Brush BackgroundOpacityMask
        {
            get { return (Brush)GetValue(BackgroundOpacityMaskProperty); }
            set { SetValue(BackgroundOpacityMaskProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A state asked for before the template existed had no states to act on, so the
            // current value is applied again here. Passing false makes it snap into place instead
            // of animating from the template's defaults.
            UpdateIndicatingState(false);
        }

        /// <summary>
        /// Transitions are on by default, so changes made after the template is applied are
        /// animated.
        /// </summary>
        private void UpdateIndicatingState(bool transition = true)
        {
            VisualStateManager.GoToState(this, IsIndicating ? "Indicating" : "Free", transition);
        }
    }
}
