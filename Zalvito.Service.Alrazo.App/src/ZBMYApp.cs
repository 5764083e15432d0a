/*
 * The concrete client. Its constructor prepares a MediaCache folder under the settings directory
 * and records the instance as CurrentZBMYApp. It overrides the base client's page switches,
 * service messages and clock action. Each page switch builds the new window on the UI thread and
 * closes every window that was open before it. The clock action requests a media storage token,
 * stores it in MediaToken, and reports success or failure through the optional callback.
 */
using System;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

using Newtonsoft.Json.Linq;
using Zalvito.Service.Net;

namespace Zalvito.Service.Alrazo.App
{
    /// <summary>
    /// 本客户端程序
    /// </summary>
    public class ZBMYApp : ClientApp
    {
        /// <summary>
        /// 当前客户端程序
        /// </summary>
        public static ZBMYApp CurrentZBMYApp { get; private set; }

        public ZBMYApp(XElement config)
            : base(config)
        {
            //媒体缓存目录
            this.MediaCachePath = this.AppSettingDirectoryPath + @"MediaCache\";
            // Creating the folder here lets later cache writes assume it exists.
            if (!System.IO.Directory.Exists(this.MediaCachePath))
            {
                System.IO.Directory.CreateDirectory(this.MediaCachePath);
            }
            // Set only after base construction and the folder step have both finished without
            // throwing.
            CurrentZBMYApp = this;
        }

        #region 媒体播放
        /// <summary>
        /// 媒体播放器(主窗口)
        /// </summary>
        public IMediaPlayer MediaPlayer { get; private set; }

        /// <summary>
        /// 设置媒体播放器
        /// </summary>
        public void InitMediaPlayer(IMediaPlayer mediaPlayer)
        {
            this.MediaPlayer = mediaPlayer;
        }

        /// <summary>
        /// 媒体缓存目录的路径(以分隔符结尾)
        /// </summary>
        public string MediaCachePath { get; private set; }

        /// <summary>
        /// 媒体存储的临时授权, null 表示不能下载
        /// </summary>
        public OSS_STSToken MediaToken { get; private set; }
        #endregion

        #region 转跳方法
        public override void ShowLoadingPage(LoginFormInfo loginForm = null)
        {
            // The loading window is built with the login form only when one is passed.
            this.ShowPage(() => loginForm == null ? new LoadingWindow() : new LoadingWindow(loginForm));
        }

        public override void ShowLoginPage()
        {
            this.ShowPage(() => new LoginWindow());
        }

        public override void ShowMainPage()
        {
            this.ShowPage(() => new MainWindow());
        }

        /// <summary>
        /// 在界面线程显示新窗口，再关闭它取代的其他窗口
        /// </summary>
        private void ShowPage(Func<Window> createWindow)
        {
            // Invoke is synchronous, so the caller waits until the switch has finished, even when
            // it runs off the UI thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // The snapshot is taken before the new window exists, so the new window is never
                // in the list it then closes. ToList keeps the loop from depending on Windows
                // while closing changes it, and the windows close in reverse collection order.
                var oldWindows = Application.Current.Windows.Cast<Window>().Reverse().ToList();
                var window = createWindow();
                // The new window is shown before the old ones close, so there is always an open
                // window in between. Under WPF's default OnLastWindowClose mode, having none would
                // shut the application down.
                window.Show();
                foreach (var item in oldWindows)
                {
                    item.Close();
                }
            }));
        }
        #endregion

        /// <summary>
        /// 类型 2 到 5 的消息用消息对话框显示，其他同基类
        /// </summary>
        public override void ShowServiceMessage(string msg, int responseMsgType = 0)
        {
            // This is an inclusive range test on the constants, so every type from BuyTip to
            // UpgradeTip goes to the dialog.
            if (responseMsgType >= ResponseMsgType.BuyTip && responseMsgType <= ResponseMsgType.UpgradeTip)
            {
                // BeginInvoke queues the dialog on the UI thread and returns at once, so the
                // caller never waits for the user.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MesDialog.ShowMes(msg, responseMsgType);
                }));
                return;
            }
            base.ShowServiceMessage(msg, responseMsgType);
        }

        /// <summary>
        /// 集合时钟：获取媒体存储的临时授权
        /// </summary>
        public override void RequestClockAction(Action<bool> callback = null)
        {
            var session = this.AppSession;
            // With no session, failure is reported at once and no request is sent.
            if (session == null)
            {
                callback?.Invoke(false);
                return;
            }

            var request = new JObject();
            request["token"] = session.Token;
            request["cmd"] = "Info/MediaToken";

            // The request is passed the session's TokenSecret.
            this.RequestServiceAsync(request, session.TokenSecret, (result) =>
            {
                // A null result or any code other than "200" leaves the previous MediaToken in
                // place.
                if (result == null || result.Code != "200")
                {
                    callback?.Invoke(false);
                    return;
                }

                var data = result.Data as JToken;
                // Each successful reply replaces the whole token, including its expiration.
                this.MediaToken = new OSS_STSToken(
                    data.GetValue("EndPoint"),
                    data.GetValue("BucketName"),
                    data.GetValue("DirPath"),
                    data.GetValue("AccessKeyID"),
                    data.GetValue("AccessKeySecret"),
                    data.GetValue("SecurityToken"),
                    data.GetDateTimeValue("Expiration").Value);
                // True is reported only after MediaToken has been assigned.
                callback?.Invoke(true);
            });
        }
    }
}
