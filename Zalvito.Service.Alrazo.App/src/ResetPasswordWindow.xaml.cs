/*
 * Runs a two-step password reset dialog. The first step sends the account and the text typed from
 * a captcha image to the service. The captcha is loaded by URL under a fresh GUID kept in _codeID,
 * and a new one is fetched after every failed attempt. A good reply supplies a mobile hint and a
 * temporary token, and the window swaps to its second panel. There the user requests an SMS code,
 * which starts a 59-second countdown on the send button, then submits that code with a hashed new
 * password under the same token; success sets DialogResult to true.
 */
using Zalvito.Service.Net;
using Zalvito.WinControls;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Zalvito.Service.Alrazo.App
{
    public partial class ResetPasswordWindow : ExtWindow
    {
        /// <summary>
        /// Identifies the captcha image on screen: the image is requested under this ID, and the
        /// same ID goes back with the typed answer, so the two must stay in step.
        /// </summary>
        string _codeID;
        /// <summary>
        /// Taken from the first step's reply and sent with both the SMS request and the final
        /// apply; it stays null until the first step succeeds.
        /// </summary>
        string _tempToken;

        #region Sms
        DispatcherTimer? _smsWaitTimer;
        /// <summary>
        /// True from the moment a countdown starts until it reaches zero; together with the
        /// button's IsEnabled it blocks repeat sends.
        /// </summary>
        bool _isWaitting;
        /// <summary>
        /// Seconds left in the countdown; it is set to 59 here and again whenever a countdown ends.
        /// </summary>
        int _smsWaitSeconds;
        #endregion

        public ResetPasswordWindow()
        {
            _smsWaitSeconds = 59;

            InitializeComponent();

            Loaded += ChangePwdWindow_Loaded;
        }

        /// <summary>
        /// Plays the idle animation and loads the first captcha once the window is shown.
        /// </summary>
        void ChangePwdWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ChangedBusyState(false);

            ResetImgVCode();
        }

        private void Button_NextStep_Click(object? sender, RoutedEventArgs? e)
        {
            if (string.IsNullOrEmpty(TextEditor_Account.Text))
            {
                MessageToolTip.Show("请输入账号！", 2000);
                ResetImgVCode();
                return;
            }
            else if (string.IsNullOrWhiteSpace(TextEditor_ImgVCode.Text))
            {
                MessageToolTip.Show("请输入验证码！", 2000);
                ResetImgVCode();
                return;
            }

            // Runs when the service answers. Any failure, including a null result, replaces the
            // captcha, so the next try needs a fresh image and ID.
            var callBack = new Action<JsonAPIResult?>(result =>
            {
                if (result == null || result.Code != "0")
                {
                    ResetImgVCode();
                    return;
                }

                var dataObj = result.Data as JToken;
                // The mobile value from the reply is appended to the prompt of the mobile box, and
                // the token is kept for both later requests.
                this.TextEditor_Mobile.EmptyTip = "填写验证码" + dataObj.GetValue("mobile", (string)null);
                _tempToken = dataObj.GetValue("tmp_token", (string)null);

                Grid_Change.Visibility = Visibility.Visible;
                Grid_first.Visibility = Visibility.Collapsed;
                Button_NextStep.Visibility = Visibility.Collapsed;
                Button_PrevStep.Visibility = Visibility.Visible;

                Button_Go.Visibility = Visibility.Visible;
            });

            JObject? request = new JObject();
            request.Add("api", "User.PwdRetrieve");
            request.Add("account", TextEditor_Account.Text.Trim());
            request.Add("imgVCode", TextEditor_ImgVCode.Text.Trim());
            request.Add("vCodeID", _codeID);
            ClientApp.Current.RequestServiceAsync(request, null, callBack);
        }

        private void Button_PrevStep_Click(object sender, RoutedEventArgs? e)
        {
            Grid_Change.Visibility = Visibility.Collapsed;
            Grid_first.Visibility = Visibility.Visible;
            Button_NextStep.Visibility = Visibility.Visible;
            Button_PrevStep.Visibility = Visibility.Collapsed;

            Button_Go.Visibility = Visibility.Collapsed;

            // The old answer is cleared because a new image replaces it right after.
            TextEditor_ImgVCode.Text = "";
            ResetImgVCode();
        }

        private void Button_Go_Click(object? sender, RoutedEventArgs? e)
        {
            if (string.IsNullOrEmpty(TextEditor_Mobile.Text))
            {
                this.TextEditor_Mobile.Focus();
                Zalvito.WinControls.MessageToolTip.Show("请填写收到的验证手机号！", 2000);
                return;
            }
            if (string.IsNullOrEmpty(TextEditor_SMSCode.Text))
            {
                this.TextEditor_SMSCode.Focus();
                Zalvito.WinControls.MessageToolTip.Show("请输入验证码！", 2000);
                return;
            }
            if (string.IsNullOrEmpty(TextEditor_Pwd1.Password))
            {
                this.TextEditor_Pwd1.Focus();
                Zalvito.WinControls.MessageToolTip.Show("请填写新密码！", 2000);
                return;
            }
            if (string.IsNullOrEmpty(TextEditor_Pwd2.Password))
            {
                this.TextEditor_Pwd2.Focus();
                Zalvito.WinControls.MessageToolTip.Show("请确认新密码！", 2000);
                return;
            }
            if (TextEditor_Pwd1.Password != TextEditor_Pwd2.Password)
            {
                this.TextEditor_Pwd2.Focus();
                Zalvito.WinControls.MessageToolTip.Show("两次输入的密码不一致，请重新输入！", 2000);
                return;
            }

            // On success, setting DialogResult closes a window opened with ShowDialog and returns
            // true to the caller; on failure the window stays open with every entry intact.
            var callBack = new Action<JsonAPIResult?>(result =>
            {
                if (result == null || result.Code != "0")
                { return; }

                this.DialogResult = true;
            });

            JObject? request = new JObject();
            request.Add("api", "User.PwdRetrieveApply");
            request.Add("tmp_token", _tempToken);
            request.Add("mobile", TextEditor_Mobile.Text.Trim());
            // Only the SHA-256 form of the new password leaves the window.
            request.Add("pwd", Zalvito.Cryptography.EncryptSHA256(TextEditor_Pwd1.Password));
            request.Add("smsVCode", TextEditor_SMSCode.Text.Trim());
            request.Add("app_type", ClientApp.Current.AppInfo.AppType);
            ClientApp.Current.RequestServiceAsync(request, null, callBack);
        }

        /// <summary>
        /// Enter in the SMS code box requests a code rather than submitting the form; marking the
        /// key handled stops it from going further.
        /// </summary>
        void TextEditor_SMSCode_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                e.Handled = true;

                Button_SendSMSCode_Click(null, null);
            }
        }
        private void Button_SendSMSCode_Click(object? sender, RoutedEventArgs? e)
        {
            // While a send is pending or a countdown runs, both the button and the Enter key are
            // ignored, which keeps a second send from starting a second timer.
            if (!_isWaitting && this.Button_SendSMSCode.IsEnabled)
            {
                if (string.IsNullOrWhiteSpace(this.TextEditor_Mobile.Text))
                {
                    MessageToolTip.Show("请输入手机号！", 2000);
                }
                else
                {
                    ResetSMSVCode(this.TextEditor_Mobile.Text.Trim());
                }
            }
        }
        /// <summary>
        /// Disables the button before the request so a slow reply can't be triggered twice; a
        /// failed reply re-enables it, while a good one hands over to the countdown.
        /// </summary>
        void ResetSMSVCode(string phoneNumber)
        {
            this.Button_SendSMSCode.IsEnabled = false;

            JObject? req = new JObject();
            req["api"] = "User.PwdRetrieveReapply";
            req["tmp_token"] = _tempToken;
            req["mobile"] = phoneNumber;
            req["app_type"] = ClientApp.Current.AppInfo.AppType;
            ClientApp.Current.RequestServiceAsync(req, null, result2 =>
            {
                if (result2 == null || result2.Code != "0")
                {
                    this.Button_SendSMSCode.IsEnabled = true;
                    return;
                }

                SetSMSWaitTimer();
            });
        }

        void SetSMSWaitTimer()
        {
            this.Button_SendSMSCode.IsEnabled = false;

            _isWaitting = true;

            // The timer is bound to this window's dispatcher, so its callback runs on the UI
            // thread.
            _smsWaitTimer = new DispatcherTimer(TimeSpan.FromSeconds(1), DispatcherPriority.Loaded, _smsWaitTimerCallback, Dispatcher);
            _smsWaitTimer.Start();
        }

        void _smsWaitTimerCallback(object? obj, EventArgs arg)
        {
            // The update is only queued, so the decrement below runs first. Starting from 59, the
            // first tick shows 58 and the 59th tick sees 0, which re-enables the button and resets
            // the count about 59 seconds after the send.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                Button_SendSMSCode.Content = "等待(" + _smsWaitSeconds.ToString() + ")秒";

                if (_smsWaitSeconds == 0)
                {
                    Button_SendSMSCode.IsEnabled = true;
                    Button_SendSMSCode.Content = "获取验证码";

                    //  关闭计数器
                    _smsWaitTimer?.Stop();

                    _isWaitting = false;
                    _smsWaitSeconds = 59;
                    return;
                }
            }));

            _smsWaitSeconds--;
        }

        /// <summary>
        /// Each call makes a new GUID, so an answer typed for an earlier image no longer matches.
        /// The image loads straight from the service URL built from this request.
        /// </summary>
        private void ResetImgVCode()
        {
            JObject? req = new JObject();
            req["api"] = ("User.VCodeImage");
            _codeID = System.Guid.NewGuid().ToString();
            req["vCodeID"] = (_codeID);
            ImageVCode.Source = new BitmapImage(ClientApp.Current.GetServiceResourceUrl(req, null));
        }
        void ImageVCode_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ResetImgVCode();
        }

        /// <summary>
        /// Hovering shows a half-opaque overlay on the captcha, and leaving hides it again.
        /// </summary>
        private void Border_ImageVCode_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ImageEffect.Opacity = 0.5;
        }
        private void Border_ImageVCode_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ImageEffect.Opacity = 0;
        }

        /// <summary>
        /// Swaps between the waiting and closing animations. Each is begun as controllable so that
        /// the other branch's Stop call on this window can halt it; a resource that isn't a
        /// Storyboard is skipped.
        /// </summary>
        public void ChangedBusyState(bool busy, string? remark = "")
        {
            if (busy)
            {
                (base.Resources["WaitClose"] as Storyboard)?.Stop(this);
                (base.Resources["BeginWait"] as Storyboard)?.Begin(this, true);
            }
            else
            {
                (base.Resources["BeginWait"] as Storyboard)?.Stop(this);
                (base.Resources["WaitClose"] as Storyboard)?.Begin(this, true);
            }
        }
    }
}
