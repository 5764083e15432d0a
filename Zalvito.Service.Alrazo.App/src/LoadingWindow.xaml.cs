/*
 * Shows a startup splash window that plays a loading animation, then either performs a handshake
 * with the service or, when it is given a saved login form, goes straight to boot authentication
 * with that account. The handshake response sets the service and official URLs and may offer a new
 * version. The user can then download it, skip it, or stop notices for that version; a forced
 * update hides the two skip buttons. An .exe, .msi or .zip download is saved under the settings
 * folder, unpacked if it is a zip, and launched before the application shuts down; any other link
 * is opened externally. When no update is shown, Login chooses between the login window and
 * automatic re-authentication with the first stored account.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;
using Zalvito.WinAPI;
using Zalvito.WinControls;
using Newtonsoft.Json.Linq;

namespace Zalvito.Service.Alrazo.App
{
    /// <summary>
    /// LoadingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingWindow : ExtWindow
    {
        #region 成员变量

        /// <summary>
        /// 最新版本号
        /// </summary>
        private Version _newVersion = null;

        /// <summary>
        /// 新版本下载地址
        /// </summary>
        private string _downloadUrl = null;

        /// <summary>
        /// 是否强制升级
        /// </summary>
        private bool _isMustUpdate = false;

        /// <summary>
        /// 客户端安装路径
        /// </summary>
        private string _setupClientPath = null;

        /// <summary>
        /// 惰性登录用的账号数据
        /// </summary>
        private LoginFormInfo _loginForm = null;

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public LoadingWindow()
        {
            InitializeComponent();
            // The work starts from Loaded rather than from the constructor, so the Loading
            // storyboard and the named panels and buttons already exist when they are used.
            this.Loaded += new RoutedEventHandler(LoadingWindow_Loaded);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="loginForm"></param>
        public LoadingWindow(LoginFormInfo loginForm) : this()
        {
            // A non-null form makes Loaded skip the handshake and authenticate this account
            // directly. Because this constructor chains to the parameterless one, the Loaded
            // handler is already attached.
            _loginForm = loginForm;
        }

        #endregion

        #region 事件函数

        /// <summary>
        /// 窗口载入时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoadingWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // 启动动画
            StartLoadingAnimation();

            if (_loginForm == null)
            {
                // After the delay, the callback is pushed through Dispatcher.BeginInvoke, so the
                // handshake and every control update that follows start on the window's thread.
                ActionHelper.DelayInvoke(1500, (x) =>
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RequestKnockService();
                    }));
                }, null);
            }
            else
            {
                // The saved-form path waits 1000 ms instead of 1500 ms and never contacts the
                // handshake service.
                ActionHelper.DelayInvoke(1000, (x) =>
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ReStart(_loginForm);
                    }));
                }, null);
            }
        }

        /// <summary>
        /// 确认下载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing while no download URL has been recorded by the handshake.
            DownloadSetup();
        }

        /// <summary>
        /// 放弃下载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Continues with the installed version. This button is only visible when the update is
            // not forced.
            Login();
        }

        /// <summary>
        /// 下次不再提示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_NoMes_Click(object sender, RoutedEventArgs e)
        {
            // Stores the offered version. The handshake only shows the update panel when the store
            // version is strictly greater than NoMesVersion, so this version stops being offered
            // while any later one still is.
            ClientApp.Current.NoMesVersion = _newVersion;
            Login();
        }
        #endregion

        #region 界面动画
        /// <summary>
        /// 启动界面动画
        /// </summary>
        private void StartLoadingAnimation()
        {
            if (this.Resources["Loading"] is System.Windows.Media.Animation.Storyboard sb)
            {
                // Starting with isControllable set to true is what lets StopLoadingAnimation later
                // stop this storyboard through Stop(this).
                sb.Begin(this, true);
            }
        }

        /// <summary>
        /// 停止界面动画
        /// </summary>
        private void StopLoadingAnimation()
        {
            if (this.Resources["Loading"] is System.Windows.Media.Animation.Storyboard sb)
            {
                sb.Stop(this);
            }
        }

        #endregion

        #region Knock服务

        /// <summary>
        /// 客户端握手
        /// </summary>
        private void RequestKnockService(int tryTimes=1)
        {
            // A null result or any code other than "200" counts as a failure. Calls with tryTimes
            // 1 and 2 retry, so at most three requests are sent; after the third failure the user
            // sees an error and the application exits.
            ClientApp.Current.RequestKnockServiceAsync((result) =>
            {
                // The animation is stopped on every response, so any retry runs without it.
                this.StopLoadingAnimation();

                if (result == null || result.Code != "200")
                {
                    if (tryTimes < 3)
                    {
                        RequestKnockService(tryTimes+1);
                    }
                    else
                    {
                        ExtMessageBox.Show("遇到一些问题，请稍后再试。", "发生错误", ExtMesType.Error, ExtMesButtons.Ok);
                        Application.Current.Shutdown();
                    }
                }
                else
                {
                    JToken data = result.Data as JToken;

                    // 读取服务器配置信息
                    ClientApp.Current.AppInfo.ServiceUrl = data.GetValue(stringify_token.f092a9640984a620b0a595ba94e65ace);
                    ClientApp.Current.AppInfo.OfficialUrl = data.GetValue(stringify_token.f092922a095a99bc3455e30d7bc1875e);

                    // 优先其次版本更新
                    var newVersion = data[stringify_token.f09236f93ebba7eb98f1b0014f36e879];
                    // If the response has no version block, control falls through to the store
                    // settings and then Login.
                    if (newVersion != null)
                    {
                        // 获取最新的版本号
                        Version storeVer = Version.Parse(newVersion.GetValue(stringify_token.f0929fa69c002a88cff65acaf9313bdb));
                        Version appVer = Version.Parse(newVersion.GetValue(stringify_token.f0926b26e0e6e2e0ec97abe9937a5c31));

                        if (storeVer > ClientApp.Current.NoMesVersion)
                        {
                            _newVersion = storeVer;

                            // 添加对应的下载链接
                            _downloadUrl = newVersion.GetValue(stringify_token.f09227592d79ceaf73db8237f4e14010);

                            // 对比当前的示例版本，如果必须强制更新
                            _isMustUpdate = ClientApp.Current.AppInfo.AppVersion < appVer;

                            // 系统内的版本
                            this.Run_CurVersion.Text = ClientApp.Current.AppInfo.AppVersion.ToString();

                            // 新版本提示
                            this.Run_NewVersion.Text = storeVer.ToString();

                            // The update is forced when the installed AppVersion is below the
                            // minimum appVer. For example, installed 1.2 and appVer 1.3 hide
                            // Cancel and NoMes, leaving only OK.
                            this.Button_Cancel.Visibility = _isMustUpdate ? Visibility.Collapsed : Visibility.Visible;
                            this.Button_NoMes.Visibility = _isMustUpdate ? Visibility.Collapsed : Visibility.Visible;
                            this.Button_OK.Content = "下载&安装";

                            this.Panel_Ver.Visibility = Visibility.Visible;
                            // Returning here skips Login, so the window waits for one of the three
                            // buttons.
                            return;
                        }
                    }

                    // 其次获取应用市场的页面
                    var adCfg = data[stringify_token.f09242b6edd1a9dd905884456a99b8b6];
                    if (adCfg != null)
                    {
                        string appStoreUrl = adCfg.GetValue(stringify_token.f09237bad526c7b7fdbc8d5374e64e24);
                        string appStoreUrl_Android = adCfg.GetValue(stringify_token.f09231d771a1079c09573c413110ff2c);
                        string appStoreUrl_iOS = adCfg.GetValue(stringify_token.f0927af08090f9c8c1fbab242ac76af4);
                    }

                    // 直接检查登录，或者打开登录窗口录
                    Login();
                }
            });
        }

        /// <summary>
        /// 下载客户端
        /// </summary>
        private void DownloadSetup()
        {
            if (_downloadUrl == null)
            {
                return;
            }

            string downloadFile = _downloadUrl.ToLower();
            // Lowercasing makes the check case-insensitive, so "Setup.EXE" is downloaded, while a
            // link to a web page is opened externally and the application quits.
            if (!downloadFile.EndsWith(".exe") && !downloadFile.EndsWith(".msi") && !downloadFile.EndsWith(".zip"))
            {
                AppServices.OpenUri(_downloadUrl);
                Application.Current.Shutdown();
                return;
            }
            else
            {
                // Swaps the version prompt for the progress bar before the download begins.
                this.Panel_Ver.Visibility = Visibility.Collapsed;
                this.Panel_Bar.Visibility = Visibility.Visible;

                WebClient client = new WebClient();
                _setupClientPath = ClientApp.Current.AppSettingDirectoryPath + "Setup" + Path.DirectorySeparatorChar + _newVersion?.ToString() + Path.DirectorySeparatorChar + System.IO.Path.GetFileName(this._downloadUrl);

                // 必须要先创建，才能写入，不然会提示路径找不到
                FileSystem.TryCreateFileFolder(_setupClientPath);

                // WebClient raises its progress and completion events on the synchronization
                // context that was current when the call was made. Started from the UI thread, the
                // handlers below can therefore touch controls directly.
                client.DownloadFileAsync(new Uri(_downloadUrl), _setupClientPath);
                client.DownloadFileCompleted += Client_DownloadFileCompleted;
                client.DownloadProgressChanged += Client_DownloadProgressChanged;
            }
        }

        /// <summary>
        /// 客户端下载进度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // ProgressPercentage runs from 0 to 100 and drives both the bar and the text next to
            // it.
            this.ProgressBar_File.Value = e.ProgressPercentage;
            this.Par.Content = "下载完成 " + e.ProgressPercentage.ToString() + "%";
        }

        /// <summary>
        /// 客户端下载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // 下载失败或被取消, 文件不完整, 不安装
            if (e.Error != null || e.Cancelled)
            {
                // On error or cancellation the partial file is not run and the window stays open
                // with the message.
                ClientApp.Current.ShowServiceMessage("文件读取失败！请重新尝试下载或者点击确认进入旧版本。", 1);
                return;
            }
            // 安装程序
            SetupNewApp();
        }

        /// <summary>
        /// 安装新版本
        /// </summary>
        private void SetupNewApp()
        {
            // The whole install step runs on a thread-pool thread (started by the delegate's
            // BeginInvoke below), so unzipping does not freeze the window.
            Action action = new Action(() =>
            {
                try
                {
                    string filePath = null;

                    // 检查下载的程序是否以压缩包, 解压到目录下，查找到对应的安装文件
                    if (Ionic.Zip.ZipFile.IsZipFile(_setupClientPath))
                    {
                        using (var zip = Ionic.Zip.ZipFile.Read(_setupClientPath))
                        {
                            string directory = FileSystem.GetFileFolderPath(_setupClientPath) + Path.GetFileNameWithoutExtension(_setupClientPath) + Path.DirectorySeparatorChar;
                            if (!Directory.Exists(directory))
                            {
                                Directory.CreateDirectory(directory);
                            }
                            // 遍历文件
                            foreach (var e in zip)
                            {
                                // 跳过解压后不在目标目录下的条目
                                if (!IsInsideFolder(directory, directory + e.FileName))
                                {
                                    // An entry whose name resolves outside the folder, such as
                                    // "..\..\x.exe", is never extracted and never chosen as the
                                    // installer.
                                    continue;
                                }

                                // 删除已经存在的文件
                                if (File.Exists(directory+e.FileName))
                                {
                                    // Removing the old copy first lets a repeat download of the
                                    // same version extract again without colliding with files from
                                    // the earlier run.
                                    File.Delete(directory + e.FileName);
                                }

                                // 解压到目录下
                                zip[e.FileName].Extract(directory);                                

                                // 目录条目解压出的是目录, 不是文件
                                if (e.IsDirectory)
                                {
                                    // Directory entries only create folders and are never chosen
                                    // as the file to launch.
                                    continue;
                                }

                                // 读取解压出来的文件，如果文件找到了: 安装程序(.exe/.msi)优先，否则用第一个文件
                                if (File.Exists(directory + e.FileName))
                                {
                                    string fileName = e.FileName.ToLower();
                                    // With entries readme.txt, setup.exe and data.bin, readme.txt
                                    // is taken first because nothing is chosen yet, then setup.exe
                                    // replaces it, and data.bin does not. If there are several
                                    // installers, the last .exe or .msi wins.
                                    if (filePath == null || fileName.EndsWith(".exe") || fileName.EndsWith(".msi"))
                                    {
                                        filePath = directory + e.FileName;
                                    }
                                }
                                else
                                {
                                    // 无法找到程序
                                    ClientApp.Current.ShowServiceMessage("文件读取失败！请重新尝试下载或者点击确认进入旧版本。", 1);
                                    // Leaves the whole action early, so nothing is launched and
                                    // the application keeps running.
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A file that is not a zip (an .exe or .msi) is launched as downloaded.
                        filePath = _setupClientPath;
                    }

                    // 启动安装程序
                    System.Diagnostics.Process.Start(filePath);
                    // Shutdown is sent back to the UI thread because this code runs on a
                    // background thread.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Application.Current.Shutdown();
                    }));
                }
                catch (Exception ee)
                {
                    // Any failure while unpacking or launching is logged and reported; the old
                    // version stays open.
                    DevTools.WriteNote("安装程序发生错误啦:" + ee.Message, "SetupNewApp", null);
                    ClientApp.Current.ShowServiceMessage("文件读取失败！请重新尝试下载或者点击确认进入旧版本。", 1);
                }
            });
            action.BeginInvoke(null,null);
        }

        /// <summary>
        /// 判断路径是否位于指定目录之下
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private static bool IsInsideFolder(string folder, string path)
        {
            // GetFullPath resolves ".." segments, and the added trailing separator stops a sibling
            // such as C:\a\pkg2\x from matching C:\a\pkg.
            string root = Path.GetFullPath(folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            // The length check rejects a path that resolves to the folder itself. The comparison
            // ignores case, in line with Windows paths.
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase) && fullPath.Length > root.Length;
        }

        /// <summary>
        /// 登录
        /// </summary>
        private void Login()
        {
            // With no stored accounts, the user must sign in by hand.
            if (ClientApp.Current.UserLoginFormManager.UserLoginFormCollection.Count == 0)
            {
                LoginWindow loginWindow = new LoginWindow();
                loginWindow.Show();
                this.Close();
            }
            else
            {
                LoginFormInfo currentLoginForm = ClientApp.Current.UserLoginFormManager.UserLoginFormCollection[0].Clone();
                // Automatic login needs all three: the AutoLogin flag, a non-blank Token and a
                // non-blank TokenSecret. If any is missing, the login window is shown instead.
                if (!(currentLoginForm.AutoLogin && !String.IsNullOrWhiteSpace(currentLoginForm.Token) && !String.IsNullOrWhiteSpace(currentLoginForm.TokenSecret)))
                {
                    LoginWindow loginWindow = new LoginWindow();
                    loginWindow.Show();
                    this.Close();
                }
                else
                {
                    // 判断是否存在当前登录账号的客户端进程
                    if (SystemHelper.ExistsCurrentApplicatonProcess(ClientApp.Current.AppInfo.AppName + " - " + currentLoginForm.Account))
                    {
                        // A running process whose title matches "AppName - Account" for this
                        // account already exists, so the login window is shown instead of a second
                        // session for the same account.
                        LoginWindow loginWindow = new LoginWindow();
                        loginWindow.Show();
                        this.Close();
                    }
                    else
                    {
                        ReStart(currentLoginForm);
                    }
                }
            }
        }

        /// <summary>
        /// 启动鉴权服务
        /// </summary>
        /// <param name="currentLoginForm"></param>
        private void ReStart(LoginFormInfo currentLoginForm)
        {
            // The handshake stopped the animation, so it is started again for the authentication
            // request.
            this.StartLoadingAnimation();

            string token = currentLoginForm.Token;
            string tokenSecret = currentLoginForm.TokenSecret;

            // 发送数据
            JObject data = new JObject();
            // The body names the BootAuth action and carries the stored token plus the app's code,
            // type, version and store. TokenSecret is not in the body and is passed separately to
            // RequestServiceAsync.
            data.Add(stringify_token.f092a9640984a620b0a595ba94e65ace, "BootAuth");
            data.Add(stringify_token.f092a86b6f346c142f8c241218b4ad4c, token);
            data.Add(stringify_token.f0926d913dc718497352cb80984edc7f, ClientApp.Current.AppInfo.AppCode);
            data.Add(stringify_token.f0922aa9fe9e2e0556c47ae65f45352a, ClientApp.Current.AppInfo.AppType);
            data.Add(stringify_token.f09226dd7743c0bafabf04ac47f957c1, ClientApp.Current.AppInfo.AppVersion.ToString());
            data.Add(stringify_token.f09282d33cfed6f42214319c86fbf35e, ClientApp.Current.AppInfo.AppStore);

            ClientApp.Current.RequestServiceAsync(data, tokenSecret, (result) =>
            {
                this.StopLoadingAnimation();

                // Any failure hands off to ShowLoginPage instead of retrying.
                if (result == null || result.Code != "200")
                {
                    // 自动登录失败, 转到登录窗口
                    ClientApp.Current.ShowLoginPage();
                    return;
                }

                JToken resultData = result.Data as JToken;
                // On success, the form and the returned data go to StartNewSession, which takes
                // over from this window.
                ClientApp.Current.StartNewSession(currentLoginForm, resultData);
            });
        }


        #endregion


        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            // Stopping the storyboard here also covers the closes made by Login when it opens the
            // login window.
            this.StopLoadingAnimation();
            base.OnClosed(e);
        }
    }
}
