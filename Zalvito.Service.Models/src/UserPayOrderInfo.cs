using System;

namespace Zalvito.Service.Models
{
    /// <summary>
    /// 用户支付订单信息
    /// </summary>
    public class UserPayOrderInfo
    {
        /// <summary>
        /// 内部订单号
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public long UID { get; set; }

        /// <summary>
        /// 订单费用
        /// </summary>
        public float Cost { get; set; }

        /// <summary>
        /// 商品类型
        /// </summary>
        public int GoodsType { get; set; }

        /// <summary>
        /// 商品ID
        /// </summary>
        public int? GoodsID { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string GoodsName { get; set; }

        /// <summary>
        /// 商品说明
        /// </summary>
        public string GoodsInfo { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public int PayType { get; set; }

        /// <summary>
        /// 支付模式
        /// </summary>
        public int PayMode { get; set; }

        /// <summary>
        /// 支付应用ID
        /// </summary>
        public string PayAppID { get; set; }

        /// <summary>
        /// 支付服务订单号
        /// </summary>
        public string PayOrderID { get; set; }

        /// <summary>
        /// 支付扩展记录信息
        /// </summary>
        public string PayExtendInfo { get; set; }

        /// <summary>
        /// 支付状态
        /// </summary>
        public string PayState { get; set; }

        /// <summary>
        /// 下订单时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime? UpdateTime { get; set; }

        /// <summary>
        /// 订单状态
        /// </summary>
        public PayOrderState State { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; set; }
    }
}
