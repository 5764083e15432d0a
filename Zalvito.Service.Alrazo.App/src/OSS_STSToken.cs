using System;
namespace Zalvito.Service.Alrazo.App
{
	#region --类 OSS_STSToken--
	/// <summary>
	/// 阿里OSS的临时授权消息
	/// </summary>
	public class OSS_STSToken
	{
		/// <summary>
		/// 类构造函数
		/// </summary>
		public OSS_STSToken(
			string endPoint,
			string bucketName,
			string dirPath,
			string accessKeyId,
			string accessKeySecret,
			string securityToken,
			DateTime expiration)
		{
			this.EndPoint = endPoint;
			this.BucketName = bucketName;
			this.DirPath = dirPath;

			this.AccessKeyID = accessKeyId;
			this.AccessKeySecret = accessKeySecret;
			this.SecurityToken = securityToken;
			// Expiration is kept only as given; nothing here checks it, so callers must compare it
			// to the current time before using the credentials.
			this.Expiration = expiration;

		}

		#region --属性--
		/// <summary>
		/// EndPoint
		/// </summary>
		public string EndPoint
		{
			get;
			private set;
		}

		/// <summary>
		/// Bucket名称
		/// </summary>
		public string BucketName
		{
			get;
			private set;
		}

		/// <summary>
		/// 路径
		/// </summary>
		public string DirPath
		{
			get;
			private set;
		}

		/// <summary>
		/// AccessKeyID
		/// </summary>
		public string AccessKeyID
		{
			get;
			private set;
		}

		/// <summary>
		/// AccessKeySecret
		/// </summary>
		public string AccessKeySecret
		{
			get;
			private set;
		}

		/// <summary>
		/// 安全令牌
		/// </summary>
		public string SecurityToken
		{
			get;
			private set;
		}

		/// <summary>
		/// 过期时间
		/// </summary>
		public DateTime Expiration
		{
			get;
			private set;
		}
		#endregion

	}
	#endregion
}
