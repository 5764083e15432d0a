using System;
using Zalvito.Service.Net;

namespace Zalvito.Service.Models
{
    /// <summary>
    /// 反馈Model
    /// </summary>
    public class Feedback
    {
        /// <summary>
        /// 反馈记录ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 反馈类型
        /// </summary>
        /// <remarks>
        ///  0-意见反馈
        ///  1-问题反馈
        /// </remarks>
        public int FeedBackType { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 详情内容
        /// </summary>
        public string Body { get; set; }
        /// <summary>
        /// 图片地址
        /// </summary>
        public string ImgUrls { get; set; }
        /// <summary>
        /// 反馈时间
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 反馈用户ID
        /// </summary>
        public long? UID { get; set; }
        /// <summary>
        /// 联系方式
        /// </summary>
        public string Contracts { get; set; }
        /// <summary>
        /// 服务商-服务Id
        /// </summary>
        public int? SID { get; set; }
        /// <summary>
        /// 客户端类型
        /// </summary>
        /// <remarks>
        /// 1-AndroidAP; 2-iOSAP;
        /// 3-清洁智家-android;4-清洁智家-ios;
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
            // The five client fields come from the request, not from the caller, so they describe
            // the app that sent this feedback. A null clientInfo throws here before any field is
            // set, and a failure on a later property read leaves the earlier fields already
            // overwritten.
            this.IP = clientInfo.IP;
            this.AppCode = clientInfo.AppCode;
            // The enum is stored as its underlying number, so renumbering ActionClientInfo.AppType
            // members changes what AppType means in stored rows and in the values listed on that
            // property.
            this.AppType = (int)clientInfo.AppType;
            this.AppVersion = clientInfo.AppVersion;
            this.AppStore = clientInfo.AppStore;
        }
    }
}
