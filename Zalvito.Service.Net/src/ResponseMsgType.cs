namespace Zalvito.Service.Net
{
    /// <summary>
    /// 响应消息类型
    /// </summary>
    public class ResponseMsgType
    {
        /// <summary>
        /// 不提示
        /// </summary>
        public const int NoTip = -1;
        /// <summary>
        /// 普通提示
        /// </summary>
        public const int NormalTip = 0;
        /// <summary>
        /// 盒子提示
        /// </summary>
        public const int BoxTip = 1;
        /// <summary>
        /// 购买提示
        /// </summary>
        public const int BuyTip = 2;
        /// <summary>
        /// 联系提示
        /// </summary>
        public const int ContactTip = 3;
        /// <summary>
        /// 详情提示
        /// </summary>
        public const int DetailsTip = 4;
        /// <summary>
        /// 升级提示
        /// </summary>
        public const int UpgradeTip = 5;
        /// <summary>
        /// URL提示
        /// </summary>
        public const int UrlTip = 6;
        /// <summary>
        /// 分享提示
        /// </summary>
        public const int ShareTip = 7;
        /// <summary>
        ///充值提示
        /// </summary>
        public const int RechargeTip = 8;
        /// <summary>
        /// 欢迎提示
        /// </summary>
        public const int WelcomeTip = 9;
    }
}
