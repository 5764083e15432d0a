using System;

namespace Zalvito.Service.Models
{
    /// <summary>
    /// 用户基本信息Model
    /// </summary>
    public class UserBasicInfoWithServiceAuth : UserBasicInfo
    {
        /// <summary>
        /// 服务-ID
        /// </summary>
        public int SID { get; set; }
        /// <summary>
        /// 授权类型
        /// </summary>
        /// <remarks>
        /// 0-试用
        ///  1-年费
        ///  2-续费
        /// </remarks>
        public int? AuthType { get; set; }
        /// <summary>
        /// 授权过期时间
        /// </summary>
        public DateTime? AuthExpiration { get; set; }
        /// <summary>
        /// 物理用户ID
        /// </summary>
        public long? PUID { get; set; }
    }
}
