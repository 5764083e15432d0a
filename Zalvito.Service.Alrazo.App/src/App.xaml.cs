/*
 * Loads AppConfig.xml from the program's base directory, builds a ZBMYApp client from it, starts
 * that client and asks it to show the loading page.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml.Linq;

namespace Zalvito.Service.Alrazo.App
{
    /// <summary>
    /// 程序入口
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 读取程序配置(AppConfig.xml)，启动客户端并显示Loading页面
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            var config = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppConfig.xml"));
            ClientApp.StartApp(new ZBMYApp(config));
            ClientApp.Current.ShowLoadingPage();
        }
    }
}
