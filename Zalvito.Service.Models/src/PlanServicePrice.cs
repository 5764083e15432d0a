/*
 * Stores per-channel discounted prices and their description strings for three payment channels,
 * plus a sign value and two integral amounts, as a plain property bag. Each property passes
 * straight through to one private field with no validation, conversion or cross-field check, so
 * keeping a price and its description consistent is up to the code that fills the object. Every
 * accessor and the constructor carry NoInlining, so the JIT keeps each one as a real call.
 */
using System.Runtime.CompilerServices;

namespace Zalvito.Service.Models
{
	public class PlanServicePrice
	{
		/// <summary>
		/// Sign is nullable, so a fresh instance reports null until it is set, and no range of
		/// values is enforced.
		/// </summary>
		public int? Sign
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.sign;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.sign = value;
			}
		}

		/// <summary>
		/// Null here tells an unset channel price apart from a price of zero; the matching
		/// description is a separate field and is neither set nor cleared along with it.
		/// </summary>
		public float? AliPayTypeDisPrice
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.aliPayTypeDisPrice;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.aliPayTypeDisPrice = value;
			}
		}

		public string AliPayTypeDesc
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.aliPayTypeDesc;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.aliPayTypeDesc = value;
			}
		}

		public float? WxPayTypeDisPrice
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.wxPayTypeDisPrice;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.wxPayTypeDisPrice = value;
			}
		}

		public string WxPayTypeDesc
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.wxPayTypeDesc;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.wxPayTypeDesc = value;
			}
		}

		public float? OffLinePayTypeDisPrice
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.offLinePayTypeDisPrice;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.offLinePayTypeDisPrice = value;
			}
		}

		public string OffLinePayTypeDesc
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.offLinePayTypeDesc;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.offLinePayTypeDesc = value;
			}
		}

		/// <summary>
		/// ExChangeIntegral is a nullable float while Integral is a plain int, so Integral reads 0
		/// rather than null when it was never assigned.
		/// </summary>
		public float? ExChangeIntegral
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.exChangeIntegral;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.exChangeIntegral = value;
			}
		}

		public int Integral
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.integral;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.integral = value;
			}
		}

		/// <summary>
		/// Assigns nothing, so the strings and nullable fields start null and integral starts at 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlanServicePrice()
		{
		}

		private int? sign;

		private float? aliPayTypeDisPrice;

		private string aliPayTypeDesc;

		private float? wxPayTypeDisPrice;

		private string wxPayTypeDesc;

		private float? offLinePayTypeDisPrice;

		private string offLinePayTypeDesc;

		private float? exChangeIntegral;

		private int integral;
	}
}
