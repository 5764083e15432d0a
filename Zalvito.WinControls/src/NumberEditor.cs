/*
 * A WPF text box for a single double that keeps its typed text and the Value property in step. On
 * each edit, OnRegulateInput rewrites the text: it rejects non-numeric input, replaces the null
 * text with typed digits, and enforces the digit limits that ApplyMask parses from Mask. Return or
 * focus loss commits the text to Value. The Value callbacks clamp it into MinValue..MaxValue, and
 * only an in-range value raises ValueChanged, which also rewrites the text. The up and down
 * commands step Value by one through the same clamping path.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Linq;

namespace Zalvito.WinControls
{
    public class NumberEditor : TextEditor
    {
        public static readonly DependencyProperty UpDownButtonVisibilityProperty =
            DependencyProperty.Register("UpDownButtonVisibility", typeof(Visibility), typeof(NumberEditor), new PropertyMetadata(Visibility.Visible));
        /// <summary>
        /// Every change runs OnValuePropertyChanged, which clamps the value before ValueChanged is
        /// raised.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(NumberEditor), new PropertyMetadata(0.0, OnValuePropertyChanged));
        /// <summary>
        /// Defaults to the full double range, so Value is unbounded until a limit is set; moving a
        /// limit past Value clamps Value.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(double), typeof(NumberEditor), new PropertyMetadata(double.MaxValue, OnMaxValueChanged));
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(double), typeof(NumberEditor), new PropertyMetadata(double.MinValue, OnMinValueChanged));

        /// <summary>
        /// Holds the Value that was current before an out-of-range set was clamped, so the nested
        /// clamped change can report it as the old value; NaN means nothing is pending.
        /// </summary>
        private double pendingOldValue;
        /// <summary>
        /// These digit limits come from Mask via ApplyMask and are used by OnRegulateInput.
        /// Minimums pad with zeros, a null maximum means no limit, and a maxDecimalDigits of 0
        /// drops the decimal point.
        /// </summary>
        private int minIntegerDigits;
        private int minDecimalDigits;
        private int? maxIntegerDigits;
        private int? maxDecimalDigits;

        static NumberEditor()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NumberEditor), new FrameworkPropertyMetadata(typeof(NumberEditor)));
        }

        public NumberEditor()
        {
            pendingOldValue = double.NaN;
            UpCommand = new ActionCommand(Increase, null);
            DownCommand = new ActionCommand(Decrease, null);
            NullText = "NULL";
            AllowNullInput = false;
            // The editor starts out showing the null text, and because AllowNullInput is off,
            // clearing the box brings it back.
            Text = NullText;
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NumberEditor editor = d as NumberEditor;
            // When the range is empty, nothing is clamped and no event is raised, so Value keeps
            // whatever was set.
            if (editor.MinValue > editor.MaxValue)
            {
                return;
            }
            if (editor.Value > editor.MaxValue)
            {
                // Setting Value to the bound re-enters this callback. Example: Value 5, MaxValue
                // 10, set 15. pendingOldValue becomes 5 and Value becomes 10, and the nested call
                // raises ValueChanged with new 10 and old 5, so 15 is never reported.
                editor.pendingOldValue = (double)e.OldValue;
                editor.Value = editor.MaxValue;
                return;
            }
            if (editor.Value < editor.MinValue)
            {
                editor.pendingOldValue = (double)e.OldValue;
                editor.Value = editor.MinValue;
                return;
            }
            // Only in-range values get here. NaN also passes, because every comparison with NaN is
            // false, and OnValueChanged then empties the text.
            editor.OnValueChanged(new ValueChangedEventArgs(e.NewValue, double.IsNaN(editor.pendingOldValue) ? (double)e.OldValue : editor.pendingOldValue));
            // Reset so that a later ordinary change reports its own old value.
            editor.pendingOldValue = double.NaN;
        }

        private static void OnMaxValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NumberEditor editor = d as NumberEditor;
            // Lowering MaxValue below Value clamps Value, which goes through
            // OnValuePropertyChanged and so raises ValueChanged.
            if (editor.Value > editor.MaxValue)
            {
                editor.Value = editor.MaxValue;
            }
        }

        private static void OnMinValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NumberEditor editor = d as NumberEditor;
            // Same as OnMaxValueChanged, for the lower bound.
            if (editor.Value < editor.MinValue)
            {
                editor.Value = editor.MinValue;
            }
        }

        /// <summary>
        /// Raised only from OnValueChanged, after the text has been rewritten.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public Visibility UpDownButtonVisibility
        {
            get { return (Visibility)GetValue(UpDownButtonVisibilityProperty); }
            set { SetValue(UpDownButtonVisibilityProperty, value); }
        }

        /// <summary>
        /// Both commands are created once in the constructor and step Value by one.
        /// </summary>
        public ICommand UpCommand { get; private set; }

        public ICommand DownCommand { get; private set; }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Blank text, the null text and any text that is no number commit as NaN.
            Value = double.TryParse(Text, out double value) ? value : double.NaN;
            base.OnLostKeyboardFocus(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Return commits the text the same way as losing focus, and the key is then passed on
            // to the base class.
            if (e.Key == Key.Return)
            {
                Value = double.TryParse(Text, out double value) ? value : double.NaN;
            }
            base.OnKeyDown(e);
        }

        protected override void OnMaskChanged(DependencyPropertyChangedEventArgs e)
        {
            // The limits are rebuilt before the base handler runs, and an invalid mask throws
            // here.
            ApplyMask();
            base.OnMaskChanged(e);
        }

        protected override void OnRegulateInput(string oldText, string newText)
        {
            // Empty or whitespace text becomes either an empty box or the null text, depending on
            // AllowNullInput.
            if (string.IsNullOrWhiteSpace(newText))
            {
                if (AllowNullInput)
                {
                    Text = "";
                    return;
                }
                else
                {
                    Text = NullText;
                    return;
                }
            }

            // Input other than a number, a lone minus (with a point), the null text, or a number
            // typed before or after the null text is rejected by restoring oldText and stepping
            // the caret back over the refused character.
            if (!Regex.IsMatch(newText, @"(^-?\d+\.?\d*$|^-\.?$|^(NULL|" + NullText + @")$|^NULL\d*\.?\d*$|^\d*\.?\d*NULL$)"))
            {
                // The caret is saved, then set one step back once oldText is restored. For
                // example, typing x at the end of 12 gives caret 3, which becomes 2.
                int caretIndex = CaretIndex;
                Text = oldText;
                if (Text == oldText && caretIndex > 0)
                {
                    CaretIndex = caretIndex - 1;
                }
                return;
            }

            // The null text stays as it is.
            if (newText == NullText)
            {
                return;
            }

            if (newText == "-")
            {
                // A lone minus becomes -0. with the 0 selected, so the next digit replaces it:
                // typing 7 then gives -7.
                Text = "-0.";
                if (Text == "-0.")
                {
                    SelectionStart = 1;
                    SelectionLength = 1;
                }
                return;
            }

            if (newText == ".")
            {
                Text = ".-0";
                if (Text == ".-0")
                {
                    SelectionStart = 2;
                    SelectionLength = 1;
                }
                return;
            }

            // A number typed after or before the null text replaces it.
            if (Regex.IsMatch(newText, @"(^NULL\d*\.?\d*)"))
            {
                // The four characters removed are the literal NULL matched by the pattern; for
                // example, NULL5 becomes 5 with the caret at the end.
                Text = newText.Substring(4);
                if (Text == newText.Substring(4))
                {
                    CaretIndex = Text.Length;
                }
                return;
            }

            if (Regex.IsMatch(newText, @"(^\d*\.?\d*NULL)"))
            {
                // Same for digits typed before the null text: 5NULL becomes 5.
                Text = newText.Remove(newText.Length - 4);
                if (Text == newText.Remove(newText.Length - 4))
                {
                    CaretIndex = Text.Length;
                }
                return;
            }

            // The sign is removed before splitting, and the input pattern allows at most one
            // point, so strArray has one or two parts.
            string[] strArray = newText.TrimStart('-').Split('.');
            string integerLit = "";
            // Leading zeros are dropped, so 007 becomes 7.
            strArray[0] = strArray[0].TrimStart('0');
            // An integer part that is all zeros or empty is shown as 0.
            if (strArray[0] == "")
            {
                strArray[0] = "0";
            }
            if (maxIntegerDigits != null && strArray[0].Length > maxIntegerDigits)
            {
                // Extra integer digits are cut from the right: with maxIntegerDigits 3, 1234
                // becomes 123.
                integerLit = strArray[0].Remove(maxIntegerDigits.Value, strArray[0].Length - maxIntegerDigits.Value);
            }
            if (integerLit == "")
            {
                integerLit = strArray[0];
            }
            if (integerLit.Length < minIntegerDigits)
            {
                // Short integer parts are padded on the left: with minIntegerDigits 2, 5 becomes
                // 05.
                integerLit = integerLit.PadLeft(minIntegerDigits, '0');
            }
            // The sign is put back after trimming and padding, so -007 becomes -7.
            integerLit = (newText.StartsWith(@"-") ? "-" : "") + integerLit;

            string decimalLit = "";
            if (strArray.Length == 2)
            {
                if (maxDecimalDigits != null)
                {
                    // An integer-only mask sets maxDecimalDigits to 0, which leaves decimalLit
                    // empty whatever was typed after the point.
                    if (maxDecimalDigits != 0)
                    {
                        if (strArray[1].Length > maxDecimalDigits)
                        {
                            // With maxDecimalDigits 2, .567 becomes .56; a part that was too long
                            // is never padded.
                            decimalLit = strArray[1].Remove(maxDecimalDigits.Value, strArray[1].Length - maxDecimalDigits.Value);
                        }
                        else if (strArray[1].Length < minDecimalDigits)
                        {
                            decimalLit = strArray[1].PadRight(minDecimalDigits, '0');
                        }
                        else
                        {
                            decimalLit = strArray[1];
                        }
                    }
                }
                else
                {
                    // With no decimal limit, the typed decimals are kept and only padded to the
                    // required count.
                    decimalLit = strArray[1].PadRight(minDecimalDigits, '0');
                }
            }
            else
            {
                // With no point typed, the required decimals are still added, so with mask #00.0#
                // typing 5 gives 05.0.
                decimalLit = decimalLit.PadRight(minDecimalDigits, '0');
            }

            // A typed point stays, unless the mask allows no decimal digits.
            string newValueText = integerLit;
            // For example, mask ##0 turns 12. into 12, while with no mask 12. stays so more
            // decimals can be typed.
            if (decimalLit != "" || (strArray.Length == 2 && maxDecimalDigits != 0))
            {
                newValueText += "." + decimalLit;
            }
            // Text is rewritten only when normalization changed something.
            if (newValueText != newText)
            {
                int caretIndex = CaretIndex;
                Text = newValueText;
                if (Text == newValueText)
                {
                    // The old caret is kept while it still fits the new text; otherwise, including
                    // caret 0, it moves to the end.
                    if (Text.Length > caretIndex - 1 && caretIndex > 0)
                    {
                        CaretIndex = caretIndex;
                    }
                    else
                    {
                        CaretIndex = Text.Length;
                    }
                }
                return;
            }
        }

        protected virtual void OnValueChanged(ValueChangedEventArgs e)
        {
            // NaN shows as empty text, and other values use double.ToString with the current
            // culture. Text is set before handlers run, so they see the new text.
            Text = double.IsNaN((double)e.NewValue) ? "" : e.NewValue.ToString();
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        private void Increase(object d)
        {
            // Steps by exactly one and may pass the bound, which the value callback then clamps:
            // Value 9.5 with MaxValue 10 becomes 10.5, then 10.
            if (Value < MaxValue)
            {
                Value++;
            }
        }

        private void Decrease(object d)
        {
            // Mirrors Increase, toward MinValue.
            if (Value > MinValue)
            {
                Value--;
            }
        }

        private void ParseIntegerMask(string mask)
        {
            int optionalDigits = 0;
            int requiredDigits = 0;
            foreach (char c in mask)
            {
                // Optional # digits must all come before required 0 digits. For example, ##0
                // allows 1 to 3 integer digits, while 0# throws.
                if (c == '#')
                {
                    if (requiredDigits != 0)
                    {
                        throw new Exception("Invalid input mask");
                    }
                    optionalDigits++;
                }
                else
                {
                    if (c != '0')
                    {
                        throw new Exception("Invalid input mask");
                    }
                    requiredDigits++;
                }
            }
            maxIntegerDigits = optionalDigits + requiredDigits;
            minIntegerDigits = requiredDigits;
        }

        private void ParseDecimalMask(string mask)
        {
            int optionalDigits = 0;
            int requiredDigits = 0;
            foreach (char c in mask)
            {
                // The order is the reverse of the integer part: required 0 digits first, then
                // optional # digits. So 0# allows 1 to 2 decimals, and #0 throws.
                if (c == '0')
                {
                    if (optionalDigits != 0)
                    {
                        throw new Exception("Invalid input mask");
                    }
                    requiredDigits++;
                }
                else
                {
                    if (c != '#')
                    {
                        throw new Exception("Invalid input mask");
                    }
                    optionalDigits++;
                }
            }
            maxDecimalDigits = optionalDigits + requiredDigits;
            minDecimalDigits = requiredDigits;
        }

        private void ApplyMask()
        {
            // The pattern accepts optional # then 0 digits, at least one 0, an optional point,
            // then 0s and #s; it also accepts an integer-only run such as ###. For example, ##0.0#
            // passes.
            if (!string.IsNullOrWhiteSpace(Mask) && !Regex.IsMatch(Mask, @"(^(#+0*){0,1}0+\.{0,1}0*#*$|^(#+0*){1,1}$)"))
            {
                throw new Exception("Invalid input mask");
            }
            // All limits are cleared first so nothing from a previous mask survives; a blank mask
            // leaves them cleared, meaning no limits.
            minIntegerDigits = 0;
            minDecimalDigits = 0;
            maxIntegerDigits = null;
            maxDecimalDigits = null;
            if (!string.IsNullOrWhiteSpace(Mask))
            {
                if (!Mask.Contains('.'))
                {
                    ParseIntegerMask(Mask);
                    // A mask without a point allows no decimals.
                    maxDecimalDigits = 0;
                }
                else if (Mask.Contains('.'))
                {
                    int pointIndex = Mask.IndexOf('.');
                    if (pointIndex == Mask.Length - 1)
                    {
                        // With a trailing point, only the integer part is limited and decimals
                        // stay unlimited.
                        ParseIntegerMask(Mask.Substring(0, Mask.Length - 1));
                    }
                    else if (pointIndex == 0)
                    {
                        ParseDecimalMask(Mask.Substring(1, Mask.Length - 1));
                    }
                    else
                    {
                        // For example, ##0.0# gives 1 to 3 integer digits and 1 to 2 decimals.
                        ParseIntegerMask(Mask.Substring(0, pointIndex));
                        ParseDecimalMask(Mask.Substring(pointIndex + 1, Mask.Length - pointIndex - 1));
                    }
                }
            }
        }
    }
}
