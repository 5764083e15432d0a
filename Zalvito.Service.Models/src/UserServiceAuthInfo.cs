/*
 * Links a user ID to a service ID with an authorization type, an optional expiry and an optional
 * PUID value, as a plain property bag whose accessors only store and return their fields.
 */
using System;
using System.Runtime.CompilerServices;

namespace Zalvito.Service.Models
{
	public class UserServiceAuthInfo
	{
		public long UID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.uid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.uid = value;
			}
		}

		public int SID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.sid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.sid = value;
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

		/// <summary>
		/// Unlike the string expiry in SalesRecord, this is a nullable DateTime, so null means no
		/// expiry was set; the assigned value is kept as is, including its Kind.
		/// </summary>
		public DateTime? AuthExpiration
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

		public long? PUID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.puid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.puid = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UserServiceAuthInfo()
		{
		}

		private long uid;

		private int sid;

		private int authType;

		private DateTime? authExpiration;

		private long? puid;
	}
}
