/*
 * Drives a registration window with two sign-up paths, mobile plus SMS code and user name plus
 * image code, each of which checks its inputs locally before sending a JSON request through
 * ClientApp.Current. On success, both paths start a new auto-login session using the entered
 * account and the SHA-256 hash of the password. The image code is fetched by URL under a fresh
 * GUID kept in _codeID, and the user-name request sends that same GUID back. Sending an SMS takes
 * two chained service calls, then starts a one-second DispatcherTimer countdown that keeps the
 * send button disabled through the shared _isWaitting and _smsWaitSeconds fields.
 */
using Zalvito.WinControls;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Zalvito.Service.Net;

namespace Zalvito.Service.Alrazo.App
{
    /// <summary>
    /// 用户注册
    /// </summary>
    public partial class RegisterWindow : ExtWindow
    {
        #region 私有字段及构造函数

        /// <summary>
        /// GUID of the image code currently shown; replaced on every refresh, so the typed code
        /// must belong to the latest image.
        /// </summary>
        private string _codeID = null;
        /// <summary>
        /// Countdown timer created anew by each successful SMS send and stopped when the count
        /// reaches zero.
        /// </summary>
        private DispatcherTimer _smsWaitTimer = null;
        /// <summary>
        /// True from the start of a countdown until it ends; while true, send requests are ignored.
        /// </summary>
        private bool _isWaitting = false;
        /// <summary>
        /// Seconds left before a resend is allowed; the countdown sets it back to 59 when it
        /// finishes.
        /// </summary>
        private int _smsWaitSeconds = 59;

        /// <summary>
        /// 构造函数
        /// </summary>
        public RegisterWindow()
        {
            this.InitializeComponent();
            _smsWaitSeconds = 59;
            // The Loaded handler needs the named controls that InitializeComponent creates, so it
            // is hooked only after that call.
            this.Loaded += new RoutedEventHandler(RegisterWindow_Loaded);
        }

        /// <summary>
        /// 加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RegisterWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // With busy false the remark argument is not used, so the button reads 注册 and the
            // flashing animation starts.
            ChangedBusyState(false, "用户注册");
            this.RadioButton_MobileReg.IsChecked = true;
            ResetImgVCode();
        }

        #endregion

        #region 注册

