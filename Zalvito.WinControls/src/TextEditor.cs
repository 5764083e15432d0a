/*
 * Extends TextBox with a regulation hook, a fallback for blank text and an empty-text tip. Text
 * changes, focus changes and Enter call the virtual OnRegulateInput with an old and a current
 * text. ValidateTime decides whether that happens on every change or only on Enter and focus loss.
 * LastText and _lastUpdatedText hold the two baselines, and changing Mask or AllowNullInput
 * re-regulates the current text against an empty old text.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zalvito.WinControls
{
	public class TextEditor:TextBox
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		static TextEditor()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TextEditor), new FrameworkPropertyMetadata(typeof(TextEditor)));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TextEditor()
		{
			// Both baselines start empty, so the first regulation never gets a null old text.
			LastText = "";
			_lastUpdatedText = "";
        }
		public static readonly DependencyProperty MaskProperty = DependencyProperty.Register("Mask", typeof(string), typeof(TextEditor), new PropertyMetadata(null, OnMaskChanged));
		public static readonly DependencyProperty AllowNullInputProperty = DependencyProperty.Register("AllowNullInput", typeof(bool), typeof(TextEditor), new PropertyMetadata(true, OnAllowNullInputChanged));
		public static readonly DependencyProperty ValidateTimeProperty = DependencyProperty.Register("ValidateTime", typeof(ValidateTime), typeof(TextEditor), new PropertyMetadata(ValidateTime.OnTextInput));
		public static readonly DependencyProperty EmptyTipProperty = DependencyProperty.Register("EmptyTip", typeof(string), typeof(TextEditor));
		/// <summary>
		/// When null input is refused, blank text is replaced with this value.
		/// </summary>
		public static readonly DependencyProperty NullTextProperty = DependencyProperty.Register("NullText", typeof(string), typeof(TextEditor),new PropertyMetadata("",OnNullTextChanged));
		public string NullText
		{
			get
			{
				return GetValue(NullTextProperty) as string;
			}
			set
			{
				SetValue(NullTextProperty, value);
			}
		}
		public string EmptyTip
		{
			get
			{
				return GetValue(EmptyTipProperty) as string;
			}
			set
			{
				SetValue(EmptyTipProperty, value);
			}
		}
		public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(object), typeof(TextEditor));
		public object Icon
		{
			get
			{
				return GetValue(IconProperty);
			}
			set
			{
				SetValue(IconProperty, value);
			}
		}
		/// <summary>
		/// Registered with no metadata, so the value starts at the enum default Visible until a
		/// focus or text change updates it.
		/// </summary>
		private static readonly DependencyPropertyKey EmptyTipVisibilityPropertyKey = DependencyProperty.RegisterReadOnly("EmptyTipVisibility", typeof(System.Windows.Visibility), typeof(TextEditor), null);
		public static readonly DependencyProperty EmptyTipVisibilityProperty = EmptyTipVisibilityPropertyKey.DependencyProperty;
		public Visibility EmptyTipVisibility
		{
			get
			{
				return (Visibility)GetValue(EmptyTipVisibilityProperty);
			}
			private set
			{
				SetValue(EmptyTipVisibilityPropertyKey, value);
			}
		}
		/// <summary>
		/// Gets or sets the mask.
		/// </summary>
		/// <value>The mask.</value>
		public string Mask
		{
			get
			{
				return GetValue(MaskProperty) as string;
			}
			set
			{
				SetValue(MaskProperty, value);
			}
		}
		/// <summary>
		/// Gets or sets whether null input is allowed.
		/// </summary>
		/// <value>Whether null input is allowed.</value>
		public bool AllowNullInput
		{
			get
			{
				return (bool)GetValue(AllowNullInputProperty);
			}
			set
			{
				SetValue(AllowNullInputProperty, value);
			}
		}
		/// <summary>
		/// Gets or sets the validate time.
		/// </summary>
		/// <value>The validate time.</value>
		public ValidateTime ValidateTime
		{
			get
			{
				return (ValidateTime)GetValue(ValidateTimeProperty);
			}
			set
			{
				SetValue(ValidateTimeProperty, value);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.Key==Key.Return)
			{
				// With OnLostFocus, Enter acts as a commit: regulation gets the text since the
				// last commit, then the baseline moves forward.
				if (ValidateTime == ValidateTime.OnLostFocus)
				{
					OnRegulateInput(_lastUpdatedText, Text);
				}
				_lastUpdatedText = Text;
			}
			base.OnKeyDown(e);
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="e"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			// Records the text on focus entry as the baseline for the next regulation.
			_lastUpdatedText = Text;
			base.OnGotKeyboardFocus(e);
			updateEmptyTipVisibility();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			if (ValidateTime == ValidateTime.OnLostFocus)
			{
				OnRegulateInput(_lastUpdatedText, Text);
			}
			_lastUpdatedText = Text;
			base.OnLostKeyboardFocus(e);
			updateEmptyTipVisibility();

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void updateEmptyTipVisibility()
		{
			// The tip is hidden while focused; otherwise it shows only for null or empty text, so
			// whitespace-only text hides it.
			if(IsKeyboardFocused)
			{
				EmptyTipVisibility=Visibility.Collapsed;
			}
			else
			{
				EmptyTipVisibility=String.IsNullOrEmpty(Text)?Visibility.Visible:Visibility.Collapsed;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnTextChanged(TextChangedEventArgs e)
		{
			// When the control is not focused, a change is regulated even in OnLostFocus mode.
			if (ValidateTime == ValidateTime.OnTextInput || IsFocused == false)
			{
				string oldText = Text;
				OnRegulateInput(LastText, Text);
				// If regulation rewrote Text, that assignment already ran this method again to
				// finish the bookkeeping, so the outer call stops here.
				if (oldText != Text)
				{
					return;
				}
			}
            // The Text != NullText check stops recursion when NullText is itself blank. For
            // example, with AllowNullInput false and NullText "0", clearing the box sets Text to
            // "0", and the nested call finishes the work.
            if (String.IsNullOrWhiteSpace(Text)&&AllowNullInput==false && Text != NullText)
            {
                Text = NullText;
                return;
            }
            LastText = Text;
            updateEmptyTipVisibility();
            // Only the settled text reaches this point, so intermediate rewrites do not raise the
            // TextChanged event.
            base.OnTextChanged(e);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnNullTextChanged()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OnNullTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as TextEditor).OnNullTextChanged(); 
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnRegulateInput(string oldText, string newText)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnMaskChanged(DependencyPropertyChangedEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OnMaskChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			TextEditor editor = d as TextEditor;
			editor.OnMaskChanged(e);
			// Re-runs regulation with an empty old text so the current content is checked against
			// the new mask.
			editor.OnRegulateInput("", editor.Text);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OnAllowNullInputChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            TextEditor editor = d as TextEditor;
			editor.OnRegulateInput("", editor.Text);
		}
		/// <summary>
		/// Text after the last change that reached the end of OnTextChanged.
		/// </summary>
		private string LastText;
		/// <summary>
		/// Text at the last keyboard focus change or Enter press.
		/// </summary>
		private string _lastUpdatedText;
	}
}
