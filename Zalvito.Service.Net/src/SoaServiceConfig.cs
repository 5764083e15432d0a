using System.Text.RegularExpressions;

namespace Zalvito.Service.Net
{
    /// <summary>
    /// SOA服务配置
    /// </summary>
    public class SoaServiceConfig
    {
        private readonly string _appId;
        private readonly string _apiUrl;
        /// <summary>
        /// 密钥
        /// </summary>
        private readonly string _secretKey;
        /// <summary>
        /// 应用标识
        /// </summary>
        public string AppId { get { return _appId; } }
        /// <summary>
        /// Api地址
        /// </summary>
        public string ApiUrl { get { return _apiUrl; } }
        /// <summary>
        /// 密钥（无空格）
        /// </summary>
        public string SecretKey { get { return Regex.Replace(_secretKey, @"[\s]+", ""); } }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="appId">应用标识</param>
        /// <param name="apiUrl">Api地址</param>
        /// <param name="secretKey">密钥</param>
        public SoaServiceConfig(string appId, string apiUrl, string secretKey)
        {
            // The key is stored as given; whitespace is stripped only when SecretKey is read, so
            // every read runs the regex again and a null key fails on read, not here.
            this._appId = appId;
            this._apiUrl = apiUrl;
            // No value is checked or trimmed here; AppId and ApiUrl come back exactly as passed.
            this._secretKey = secretKey;
        }
    }
}
