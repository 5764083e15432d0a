using System;
using Zalvito.Service.Net;

namespace Zalvito.Service.Models
{
    /// <summary>
    /// 用户密码修改Model
    /// </summary>
    public class UserPwdUpdateNote
    {
        /// <summary>
        /// 密码修改记录ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public long UID { get; set; }
        /// <summary>
        /// 旧密码密文
        /// </summary>
        public string OldPwd { get; set; }
        /// <summary>
        /// 新密码密文
        /// </summary>
        public string NewPwd { get; set; }
        /// <summary>
        /// 密码修改时间
        /// </summary>
        public DateTime UpdateTime { get; set; }
        /// <summary>
        /// 密码修改方式
        /// </summary>
        /// <remarks>
        /// 0-用户操作更新
        /// 1-平台管理员重置
        /// </remarks>
        public int UpdateType { get; set; }
        /// <summary>
        /// 管理员ID
        /// </summary>
        public int? AdminID { get; set; }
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
        /// 装载客户端信息
        /// </summary>
        /// <param name="clientInfo"></param>
        public void LoadClientInfo(ActionClientInfo clientInfo)
        {
            // Records which client and address the password change came through; call this before
            // saving so the note is not stored with null app fields and AppType 0. A null
            // clientInfo throws before anything is copied.
            this.IP = clientInfo.IP;
            this.AppCode = clientInfo.AppCode;
            // AppType keeps only the numeric enum value, so the 1 to 4 meanings on the property
            // depend on the enum keeping those numbers.
            this.AppType = (int)clientInfo.AppType;
            this.AppVersion = clientInfo.AppVersion;
            this.AppStore = clientInfo.AppStore;
        }
    }
}
