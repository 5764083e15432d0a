/*
 * Changes the account password. It checks that the old and new passwords are not empty and that
 * the new one was typed the same way twice, then sends both, passed through
 * Cryptography.EncryptSHA256, with the session token to the "user_changepwd" API. The dialog
 * closes with DialogResult true only on a successful reply; a failure leaves it open.
 */
using System.Windows;
using Zalvito.Service.Net;
using Newtonsoft.Json.Linq;


namespace Zalvito.Service.Alrazo.App
{
	#region --类 ChangePwdWindow--
	/// <summary>
	/// 修改密码窗口
	/// </summary>
	public partial class ChangePwdWindow : Zalvito.WinControls.ExtWindow
	{
		#region --构造函数--
		/// <summary>
		/// 类构造函数
		/// </summary>
		public ChangePwdWindow()
		{
			this.InitializeComponent();
			this.Loaded += Window_Loaded;
		}

		#region 窗口事件
		void Window_Loaded(object sender, RoutedEventArgs e)
		{

		}

		/// <summary>
		/// 事件 - 确认按钮被鼠标单击
		/// </summary>
		void Button_OK_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Checks run in order and stop at the first failure, focusing the field that needs
			// fixing. Only empty passwords are rejected, so whitespace-only ones pass.
			if (string.IsNullOrEmpty(this.PasswordEditor_Pwd.Password))
			{
				Zalvito.WinControls.MessageToolTip.Show("请先输入原密码", 2000);
				this.PasswordEditor_Pwd.Focus();
				return;
			}

			if (string.IsNullOrEmpty(this.PasswordEditor_NewPwd.Password))
			{
				Zalvito.WinControls.MessageToolTip.Show("请先输入新密码", 2000);
				this.PasswordEditor_NewPwd.Focus();
				return;
			}


			if (this.PasswordEditor_NewPwd.Password != this.PasswordEditor_NewPwd2.Password)
			{
				Zalvito.WinControls.MessageToolTip.Show("两次输入的新密码不一致，请重新输入！", 2000);
				this.PasswordEditor_NewPwd2.Focus();
				return;
			}

			JObject requestBody = new JObject();
			requestBody.Add("api", "user_changepwd");
			requestBody.Add("token", ClientApp.Current.AppSession.Token);
			requestBody.Add("oldPwd", Cryptography.EncryptSHA256(this.PasswordEditor_Pwd.Password));
			requestBody.Add("newPwd", Cryptography.EncryptSHA256(this.PasswordEditor_NewPwd.Password));

			ClientApp.Current.RequestServiceAsync(requestBody, ClientApp.Current.AppSession.TokenSecret, this.OnRequestCompletedHandle);

		}

		/// <summary>
		/// 事件 - 取消按钮被鼠标单击
		/// </summary>
		void Button_Cancel_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Setting DialogResult closes a dialog opened with ShowDialog and reports false to the
			// caller.
			this.DialogResult = false;
		}

		#endregion

		#endregion 
		#region 请求结果事件

		/// <summary>
		/// A null or unsuccessful result returns silently and leaves the fields filled for another
		/// try.
		/// </summary>
		void OnRequestCompletedHandle(JsonAPIResult result)
		{
			if (result == null || result.Code != ResponseCode.Suc)
			{
				return;
			}

			this.DialogResult = true;
		}

		#endregion
	}

	#endregion 
}
