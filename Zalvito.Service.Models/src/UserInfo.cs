namespace Zalvito.Service.Models
{
    /// <summary>
    /// 用户信息
    /// </summary>
    public class UserInfo : UserBasicInfo
    {
        /// <summary>
        /// 当前 登录客户端
        /// </summary>
        public int? AppType { get; set; }

        /// <summary>
        /// 当前 登录客户端 标识
        /// </summary>
        public string AppCode { get; set; }

        /// <summary>
        /// 当前 登录客户端 门店
        /// </summary>
        public string AppStore { get; set; }

        /// <summary>
        /// 当前 登录账户 门店SID
        /// </summary>
        public int? SID { get; set; }

        /// <summary>
        /// 当前 客户端IP
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// 新建用户信息类
        /// </summary>
        public UserInfo() : base()
        {
        }
    }
}
