namespace Zalvito.Service.Net
{
    /// <summary>
    /// 响应编码
    /// </summary>
    public class ResponseCode
    {
        /// <summary>
        /// 请求返回正常
        /// </summary>
        public const string Suc = "Suc";
        /// <summary>
        /// 请求返回失败
        /// </summary>
        public const string Fail = "Fail";
        /// <summary>
        /// 系统错误
        /// </summary>
        public const string AppError = "AppError";
        /// <summary>
        /// 请求缺少必须的参数
        /// </summary>
        public const string ArgumentError = "ArgumentError";
        /// <summary>
        /// 服务端错误
        /// </summary>
        public const string ServerError = "ServerError";
        /// <summary>
        /// 需要登录
        /// </summary>
        public const string NeedLogin = "NeedLogin";
        /// <summary>
        /// 下线
        /// </summary>
        public const string Offline = "Offline";
        /// <summary>
        /// 被强制下线
        /// </summary>
        public const string PushedOffline = "PushedOffline";
        /// <summary>
        /// 存在账号
        /// </summary>
        public const string ExistentAccount = "ExistentAccount";
        /// <summary>
        /// 不存在账号
        /// </summary>
        public const string InexistentAccount = "InexistentAccount";
        /// <summary>
        /// 账号密码错误
        /// </summary>
        public const string ErrorAccountPwd = "ErrorAccountPwd";
        /// <summary>
        /// 存在微信绑定
        /// </summary>
        public const string ExistentWeChatBind = "ExistentWeChatBind";
        /// <summary>
        /// 没有微信绑定
        /// </summary>
        public const string NeedWeChatBind = "NeedWeChatBind";
    }
}
