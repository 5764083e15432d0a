using System;

namespace Zalvito.Service.Models
{
    /// <summary>
    /// web站点广告配置
    /// </summary>
    public class Adconfig
    {
        public string ID { get; set; }
        /// <summary>
        /// 站点名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 广告尺寸
        /// </summary>
        public string Size { get; set; }
        /// <summary>
        /// 广告图片配置
        /// </summary>
        public string Logo { get; set; }
        /// <summary>
        /// 广告点击跳转的连接
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// 广告备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 广告投放者备注
        /// </summary>
        public string Bigad { get; set; }
    }
    /// <summary>
    /// 域名指向配置
    /// </summary>
    public class HoradConfig
    {
        public string ID { get; set; }
        /// <summary>
        /// 域名别称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 跳转类型
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// 跳转参数
        /// </summary>
        public string Data { get; set; }
        /// <summary>
        /// 广告备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 广告投放者备注
        /// </summary>
        public string Bigad { get; set; }

    }

    public class AgentSalesConfig
    {
        public string RechargeFreeList { get; set; }
        public int AllowRechargeFree { get; set; }

        public string AgentAuthRemark { get; set; }
    }
    // 实体文章价格配置类
    public class ArticleServicePrice
    {
        // 支付宝支付渠道折扣价
        public decimal? AliPayTypeDisPrice { get; set; }
        // 支付宝支付渠道描述
        public string AliPayTypeDesc { get; set; }
        // 微信支付渠道折扣价
        public decimal? WxPayTypeDisPrice { get; set; }
        // 微信支付渠道描述
        public string WxPayTypeDesc { get; set; }
        // 线下支付渠道折扣价
        public decimal? OffLinePayTypeDisPrice { get; set; }
        // 线下支付渠道描述
        public string OffLinePayTypeDesc { get; set; }
    }

    // 代理商购彩折扣参数配置
    public class DiscountParamesConfig
    {
        // 购彩折扣参参数名称
        public string ParamesValueName { get; set; }
        // 购彩折扣值
        public string ParamesValue { get; set; }
        // 购彩折扣参备注
        public string Remark { get; set; }
        // 购彩折扣值
        public decimal Discount { get; set; }
        
    }

    public class LotteryPlanBasicShareInfo
    {
        public string ID { get; set; }
        public long UID { get; set; }
        public int SID { get; set; }
        public DateTime CreateTime { get; set; }
        public Nullable<DateTime> UpdateTime { get; set; }
        public string VCode { get; set; }
        public string TeamName { get; set; }
        public string Contact { get; set; }
        public int State { get; set; }
    }

    public class LotteryPlanShareInfo : LotteryPlanBasicShareInfo
    {
        public string PlanComputionInfo { get; set; }
    }


    /// <summary>
    /// 资讯消息类
    /// </summary>
    public class News
    {
        public Uri NewsUrl { get; set; }
        public int NewsWidth { get; set; }
        public int NewsHeight { get; set; } 
    }

    // 订单查询状态
    public class OrderQueryState
    {
        public string Msg { get; set; }

        public int OrderCode { get; set; }

        public string OrderState { get; set; }
    }
}
