using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Zalvito.WinControls
{
	/// <summary>
	/// Popup Editor pattern is an editor that animates a Popup to control the expansion of content and which also the editor control loses input focus (Mouse.OVer from ComboBox). 
	/// </summary>
	/// <remarks>
	/// Popup Editor pattern is an editor that animates a Popup to control the expansion of content and
	/// which also the editor control loses input focus. (Mouse.OVer from the control must remain true)
	/// </remarks>
	public abstract class PopupEditor : ButtonEditor
	{
		public static readonly DependencyProperty IsPopupOpenProperty = DependencyProperty.Register("IsPopupOpen", typeof(bool), typeof(PopupEditor), new PropertyMetadata(false, OnIsPopupOpenChanged)); 
		/// <summary>
		/// 是否处于弹出阶段
		/// </summary>
		public bool IsPopupOpen
		{
			get
			{
				return (bool)GetValue(IsPopupOpenProperty);
			}
			set
			{
				SetValue(IsPopupOpenProperty, value);
			}
		}
		public event EventHandler PopupOpend;
		public event EventHandler PopupClosed;
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			if (IsPopupOpen)
			{
				// While open, clicks outside the popup content are swallowed so the click only
				// closes nothing and does not reach the editor body.
				if (_popupChild == null || !_popupChild.IsAncestorOf(Mouse.DirectlyOver as DependencyObject))
				{
					e.Handled = true;
				}
			}
			base.OnPreviewMouseLeftButtonDown(e);
		}
		/// <summary>
		/// 控件获得输入焦点后发生。
		/// </summary>
		/// <param name="e">包含有关事件数据的信息。</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnGotFocus(RoutedEventArgs e)
		{
			if (IsPopupOpen)
			{
				if (_popupChild != null)
				{
					// Focus is forwarded into the popup so keyboard input goes to its content
					// rather than the text box.
					_popupChild.Focus();
				}
				return;
			}
			base.OnGotFocus(e);
		}
		/// <summary>
		/// 构建控件的可视化树
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			Popup popup = this.Template.FindName(Consts.ParentPopup, this) as Popup;
			if (popup != null)
			{
				// Cached once per template; stays null if the template has no popup part of that
				// name, and then every click while open is swallowed.
				_popupChild = popup.Child;
			}
		}
		/// <summary>
		/// 当IsPopupOpen值改变时发送事件给外部。
		/// </summary>
		/// <param name="e"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnIsPopupOpenChanged(DependencyPropertyChangedEventArgs e)
		{
			if ((bool)e.NewValue)
			{
				if (PopupOpend != null)
				{
					// Raised after the property has changed, so handlers see IsPopupOpen already
					// true.
					PopupOpend(this, new EventArgs());
				}

			}
			else
			{
				// Returns focus to the editor when the popup closes so keyboard input continues in
				// the text box.
				this.Focus();

				if (PopupClosed != null)
				{
					PopupClosed(this, new EventArgs());
				}
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected PopupEditor()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OnIsPopupOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as PopupEditor).OnIsPopupOpenChanged(e); 
		}

		/// <summary>
		/// 下拉的控件显示对象。
		/// </summary>
		protected UIElement  _popupChild;		

	}
}
