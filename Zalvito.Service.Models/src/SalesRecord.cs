/*
 * Carries one sales record as flat values: an ID, an authorization description and expiry, the
 * account, the buyer's and agent's costs, a creation time, remarks, and a numeric state with its
 * display name. The accessors only store and return their fields. Times are kept as strings with
 * no parsing or format check. State and StateName are set independently, and nothing keeps them in
 * agreement.
 */
using System.Runtime.CompilerServices;

namespace Zalvito.Service.Models
{
	public class SalesRecord
	{
		public string ID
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

		public string AuthDesc
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.authDesc;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.authDesc = value;
			}
		}

		/// <summary>
		/// The property is spelled Acccount but reads and writes the account field, so anything
		/// that binds by property name must use that spelling.
		/// </summary>
		public string Acccount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.account;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.account = value;
			}
		}

		/// <summary>
		/// Cost is nullable and can report null, while AgentCost is a plain decimal that reads 0
		/// when never set, so an unset agent cost looks the same as a zero one.
		/// </summary>
		public decimal? Cost
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.cost;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.cost = value;
			}
		}

		public decimal AgentCost
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.agentCost;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.agentCost = value;
			}
		}

		public string CreateTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.createTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.createTime = value;
			}
		}

		public string AuthExpiration
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.authExpiration;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.authExpiration = value;
			}
		}

		public string Remarks
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.remarks;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.remarks = value;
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

		public string StateName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.stateName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.stateName = value;
			}
		}

		/// <summary>
		/// Leaves every field at its default: the strings and Cost are null, and AgentCost and
		/// State are 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SalesRecord()
		{
		}

		private string id;

		private string authDesc;

		private string account;

		private decimal? cost;

		private decimal agentCost;

		private string createTime;

		private string authExpiration;

		private string remarks;

		private int state;

		private string stateName;
	}
}
