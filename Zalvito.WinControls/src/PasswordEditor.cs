using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Zalvito.WinControls
{
	/// <summary>
	/// Keeps the real password in m_password and shows only PasswordChar repeated to the same
	/// length in Text, so Text never holds the typed characters.
	/// </summary>
	public class PasswordEditor : TextEditor
	{
		/// <summary>
		/// 密码改变事件
		/// </summary>
		public event EventHandler<ValueChangedEventArgs> PasswordChanged;
		[MethodImpl(MethodImplOptions.NoInlining)]
		static PasswordEditor()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(PasswordEditor),new FrameworkPropertyMetadata(typeof(PasswordEditor)));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PasswordEditor()
		{
			m_passwordChar = '●';
			m_password = "";
			if (Password == null)
			{
				Password = "";
			}
		}
		/// <summary>
		/// 附着于: TextChanged
		/// </summary>
		/// <param name="e">有关事件数据的信息。</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnTextChanged(TextChangedEventArgs e)
		{
			// Set while Password or PasswordChar rewrites Text, so the masked string is not copied
			// back into the password.
			if(m_bChanging)
			{
				return;
			}
			// Reached only for edits not routed through OnTextInput (deletes, cut, paste): each change
			// is applied to the password, taking added characters from Text (real only for a paste).
			string text = m_password;
			foreach (TextChange change in e.Changes)
			{
				text = text.Remove(change.Offset, change.RemovedLength).Insert(change.Offset, Text.Substring(change.Offset, change.AddedLength));
			}
			int start = SelectionStart;
			Password = text;
			// Setting Password rewrites Text and resets the caret, so it is restored where the edit left it.
			SelectionStart = start;
		}
		/// <summary>
		/// 附着于: PreviewKeyDown
		/// </summary>
		/// <param name="e">包含有关事件数据的信息。</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			if (e.Key == Key.ImeProcessed)
			{
				// Composed IME input cannot be mapped character by character onto the hidden
				// password, so it is refused outright.
				MessageToolTip.Show(Consts.Message_CannotInputMultiLanguage, 2000, null, PlacementMode.Center);
				e.Handled = true;
			}
			base.OnPreviewKeyDown(e);
		}
		/// <summary>
		/// 附着于: TextInput
		/// </summary>
		/// <param name="e">包含有关事件数据的信息。</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnTextInput(TextCompositionEventArgs e)
		{
			if (e.Text != null && (e.Text.Length > 0))
			{
				// Characters not matching the password mask are swallowed; the base call still
				// runs so the event keeps its normal routing.
				if (!Regex.IsMatch(e.Text, Consts.Mask_Password_With_WhiteSpace))
				{
					e.Handled = true;
					base.OnTextInput(e);
					return;
				}
			}
			int start = SelectionStart;
			int length = SelectionLength;
			string text = m_password;
			if (length > 0)
			{
				// Selection indices apply equally to the password since Text and password always
				// have equal length; e.g. "abcd" with selection 1..2 becomes "ad" before
				// insertion.
				text = text.Remove(start, length);
			}
			text = text.Insert(SelectionStart, e.Text);
			Password = text;
			// Setting Password rewrites Text and resets the caret, so it is restored after the
			// inserted characters.
			SelectionStart = start + e.Text.Length;
			e.Handled = true;

			base.OnTextInput(e);
		}
		/// <summary>
		/// 替代密码显示字符。
		/// </summary>
		public char PasswordChar
		{
			get
			{
				return m_passwordChar;
			}
			set
			{
				if (m_passwordChar == value)
				{
					return;
				}
				m_passwordChar = value;
				m_bChanging = true;
				// Redraws the existing text with the new character without touching the password.
				Text = new string(value, Text.Length);
				m_bChanging = false;
			}
		}
		public string Password
		{
			get
			{
				return m_password;
			}
			set
			{
				string oldValue = m_password;
				m_password = value;
				m_bChanging = true;
				// Throws on a null value, so Password must never be assigned null.
				Text = new string(m_passwordChar, value.Length);
				m_bChanging = false;
				if(PasswordChanged!=null)
				{
					PasswordChanged(this, new ValueChangedEventArgs(m_password, oldValue));
				}
			}
		}

		private char m_passwordChar;
		private bool m_bChanging;
		private string m_password;
	}
}
