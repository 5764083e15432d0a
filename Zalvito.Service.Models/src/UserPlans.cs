using System;

namespace Zalvito.Service.Models
{
    /// <summary>
    /// 用户计划
    /// </summary>
    public class UserPlans
    {
        /// <summary>
        /// 计划ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 服务ID
        /// </summary>
        public int SID { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public long UID { get; set; }

        /// <summary>
        /// 计划名称
        /// </summary>
        public string PlansName { get; set; }

        /// <summary>
        /// 计划描述
        /// </summary>
        public string PlansDesc { get; set; }

        /// <summary>
        /// 补充说明
        /// </summary>
        public string PlansRemark { get; set; }

        /// <summary>
        /// 计划计算数据
        /// </summary>
        public string PlanComputionInfo { get; set; }

        /// <summary>
        /// 是否共享
        /// </summary>
        public bool Shared { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }
    }
}
