using System;
using Zalvito.Service.Net;

namespace Zalvito.Service.Models
{
    /// <summary>
    /// 短信Model
    /// </summary>
    public class SmsNote
    {
        /// <summary>
        /// 记录ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 手机号
        /// </summary>
        public string Mobile { get; set; }
        /// <summary>
        /// 短信内容
        /// </summary>
        public string BodyContent { get; set; }
        /// <summary>
        /// 发送状态
        /// </summary>
        /// <remarks>
        /// 0-未发送
        /// 1-已发送
        /// 2-已回应
        /// 3-发送失败
        /// </remarks>
        public int SendState { get; set; }
        /// <summary>
        /// 发送时间
        /// </summary>
        public DateTime SendTime { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 服务商-服务Id
        /// </summary>
        public int? SID { get; set; }
        /// <summary>
        /// 应用端类型
        /// </summary>
        /// <remarks>
        /// 1-AndroidAP; 2-iOSAP
        /// 3-清洁智家-android
        /// 4-清洁智家-ios
        /// </remarks>
        public int AppType { get; set; }
        /// <summary>
        /// 应用代码
        /// </summary>
        public string AppCode { get; set; }
        /// <summary>
        /// 应用版本
        /// </summary>
        public string AppVersion { get; set; }
        /// <summary>
        /// 应用市场
        /// </summary>
        public string AppStore { get; set; }
        /// <summary>
        /// IP
        /// </summary>
        public string IP { get; set; }
        /// <summary>
        /// 装载 ActionClientInfo 信息
        /// </summary>
        /// <param name="clientInfo"></param>
        public void LoadClientInfo(ActionClientInfo clientInfo)
        {
            // Copies the requesting client's details onto the message record; the other fields
            // such as Mobile, SendState and SendTime are left untouched. A null clientInfo throws
            // on this first read.
            this.IP = clientInfo.IP;
            this.AppCode = clientInfo.AppCode;
            // Stored as the enum's integer value, so the numbering listed on AppType must stay in
            // step with ActionClientInfo's enum.
            this.AppType = (int)clientInfo.AppType;
            this.AppVersion = clientInfo.AppVersion;
            this.AppStore = clientInfo.AppStore;
        }
    }
}
