/*
 * Searches clips on the service by keyword and lists them as MediaItemView entries, asking for up
 * to 24 per request. A new search clears the list and the cursor. "More" resends the saved
 * keywords with _lastPoint, the title of the last clip received, and the reply is appended below
 * the earlier results. Button_HasMore is visible only while the last reply reported more results.
 */
using System.Windows;
using System.Windows.Input;
using Zalvito.Service.Net;
using Newtonsoft.Json.Linq;
using Zalvito.Service.Alrazo.App.Models;
using Zalvito.Service.Alrazo.App.ModelViews;

namespace Zalvito.Service.Alrazo.App
{
	#region --类 ：MediaSearchWindow--
	/// <summary>
	/// 视频搜索窗口
	/// </summary>
	public partial class MediaSearchWindow : Zalvito.WinControls.ExtWindow
	{
		#region --变量--
		/// <summary>
		/// Page size, sent as resultCount.
		/// </summary>
		private int _resultCount;
		/// <summary>
		/// The last reply's hasMoreResult flag. It also selects the busy text, so it must be
		/// cleared before a fresh search.
		/// </summary>
		private bool _hasMoreResult;
		/// <summary>
		/// Paging cursor: the Title of the last clip in the latest reply, sent as lastPoint
		/// whenever it is not blank.
		/// </summary>
		private string _lastPoint;
		/// <summary>
		/// Keywords of the search that _lastPoint belongs to; more results asks with them.
		/// </summary>
		private string _keywords;

		#endregion

		#region --构造函数--
		/// <summary>
		/// 类构造函数
		/// </summary>
		public MediaSearchWindow()
		{
			this._resultCount = 24;
			this.InitializeComponent();
			this.Loaded += this.Window_Loaded;
		}

		#endregion

		#region --事件--
		void Window_Loaded(object sender, RoutedEventArgs e)
		{
		}

		void ButtonEditor_Search_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				this.ButtonEditor_Search_ExtendButtonClick(null, null);
			}
		}

		/// <summary>
		/// A fresh search resets the flag, the cursor and the list, and SearchData then reads the
		/// text box.
		/// </summary>
		void ButtonEditor_Search_ExtendButtonClick(object sender, RoutedEventArgs e)
		{
			this._hasMoreResult = false;
			this._lastPoint = null;
			this.Panel_MediaList.Children.Clear();
			this.SearchData(null);
		}

		void Button_HasMore_Click(object sender, RoutedEventArgs e)
		{
			this.SearchData(this._keywords);
		}
		#endregion


		#region --公共方法--
		/// <summary>
		/// 搜索视频
		/// </summary>
		public void SearchData(string keywords = null)
		{
			// Keywords passed in are copied into the box; null means the box text is used.
			if (keywords != null)
			{
				this.ButtonEditor_Search.Text = keywords;
			}
			else
			{
				keywords = this.ButtonEditor_Search.Text;
			}

			if (string.IsNullOrWhiteSpace(keywords))
			{
				Zalvito.WinControls.MessageToolTip.Show("请先输入关键字，然后点击搜索按钮！", 2000);
				return;
			}
			this._keywords = keywords;

			this.ChangedBusyState(true, this._hasMoreResult ? "正在获取更多结果..." : "正在搜索...");

			JObject requestBody = new JObject();
			requestBody.Add("api", "media_search");
			requestBody.Add("token", ClientApp.Current.AppSession.Token);
			requestBody.Add("keywords", keywords);
			requestBody.Add("resultCount", this._resultCount);

			// Sent only after a reply has set a cursor.
			if (!string.IsNullOrWhiteSpace(this._lastPoint))
			{
				requestBody.Add("lastPoint", this._lastPoint);
			}

			ClientApp.Current.RequestServiceAsync(requestBody, ClientApp.Current.AppSession.TokenSecret, this.OnSearchDataCompleted);
		}

		/// <summary>
		/// 改变页面为忙碌状态
		/// </summary>
		public void ChangedBusyState(bool busy, string remark = "正在搜索...")
		{
			this.ProgressIndicator_Main.Title = remark;
			this.ProgressIndicator_Main.IsIndicating = busy;
		}

		#endregion


		#region --私有方法--

		private void OnSearchDataCompleted(JsonAPIResult result)
		{
			// The busy state is cleared first, so a failed request also stops the indicator.
			// Failures show no message.
			this.ChangedBusyState(false);

			if (result == null || result.Code != ResponseCode.Suc)
			{
				return;
			}

			JToken dataToken = result.Data as JToken;

			this._hasMoreResult = dataToken.GetBoolValue("hasMoreResult", (bool?)null).Value;

			this.Button_HasMore.Visibility = this._hasMoreResult ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

			// Results are appended to the list. _lastPoint ends as the title of the last clip; a
			// reply of 24 clips leaves it at the 24th title.
			foreach (var token in dataToken["mediaList"])
			{
				// Title and url become the clip's title and FileName, with no FilePath. If the
				// clip is played through MainWindow.LoadMedia, the null path selects the
				// service-storage download.
				MediaInfo mediaInfo = new MediaInfo(token.GetValue("title", (string)null), token.GetValue("url", (string)null), null);

				MediaItemView item = new MediaItemView();
				item.Media = mediaInfo;
				this.Panel_MediaList.Children.Add(item);

				this._lastPoint = mediaInfo.Title;
			}

			this.TextBlock_EmptyTip.Visibility = this.Panel_MediaList.Children.Count == 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
		}
		#endregion

	}
	#endregion
}
