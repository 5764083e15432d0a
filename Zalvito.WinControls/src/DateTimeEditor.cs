/*
 * A WPF editor for an optional date and time, where the text box, a popup Calendar and a
 * TimeEditor all read and write one nullable SelectedDataTime dependency property. Typed text is
 * parsed with DateTime.TryParse on focus loss, on Return, or when it changes while unfocused; if
 * parsing fails, the text is rewritten from the current value. Opening the popup copies the value
 * into the calendar and time editor. Return in either part, or a click on a day button, joins the
 * calendar date with the time text, stores the result and closes the popup. Mask is split at
 * spaces into a date part and a time part, and the time part drives TimeMask and TimeVisibility.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Zalvito.WinControls
{
    /// <summary>
    /// 日期编辑器。
    /// </summary>
    public class DateTimeEditor : PopupEditor
    {
        static DateTimeEditor()
        {
            // Defaults to null; the callback passes the new and old values, in that order, to
            // OnSelectedDataTimeChanged.
            SelectedDataTimeProperty = DependencyProperty.Register("SelectedDataTime", typeof(DateTime?), typeof(DateTimeEditor), new PropertyMetadata(null, (d, e) => (d as DateTimeEditor).OnSelectedDataTimeChanged(new ValueChangedEventArgs(e.NewValue, e.OldValue))));

            // Static field initializers run before this constructor body, so the read-only keys
            // already exist here.
            TimeVisibilityProperty = TimeVisibilityPropertyKey.DependencyProperty;
            TimeMaskProperty = TimeMaskPropertyKey.DependencyProperty;

            // Without this, the control would use the base class style and template rather than
            // one keyed to DateTimeEditor.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DateTimeEditor), new FrameworkPropertyMetadata(typeof(DateTimeEditor)));
        }

        public DateTimeEditor()
        {
            this.mUserMask = "";
            this.Mask = global::WinControls.Properties.Resources.DefColendarMask;
        }

        /// <summary>
        /// Template parts; null until OnApplyTemplate finds them, and they stay null if the
        /// template lacks them.
        /// </summary>
        private Calendar mCalendar;
        private TimeEditor mFTimeEditor;
        private String mUserMask;
        public static readonly DependencyProperty SelectedDataTimeProperty;

        /// <summary>
        /// Read-only outside the class: only the private setter, which holds the key, can change
        /// it, and OnMaskChanged recomputes it.
        /// </summary>
        private static readonly DependencyPropertyKey TimeVisibilityPropertyKey = DependencyProperty.RegisterReadOnly("TimeVisibility", typeof(Visibility), typeof(DateTimeEditor), new PropertyMetadata(Visibility.Collapsed));
        public static readonly DependencyProperty TimeVisibilityProperty;

        private static readonly DependencyPropertyKey TimeMaskPropertyKey = DependencyProperty.RegisterReadOnly("TimeMask", typeof(String), typeof(DateTimeEditor), new PropertyMetadata(String.Empty));
        public static readonly DependencyProperty TimeMaskProperty;

        public DateTime? SelectedDataTime
        {
            get { return (DateTime?)GetValue(SelectedDataTimeProperty); }
            set { SetValue(SelectedDataTimeProperty, value); }
        }

        public Visibility TimeVisibility
        {
            get { return (Visibility)GetValue(TimeVisibilityProperty); }
            private set { SetValue(TimeVisibilityPropertyKey, value); }
        }

        public String TimeMask
        {
            get { return (String)GetValue(TimeMaskProperty); }
            private set { SetValue(TimeMaskPropertyKey, value); }
        }

        /// <summary>
        /// Backing delegate raised by OnSelectedDataTimeChanged.
        /// </summary>
        event EventHandler<ValueChangedEventArgs> mSelectedDataTimeChanged;
        public event EventHandler<ValueChangedEventArgs> SelectedDataTimeChanged
        {
            add { this.mSelectedDataTimeChanged += value; }
            remove { this.mSelectedDataTimeChanged -= value; }
        }

        /// <summary>
        /// Hooked to the calendar's PreviewKeyDown, so it sees keys before the calendar handles
        /// them. Return commits; Escape closes and leaves SelectedDataTime unchanged.
        /// </summary>
        void OnCalendarKeyDown(Object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.UpdateSelectedDataTime();
                this.IsPopupOpen = false;
            }
            else if (e.Key == Key.Escape)
            {
                this.IsPopupOpen = false;
            }
        }

        void OnFTimeEditorKeyDown(Object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.UpdateSelectedDataTime();
                this.IsPopupOpen = false;
            }
            else if (e.Key == Key.Escape)
            {
                this.IsPopupOpen = false;
            }
        }

        /// <summary>
        /// OriginalSource can be an element inside a day button, so the code walks up to the
        /// CalendarDayButton. Clicks on headers or navigation buttons find none and do not commit.
        /// </summary>
        void OnCalendarPreviewMouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
        {
            var xItem = VisualTreeHelperExtensions.FindFirstParentByType(e.OriginalSource as DependencyObject, typeof(CalendarDayButton));

            if (xItem is CalendarDayButton)
            {
                this.UpdateSelectedDataTime();
                this.IsPopupOpen = false;
            }
        }

        /// <summary>
        /// Example: with TimeMask "HH:mm" and a value at 14:05, the time editor shows "14:05". When
        /// TimeMask is blank, the time editor text is left as it is.
        /// </summary>
        void UpdatePopupEditor()
        {
            this.mCalendar.SelectedDate = this.SelectedDataTime;

            if (!String.IsNullOrWhiteSpace(this.TimeMask))
            {
                if (!this.SelectedDataTime.HasValue)
                {
                    this.mFTimeEditor.Text = "";
                }
                else
                {
                    this.mFTimeEditor.Text = this.SelectedDataTime.Value.ToString(this.TimeMask);
                }
            }
        }

        /// <summary>
        /// The calendar date is formatted with DefColendarMask, then a space and the time editor
        /// text are added, and TryParse reads the result with the current culture. If parsing
        /// fails, SelectedDataTime keeps its old value. A cleared calendar selection sets it to
        /// null.
        /// </summary>
        void UpdateSelectedDataTime()
        {
            if (!this.mCalendar.SelectedDate.HasValue)
            {
                this.SelectedDataTime = null;
            }
            else
            {
                DateTime xFinalDataTime;

                if (DateTime.TryParse(this.mCalendar.SelectedDate.Value.ToString(global::WinControls.Properties.Resources.DefColendarMask) + " " + this.mFTimeEditor.Text, out xFinalDataTime))
                {
                    this.SelectedDataTime = xFinalDataTime;
                }
            }
        }

        /// <summary>
        /// Text uses the full Mask, both date and time parts; a null value gives empty text.
        /// </summary>
        void UpdateText()
        {
            if (!this.SelectedDataTime.HasValue)
            {
                this.Text = "";
            }
            else
            {
                this.Text = this.SelectedDataTime.Value.ToString(this.Mask);
            }
        }

        /// <summary>
        /// Blank text clears the value. Unparseable text, such as "abc", is replaced by the
        /// formatted current value, so the input is reverted.
        /// </summary>
        void UpdateSelectedDataTimeByText()
        {
            if (String.IsNullOrWhiteSpace(Text))
            {
                this.SelectedDataTime = null;
            }

            DateTime xParsedValue;

            if (DateTime.TryParse(this.Text, out xParsedValue))
            {
                this.SelectedDataTime = xParsedValue;
            }
            else
            {
                this.UpdateText();
            }
        }

        /// <summary>
        /// Text is reformatted before handlers run, so they see text that matches the new value.
        /// Overrides should call this base to keep both steps.
        /// </summary>
        protected virtual void OnSelectedDataTimeChanged(ValueChangedEventArgs e)
        {
            this.UpdateText();

            if (this.mSelectedDataTimeChanged != null)
            {
                this.mSelectedDataTimeChanged(this, e);
            }
        }

        /// <summary>
        /// Handlers are removed from the previous template's parts first, so re-templating neither
        /// leaves old elements hooked nor subscribes twice.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (this.mCalendar != null)
            {
                this.mCalendar.PreviewMouseLeftButtonUp -= this.OnCalendarPreviewMouseLeftButtonUp;
                this.mCalendar.PreviewKeyDown -= this.OnCalendarKeyDown;
            }

            // The same for the previous template's time editor.
            if (this.mFTimeEditor != null)
            {
                this.mFTimeEditor.KeyDown -= this.OnFTimeEditorKeyDown;
            }

            // Expected part names are PART_Calendar and PART_FStatusEditor.
            this.mCalendar = this.Template.FindName("PART_Calendar", this) as Calendar;

            if (this.mCalendar != null)
            {
                this.mCalendar.PreviewMouseLeftButtonUp += this.OnCalendarPreviewMouseLeftButtonUp;
                this.mCalendar.PreviewKeyDown += this.OnCalendarKeyDown;
            }

            this.mFTimeEditor = this.Template.FindName("PART_FStatusEditor", this) as TimeEditor;

            if (this.mFTimeEditor != null)
            {
                this.mFTimeEditor.KeyDown += this.OnFTimeEditorKeyDown;
            }
        }

        /// <summary>
        /// Queued on the dispatcher, so filling the popup and focusing the calendar run after the
        /// current property change has finished.
        /// </summary>
        protected override void OnIsPopupOpenChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsPopupOpenChanged(e);

            if ((bool)e.NewValue)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.UpdatePopupEditor();
                    this.mCalendar.Focus();
                }));
            }
        }

        /// <summary>
        /// Leaving the control commits whatever text was typed.
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            this.UpdateSelectedDataTimeByText();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Return commits the typed text; Escape discards it by rewriting Text from the current
            // value.
            if (e.Key == Key.Return)
            {
                this.UpdateSelectedDataTimeByText();
            }
            else if (e.Key == Key.Escape)
            {
                this.UpdateText();
            }
        }

        protected override void OnExtendButtonClick()
        {
            base.OnExtendButtonClick();
            this.IsPopupOpen = true;
        }

        /// <summary>
        /// While focused, text is not parsed on every keystroke. Only changes made while unfocused,
        /// such as text set from code, are parsed at once.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            if (!this.IsFocused)
            {
                this.UpdateSelectedDataTimeByText();
            }

            base.OnTextChanged(e);
        }

        protected override void OnRegulateInput(String oldText, String newText)
        {
            base.OnRegulateInput(oldText, newText);
        }

        /// <summary>
        /// Example: Mask "yyyy-MM-dd HH:mm" gives mUserMask "yyyy-MM-dd", TimeMask "HH:mm" and a
        /// visible time editor. Mask "yyyy-MM-dd" gives an empty TimeMask and a collapsed time
        /// editor.
        /// </summary>
        protected override void OnMaskChanged(DependencyPropertyChangedEventArgs e)
        {
            if (String.IsNullOrWhiteSpace(Mask))
            {
                this.mUserMask = "";
                this.TimeMask = "";
            }
            else
            {
                // RemoveEmptyEntries treats runs of spaces as one separator; tokens after the
                // second are ignored.
                var xArr = Mask.Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                if (xArr.Length > 0)
                {
                    this.mUserMask = xArr[0];
                }

                if (xArr.Length > 1)
                {
                    this.TimeMask = xArr[1];
                }
                else
                {
                    this.TimeMask = "";
                }
            }

            this.TimeVisibility = String.IsNullOrWhiteSpace(this.TimeMask) ? Visibility.Collapsed : Visibility.Visible;

            // TimeMask and TimeVisibility are already updated when the base handler runs.
            base.OnMaskChanged(e);
        }
    }
}
