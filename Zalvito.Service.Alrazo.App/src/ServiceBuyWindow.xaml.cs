/*
 * A modal dialog where the signed-in user picks a membership price and pays by scanning a QR code.
 * When it loads, it fetches the price list and builds one ServicePriceGroupView per price group.
 * Selecting a price stores it in _currentServicePrice and shows its cost. The WxPay button submits
 * an order for that price, keeps the reply in _orderRet and switches to the pay layout with the QR
 * image. The close button then asks for that order's state, so it depends on a successful submit
 * having set _orderRet first.
 */
using Zalvito.Service.Alrazo.App.ModelViews;
using Zalvito.Service.Models;
using Zalvito.Service.Net;
using Zalvito.WinControls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;

namespace Zalvito.Service.Alrazo.App
{
	/// <summary>
	/// ServiceBuyWindow.xaml 的交互逻辑
	/// </summary>
	public partial class ServiceBuyWindow : ExtWindow
	{
		/// <summary>
		/// Null until a group view reports a selection through ShowPayInfo; SubmitOrder refuses to
		/// send an order while it is null.
		/// </summary>
		private UserServicePrice _currentServicePrice;
		/// <summary>
		/// Assigned only by a successful SubmitOrder reply; QueryPay reads its OrderID.
		/// </summary>
		private ServiceOrderSubmitResult _orderRet;

		public ServiceBuyWindow()
		{
			InitializeComponent();
			this.Loaded += ServiceBuyWindow_Loaded;
		}

		public static void ShowBuyDialog()
		{
			// With no configured pay types the dialog is never created and the call returns
			// silently.
			if (ClientApp.Current.AppInfo.PayType.Count == 0) { return; }

			var dlg = new ServiceBuyWindow();
			VisualTreeHelperExtensions.SetOwnerWithCurrentWindow(dlg);
			dlg.Title = "开通高级会员 - " + ClientApp.Current.AppSession.NickName;
			dlg.ShowDialog();
		}

		public static void ShowUpdateDialog()
		{
			if (ClientApp.Current.AppInfo.PayType.Count == 0) { return; }

			var dlg = new ServiceBuyWindow();
			VisualTreeHelperExtensions.SetOwnerWithCurrentWindow(dlg);

			// A session with no AuthType gets the same "open" title as ShowBuyDialog; any other
			// value gets the "upgrade" title.
			if (ClientApp.Current.AppSession.AuthType == null)
			{
				dlg.Title = "开通高级会员 - " + ClientApp.Current.AppSession.NickName;
			}
			else
			{
				dlg.Title = "升级会员套餐 - " + ClientApp.Current.AppSession.NickName;
			}
			dlg.ShowDialog();
		}

		private void ServiceBuyWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// The WxPay button is hidden when that pay type is not offered, leaving no way to
			// submit an order from this window.
			if (!ClientApp.Current.AppInfo.PayType.Contains(PayType.WxPay))
			{
				Button_WxPay.Visibility = Visibility.Collapsed;
			}

			LoadUserPriceList();
		}

		private void Button_WxPay_Click(object sender, RoutedEventArgs e)
		{
			SubmitOrder();
		}

		private void Button_Close_Click(object sender, RoutedEventArgs e)
		{
			QueryPay();
		}

		private void LoadUserPriceList()
		{
			ChangedBusyState(true, "正在获取会员服务信息，请稍候...");

			var req = new JObject();
			req.Add("app", "ZBMY");
			req.Add("token", ClientApp.Current.AppSession.Token);
			req.Add("pt", 3);

			ClientApp.Current.RequestServiceAsync(req, ClientApp.Current.AppSession.TokenSecret, delegate (JsonAPIResult result)
			{
				// The panel is cleared before the result is checked, so a failed request leaves an
				// empty list with no message; the empty tip appears only when the request succeeds
				// with no prices.
				ChangedBusyState(false, "正在获取会员服务信息，请稍候...");
				ServicePriceListPanel.Children.Clear();

				if (result == null || result.Code != "S.001")
				{
					return;
				}

				var data = result.Data as JToken;
				// The whole payload is read into the offer sheet for its prices, while the groups
				// are walked from the raw JSON below.
				var offerSheetList = JsonConvert.DeserializeObject<UserServiceOfferSheet>(data.ToString());

				var priceList = offerSheetList.PriceList;

				if (priceList == null || priceList.Count == 0)
				{
					TextBlock_EmptyTip.Visibility = Visibility.Visible;
					return;
				}

				ServicePriceGroupView defGroupView = null;

				// Each group shows only the prices whose AuthType equals the group's, e.g. a group
				// with auth type 2 gets just the prices with AuthType 2. A price matching no group
				// is not shown.
				foreach (var priceGroup in data["pricegroups"])
				{
					var authType = priceGroup.GetIntValue(AppKeys.ServicePriceGroup.AuthType).Value;
					var title = priceGroup.GetValue(AppKeys.ServicePriceGroup.Title);
					var memo = priceGroup.GetValue(AppKeys.ServicePriceGroup.Memo);

					var groupView = new ServicePriceGroupView();
					groupView.Margin = new Thickness(5);
					groupView.OnSelectServicePrice += View_OnSelectServicePrice;
					groupView.LoadData(priceList.Where(x => x.AuthType == authType), memo, title);
					ServicePriceListPanel.Children.Add(groupView);

					// The first group built is kept so that only it receives CheckDefault after
					// the loop.
					if (defGroupView == null)
					{
						defGroupView = groupView;
					}
				}

				if (defGroupView != null)
				{
					defGroupView.CheckDefault();
				}
			});
		}

