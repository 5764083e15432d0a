/*
 * Abstract base for a WPF client app. One instance is registered as the process-wide app, and its
 * constructor reads the XML config and prepares a per-user settings folder. Assigning a session
 * starts a repeating timer that calls the subclass's RequestClockAction, and clearing the session
 * stops it. Every REST-API request goes out through JsonAPIRequest, and its result passes through
 * one shared handler. That handler shows server messages, sends rejected or expired credentials to
 * the login page, and then runs the caller's callback. Subclasses supply page navigation and the
 * clock action.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Xml.Linq;

using Newtonsoft.Json.Linq;

using Zalvito.Service.Models;
using Zalvito.Service.Net;
using Zalvito.WinAPI;
using Zalvito.WinControls;

namespace Zalvito.Service.Alrazo.App
{
    /// <summary>
    /// 客户端APP基础对象
    /// </summary>
    public abstract class ClientApp
    {
        /// <summary>
        /// Only StartApp sets this value. Session and request methods reach the app through Current
        /// rather than this, so they act on whichever instance was registered.
        /// </summary>
        public static ClientApp Current { get; private set; }

        /// <summary>
        /// Call this once at startup, before any session or request method that uses Current. A
        /// second call with a non-null Current throws. Passing null leaves Current null, so a later
        /// call can still register an app.
        /// </summary>
        public static void StartApp(ClientApp app)
        {
            if (Current != null)
            {
                throw new Exception("不能重复启动客户端APP");
            }

            Current = app;
        }

        /// <summary>
        /// 集合时钟定时器实例
        /// </summary>
        private System.Timers.Timer ReactionClockTimer = null;
        /// <summary>
        /// 集合时钟定时器执行次数
        /// </summary>
        private int ReactionClockTimerDoCount = 0;
        /// <summary>
        /// 集合时钟定时器间隔时间（单位：毫秒）
        /// </summary>
        private int ReactionClockTimerIntervalTime = 0;

        /// <summary>
        /// A missing ReactionClockTimerIntervalTime element makes .Value throw
        /// NullReferenceException, and non-numeric text makes Convert.ToInt32 throw
        /// FormatException. A value of 0 disables the clock timer. The settings path is the
        /// Personal folder plus CompanyCode and AppCode, each followed by a backslash, for example
        /// Documents\Co\App\.
        /// </summary>
        public ClientApp(XElement config)
        {
            this.AppInfo = new ClientAppInfo(config);

            //集合时钟定时器间隔时间（单位：毫秒）
            this.ReactionClockTimerIntervalTime = Convert.ToInt32(config.Element("ReactionClockTimerIntervalTime").Value);

            //应用程序配置等设置信息的存储目录的路径
            this.AppSettingDirectoryPath =
                System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\"
                + this.AppInfo.CompanyCode + @"\"
                + this.AppInfo.AppCode + @"\";
            //如果“应用程序配置等设置信息的存储目录”不存在，则创建
            if (!System.IO.Directory.Exists(this.AppSettingDirectoryPath))
            {
                // CreateDirectory also creates any missing parent folders. This way
                // AppSettings.xml and the DevTools and ExtWindow folders below point into a folder
                // that exists.
                System.IO.Directory.CreateDirectory(this.AppSettingDirectoryPath);
            }
            //实例化应用程序设置管理类
            this.AppSettings =
                new SettingManager(this.AppSettingDirectoryPath + @"AppSettings.xml", true);

            //用户的登录表单管理类
            this.UserLoginFormManager = new LoginFormManager(this.AppSettings);

            //设置开发人员工具类的笔记文件存储目录的根路径
            DevTools.DefaultNoteFolderPath = this.AppSettingDirectoryPath;

            //设置扩展窗口的配置文件存储目录的根路径
            ExtWindow.ConfigRootFolder = this.AppSettingDirectoryPath;
        }

        /// <summary>
        /// 客户端程序包信息
        /// </summary>
        public ClientAppInfo AppInfo { get; private set; }

        /// <summary>
        /// 客户端程序会话信息
        /// </summary>
        public ClientAppSession AppSession
        {
            get { return _AppSession; }
            // Assigning the same reference returns early, so the count is not reset and the timer
            // is left as it is. Going straight from one non-null session to another resets the
            // count, but StartReactionClockTimer leaves an existing timer alone, so no immediate
            // clock action runs.
            private set
            {
                if (_AppSession == value) return;

                // The count resets on every real change. StartReactionClockTimer then sets it to 1
                // when it creates a new timer.
                this.ReactionClockTimerDoCount = 0;

                _AppSession = value;
                if (value == null)
                {
                    //关闭当前用户的集合时钟
                    this.StopReactionClockTimer();
                }
                else
                {
                    //开始当前用户的集合时钟
                    this.StartReactionClockTimer();
                }
            }
        }
        private ClientAppSession _AppSession = null;

        /// <summary>
        /// 应用程序配置等设置信息的存储目录的路径
        /// </summary>
        public string AppSettingDirectoryPath { get; private set; }

        /// <summary>
        /// 应用程序设置管理类
        /// </summary>
        public SettingManager AppSettings { get; private set; }

        /// <summary>
        /// 用户的登录表单管理类
        /// </summary>
        public LoginFormManager UserLoginFormManager { get; private set; }

        /// <summary>
        /// 上次执行NoMes流程的Unity程序包中的NoMes程序集的版本
        /// </summary>
        public Version NoMesVersion
        {
            get
            {
                // The value is loaded lazily from the settings on first read, and a missing key
                // gives 1.0.0.0. A stored string that is not a valid version makes Version.Parse
                // throw.
                if (this._NoMesVersion == null)
                {
                    this._NoMesVersion =
                        Version.Parse(this.AppSettings.GetValue("NoMesVersion") ?? "1.0.0.0");
                }
                return this._NoMesVersion;
            }
            set
            {
                // Version's != compares component values, so assigning an equal version does not
                // rewrite the setting.
                if (this._NoMesVersion != value)
                {
                    this._NoMesVersion = value;

                    this.AppSettings.SetValue("NoMesVersion", value.ToString());
                }
            }
        }
        private Version _NoMesVersion = null;

        #region 会话开始、刷新与结束操作

        #region 开始新会话(客户端应该重写该方法
        /// <summary>
        /// 开始新会话
        /// </summary>
        /// <param name="currentLoginForm"></param>
        /// <param name="loginResponseData">登录的REST-API返回的响应数据（测试：JToken）。</param>
        public virtual void StartNewSession(LoginFormInfo currentLoginForm, JToken loginResponseData)
        {
            // The secret saved in the login form takes priority, and the password is used only
            // when no non-blank secret is stored. For example, TokenSecret "" with Password "p"
            // passes "p" to the session.
            string tokenSecret = null;
            if (!string.IsNullOrWhiteSpace(currentLoginForm.TokenSecret))
            {
                tokenSecret = currentLoginForm.TokenSecret;
            }
            else
            {
                tokenSecret = currentLoginForm.Password;
            }

            //开始新会话
            var newSession = new ClientAppSession(currentLoginForm.Account, tokenSecret, loginResponseData, this.AppSettingDirectoryPath);
            // The assignment goes through the property setter, so the clock timer starts and the
            // first RequestClockAction runs before ShowMainPage is reached. An exception from that
            // first action propagates out of this method.
            ClientApp.Current.AppSession = newSession;
            // The session's token and secret are copied into the form before AddLoginFormHistory,
            // so the history entry carries the new credentials.
            currentLoginForm.Token = newSession.Token;
            currentLoginForm.TokenSecret = newSession.TokenSecret;

            //添加到登录表单历史记录
            ClientApp.Current.UserLoginFormManager.AddLoginFormHistory(currentLoginForm);

            ///设置CI客服系统的标题栏文本和Url地址
            this.AppInfo.CSTitle = loginResponseData.GetValue("CSTitle", this.AppInfo.CSTitle);
            // Each value is read from the login response, and the current AppInfo value is passed
            // as the fallback. PayType below is split on commas with empty entries dropped, so
            // "1,,3" becomes (PayType)1 and (PayType)3. A non-numeric entry throws
            // FormatException.
            this.AppInfo.CSUrl = loginResponseData.GetValue("CSUrl", this.AppInfo.CSUrl);
            //设置官网Url地址
            this.AppInfo.OfficialUrl = loginResponseData.GetValue("OfficialUrl", this.AppInfo.OfficialUrl);
            //设置客户端支持的支付类型列表
            this.AppInfo.PayType = loginResponseData.GetValue("PayType", "")
                .Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => (PayType)(Convert.ToInt32(x)))
                .ToList();

            //转跳至客户端程序的主页面
            this.ShowMainPage();
        }
        #endregion
        #region 结束当前会话(客户端应该重写该方法)
        /// <summary>
        /// 结束当前会话
        /// </summary>
        public virtual void LogoutSession()
        {
            // With no active session this returns at once and does not navigate to the login page.
            if (this.AppSession == null)
            {
                return;
            }

            // Only the first history entry whose account matches is cleared. Its token and secret
            // are set to null and saved, so the stored history no longer holds them for that
            // account.
            var loginForm = this.UserLoginFormManager.UserLoginFormCollection.FirstOrDefault(o => o.Account == this.AppSession.Account);
            if (loginForm != null)
            {
                loginForm.Token = null;
                loginForm.TokenSecret = null;
                //将内存中UserLoginFormCollection列表存储信息写入本地XML文件
                this.UserLoginFormManager.SaveLoginFormHistory();
            }

            //终止当前会话
            this.AppSession = null;

            //转跳至客户端程序的登录页面
            this.ShowLoginPage();
        }

        #endregion
        #region 重启当前会话
        /// <summary>
        /// 重启当前会话
        /// </summary>
        public virtual void RestartSession()
        {
            LoginFormInfo loginForm = null;
            // The form is looked up before the session is cleared, because the account comes from
            // AppSession. Unlike LogoutSession, the form's token and secret are kept, so the
            // Loading page receives them intact. Clearing the session stops the clock timer.
            if (this.AppSession != null)
            {
                //从登录表单历史记录中查找指定账号的登录表单项信息
                loginForm = this.UserLoginFormManager.UserLoginFormCollection.FirstOrDefault(o => o.Account == this.AppSession.Account);
            }

            //终止之前的会话
            this.AppSession = null;
            //转跳到Loading页面
            this.ShowLoadingPage(loginForm);
        }

        #region 转跳方法
        /// <summary>
        /// 转跳至客户端程序的Loading页面
        /// </summary>
        /// <param name="loginForm">若客户端程序的Loading页面会将该参数视为登录表单项信息使用，则转跳前应确保参数有效</param>
        public abstract void ShowLoadingPage(LoginFormInfo loginForm = null);
        /// <summary>
        /// 转跳至客户端程序的登录页面
        /// </summary>
        public abstract void ShowLoginPage();
        /// <summary>
        /// 转跳至客户端程序的主页面
        /// </summary>
        public abstract void ShowMainPage();
        #endregion

        #endregion
        #region 重启客户端程序
        /// <summary>
        /// 重启客户端程序
        /// </summary>
        public virtual void Restart()
        {
            //启动新的客户端进程
            SystemHelper.StartApplicaton();
            //终止本客户端进程
            this.Exit();
        }
        #endregion
        #region 退出客户端程序
        /// <summary>
        /// 退出客户端程序
        /// </summary>
        public virtual void Exit()
        {
            // Application.Current is the running WPF application. Restart calls this after
            // launching the new process, so the new instance starts before this one shuts down.
            Application.Current.Shutdown();
        }
        #endregion

        #endregion

        #region 显示服务端响应的提示信息
        /// <summary>
        /// 显示服务器返回的提示消息，消息类型：-1:无操作 0:文本提示 1:提示对话框
        /// </summary>
        public virtual void ShowServiceMessage(string msg, int responseMsgType = ResponseMsgType.NormalTip)
        {
            // NoTip shows nothing and NormalTip shows a tooltip. Any other value, such as 1, opens
            // a dialog with an OK button.
            if (responseMsgType == ResponseMsgType.NoTip)
            {
                return;
            }

            if (responseMsgType == ResponseMsgType.NormalTip)
            {
                // BeginInvoke queues the display on the UI dispatcher, so callers on timer or
                // request-callback threads can use this method. It returns before the message
                // appears.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageToolTip.Show(msg);
                }));
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        ExtMessageBox.Show(
                            msg,
                            "提示",
                            ExtMesType.None,
                            ExtMesButtons.Ok);
                    }));
            }
        }
        #endregion

        #region Service服务请求
        #region 使用HttpWebRequest实例（可以异步）向web服务器发出REST-API请求
        /// <summary>
        /// The request sends the app's code, type, version and store to IdxUrl with a null sign
        /// secret. The result goes through the same shared handler as signed service calls.
        /// </summary>
        public virtual void RequestKnockServiceAsync(Action<JsonAPIResult> requestCompletedCallback)
        {
            //请求参数
            var queryParams = new JObject()
            {
                ["api"] = "ZalvitoClientApp.KnockService",
                ["appcode"] = ClientApp.Current.AppInfo.AppCode,
                ["appType"] = ClientApp.Current.AppInfo.AppType,
                ["appVersion"] = ClientApp.Current.AppInfo.AppVersion.ToString(),
                ["appStore"] = ClientApp.Current.AppInfo.AppStore,
            };

            //发起异步的HTTP请求
            JsonAPIRequest.ExecuteRequestAsync(
                queryParams,
                this.AppInfo.IdxUrl,
                null,
                //用户发起异步请求
                result =>
                {
                    this.HandleServiceAsyncRequestResult(result, requestCompletedCallback);
                }
            );
        }

        /// <summary>
        /// paramsData is sent unchanged to ServiceUrl and signed with signSecret. The caller's
        /// callback runs only after HandleServiceAsyncRequestResult has shown messages and handled
        /// rejection codes.
        /// </summary>
        public virtual void RequestServiceAsync(JToken paramsData, string signSecret, Action<JsonAPIResult> requestCompletedCallback)
        {
            //发起异步的HTTP请求
            JsonAPIRequest.ExecuteRequestAsync(
                paramsData,
                this.AppInfo.ServiceUrl,
                signSecret,
                //用户发起异步请求
                result =>
                {
                    this.HandleServiceAsyncRequestResult(result, requestCompletedCallback);
                }
            );
        }
        /// <summary>
        /// 处理服务端异步请求完成后的结果
        /// </summary>
        /// <param name="result">服务端异步响应（ExecuteRequestCompletedResult）结果</param>
        /// <param name="requestCompletedCallback">更多的自定义处理方法</param>
        private void HandleServiceAsyncRequestResult(ExecuteRequestCompletedResult result, Action<JsonAPIResult> requestCompletedCallback)
        {
            //处理无法连接服务端的情况
            if (result.Error != null)
            {
                // When the server cannot be reached, the error text always appears as a tooltip,
                // whatever message type was requested.
                ClientApp.Current.ShowServiceMessage(result.Error.Message, ResponseMsgType.NormalTip);

                // The callback receives null here rather than a result, so every callback must
                // handle null.
                requestCompletedCallback?.Invoke(null);

                return;
            }

            //处理响应为业务逻辑错误的情况
            var jsonApiRes = result.Result;
            // A non-blank message is shown using the server's own message type. This happens
            // whatever the code is, so a rejection can both show its message and switch pages.
            if (!string.IsNullOrWhiteSpace(jsonApiRes.Msg))
            {
                ClientApp.Current.ShowServiceMessage(jsonApiRes.Msg, jsonApiRes.MsgType);
            }

            //处理无经授权的请求
            if (jsonApiRes.Code == "reject-invalid-sign"
                || jsonApiRes.Code == "reject-invalid-token"
                || jsonApiRes.Code == "reject-invalid-platform"
                || jsonApiRes.Code == "token-expired")
            {
                // These four codes send the user to the login page. AppSession is not cleared
                // here, so the clock timer keeps running until a session change stops it. The
                // callback below still runs after the redirect.
                if (ClientApp.Current != null)
                {
                    ClientApp.Current.ShowLoginPage();
                }
            }

            //用户自定义方法
            requestCompletedCallback?.Invoke(jsonApiRes);
        }
        #endregion

        #region 发送此次异步下载的文件请求，使用指定的参数，该参数允许用户响应其他事件。
        public virtual void DownloadServiceDataAsync(JObject paramsData, string signSecret, Action<JsonAPIResult> requestCompletedCallback, Action<DownloadProgressChangedEventArgs> progressChangedCallback)
        {
            //发起异步的HTTP请求
            JsonAPIRequest.DownloadDataAsync(
                paramsData,
                this.AppInfo.ServiceUrl,
                signSecret,
                //用户发起异步请求
                result =>
                {
                    // Downloads finish through the same handler, so connection errors, server
                    // messages and rejection codes behave as they do for RequestServiceAsync.
                    // Progress events go straight to progressChangedCallback.
                    this.HandleServiceAsyncRequestResult(result, requestCompletedCallback);
                },
                //处理下载进度
                progressChangedCallback
            );
        }

        /// <summary>
        /// 根据指定的请求参数，生成资源Url地址URI
        /// </summary>
        /// <param name="paramsData"></param>
        /// <param name="signSecret"></param>
        /// <returns>返回资源Url地址URI</returns>
        public virtual Uri GetServiceResourceUrl(JObject paramsData, string signSecret)
        {
            // The URI is built from the parameters, ServiceUrl and secret without sending any
            // request.
            return JsonAPIRequest.GetServiceResourceUrl(paramsData, this.AppInfo.ServiceUrl, signSecret);
        }
        #endregion
        #endregion

        #region 集合时钟（轮训采集）方法
        #region 开始起用集合时钟
        /// <summary>
        /// 开始起用集合时钟
        /// </summary>
        private void StartReactionClockTimer()
        {
            // lock(this) serializes timer creation and disposal between session changes on
            // different threads. The first clock action runs synchronously inside the lock on the
            // calling thread, with the count set to 1. Its exceptions are not caught here, unlike
            // those raised from Elapsed.
            lock (this)
            {
                //定义集合时钟定时器
                if (this.ReactionClockTimer == null
                    && this.ReactionClockTimerIntervalTime != 0)
                {
                    // A System.Timers.Timer repeats by default and raises Elapsed on a thread-pool
                    // thread every interval. For example, 30000 means every 30 seconds.
                    this.ReactionClockTimer =
                        new System.Timers.Timer(this.ReactionClockTimerIntervalTime);
                    //指定执行定时器时可用于处理Elapsed事件的方法
                    this.ReactionClockTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.ReactionClockTimer_Elapsed);
                    //启动定时器
                    this.ReactionClockTimer.Start();

                    //执行次数置为1
                    this.ReactionClockTimerDoCount = 1;

                    //执行本地时钟
                    this.RequestClockAction();
                }
            }
        }
        #endregion
        #region 停止起用集合时钟
        /// <summary>
        /// 停止起用集合时钟
        /// </summary>
        private void StopReactionClockTimer()
        {
            // The timer is stopped, closed and then set to null, so the next
            // StartReactionClockTimer creates a fresh one.
            lock (this)
            {
                //释放集合时钟定时器
                if (this.ReactionClockTimer != null)
                {
                    //停止
                    this.ReactionClockTimer.Stop();
                    //关闭
                    this.ReactionClockTimer.Close();

                    //释放定时器实例
                    this.ReactionClockTimer = null;
                }
            }
        }
        #endregion
        /// <summary>
        /// 定时执行客户端程序的"集合时钟（轮训采集）"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReactionClockTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            //如果未登录，则不执行
            if (this.AppSession == null)
            {
                // Elapsed can still fire after the session is cleared, because an event may
                // already be queued. This check skips that tick.
                return;
            }

            //执行次数增加
            this.ReactionClockTimerDoCount++;

            //执"集合时钟（轮训采集）"
            try
            {
                // This runs outside the lock, on a pool thread. Failures are written as a DevTools
                // note and not rethrown, so the timer keeps ticking. For example, a third tick
                // that throws "x" writes the prefix followed by "3 x".
                this.RequestClockAction();
            }
            catch (Exception ex)
            {
                DevTools.WriteNote("集合时钟执行错误：" + this.ReactionClockTimerDoCount + " " + ex.Message);
            }
        }

        #region 执行本地时钟的方法
        /// <summary>
        /// 执行本地时钟的方法
        /// </summary>
        /// <param name="callback"></param>
        public abstract void RequestClockAction(Action<bool> callback = null);
        #endregion
        #endregion
    }
}
