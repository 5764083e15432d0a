namespace Zalvito.Service.Models
{
    /// <summary>
    /// 用户服务计费
    /// </summary>
    public class UserServicePrice
    {
        /// <summary>
        /// 计费ID
        /// </summary>
        public int PID { get; set; }

        /// <summary>
        /// 服务ID
        /// </summary>
        public int SID { get; set; }

        /// <summary>
        /// 授权类型ID
        /// </summary>
        public int AuthType { get; set; }

        /// <summary>
        /// 授权类型名称
        /// </summary>
        public string AuthTitle { get; set; }

        /// <summary>
        /// 原价
        /// </summary>
        public float OriginalCost { get; set; }

        /// <summary>
        /// 服务费
        /// </summary>
        public float Cost { get; set; }

        /// <summary>
        /// 代理商服务费
        /// </summary>
        public float? AgentCost { get; set; }

        /// <summary>
        /// 购买类型描述
        /// </summary>
        public string AuthTypeDesc { get; set; }

        /// <summary>
        /// 购买类型
        /// </summary>
        public UserAuth.PurchaseType PurchaseType { get; set; }

        /// <summary>
        /// 是否可以线上购买
        /// </summary>
        public bool CanBuyOnline { get; set; }

        /// <summary>
        /// 已兑换积分
        /// </summary>
        public int ExchangedIntegrals { get; set; }

        /// <summary>
        /// 积分兑换的金额
        /// </summary>
        public float ExchangedIntegralCost { get; set; }

        /// <summary>
        /// 折扣描述
        /// </summary>
        public string DiscountDesc { get; set; }

        /// <summary>
        /// 支付宝折扣金额
        /// </summary>
        public float AliPayTypeDisPrice { get; set; }

        /// <summary>
        /// 支付宝支付类型折扣描述
        /// </summary>
        public string AliPayTypeDesc { get; set; }

        /// <summary>
        /// 微信支付折扣金额
        /// </summary>
        public float WxPayTypeDisPrice { get; set; }

        /// <summary>
        /// 微信支付类型折扣描述
        /// </summary>
        public string WxPayTypeDesc { get; set; }

        /// <summary>
        /// 线下支付折扣金额
        /// </summary>
        public float OffLinePayTypeDisPrice { get; set; }

        /// <summary>
        /// 线下支付类型折扣描述
        /// </summary>
        public string OffLinePayTypeDesc { get; set; }
    }
}
