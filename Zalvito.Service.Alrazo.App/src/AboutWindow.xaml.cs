/*
 * Fills the about dialog from ClientApp.Current.AppInfo and closes it when OK is clicked.
 */
using System;


namespace Zalvito.Service.Alrazo.App
{
	#region --类 AboutWindow--
	/// <summary>
	/// 程序关于窗口
	/// </summary>
	public partial class AboutWindow : Zalvito.WinControls.ExtWindow
	{
		#region --构造函数--
		/// <summary>
		/// 类构造函数
		/// </summary>
		public AboutWindow()
		{
			this.InitializeComponent();

			this.Run_AppName.Text = ClientApp.Current.AppInfo.AppName;
			this.run_AppVersion.Text = ClientApp.Current.AppInfo.AppVersion.ToString();
			this.run_AppStore.Text = ClientApp.Current.AppInfo.AppStore;
			this.run_CompanyName.Text = ClientApp.Current.AppInfo.CompanyName;

			// A blank OfficialUrl hides the whole website row. Otherwise the link uses the same
			// string as both its visible text and its navigation target.
			if (string.IsNullOrWhiteSpace(ClientApp.Current.AppInfo.OfficialUrl))
			{
				this.WebSitePanel.Visibility = System.Windows.Visibility.Collapsed;
			}
			else
			{
				this.HyperlinkButton_Main.NavigateUri = new Uri(ClientApp.Current.AppInfo.OfficialUrl);
				this.HyperlinkButton_Main.Content = ClientApp.Current.AppInfo.OfficialUrl;
			}
		}

		#endregion 

		#region --事件--

		/// <summary>
		/// 事件 - 确认按钮被鼠标单击
		/// </summary>
		void Button_OK_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			this.Close();
		}

		#endregion 
	}

	#endregion 
}
