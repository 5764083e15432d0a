/*
 * Runs the login window: saved login records are shown in the account box, and a remembered
 * password is kept as a cached hash behind a placeholder in the password box. Picking a record
 * fills the check boxes, the placeholder and the cached hash. Any edit to the password box clears
 * the cache, so a typed password is hashed when login starts. StartLogin checks the input, sends a
 * Login request with the hash, and on code "200" hands a new record and the response data to
 * ClientApp.Current.StartNewSession. The tools menu can wipe the settings directory and restart
 * the application.
 */
namespace Zalvito.Service.Alrazo.App
{
    #region using
    /*引用程序集的命名空间*/
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using Zalvito.WinAPI;
    using Zalvito.WinControls;
    using Zalvito.WinControls.DataModel;
    using Newtonsoft.Json.Linq;
    #endregion

    /// <summary>
    /// 登陆窗口
    /// </summary>
    public partial class LoginWindow : ExtWindow
    {
        #region Private Fields
        /// <summary>
        /// Password hash sent with the login request. It comes from the selected saved record, is
        /// cleared by any edit in the password box, and when empty is computed from the typed text
        /// in StartLogin.
        /// </summary>
        private string _sha256Pwd;
        /// <summary>
        /// Items bound to NameField. Each wraps one saved LoginFormInfo in Header, with a command
        /// that deletes that record.
        /// </summary>
        private ObservableCollection<IListItemModel> _formInfoList;
        #endregion

        #region Constructors
        /// <summary>
        /// 初始化窗口
        /// </summary>
        public LoginWindow()
        {
            this.InitializeComponent();
            this._sha256Pwd = "";
            // Runs before the handlers below are attached, so selecting the first record and
            // writing its placeholder call neither NameField_SelectionChanged nor
            // PasswordField_PasswordChanged.
            this.LoadLoginHistoryInfo();
            this.NameField.SelectionChanged += new SelectionChangedEventHandler(NameField_SelectionChanged);
            this.PasswordField.PasswordChanged += new RoutedEventHandler(PasswordField_PasswordChanged);
            this.Loaded += new RoutedEventHandler(LoginPage_Loaded);
        }
        #endregion