		private void View_OnSelectServicePrice(object sender, SPEventArgs e)
		{
			ShowPayInfo(e.ServicePrice);
		}

		private void ShowPayInfo(UserServicePrice sp)
		{
			_currentServicePrice = sp;

			TextBlock_WxPay.Text = _currentServicePrice.WxPayTypeDesc;
			// The discounted price is shown with two decimals, e.g. 19.9 becomes "19.90".
			TextBlock_WxCost.Text = _currentServicePrice.WxPayTypeDisPrice.ToString("0.00");
		}

		private void SubmitOrder()
		{
			if (_currentServicePrice == null)
			{
				MessageToolTip.Show("请选择一个会员服务类型", 2000, null, PlacementMode.Center);
				return;
			}

			ChangedBusyState(true, "正在获取会员服务信息，请稍候...");

			var req = new JObject();
			req.Add("app", "ZBMY");
			req.Add("token", ClientApp.Current.AppSession.Token);
			req.Add("pid", _currentServicePrice.PID);
			req.Add("pt", 3);
			req.Add("ot", 1);

			ClientApp.Current.RequestServiceAsync(req, ClientApp.Current.AppSession.TokenSecret, delegate (JsonAPIResult result)
			{
				ChangedBusyState(false, "正在获取会员服务信息，请稍候...");

				if (result == null || result.Code != "S.001")
				{
					return;
				}

				var data = result.Data as JToken;
				_orderRet = JsonConvert.DeserializeObject<ServiceOrderSubmitResult>(data.ToString());
				// For the "YIZHIFU" result code the session is restarted and the window keeps its
				// price layout instead of moving to payment.
				if (_orderRet.ResultCode == "YIZHIFU")
				{
					ClientApp.Current.RestartSession();
					return;
				}

				ServicePriceListLayout.Visibility = Visibility.Collapsed;

				TextBlock_GoodsName.Text = _orderRet.GoodsName;
				TextBlock_GoodsPrice.Text = _orderRet.OrderCost.ToString("0.00");

				PayLayout.Visibility = Visibility.Visible;

				Button_Close.Visibility = Visibility.Visible;
				Button_WxPay.Visibility = Visibility.Collapsed;

				// A second request object wraps the order's PayData; the URL built from it, with
				// the token secret, is loaded as the QR image.
				JObject data2 = new JObject();
				data2.Add("app", "ZBMY");
				data2.Add("token", ClientApp.Current.AppSession.Token);
				data2.Add("url", _orderRet.PayData);

				Image_QRCode.Source = new BitmapImage(ClientApp.Current.GetServiceResourceUrl(data2, ClientApp.Current.AppSession.TokenSecret));
			});
		}

		private void QueryPay()
		{
			ChangedBusyState(true, "正在获取会员服务信息，请稍候...");

			var req = new JObject();
			req.Add("app", "ZBMY");
			req.Add("token", ClientApp.Current.AppSession.Token);
			req.Add("oid", _orderRet.OrderID);

			ClientApp.Current.RequestServiceAsync(req, ClientApp.Current.AppSession.TokenSecret, delegate (JsonAPIResult result)
			{
				ChangedBusyState(false, "正在获取会员服务信息，请稍候...");

				if (result == null || result.Code != "S.001")
				{
					return;
				}

				var data = result.Data as JToken;

				var ret = JsonConvert.DeserializeObject<PayOrderState>(data.ToString());
				// Only a Success state closes the dialog, with DialogResult true, and restarts the
				// session; any other state leaves the window open so the user can pay and press
				// close again.
				if (ret == PayOrderState.Success)
				{
					this.DialogResult = true;
					ClientApp.Current.RestartSession();
				}
			});
		}

		/// <summary>
		/// The remark is applied only when turning the indicator on; turning it off ignores it.
		/// </summary>
		public void ChangedBusyState(bool busy, string remark = "请稍候...")
		{
			if (busy)
			{
				ProgressIndicatorMain.Title = remark;
				ProgressIndicatorMain.IsIndicating = true;
			}
			else
			{
				ProgressIndicatorMain.IsIndicating = false;
			}
		}
	}
}
