namespace Zalvito.Service.Models
{
    /// <summary>
    /// Values start at 1, so a default of zero matches no product line.
    /// </summary>
    public enum SystemType
    {
        /// <summary>
        /// 文思
        /// </summary>
        WS = 1,

        /// <summary>
        /// 慧猫
        /// </summary>
        HM = 2,

        /// <summary>
        /// 七皮剑
        /// </summary>
        QPJQ = 3
    }

    /// <summary>
    /// Zero is offline payment, so an unset PayType reads as offline rather than as missing.
    /// </summary>
    public enum PayType
    {
        /// <summary>
        /// 线下支付
        /// </summary>
        OffLinePay = 0,
        /// <summary>
        /// 微信支付
        /// </summary>
        WxPay = 1,
        /// <summary>
        /// 支付宝支付
        /// </summary>
        AliPay = 2,
    }

    public enum PayMode
    {
        /// <summary>
        /// Zero pairs with PayType.OffLinePay.
        /// </summary>
        OffLine = 0,

        /// <summary>
        /// 应用内支付
        /// </summary>
        App = 1,
        /// <summary>
        /// 手机网站支付
        /// </summary>
        MobileWebsite = 2,
        /// <summary>
        /// 网站扫码支付
        /// </summary>
        Website = 3,
        /// <summary>
        /// 微信公众号支付
        /// </summary>
        WXGZH = 4,

    }

    /// <summary>
    /// Unknown is zero, so a new or unset order reads as Unknown until a state is assigned.
    /// </summary>
    public enum PayOrderState
    {
        Unknown = 0,

        Submitted = 1,

        Success = 2,

        Fail = 3,

        NotAuth = 4,

    }

}