        #region Events Handlers

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender">参数</param>
        /// <param name="e">参数</param>
        private void LoginPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Queued on the dispatcher, so focus and the idle button state are applied after the
            // Loaded handling returns.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.NameField.Focus();
                // Leaving the busy state also starts the login-icon storyboard, so the window
                // opens in its idle look.
                this.ChangedBusyState(false);
            }));
        }

        /// <summary>
        /// 加载登陆记录
        /// </summary>
        private void LoadLoginHistoryInfo()
        {
            this._formInfoList = new ObservableCollection<IListItemModel>();
            foreach (var item in ClientApp.Current.UserLoginFormManager.UserLoginFormCollection)
            {
                // The delete command is created with its own parameter as null.
                // DeleteUserLoginInfo therefore acts only when the caller passes the
                // IListItemModel.
                this._formInfoList.Add(new ListItemModel
                {
                    Header = item,
                    Command = new ActionCommand(this.DeleteUserLoginInfo, null),
                    CanExecuteCommand = true,
                }); ;
            }


            this.NameField.ItemsSource = this._formInfoList;
            //选择第1个登陆记录
            if (this._formInfoList.Count != 0)
            {
                this.NameField.SelectedIndex = 0;
                var data = this.GetSelectedLoginFormInfo();
                this.RemeberPwdField.IsChecked = data.RemeberPassword;
                this.AutoLoginField.IsChecked = data.AutoLogin;
                // The placeholder only marks that a saved hash exists. The real value is the hash
                // set on the next line, which StartLogin reuses while the box is left unedited.
                this.PasswordField.Password = string.IsNullOrWhiteSpace(data.Password) ? "" : "#####";
                this._sha256Pwd = data.Password;
            }
        }

        /// <summary>
        /// 获得选中的登陆记录
        /// </summary>
        /// <returns></returns>
        private LoginFormInfo GetSelectedLoginFormInfo()
        {

            if (this.NameField.SelectedItem == null)
            {
                return null;
            }
            // Gives null if the selected item's Header is not a LoginFormInfo.
            return (this.NameField.SelectedItem as IListItemModel).Header as LoginFormInfo;
        }

        /// <summary>
        /// 改变账号选择框
        /// </summary>
        /// <param name="sender">参数</param>
        /// <param name="e">参数</param>
        void NameField_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Detached while the box is filled in code. Otherwise the placeholder write would
            // clear the hash through PasswordField_PasswordChanged, even though the next lines set
            // it again.
            this.PasswordField.PasswordChanged -= new RoutedEventHandler(PasswordField_PasswordChanged);
            if (this.NameField.SelectedItem != null)
            {
                var data = this.GetSelectedLoginFormInfo();
                // Here the box is ticked whenever the record holds a password, not from the
                // record's RemeberPassword flag as on loading.
                this.RemeberPwdField.IsChecked = !string.IsNullOrWhiteSpace(data.Password);
                this.AutoLoginField.IsChecked = data.AutoLogin;
                // As on loading, a saved empty or whitespace password leaves the box empty, so
                // the placeholder is never hashed and sent as the password.
                this.PasswordField.Password = string.IsNullOrWhiteSpace(data.Password) ? "" : "#####";
                this._sha256Pwd = data.Password;
            }
            else
            {
                // With no selection, both the box and the cached hash are emptied, so StartLogin
                // must hash newly typed text.
                this.PasswordField.Password = "";
                this._sha256Pwd = "";
            }
            this.PasswordField.PasswordChanged += new RoutedEventHandler(PasswordField_PasswordChanged);
        }

        /// <summary>
        /// 移除登陆记录
        /// </summary>
        /// <param name="p">参数</param>
        private void DeleteUserLoginInfo(object p)
        {
            var item = p as IListItemModel;
            if (item == null)
            {
                return;
            }
            // The stored history is deleted only when the item was really in the list, so a second
            // call for the same item does not reach the manager again.
            if (this._formInfoList.Remove(item))
            {
                ClientApp.Current.UserLoginFormManager.DeleteLoginFormHistory((item.Header as LoginFormInfo).Account);
            }
        }

        /// <summary>
        /// 密码框文字改变
        /// </summary>
        /// <param name="sender">参数</param>
        /// <param name="e">参数</param>
        private void PasswordField_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Any change in the box, including typing over the placeholder, drops the saved hash.
            // Example: a record selected with hash H, then the user types "abc", so login sends
            // EncryptSHA256("abc") rather than H.
            this._sha256Pwd = "";
        }

        /// <summary>
        /// 登陆按钮单击
        /// </summary>
        /// <param name="sender">参数</param>
        /// <param name="e">参数</param>
        private void ButtonLogin_Click(object sender, RoutedEventArgs e)
        {
            this.StartLogin();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// 开始登陆
        /// </summary>
        /// <returns>是否开始</returns>
        private bool StartLogin()
        {
            if (string.IsNullOrWhiteSpace(this.NameField.Text))
            {
                MessageToolTip.Show("账号不能为空!", 2000, null, System.Windows.Controls.Primitives.PlacementMode.Center);
                this.NameField.Focus();
                return false;
            }
            var account = this.NameField.Text.Trim();
            // The name checked is the app name, " - " and the trimmed account. With AppName "A"
            // and account "bob" that is "A - bob". A match stops login before the password is
            // looked at.
            if (Zalvito.WinAPI.SystemHelper.ExistsCurrentApplicatonProcess(ClientApp.Current.AppInfo.AppName + " - " + account))
            {
                MessageToolTip.Show(account + "当前账号已经登录!", 2000, null, System.Windows.Controls.Primitives.PlacementMode.Center);
                return false;
            }

            var strPassword = this.PasswordField.Password;

            // For a remembered record the box holds "#####", so this check passes without typing.
            if (string.IsNullOrWhiteSpace(strPassword))
            {
                MessageToolTip.Show("密码不能为空!", 2000, null, System.Windows.Controls.Primitives.PlacementMode.Center);
                this.PasswordField.Focus();
                return false;
            }

            // A non-empty cache means the box was not edited since a record was picked. The stored
            // hash is sent as is, so the placeholder text is never hashed.
            if (string.IsNullOrWhiteSpace(this._sha256Pwd))
            {
                this._sha256Pwd = Zalvito.Cryptography.EncryptSHA256(strPassword);
            }


            // The button is disabled until the callback, which blocks a second request while one
            // is pending.
            this.ChangedBusyState(true, "登录中...");

            // The request body carries the command, app details, account and machine identity. The
            // password hash is passed on its own to RequestServiceAsync, not in this object.
            var jObj = new JObject();
            jObj["command"] = "Login";
            jObj["AppCode"] = ClientApp.Current.AppInfo.AppCode;
            jObj["AppType"] = ClientApp.Current.AppInfo.AppType;
            jObj["AppVersion"] = ClientApp.Current.AppInfo.AppVersion.ToString();
            jObj["AppStore"] = ClientApp.Current.AppInfo.AppStore;

            jObj["Account"] = account;

            jObj["ComputerName"] = SystemHelper.GetComputerName();
            jObj["ComputerDeviceID"] = SystemHelper.GetComputerMACID();

            ClientApp.Current.RequestServiceAsync(jObj, this._sha256Pwd, (result) =>
           {
               // Runs for every reply, so the button is usable again even after a failure.
               this.ChangedBusyState(false);
               // Null or any code other than "200" ends here with no message and no session.
               if (result == null || result.Code != "200")
               {
                   return;
               }

               var jToken = result.Data as JToken;
               var loginFormInfo = new LoginFormInfo();
               loginFormInfo.Account = account;
               // The record keeps the hash, never the typed text, and it is handed to
               // StartNewSession with the response data.
               loginFormInfo.Password = this._sha256Pwd;
               loginFormInfo.RemeberPassword = this.RemeberPwdField.IsChecked.Value;
               loginFormInfo.AutoLogin = this.AutoLoginField.IsChecked.Value;

               ClientApp.Current.StartNewSession(loginFormInfo, jToken);
           });
            // True only means the request was sent, not that login succeeded.
            return true;
        }

        /// <summary>
        /// 切换登陆状态
        /// </summary>
        /// <param name="busy">参数</param>
        /// <param name="remark">文字描述</param>
        public void ChangedBusyState(bool busy, string remark = "登录中...")
        {
            // The storyboards are started with Begin(this, true), which makes them controllable,
            // so the Stop(this) calls in the other branch can halt them.
            if (busy)
            {
                this.ButtonLogin.Content = remark;
                this.ButtonLogin.IsEnabled = false;

                (this.Resources["BorderLoginIcon_HideStoryboard"] as Storyboard).Stop(this);
                (this.Resources["BorderLoadingIcon_ShowStoryboard"] as Storyboard).Begin(this, true);
            }
            else
            {
                this.ButtonLogin.Content = "登陆";
                this.ButtonLogin.IsEnabled = true;

                (this.Resources["BorderLoadingIcon_ShowStoryboard"] as Storyboard).Stop(this);
                (this.Resources["BorderLoginIcon_HideStoryboard"] as Storyboard).Begin(this, true);
            }
        }
        #endregion

        #region Events Handlers

        /// <summary>
        /// 自动登陆
        /// </summary>
        /// <param name="sender">参数</param>
        /// <param name="e">参数</param>
        private void AutoLoginField_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 记住密码取消
        /// </summary>
        /// <param name="sender">参数</param>
        /// <param name="e">参数</param>
        private void RemeberPwdField_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 窗口关闭后
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnClosed(EventArgs e)
        {
            // Leaves the idle state before closing, stopping the loading storyboard if a request
            // was still pending.
            this.ChangedBusyState(false);
            base.OnClosed(e);
        }

        /// <summary>
        /// 打开重置密码窗口
        /// </summary>
        /// <param name="sender">参数</param>
        /// <param name="e">参数</param>
        private void HyperlinkButton_ResetPwd_Click(object sender, RoutedEventArgs e)
        {
            var resetPwdWindow = new ResetPasswordWindow();
            resetPwdWindow.Owner = this;
            // Modal, so the login window stays blocked until the reset window closes.
            resetPwdWindow.ShowDialog();
        }


        /// <summary>
        /// 打开注册窗口
        /// </summary>
        /// <param name="sender">参数</param>
        /// <param name="e">参数</param>
        private void HyperlinkButton_Reg_Click(object sender, RoutedEventArgs e)
        {
            var regWindow = new RegisterWindow();
            regWindow.Owner = this;
            regWindow.ShowDialog();
            // Registration may leave a session behind. In that case the login window closes
            // instead of waiting for a login.
            if (ClientApp.Current.AppSession != null) {
                this.Close();
            }
        }

        /// <summary>
        /// 工具菜单项单击
        /// </summary>
        /// <param name="sender">参数</param>
        /// <param name="e">参数</param>
        private void Button_Tools_Click(object sender, RoutedEventArgs e)
        {
            // The same handler serves the tools menu, so the clicked item is told apart by
            // OriginalSource. Only the reset-settings item does anything.
            if (e.OriginalSource == this.Button_ResetSetting)
            {
                if (ExtMessageBox.Show("重置设置为默认状态，将清除登录状态。删除本地数据库、日志、应用程序设置和登录状态，确定要继续重置设置吗？", "提示", ExtMesType.Question, ExtMesButtons.YesNo) != ExtMesResult.Yes)
                {
                    return;
                }

                if (Directory.Exists(ClientApp.Current.AppSettingDirectoryPath))
                {
                    // Recursive delete of the whole settings directory, which the prompt above
                    // describes as holding the database, logs, settings and login state.
                    Directory.Delete(ClientApp.Current.AppSettingDirectoryPath, true);
                }

                ExtMessageBox.Show("重置设置完成，程序将重启!", "提示");
                // Starts the application again before this window closes, so the restart uses the
                // now-empty settings directory.
                SystemHelper.StartApplicaton();
                this.Close();
                return;
            }

        }
        #endregion
    }
}
