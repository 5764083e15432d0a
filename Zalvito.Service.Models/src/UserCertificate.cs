using System;

namespace Zalvito.Service.Models
{
    /// <summary>
    /// 用户令牌
    /// </summary>
    public class UserCertificate
    {
        /// <summary>
        /// 登录令牌
        /// </summary>
        public string Token { get; set; }
        /// <summary>
        /// 登录令牌服务器解密密钥
        /// </summary>
        public string TokenSecret { get; set; }
        /// <summary>
        /// 门店ID
        /// </summary>
        public int SID { get; set; }
        /// <summary>
        /// 会员ID
        /// </summary>
        public long UID { get; set; }
        /// <summary>
        /// 会员昵称
        /// </summary>
        public string NickName { get; set; }
        /// <summary>
        /// 登录方式:0:未认证;1:验证码登录;2:密码登录
        /// </summary>
        public int? AuthType { get; set; }
        /// <summary>
        /// 登录方式有效截至时间
        /// </summary>
        public DateTime? AuthExpiration { get; set; }
        /// <summary>
        /// 第三方平台的Openid
        /// </summary>
        public long? PUID { get; set; }
        /// <summary>
        /// 站点名称
        /// </summary>
        public string SiteName { get; set; }
        /// <summary>
        /// 状态:false:未确定;true:已确认
        /// </summary>
        public bool State { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }
        /// <summary>
        /// 客户端IP
        /// </summary>
        public string IP { get; set; }
        /// <summary>
        /// 客户端类型
        /// </summary>
        public int AppType { get; set; }
        /// <summary>
        /// 客户端标识
        /// </summary>
        public string AppCode { get; set; }
        /// <summary>
        /// 客户端版本
        /// </summary>
        public string AppVersion { get; set; }
        /// <summary>
        /// 客户端门店
        /// </summary>
        public string AppStore { get; set; }
        /// <summary>
        /// 客户端ID
        /// </summary>
        public string ClientID { get; set; }

        /// <summary>
        /// 新建用户令牌
        /// </summary>
        public UserCertificate()
        {
            // A new token is marked confirmed (true) by default; a caller that wants the
            // unconfirmed state must set State to false itself.
            State = true;
        }

        /// <summary>
        /// 复制用户令牌
        /// </summary>
        /// <returns></returns>
        public UserCertificate Clone()
        {
            // Every property is copied one by one, so a property added to this class must also be
            // added here or the copy will silently leave it at its default. All members are
            // strings, numbers, booleans or dates, so the copy shares no mutable object with the
            // source.
            return new UserCertificate()
            {
                Token = this.Token,
                TokenSecret = this.TokenSecret,
                SID = this.SID,
                UID = this.UID,
                NickName = this.NickName,
                AuthType = this.AuthType,
                AuthExpiration = this.AuthExpiration,
                PUID = this.PUID,
                SiteName = this.SiteName,
                State = this.State,
                CreateTime = this.CreateTime,
                UpdateTime = this.UpdateTime,
                IP = this.IP,
                AppType = this.AppType,
                AppCode = this.AppCode,
                AppVersion = this.AppVersion,
                AppStore = this.AppStore,
                ClientID = this.ClientID
            };
        }
    }
}
