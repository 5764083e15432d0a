/*
 * A page that lists the media items of one group, fetched from the service one page at a time. The
 * optional group name passed to the constructor becomes both the title and the request filter.
 * Page 1 loads on the first Loaded event only; later Loaded events, such as re-adding the page to
 * the visual tree, do not fetch again. Each page change from the pager rebuilds the list from a
 * new request.
 */
using Zalvito.Service.Alrazo.App.ModelViews;
using Zalvito.Service.Alrazo.App.Models;
using Zalvito.Service.Net;
using Zalvito.WinControls;
using Newtonsoft.Json.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Zalvito.Service.Alrazo.App
{
	/// <summary>
	/// SoundListPage.xaml 的交互逻辑
	/// </summary>
	public partial class SoundListPage : UserControl
	{
		private bool _isLoaded;
		private string _mediaGroup;

		public SoundListPage()
		{
			InitializeComponent();
			this.Loaded += SoundListPage_Loaded;
		}

		public SoundListPage(string mediaGroup) : this()
		{
			this.MediaGroup = mediaGroup;
		}

		public string MediaGroup
		{
			get { return _mediaGroup; }
			private set
			{
				_mediaGroup = value;
				TextBlock_Title.Text = value;
			}
		}

		private void SoundListPage_Loaded(object sender, RoutedEventArgs e)
		{
			if (_isLoaded) { return; }
			_isLoaded = true;

			LoadMediaList();
		}

		private void LoadMediaList(int page = 1)
		{
			var req = new JObject();
			req["app"] = "ZBMY";
			req["token"] = ClientApp.Current.AppSession.Token;

			if (!string.IsNullOrWhiteSpace(this.MediaGroup))
			{
				// "#" characters are stripped before sending, e.g. "#Rain#" becomes "Rain"; a
				// blank group sends no filter at all.
				req["group"] = this.MediaGroup.Replace("#", "");
			}

			req["type"] = 28;
			req["page"] = page;

			ProgressIndicator_Main.IsIndicating = true;
			ClientApp.Current.RequestServiceAsync(req, ClientApp.Current.AppSession.TokenSecret, delegate (JsonAPIResult result)
			{
				// The list is cleared before the result is checked, so a failed request leaves the
				// page empty.
				Panel_MediaList.Children.Clear();
				ProgressIndicator_Main.IsIndicating = false;

				if (result == null || result.Code != "S.001")
				{
					return;
				}

				var data = result.Data as JToken;
				foreach (var item in data["list"])
				{
					var value = new MediaInfo(item.GetValue("key"), item.GetValue("name"), null);
					var itemView = new MediaItemView();
					itemView.Media = value;
					Panel_MediaList.Children.Add(itemView);
				}

				// The handler is detached while the pager is updated from the reply, so that
				// setting these properties cannot call back into LoadMediaList if the control
				// raises PageChanged for them. A missing count or page falls back to 1.
				PageController_Main.PageChanged -= PageController_Main_PageChanged;
				PageController_Main.PageCount = data.GetIntValue("count") ?? 1;
				PageController_Main.CurrentPage = data.GetIntValue("page") ?? 1;
				PageController_Main.PageChanged += PageController_Main_PageChanged;
			});
		}

		private void PageController_Main_PageChanged(object sender, PageChangedEventArgs e)
		{
			LoadMediaList(e.NewPage);
		}
	}
}
