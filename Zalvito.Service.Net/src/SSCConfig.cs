using System;

namespace Zalvito.Service.Net
{
    /// <summary>
    /// SSC配置
    /// </summary>
    public class SSCConfig
    {
        /// <summary>
        /// access密钥
        /// </summary>
        public string AccessSecret { get; set; }
        /// <summary>
        /// 时间戳偏差，规定时间戳与当前服务器时间的时间偏差
        /// </summary>
        public TimeSpan TimeStampDeviation { get; set; }
    }
}
