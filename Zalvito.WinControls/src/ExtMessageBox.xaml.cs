/*
 * Shows a modal message dialog built on ExtWindow: the static Show creates the window, sets up to
 * three buttons and an icon from the chosen enums, shows it modally and returns the result. Button
 * captions are Chinese labels, and button_Click maps the clicked button back to an ExtMesResult by
 * comparing its caption text. The captions set in the constructor and the strings tested in the
 * handler must therefore stay identical. MesBoxResult is set only when a button is clicked;
 * closing the window any other way leaves it at its default value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Zalvito.WinControls
{
    public partial class ExtMessageBox : ExtWindow
    {
        private ExtMesResult _mesBoxResult;

        /// <summary>
        /// Returns only after the dialog closes, because ShowDialog blocks until then; the outcome
        /// is then read from MesBoxResult. When no owner window can be set, the box centers on the
        /// screen instead.
        /// </summary>
        static public ExtMesResult Show(string message, string title = "信息提示", ExtMesType mesBoxType = ExtMesType.None, ExtMesButtons mesBoxButtons = ExtMesButtons.Ok)
        {
            var messageBox = new ExtMessageBox(message, title, mesBoxType, mesBoxButtons);
            if (!messageBox.SetOwnerWithCurrentWindow())
            {
                messageBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            messageBox.ShowDialog();
            return messageBox.MesBoxResult;
        }

        /// <summary>
        /// Only loads the markup; no caption, button or icon is set here, so the window shows
        /// whatever its XAML defines.
        /// </summary>
        public ExtMessageBox()
        {
            this.InitializeComponent();
        }

        public ExtMessageBox(string message, string title, ExtMesType mestype, ExtMesButtons gp_mbts)
        {
            InitializeComponent();

            this.Title = title;
            // A null message leaves the text box with whatever text the markup gives it.
            if (message != null)
            {
                tbx_Content.Text = message;
            }

            // In every branch button1 holds the first choice and gets the initial keyboard focus.
            // button2 is used only in the two three-choice layouts, and enum values not listed
            // fall back to a single OK button.
            switch (gp_mbts)
            {
                case ExtMesButtons.Ok:
                    this.button1.Content = "确定";
                    this.button1.Visibility = Visibility.Visible;
                    this.button1.Focus();
                    break;
                case ExtMesButtons.OkCancel:
                    this.button1.Content = "确定";
                    this.button1.Visibility = Visibility.Visible;

                    this.button3.Content = "取消";
                    this.button3.Visibility = Visibility.Visible;
                    this.button1.Focus();
                    break;
                case ExtMesButtons.YesNo:
                    this.button1.Content = "是";
                    this.button1.Visibility = Visibility.Visible;

                    this.button3.Content = "否";
                    this.button3.Visibility = Visibility.Visible;
                    this.button1.Focus();
                    break;
                case ExtMesButtons.YesNoCancel:
                    this.button1.Content = "是";
                    this.button1.Visibility = Visibility.Visible;
                    this.button2.Content = "否";
                    this.button2.Visibility = Visibility.Visible;

                    this.button3.Content = "取消";
                    this.button3.Visibility = Visibility.Visible;
                    this.button1.Focus();
                    break;
                case ExtMesButtons.RetryCancel:
                    this.button1.Content = "重试";
                    this.button1.Visibility = Visibility.Visible;

                    this.button3.Content = "取消";
                    this.button3.Visibility = Visibility.Visible;
                    this.button1.Focus();
                    break;
                case ExtMesButtons.AbortRetryIgnore:
                    this.button1.Content = "中止";
                    this.button1.Visibility = Visibility.Visible;
                    this.button2.Content = "重试";
                    this.button2.Visibility = Visibility.Visible;
                    // button_Click maps this caption to ExtMesResult.Ignore, so button3 of this
                    // layout reports Ignore.
                    this.button3.Content = "退出";
                    this.button3.Visibility = Visibility.Visible;
                    this.button1.Focus();
                    break;
                default:
                    this.button1.Content = "确定";
                    this.button1.Visibility = Visibility.Visible;
                    this.button1.Focus();
                    break;

            }
            // BeginInit and EndInit bracket the UriSource assignment so the bitmap loads once with
            // the chosen pack URI, which names an icon stored as a resource in the
            // Zalvito.WinControls assembly.
            var image = new BitmapImage();
            image.BeginInit();
            switch (mestype)
            {
                case ExtMesType.None:
                    image.UriSource = new Uri("/Zalvito.WinControls;component/MessageIcon/information.ico", UriKind.RelativeOrAbsolute);
                    break;
                case ExtMesType.Ok:
                    image.UriSource = new Uri("/Zalvito.WinControls;component/MessageIcon/Ok.ico", UriKind.RelativeOrAbsolute);
                    break;
                case ExtMesType.Warn:
                    image.UriSource = new Uri("/Zalvito.WinControls;component/MessageIcon/Warn.ico", UriKind.RelativeOrAbsolute);
                    break;
                case ExtMesType.Error:
                    image.UriSource = new Uri("/Zalvito.WinControls;component/MessageIcon/Error.ico", UriKind.RelativeOrAbsolute);
                    break;
                case ExtMesType.Question:
                    image.UriSource = new Uri("/Zalvito.WinControls;component/MessageIcon/Question.ico", UriKind.RelativeOrAbsolute);
                    break;
            }
            image.EndInit();
            this.img_MesLog.Source = image;
        }

        public ExtMesResult MesBoxResult
        {
            get { return _mesBoxResult; }
        }

        private void button_Click(object d, RoutedEventArgs e)
        {
            var button = d as Button;
            if (button == null)
            {
                return;
            }
            // Each caption maps to one result; for example, "重试" gives Retry whether it sits on
            // button1 of RetryCancel or button2 of AbortRetryIgnore. A caption not listed here
            // gives None.
            if (button.Content.ToString() == "确定")
            {
                _mesBoxResult = ExtMesResult.Ok;
            }
            else if (button.Content.ToString() == "是")
            {
                _mesBoxResult = ExtMesResult.Yes;
            }
            else if (button.Content.ToString() == "否")
            {
                _mesBoxResult = ExtMesResult.No;
            }
            else if (button.Content.ToString() == "取消")
            {
                _mesBoxResult = ExtMesResult.Cancel;
            }
            else if (button.Content.ToString() == "中止")
            {
                _mesBoxResult = ExtMesResult.Abort;
            }
            else if (button.Content.ToString() == "重试")
            {
                _mesBoxResult = ExtMesResult.Retry;
            }
            else if (button.Content.ToString() == "退出")
            {
                _mesBoxResult = ExtMesResult.Ignore;
            }
            else
            {
                _mesBoxResult = ExtMesResult.None;
            }

            // Closing ends the ShowDialog call in Show, which then reads the result stored just
            // above.
            this.Close();
        }
    }

}
