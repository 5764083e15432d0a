/*
 * Holds one saved login entry for the login window, covering server SID, account, password, token
 * pair, two flags, login time and remark, and converts it to and from JSON and XML. ToJson pairs
 * with LoadJson, and ToXml pairs with LoadXml. Each writer always emits SID, RemeberPassword,
 * AutoLogin and LoginTime, and adds the string fields only when they hold text, so each loader
 * reads the first four as required and the rest as optional. The password is written only while
 * RemeberPassword is true. Clone makes a separate instance with the same values, and ToString
 * shows the account.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Xml.Linq;

namespace Zalvito
{
    /// <summary>
    /// 登录窗口 信息
    /// </summary>
    public class LoginFormInfo
    {
        /// <summary>
        /// 构造LoginFormInfo
        /// </summary>
        /// <param name="sid">服务器SID</param>
        /// <param name="account">账号</param>
        /// <param name="password">密码</param>
        /// <param name="remebrPassword">记住密码</param>
        /// <param name="autoLogin">自动登录</param>
        public LoginFormInfo(int sid, string account, string password, bool remebrPassword = true, bool autoLogin = true)
        {
            this.SID = sid;
            this.Account = account;
            this.Password = password;
            this.RemeberPassword = remebrPassword;
            this.AutoLogin = autoLogin;
            // LoginTime is stamped with the local current time here; the parameterless constructor
            // leaves it at DateTime.MinValue until it is set or loaded.
            this.LoginTime = DateTime.Now;
        }

        /// <summary>
        /// 构造LoginFormInfo
        /// </summary>
        public LoginFormInfo()
        {
            // Both flags default to true, matching the optional parameters of the other
            // constructor, so an instance created before LoadJson or LoadXml starts in the same
            // state.
            this.RemeberPassword = true;
            this.AutoLogin = true;
        }

        /// <summary>
        /// 服务器SID
        /// </summary>
        public int SID { get; set; }

        /// <summary>
        /// 账号
        /// </summary>
        public string Account { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Token
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// TokenSecret
        /// </summary>
        public string TokenSecret { get; set; }

        /// <summary>
        /// 记住密码
        /// </summary>
        public bool RemeberPassword { get; set; }

        /// <summary>
        /// 自动登录
        /// </summary>
        public bool AutoLogin { get; set; }

        /// <summary>
        /// 登录时间
        /// </summary>
        public DateTime LoginTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 转换为Json对象
        /// </summary>
        /// <returns>返回json对象</returns>
        public JObject ToJson()
        {
            JObject json = new JObject();
            // These four keys are always written because LoadJson unwraps them as required values.
            json["SID"] = SID;
            json["RemeberPassword"] = RemeberPassword;
            json["AutoLogin"] = AutoLogin;
            json["LoginTime"] = LoginTime;
            // Whitespace-only strings are skipped, so an Account of "  " produces no key at all.
            if (!string.IsNullOrWhiteSpace(Account))
                json["Account"] = Account;
            // With RemeberPassword false the password is left out, so it cannot be restored from
            // this JSON.
            if (RemeberPassword && !string.IsNullOrWhiteSpace(Password))
                json["Password"] = Password;
            if (!string.IsNullOrWhiteSpace(Token))
                json["Token"] = Token;
            if (!string.IsNullOrWhiteSpace(TokenSecret))
                json["TokenSecret"] = TokenSecret;
            // Remark is tested only against null, so an empty remark is still written, unlike the
            // other strings.
            if (Remark != null)
                json["Remark"] = Remark;
            return json;
        }

        /// <summary>
        /// 加载Json
        /// </summary>
        /// <param name="json">json</param>
        public void LoadJson(JObject json)
        {
            // The four required fields are unwrapped with .Value, matching what ToJson always
            // writes; the string fields are read with null passed as the fallback.
            this.SID = json.GetIntValue("SID").Value;
            this.RemeberPassword = json.GetBoolValue("RemeberPassword").Value;
            this.AutoLogin = json.GetBoolValue("AutoLogin").Value;
            this.LoginTime = json.GetDateTimeValue("LoginTime").Value;
            this.Account = JsonExtensions.GetValue(json, "Account", null);
            this.Password = JsonExtensions.GetValue(json, "Password", null);
            this.Token = JsonExtensions.GetValue(json, "Token", null);
            this.TokenSecret = JsonExtensions.GetValue(json, "TokenSecret", null);
            this.Remark = JsonExtensions.GetValue(json, "Remark", null);
        }

        /// <summary>
        /// 转换为XML
        /// </summary>
        /// <returns>XML</returns>
        public XElement ToXml()
        {
            // LoginTime is formatted to whole seconds, so milliseconds are lost on a round trip
            // through LoadXml.
            XElement xml = new XElement(nXYdefqsw8Am6uFlil.UuC3Dekl6GON997Zri.beamYaPgPG(802), new XAttribute("SID", this.SID),
                new XAttribute("RemeberPassword", this.RemeberPassword),
                new XAttribute("AutoLogin", this.AutoLogin),
                new XAttribute("LoginTime", this.LoginTime.ToString("yyyy-MM-dd HH:mm:ss")));
            if (!string.IsNullOrWhiteSpace(Account))
                xml.Add(new XAttribute("Account", this.Account));
            // The optional attributes follow the same omission rules as ToJson.
            if (RemeberPassword && !string.IsNullOrWhiteSpace(Password))
                xml.Add(new XAttribute("Password", this.Password));
            if (!string.IsNullOrWhiteSpace(Token))
                xml.Add(new XAttribute("Token", this.Token));
            if (!string.IsNullOrWhiteSpace(TokenSecret))
                xml.Add(new XAttribute("TokenSecret", this.TokenSecret));
            if (Remark != null)
                xml.Add(new XAttribute("Remark", this.Remark));
            return xml;
        }

        /// <summary>
        /// 加载Xml
        /// </summary>
        /// <param name="xml">xml</param>
        public void LoadXml(XElement xml)
        {
            // XElement.Attribute returns null for a missing attribute, so any absent required
            // attribute raises NullReferenceException. Convert.ToBoolean accepts the "True" or
            // "False" text that XAttribute writes, and Convert.ToDateTime parses the stored time
            // text using the current culture.
            this.SID = Convert.ToInt32(xml.Attribute("SID").Value);
            this.RemeberPassword = Convert.ToBoolean(xml.Attribute("RemeberPassword").Value);
            this.AutoLogin = Convert.ToBoolean(xml.Attribute("AutoLogin").Value);
            this.LoginTime = Convert.ToDateTime(xml.Attribute("LoginTime").Value);
            this.Account = xml.GetAttributeValue("Account");
            this.Password = xml.GetAttributeValue("Password");
            this.Token = xml.GetAttributeValue("Token");
            this.TokenSecret = xml.GetAttributeValue("TokenSecret");
            this.Remark = xml.GetAttributeValue("Remark");
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns>LoginFormInfo</returns>
        public LoginFormInfo Clone()
        {
            // Every field is a value type or an immutable string, so a member-by-member copy
            // yields an instance whose later changes do not affect the original.
            return new LoginFormInfo()
            {
                SID = this.SID,
                Account = this.Account,
                Password = this.Password,
                Token = this.Token,
                TokenSecret = this.TokenSecret,
                RemeberPassword = this.RemeberPassword,
                AutoLogin = this.AutoLogin,
                LoginTime = this.LoginTime,
                Remark = this.Remark
            };
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns>Account</returns>
        public override string ToString()
        {
            // Returns null when Account was never set, as after the parameterless constructor.
            return this.Account;
        }
    }
}
