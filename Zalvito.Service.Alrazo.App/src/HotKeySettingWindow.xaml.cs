/*
 * Lets the user edit a favorite media item's title and global hot key in a modal dialog, and
 * writes both back to the item only when OK passes validation. SetHotKey builds the window,
 * assigns Media, which fills the title box and the hot-key display from the item's stored key, and
 * then shows the dialog. Key presses in the embedded text box are turned into a candidate HotKey.
 * That candidate is checked against the other favorites and then tested by a short
 * register/unregister through the HotKeyManager created on Loaded. The pending choice is held in
 * _mediaHotKey and copied to Media only in Button_OK_Click, and OnClosed clears the manager.
 */
using Zalvito.Service.Alrazo.App.Models;
using Zalvito.WinAPI;
using Zalvito.WinControls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Zalvito.Service.Alrazo.App
{
    /// <summary>
    /// HotKeySettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HotKeySettingWindow : ExtWindow
    {
        /// <summary>
        /// Created in the Loaded handler from this window, so it is only available after Loaded. It
        /// is used here only to test whether a key can be registered.
        /// </summary>
        private HotKeyManager _hotKey;
        /// <summary>
        /// Pending key choice. Button_OK_Click refuses any value whose ID is below zero, and -1 is
        /// the marker used for a rejected key.
        /// </summary>
        private HotKey _mediaHotKey;

        private HotKeyMediaInfo _media;

        /// <summary>
        /// Returns the dialog's result. The window is centered on its owner only when an owner
        /// could be set.
        /// </summary>
        public static bool SetHotKey(HotKeyMediaInfo media)
        {
            var win = new HotKeySettingWindow();
            // Assigned before ShowDialog, so the title and hot-key controls are already filled
            // when the window appears.
            win.Media = media;
            if (Application.Current.Windows.Count > 0 && win.SetOwnerWithCurrentWindow())
                win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var result = win.ShowDialog();
            return result.Value;
        }


        public HotKeySettingWindow()
        {
            this.InitializeComponent();
            this.wftextbox_test.KeyDown += Wftextbox_test_KeyDown;
            this.Loaded += HotKeySettingWindow_Loaded;
        }

        private void HotKeySettingWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _hotKey = HotKeyManager.NewHotKeyManager(this);
            rbt_HotKey.IsChecked = true;// 保存快捷键

        }

        /// <summary>
        /// A bare Ctrl, Shift or Alt press is ignored, so a combination is built only when a
        /// non-modifier key arrives. For example, Ctrl+Shift+F gives Control|Shift with key F.
        /// </summary>
        private void Wftextbox_test_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.ControlKey || e.KeyCode == System.Windows.Forms.Keys.ShiftKey || e.KeyCode == System.Windows.Forms.Keys.Menu)
            {
                // 这俩玩意不接受单独按钮
                return;
            }

            // Each branch either assigns the flag when nothing is set yet or ORs it in, which
            // gives the same flags as ORing each one into zero.
            KeyModifiers keyModifier = 0;
            if (e.Control)
            {
                keyModifier = KeyModifiers.Control;
            }
            if (e.Alt)
            {
                if (keyModifier != 0)
                {
                    keyModifier |= KeyModifiers.Alt;
                }
                else
                {
                    keyModifier = KeyModifiers.Alt;
                }
            }
            if (e.Shift)
            {
                if (keyModifier != 0)
                {
                    keyModifier |= KeyModifiers.Shift;
                }
                else
                {
                    keyModifier = KeyModifiers.Shift;
                }
            }

            // A random ID is drawn and redrawn until no favorite's hot key uses it, so the new key
            // never shares an ID with an existing one.
            int id = Convert.ToInt32(Cryptography.GetRandomNumCode(9));
            while (ZBMYApp.CurrentZBMYApp.MediaPlayer.FavoriteMediaCollection.FirstOrDefault(x => x.MediaHotKey.ID == id) != null)
            {// 确保id不重复
                id = Convert.ToInt32(Cryptography.GetRandomNumCode(9));
            }

            var hk = new HotKey(id, keyModifier, e.KeyCode);
            LoadHotKey(hk);
        }

        /// <summary>
        /// The conflict check compares the text form of the keys, so the same modifiers and key
        /// count as a duplicate even when the IDs differ. The media being edited is excluded, so
        /// re-entering its own key is not a conflict.
        /// </summary>
        private void LoadHotKey(HotKey hk)
        {
            TextBlock_HotKey.Text = hk.ToString();
            var media = ZBMYApp.CurrentZBMYApp.MediaPlayer.FavoriteMediaCollection.FirstOrDefault(x => x.MediaHotKey.ToString() == hk.ToString() && !x.IsSameMedia( this.Media));
            if (media != null)
            {
                TextBlock_HotKeyTest.Text = "这个快捷键已经被添加为“" + media.Title + "”的快捷键";
                rbt_HotKey.Content = "快捷键";
                _mediaHotKey = new HotKey( -1, 0, System.Windows.Forms.Keys.None);
                return;
            }

            // Registration works only as a test here: the key is unregistered immediately on
            // success, and the window keeps it only as the pending choice.
            if (_hotKey.RegisterHotKey(hk))
            {// 可用
                TextBlock_HotKeyTest.Text = "可用";
                _hotKey.UnRegisterHotKey(hk.ID);
                _mediaHotKey = hk;
                rbt_HotKey.Content = "保存快捷键：" + _mediaHotKey.ToString();
            }
            else
            {
                // If registration fails, the key is rejected with ID -1, which blocks OK until
                // another key is chosen.
                TextBlock_HotKeyTest.Text = "快捷键";
                rbt_HotKey.Content = "快捷键";
                _mediaHotKey = new HotKey(-1, 0, System.Windows.Forms.Keys.None);
            }

        }

        public HotKeyMediaInfo Media
        {
            get { return _media; }
            private set
            {
                _media = value;
                TextEditor_Title.Text = _media.Title;
                // An ID of zero or below means the item has no key yet.
                if (_media.MediaHotKey.ID <= 0)
                {// 无快捷键
                    rbt_HotKey.Content = "快捷键";
                    _mediaHotKey = new HotKey();
                }
                else
                {
                    rbt_HotKey.Content = "保存快捷键：" + _media.MediaHotKey.ToString();
                    TextBlock_HotKey.Text = _media.MediaHotKey.ToString();

                    // If the stored key has a recorded error, it is shown along with that error
                    // and marked with -1. The user must then pick a new key or clear it before OK
                    // succeeds.
                    if (string.IsNullOrWhiteSpace(_media.HotKeyError))
                    {
                        TextBlock_HotKeyTest.Text = "可用";
                        _mediaHotKey = this.Media.MediaHotKey;
                    }
                    else
                    {
                        TextBlock_HotKeyTest.Text = _media.HotKeyError;
                        _mediaHotKey = new HotKey(-1, 0, System.Windows.Forms.Keys.None);
                    }
                }
            }
        }

        private void rbt_Title_Checked(object sender, RoutedEventArgs e)
        {
            // Focus is moved after a 100 ms delay, and the callback goes through Dispatcher.Invoke
            // before it touches the control.
            ActionHelper.DelayInvoke(100, new Action<object>(x =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    TextEditor_Title.Focus();
                }));
            }), null);
        }

        private void rbt_HotKey_Checked(object sender, RoutedEventArgs e)
        {
            ActionHelper.DelayInvoke(100, new Action<object>(x =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    wftextbox_test.Focus();
                }));
            }), null);
        }

        private void TextEditor_Title_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // The radio button's label mirrors the typed title.
            rbt_Title.Content = TextEditor_Title.Text;
        }

        private void TextEditor_Title_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

       

        private void Grid_HotKey_MouseEnter(object sender, MouseEventArgs e)
        {
            Button_NoHotKey.Visibility = Visibility.Visible;
        }

        private void Grid_HotKey_MouseLeave(object sender, MouseEventArgs e)
        {
            Button_NoHotKey.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Clicking anywhere in the window sends focus back to the editor that belongs to the
        /// checked option.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (rbt_Title.IsChecked==true)
                TextEditor_Title.Focus();
            else
                wftextbox_test.Focus();
        }

        private void Button_NoHotKey_Click(object sender, RoutedEventArgs e)
        {
            // Clearing stores default(HotKey) rather than the -1 rejection marker.
            this._mediaHotKey = default(HotKey);
            rbt_HotKey.Content = "快捷键";
            TextBlock_HotKey.Text = "快捷键";
            TextBlock_HotKeyTest.Text = "";
            ActionHelper.DelayInvoke(100, new Action<object>(x =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    wftextbox_test.Focus();
                }));
            }), null);
        }




        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in this order: hot key, then a non-blank title, then a title unique among
            // the other favorites (the trimmed text is compared). Each failure checks the radio
            // button for the field at fault and stops.
            if (this._mediaHotKey.ID < 0)
            {
                rbt_HotKey.IsChecked = true;
                MessageToolTip.Show("您还没有选择快捷键", 2000, null, PlacementMode.Center);
                return;
            }

            if (string.IsNullOrWhiteSpace(TextEditor_Title.Text))
            {
                rbt_Title.IsChecked = true;
                MessageToolTip.Show("请输入音视频标题", 2000, null, PlacementMode.Center);
                MessageToolTip.Show("请输入音视频标题", 2000, TextEditor_Title, PlacementMode.Bottom);
                return;
            }
            if (ZBMYApp.CurrentZBMYApp.MediaPlayer.FavoriteMediaCollection.FirstOrDefault(x => x.Title == TextEditor_Title.Text.Trim() && !x.IsSameMedia(this.Media)) != null)
            {
                rbt_Title.IsChecked = true;
                MessageToolTip.Show("您收藏列表中已经有这个标题的音视频了", 2000, TextEditor_Title, PlacementMode.Bottom);
                return;
            }
            // Media is changed only here, and the stored error is cleared because the key was
            // accepted.
            Media.MediaHotKey = _mediaHotKey;
            Media.Title =  TextEditor_Title.Text.Trim();
            Media.HotKeyError = null;
            DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        protected override void OnClosed(EventArgs e)
        {
            // The manager is cleared when the window closes, which happens after OK or Cancel has
            // set DialogResult.
            _hotKey.ClearHotKey();
            base.OnClosed(e);
        }


    }
}