        // 当RadioButton选中切换Panel
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Any state other than mobile checked, including null, shows the user-name grid.
            if (this.RadioButton_MobileReg.IsChecked == true)
            {
                Grid_MobileReg.Visibility = System.Windows.Visibility.Visible;
                Grid_UserNameReg.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                Grid_MobileReg.Visibility = System.Windows.Visibility.Collapsed;
                Grid_UserNameReg.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// 回车发送短信验证码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextEditor_SMSCode_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                // The handler ignores sender and e, so nulls are passed; Handled stops the Enter
                // key from reaching the text box.
                Button_SendSMSCode_Click(null, null);
            }
        }

        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonZhuCe_Click(object sender, RoutedEventArgs e)
        {
            // If neither option is checked, nothing is sent.
            if (RadioButton_MobileReg.IsChecked == true)
                MobileReg();
            else if (RadioButton_UserNameReg.IsChecked == true)
                UserNameReg();
        }


        /// <summary>
        /// 重置校验码
        /// </summary>
        private void ResetImgVCode()
        {
            JObject jobj = new JObject();
            jobj["methname"] = "getsafecode";
            // A new GUID per call means each refresh asks the service for a different code, and
            // the id is later sent as codeid to match it.
            _codeID = Guid.NewGuid().ToString();
            jobj["codeid"] = _codeID;
            // GetServiceResourceUrl turns the request into a URL, and BitmapImage loads the
            // picture from it.
            ImageVCode.Source = new System.Windows.Media.Imaging.BitmapImage(ClientApp.Current.GetServiceResourceUrl(jobj, null));
        }

        /// <summary>
        /// 重新加载验证码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageVCode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the image swaps in a new code and a new _codeID.
            ResetImgVCode();
        }

        /// <summary>
        /// 验证码鼠标进入特效
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_ImageVCode_MouseEnter(object sender, MouseEventArgs e)
        {
            // Half opacity shows the hover overlay; MouseLeave sets it back to zero.
            ImageEffect.Opacity = 0.5;
        }
        /// <summary>
        /// 验证码鼠标离开特效
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_ImageVCode_MouseLeave(object sender, MouseEventArgs e)
        {
            ImageEffect.Opacity = 0;
        }


        #region 手机号注册
        /// <summary>
        /// 手机号短信验证码注册
        /// </summary>
        private void MobileReg()
        {
            // CheckIsNumber allows only ASCII 0-9, while \d in the phone pattern also matches
            // other Unicode digits, so both checks are needed. The untrimmed text is tested, so
            // surrounding spaces fail here even though the request sends trimmed text.
            if (CheckIsEmpty(TextEditor_Mobile.Text) || CheckIsNumber(TextEditor_Mobile.Text) == false || CheckIsPhoneNum(TextEditor_Mobile.Text) == false)//匹配不成功
            {
                MessageToolTip.Show("手机号不符合规范，请重新输入");
                return;
            }
            if (string.IsNullOrEmpty(TextEditor_SMSCode.Text))
            {
                MessageToolTip.Show("验证码不能为空");
                return;
            }
            if (string.IsNullOrEmpty(TextEditor_MobilePwd1.Password))
            {
                MessageToolTip.Show("密码不能为空");
                return;
            }
            if (string.IsNullOrEmpty(TextEditor_MobilePwd2.Password))
            {
                MessageToolTip.Show("确认密码不能为空");
                return;
            }
            if (TextEditor_MobilePwd1.Password != TextEditor_MobilePwd2.Password)
            {
                MessageToolTip.Show("密码和确认密码不一致，请重新输入");
                return;
            }

            JObject jobj = new JObject();
            jobj.Add("methname", "mobilereg");
            jobj.Add("mobile", this.TextEditor_Mobile.Text.Trim());
            jobj.Add("smscode", this.TextEditor_SMSCode.Text.Trim());
            // Only the hash is sent, and the same hash is kept for the automatic login below.
            string sha256Pwd = Zalvito.Cryptography.EncryptSHA256(TextEditor_MobilePwd1.Password);
            jobj.Add("pass_word", sha256Pwd);

            //新的信息
            jobj.Add("appcode", ClientApp.Current.AppInfo.AppCode);
            // Every request carries the app and machine details, so both paths build the same
            // fields.
            jobj.Add("apptype", ClientApp.Current.AppInfo.AppType);
            jobj.Add("appversion", ClientApp.Current.AppInfo.AppVersion.ToString());
            jobj.Add("appstore", ClientApp.Current.AppInfo.AppStore);
            jobj.Add("compname", Zalvito.WinAPI.SystemHelper.GetComputerName());
            jobj.Add("compmac", Zalvito.WinAPI.SystemHelper.GetComputerMACID());

            ClientApp.Current.RequestServiceAsync(jobj, null, (result) =>
            {
                // A failed or missing result returns quietly; this method shows no message for it.
                if (result == null || result.Code != ResponseCode.Suc)
                    return;

                JToken userInfo = result.Data as JToken;
                LoginFormInfo loginFormInfo = new LoginFormInfo();
                loginFormInfo.Account = this.TextEditor_Mobile.Text.Trim();
                // Account is the mobile number, so the new session logs in with the number and the
                // hashed password.
                loginFormInfo.Password = sha256Pwd;
                //是否自动登录
                loginFormInfo.AutoLogin = true;

                ClientApp.Current.StartNewSession(loginFormInfo, userInfo);
            });
        }
        #endregion


        #region UserName注册
        /// <summary>
        /// 用户名密码注册
        /// </summary>
        private void UserNameReg()
        {
            // Every failed check below also refreshes the image code, so a retry always uses a new
            // image and codeid.
            if (string.IsNullOrEmpty(TextEditor_UserName.Text))
            {
                MessageToolTip.Show("用户名不能为空");
                ResetImgVCode();
                return;
            }
            if (CheckIsEmpty(TextEditor_SafeMobile.Text) || CheckIsNumber(TextEditor_SafeMobile.Text) == false || CheckIsPhoneNum(TextEditor_SafeMobile.Text) == false)//匹配不成功
            {
                MessageToolTip.Show("手机号不符合规范，请重新输入");
                ResetImgVCode();
                return;
            }
            if (string.IsNullOrEmpty(TextEditor_UserNamePwd1.Password))
            {
                MessageToolTip.Show("密码不能为空");
                ResetImgVCode();
                return;
            }
            if (string.IsNullOrEmpty(TextEditor_UserNamePwd2.Password))
            {
                MessageToolTip.Show("确认密码不能为空");
                ResetImgVCode();
                return;
            }
            if (TextEditor_UserNamePwd1.Password != TextEditor_UserNamePwd2.Password)
            {
                MessageToolTip.Show("密码和确认密码不一致，请重新输入");
                ResetImgVCode();
                return;
            }
            if (string.IsNullOrEmpty(TextEditor_ImgVCode.Text))
            {
                MessageToolTip.Show("校验码不能为空");
                ResetImgVCode();
                return;
            }

            JObject jobj = new JObject();
            jobj.Add("methname", "phoneusrreg");
            jobj.Add("user_name", this.TextEditor_UserName.Text.Trim());
            jobj.Add("safe_mobile", this.TextEditor_SafeMobile.Text.Trim());
            jobj.Add("safe_vcode", this.TextEditor_ImgVCode.Text.Trim());
            // Sent together with the typed code so the service can tell which image it was checked
            // against.
            jobj.Add("codeid", _codeID);
            string sha256Pwd = Zalvito.Cryptography.EncryptSHA256(TextEditor_UserNamePwd1.Password);
            jobj.Add("pass_word", sha256Pwd);

            //新的信息
            jobj.Add("appcode", ClientApp.Current.AppInfo.AppCode);
            jobj.Add("apptype", ClientApp.Current.AppInfo.AppType);
            jobj.Add("appversion", ClientApp.Current.AppInfo.AppVersion.ToString());
            jobj.Add("appstore", ClientApp.Current.AppInfo.AppStore);
            jobj.Add("compname", Zalvito.WinAPI.SystemHelper.GetComputerName());
            jobj.Add("compmac", Zalvito.WinAPI.SystemHelper.GetComputerMACID());

            ClientApp.Current.RequestServiceAsync(jobj, null, (result) =>
            {
                // On failure, the image is refreshed because the old code and its id are no longer
                // used.
                if (result == null || result.Code != ResponseCode.Suc)
                {
                    ResetImgVCode();
                    return;
                }

                JToken userInfo = result.Data as JToken;
                LoginFormInfo loginFormInfo = new LoginFormInfo();
                loginFormInfo.Account = this.TextEditor_UserName.Text.Trim();
                loginFormInfo.Password = sha256Pwd;
                //是否自动登录
                loginFormInfo.AutoLogin = true;

                ClientApp.Current.StartNewSession(loginFormInfo, userInfo);
            });
        }
        #endregion


        #region 发送手机短信
        /// <summary>
        /// 发送SMS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_SendSMSCode_Click(object sender, RoutedEventArgs e)
        {
            // The button is off while a send is pending, which also stops Enter from sending twice.
            if (_isWaitting == false && Button_SendSMSCode.IsEnabled)
            {
                // This path skips CheckIsNumber, so the only other check is the phone pattern; an
                // empty number is caught here first.
                if (CheckIsEmpty(TextEditor_Mobile.Text))
                {
                    Zalvito.WinControls.MessageToolTip.Show("手机号不符合规范，请重新输入");
                    return;
                }

                if (CheckIsPhoneNum(TextEditor_Mobile.Text) == false)//匹配不成功
                {
                    Zalvito.WinControls.MessageToolTip.Show("手机号不符合规范，请重新输入");
                    return;
                }
                ResetSMSVCode(TextEditor_Mobile.Text.Trim());
            }
        }

        private void ResetSMSVCode(string phoneNumber)
        {
            // Disabled before the request so a second send cannot start while this one is pending.
            // The failure branches below turn it back on, and on success the countdown keeps it
            // off.
            Button_SendSMSCode.IsEnabled = false;
            JObject jobj = new JObject();
            jobj["methname"] = "phoneregsms";
            ClientApp.Current.RequestServiceAsync(jobj, null, (result) =>
            {
                if (result == null || result.Code != ResponseCode.Suc)
                {
                    Button_SendSMSCode.IsEnabled = true;
                    return;
                }
                // The first call returns a value that is sent as smscode in the second call,
                // together with the mobile number, to send the message.
                string idcode = (result.Data as JToken).ToString();
                JObject jobj2 = new JObject();
                jobj2["methname"] = "httpsendsms";
                jobj2["mobile"] = phoneNumber;
                jobj2["apptype"] = ClientApp.Current.AppInfo.AppType;
                jobj2["smscode"] = idcode;
                // The callbacks touch the button directly, so they are assumed to run where UI
                // access is allowed.
                ClientApp.Current.RequestServiceAsync(jobj2, null, (result2) =>
                {
                    if (result2 == null || result2.Code != ResponseCode.Suc)
                    {
                        Button_SendSMSCode.IsEnabled = true;
                        return;
                    }
                    SetSMSWaitTimer();
                });
            });
        }
        private void SetSMSWaitTimer()
        {
            Button_SendSMSCode.IsEnabled = false;
            _isWaitting = true;
            // Ticks every second on this window's dispatcher at Loaded priority, so the callback
            // runs on the UI thread.
            _smsWaitTimer = new DispatcherTimer(TimeSpan.FromSeconds(1), DispatcherPriority.Loaded, _smsWaitTimerCallback, this.Dispatcher);
            _smsWaitTimer.Start();
        }
        // 定时器回调
        private void _smsWaitTimerCallback(object obj, EventArgs arg)
        {
            // The action is queued and runs after this callback returns, so it sees the already
            // decremented value. Starting from 59, the first label reads 58s, the last reads 0s,
            // and then the button resets.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Button_SendSMSCode.Content = "已发送(" + _smsWaitSeconds.ToString() + "s)";
                // At zero, the button is enabled again, the timer stops, and the counter goes back
                // to 59 for the next send.
                if (_smsWaitSeconds == 0)
                {
                    this.Button_SendSMSCode.IsEnabled = true;
                    Button_SendSMSCode.Content = "重发验证码";
                    _smsWaitTimer.Stop();
                    _isWaitting = false;
                    _smsWaitSeconds = 59;
                    return;
                }

            }));

            // Runs before the queued action above on each tick.
            _smsWaitSeconds--;
        }
        #endregion

        #endregion

        #region 输入校验
        private bool CheckIsEmpty(string Text)
        {
            return string.IsNullOrEmpty(Text);
        }

        private bool CheckIsNumber(string Text)
        {
            // The star lets an empty string match, so emptiness has to be checked on its own.
            return System.Text.RegularExpressions.Regex.IsMatch(Text, @"^[0-9]*$");
        }

        /// <summary>
        /// 校验手机号
        /// </summary>
        /// <param name="Text"></param>
        /// <returns></returns>
        private bool CheckIsPhoneNum(string Text)
        {
            // Accepts exactly 11 characters: a 1 followed by ten digits.
            return System.Text.RegularExpressions.Regex.IsMatch(Text, @"^1\d{10}$");
        }
        #endregion

        #region Form操作

        /// <summary>
        /// 修改操作状态
        /// </summary>
        /// <param name="busy"></param>
        /// <param name="remark"></param>
        public void ChangedBusyState(bool busy, string remark = "注册中...")
        {
            // The storyboards are started as controllable so that Stop(this) can halt them later;
            // the busy and idle animations swap each time.
            if (busy == true)
            {
                //设置按钮文本
                this.ButtonZhuCe.Content = remark;
                //禁用按钮
                ButtonZhuCe.IsEnabled = false;
                //关闭闪烁动画
                (base.Resources["TextBlockChangedPositionAnimate"] as Storyboard).Stop(this);
                //开启忙碌动画
                (base.Resources["TextBlockPlayIndeterminateAnimate"] as Storyboard).Begin(this, true);
            }
            else
            {
                // The idle state always shows 注册 and re-enables the button whatever remark is
                // passed.
                this.ButtonZhuCe.Content = "注册";
                ButtonZhuCe.IsEnabled = true;
                //关闭动画
                (base.Resources["TextBlockPlayIndeterminateAnimate"] as Storyboard).Stop(this);
                //重新开启闪烁
                (base.Resources["TextBlockChangedPositionAnimate"] as Storyboard).Begin(this, true);
            }
        }

        #endregion

    }
}
