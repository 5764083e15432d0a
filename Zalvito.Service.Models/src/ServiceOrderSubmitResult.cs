/*
 * Returns the outcome of submitting a service order: a result code, the order ID, its cost, the
 * goods name, and two payment values, one as data and one as a URL. Every member is a plain
 * get/set pair over a private field, with no checks and no link between ResultCode and the other
 * values.
 */
using System.Runtime.CompilerServices;

namespace Zalvito.Service.Models
{
	public class ServiceOrderSubmitResult
	{
		public string ResultCode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.resultCode;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.resultCode = value;
			}
		}

		public string OrderID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.orderId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.orderId = value;
			}
		}

		/// <summary>
		/// OrderCost is a non-nullable float, so a result that was never filled in reports 0 rather
		/// than null.
		/// </summary>
		public float OrderCost
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.orderCost;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.orderCost = value;
			}
		}

		public string GoodsName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.goodsName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.goodsName = value;
			}
		}

		public string PayData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.payData;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.payData = value;
			}
		}

		public string PayUrl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.payUrl;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.payUrl = value;
			}
		}

		/// <summary>
		/// All the strings start null, and nothing here fills PayData or PayUrl.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ServiceOrderSubmitResult()
		{
		}

		private string resultCode;

		private string orderId;

		private float orderCost;

		private string goodsName;

		private string payData;

		private string payUrl;
	}
}
