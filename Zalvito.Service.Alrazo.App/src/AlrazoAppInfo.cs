using Zalvito.Service.Models;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Zalvito.Service.Alrazo.App
{
    /// <summary>
    /// 客戶端應用程式啟動訊息
    /// </summary>
    public class ClientAppInfo
    {
        /// <summary>
        /// 應用程式名稱
        /// </summary>
        public string AppName { get; private set; }
        /// <summary>
        /// 應用程式代碼
        /// </summary>
        public string AppCode { get; private set; }
        /// <summary>
        /// 應用程式版本
        /// </summary>
        public Version AppVersion { get; private set; }
        /// <summary>
        /// 組織名稱
        /// </summary>
        public string CompanyName { get; private set; }
        /// <summary>
        /// 組織代號
        /// </summary>
        public string CompanyCode { get; private set; }
        /// <summary>
        /// 應用程式授權商稱
        /// </summary>
        public string AppBrand { get; private set; }
        /// <summary>
        /// 應用授權賈代碼
        /// </summary>
        public string AppBrandCode { get; private set; }
        /// <summary>
        /// 應用程式類型(1.桌面,2.Silverlight,3.Web)
        /// </summary>
        public int AppType { get; private set; }
        /// <summary>
        /// 應用程式來源
        /// </summary>
        public string AppStore { get; private set; }
        /// <summary>
        /// 入口網站地址
        /// </summary>
        public string IdxUrl { get; private set; }
        public string ServiceUrl { get; set; }
        /// <summary>
        /// 連接官網地址
        /// </summary>
        public string OfficialUrl { get; set; }
        /// <summary>
        /// 客服標題
        /// </summary>
        public string CSTitle { get; set; }
        /// <summary>
        /// 客服地址
        /// </summary>
        public string CSUrl { get; set; }

        /// <summary>
        /// 支援的支付模式
        /// </summary>
        public List<PayType> PayType { get; set; }

        public ClientAppInfo(XElement config)
        {
            // config.Element returns null for a missing element, so each of these ten elements
            // must be present or construction fails. ServiceUrl, OfficialUrl, CSTitle, CSUrl and
            // PayType are not read here and stay null until set.
            AppName = config.Element("AppName").Value;
            AppCode = config.Element("AppCode").Value;
            // Version.Parse needs two to four dot-separated numbers, for example "1.2.3", and
            // throws otherwise.
            AppVersion = Version.Parse(config.Element("AppVersion").Value);
            AppBrand = config.Element("AppBrand").Value;
            AppBrandCode = config.Element("AppBrandCode").Value;
            CompanyName = config.Element("CompanyName").Value;
            CompanyCode = config.Element("CompanyCode").Value;
            // Must be numeric text (1 desktop, 2 Silverlight, 3 Web), or Convert.ToInt32 throws.
            AppType = Convert.ToInt32(config.Element("AppType").Value);
            AppStore = config.Element("AppStore").Value;
            IdxUrl = config.Element("IdxUrl").Value;
        }

        public override string ToString()
        {
            // For example "Trader_1.2.3".
            return this.AppName + "_" + this.AppVersion.ToString();
        }

    }

    public class ClientAppSession
    {
        /// <summary>
        /// 用戶獨特的設定路徑
        /// </summary>
        public string UserSettingDirectoryPath { get; private set; }
        /// <summary>
        /// 玩家編號
        /// </summary>

        public long UID { get; set; }
        /// <summary>
        /// 玩家帳號
        /// </summary>
        public string Account { get; set; }
        /// <summary>
        /// 標準暱稱
        /// </summary>
        public string NickName { get; set; }
        //投資人授權狀態券商授權狀況(1:廣告模式,2:行情授權,3交易授權)
        public int? AuthType { get; set; }

        /// <summary>
        /// 授權書描述
        /// </summary>
        public string AuthTypeName { get; set; }
           
        /// <summary>
        /// 授權期限 
        /// </summary>
        public DateTime? AuthExpiration { get; set; }
        /// <summary>
        /// 登入紀錄-登錄IP
        /// </summary>
        public string LastLoginIP { get; set; }
        /// <summary>
        /// 登入紀錄-登錄時間
        /// </summary>
        public DateTime? LastLoginTime { get; set; }
        /// <summary>
        /// 當次登入授權字串
        /// </summary>
        public string Token { get; set; }

        public string TokenSecret { get; set; }

        /// <summary>
        /// Built from the server's login reply; also creates the per-user settings folder on disk.
        /// </summary>
        public ClientAppSession(string account, string signSecret, Newtonsoft.Json.Linq.JToken loginResponseData, string appSettingDirectoryPath)
        {
            Account = account;
            // UID must be in the reply: reading .Value on a missing value throws, and the settings
            // folder is named by it.
            UID = loginResponseData.GetInt64Value("UID").Value;
            NickName = loginResponseData.GetValue("NickName");
            AuthType = loginResponseData.GetIntValue("AuthType");
            // 授權方式:0甲類 1乙類 2丙類
            AuthTypeName = loginResponseData.GetValue("AuthTypeName");
            AuthExpiration = loginResponseData.GetDateTimeValue("AuthExpiration");
            LastLoginIP = loginResponseData.GetValue("LastLoginIP");
            LastLoginTime = loginResponseData.GetDateTimeValue("LastLoginTime");
            Token = loginResponseData.GetValue("Token");

            // Derived from this login's Token followed by signSecret, so it must be recomputed
            // whenever Token is replaced.
            TokenSecret =Cryptography.EncryptSHA256(Token + signSecret);

            // TrimEnd drops backslashes at the end of the given path, so a share's leading "\\"
            // stays. The verbatim @"\\" adds two backslash characters, so "C:\App\" with UID 42
            // gives "C:\App\\42\\".
            UserSettingDirectoryPath = appSettingDirectoryPath.TrimEnd(new char[] { '\\' }) + @"\\" + UID.ToString() + @"\\";
            if (!System.IO.Directory.Exists(UserSettingDirectoryPath))
            {
                System.IO.Directory.CreateDirectory(UserSettingDirectoryPath);
            }


        }
    }
}
