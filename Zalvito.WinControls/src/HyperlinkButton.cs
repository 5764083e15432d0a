/*
 * A button that, after its normal click handling, passes NavigateUri to AppServices.OpenUri. The
 * static constructor keys its default style to its own type, so a theme style written for
 * HyperlinkButton applies.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Zalvito.WinControls
{
    /// <summary>
    /// 超链接按钮, 单击时打开 NavigateUri
    /// </summary>
    public class HyperlinkButton : Button
    {
        static HyperlinkButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HyperlinkButton), new FrameworkPropertyMetadata(typeof(HyperlinkButton)));
        }

        public static readonly DependencyProperty NavigateUriProperty = DependencyProperty.Register("NavigateUri", typeof(Uri), typeof(HyperlinkButton), new PropertyMetadata(null));
        /// <summary>
        /// 要打开的地址
        /// </summary>
        public Uri NavigateUri
        {
            get { return (Uri)GetValue(NavigateUriProperty); }
            set { SetValue(NavigateUriProperty, value); }
        }

        protected override void OnClick()
        {
            // Runs first, so Click handlers and any bound Command fire before the address is
            // opened.
            base.OnClick();
            AppServices.OpenUri(this.NavigateUri);
        }
    }
}
