namespace Zalvito.Service.Net
{
    /// <summary>
    /// 客户端类型
    /// </summary>
    public enum ClientAppType
    {
        /// <summary>
        /// 桌面
        /// </summary>
        Desktop = 1,
        Silverlight = 2,
        Web = 3
    }
    /// <summary>
    /// 请求的客户端信息
    /// </summary>
    public class ActionClientInfo
    {
        /// <summary>
        /// IP
        /// </summary>
        public string IP { get; set; }
        /// <summary>
        /// 应用代码
        /// </summary>
        public string AppCode { get; set; }
        /// <summary>
        /// 客户端类型
        /// </summary>
        public ClientAppType AppType { get; set; }
        /// <summary>
        /// 应用版本
        /// </summary>
        public string AppVersion { get; set; }
        /// <summary>
        /// 应用市场
        /// </summary>
        public string AppStore { get; set; }
    }
}
