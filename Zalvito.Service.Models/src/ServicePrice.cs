/*
 * Describes one price entry for a service: its own ID, the owning service ID, an authorization
 * type and title, original, current and agent prices, year, month and day values, description
 * texts, an online-purchase flag, and a state. Each property directly stores and returns one
 * private field. No price is computed from another, and no range is checked, so callers must
 * supply consistent values themselves.
 */
using System.Runtime.CompilerServices;

namespace Zalvito.Service.Models
{
	public class ServicePrice
	{
		public int ID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.id;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.id = value;
			}
		}

		/// <summary>
		/// ServiceID is stored independently of ID; nothing here ties the two together or rejects
		/// zero for either.
		/// </summary>
		public int ServiceID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.serviceId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.serviceId = value;
			}
		}

		public int AuthType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.authType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.authType = value;
			}
		}

		public string AuthTitle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.authTitle;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.authTitle = value;
			}
		}

		/// <summary>
		/// OriginalPrice, Price and AgentPrice are independent floats. Nothing derives one from
		/// another or enforces an order among them, such as Price not exceeding OriginalPrice.
		/// </summary>
		public float OriginalPrice
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.originalPrice;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.originalPrice = value;
			}
		}

		public float Price
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.price;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.price = value;
			}
		}

		public float AgentPrice
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.agentPrice;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.agentPrice = value;
			}
		}

		/// <summary>
		/// Only DateYear is nullable. DateMonth and DateDay are plain ints, so an unset month or
		/// day reads 0 and cannot be told apart from an explicit 0.
		/// </summary>
		public int? DateYear
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.dateYear;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.dateYear = value;
			}
		}

		public int DateMonth
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.dateMonth;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.dateMonth = value;
			}
		}

		public int DateDay
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.dateDay;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.dateDay = value;
			}
		}

		public string AuthTypeDesc
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.authTypeDesc;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.authTypeDesc = value;
			}
		}

		public string DiscountDesc
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.discountDesc;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.discountDesc = value;
			}
		}

		/// <summary>
		/// CanByOnline is false on a new instance until a caller sets it.
		/// </summary>
		public bool CanByOnline
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.canByOnline;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.canByOnline = value;
			}
		}

		public int State
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.state;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.state = value;
			}
		}

		/// <summary>
		/// Leaves the numeric fields at 0, CanByOnline false, and the strings and DateYear null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ServicePrice()
		{
		}

		private int id;

		private int serviceId;

		private int authType;

		private string authTitle;

		private float originalPrice;

		private float price;

		private float agentPrice;

		private int? dateYear;

		private int dateMonth;

		private int dateDay;

		private string authTypeDesc;

		private string discountDesc;

		private bool canByOnline;

		private int state;
	}
}
