namespace Zalvito.Service.Models
{
    /// <summary>
    /// 无线路定制用户扩展对象
    /// </summary>
    public class UserWithServiceOrder
    {
        /// <summary>
        /// 全局用户（阶段一要求必须拥有）
        /// </summary>
        public long UID { get; set; }

        /// <summary>
        /// 积分
        /// </summary>
        public int Integral { get; set; }

        /// <summary>
        /// 余额
        /// </summary>
        public float Fund { get; set; }

        /// <summary>
        /// 服务类型（阶段一要求必须拥有）
        /// </summary>
        public int SID { get; set; }

        /// <summary>
        /// 订单认证类型 0未审核 1成功 2失败
        /// </summary>
        public int? OrderAuthType { get; set; }

        /// <summary>
        /// 订单申请时间
        /// </summary>
        public System.DateTime? OrderCreateTime { get; set; }

        /// <summary>
        /// 订单授权时间
        /// </summary>
        public System.DateTime? OrderAuthExpiration { get; set; }

        /// <summary>
        /// 订单原始费用
        /// </summary>
        public float? OrderOriginalCost { get; set; }
    }
}
