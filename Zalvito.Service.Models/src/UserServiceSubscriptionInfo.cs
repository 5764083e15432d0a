using System;
namespace Zalvito.Service.Models
{
    /// <summary>
    /// 用户服务订阅信息
    /// </summary>
    public class UserServiceSubscriptionInfo
    {
        /// <summary>
        /// CreateTime is the only property given a value here, so a new record is stamped with the
        /// local clock time (DateTime.Now, not UTC) when it is built. Anything that sets CreateTime
        /// afterwards, such as a mapper or deserializer filling it from storage, replaces this
        /// stamp. If the caller sets nothing, the record keeps the time of construction, not the
        /// time it was saved. All other properties keep their type defaults, so State and AuthType
        /// start at 0.
        /// </summary>
        public UserServiceSubscriptionInfo()
        {
            //构造的同时设置默认属性
            CreateTime = DateTime.Now;
        }

        /// <summary>
        /// 服务ID
        /// </summary>
        public String ID { get; set; }

        /// <summary>
        /// 全局用户ID
        /// </summary>
        public long UID { get; set; }

        /// <summary>
        /// 服务类型
        /// </summary>
        public int SID { get; set; }

        /// <summary>
        /// 授权名称
        /// </summary>
        public String AuthTitle { get; set; }

        /// <summary>
        /// 原始费用
        /// </summary>
        public float OriginalCost { get; set; }

        /// <summary>
        /// 实际费用
        /// </summary>
        public float Cost { get; set; }

        /// <summary>
        /// 利润
        /// </summary>
        public float Profit { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime? UpdateTime { get; set; }

        /// <summary>
        /// 信息有效时间
        /// </summary>
        public DateTime? AuthExpiration { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public String Remarks { get; set; }

        /// <summary>
        /// 订阅状态0:审核中1:通过2:不通过
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// 订阅类型0:自购1:代购
        /// </summary>
        public int AuthType { get; set; }

        /// <summary>
        /// 作为代理人账户
        /// </summary>
        public long? AgentID { get; set; }

        /// <summary>
        /// 管理员账户
        /// </summary>
        public int? AdminID { get; set; }

        /// <summary>
        /// 父级用户ID（当前系统认为只会有一个父级）
        /// </summary>
        public long? PUID { get; set; }

        /// <summary>
        /// 付款订单ID
        /// </summary>
        public String OrderID { get; set; }
    }
}
