namespace Zalvito.Service.Models
{
    /// <summary>
    /// 无线路定制用户扩展对象
    /// </summary>
    public class UserWithServiceAuth
    {
        /// <summary>
        /// 全局用户（阶段一要求必须拥有）
        /// </summary>
        public long UID { get; set; }

        /// <summary>
        /// 域用户(新用户默认空字符串)
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 移动电话
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// 电子邮箱
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// WeChat
        /// </summary>
        public string WeChat { get; set; }

        /// <summary>
        /// QQ
        /// </summary>
        public string QQ { get; set; }

        /// <summary>
        /// 用户密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 昵称
        /// </summary>
        public string NickName { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public string HeadPortrait { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public bool? Sex { get; set; }

        /// <summary>
        /// 积分
        /// </summary>
        public int Integral { get; set; }

        /// <summary>
        /// 余额
        /// </summary>
        public float Fund { get; set; }

        /// <summary>
        /// 注册时间
        /// </summary>
        public System.DateTime RegTime { get; set; }

        /// <summary>
        /// 账户状态
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; set; }

        /// <summary>
        /// 服务类型（阶段一要求必须拥有）
        /// </summary>
        public int SID { get; set; }

        /// <summary>
        /// 认证类型0:审核中1:通过2:不通过
        /// </summary>
        public int? AuthType { get; set; }

        /// <summary>
        /// 认证可用时间
        /// </summary>
        public System.DateTime? AuthExpiration { get; set; }

        /// <summary>
        /// 父级用户ID（当前系统认为只会有一个父级）
        /// </summary>
        public long? PUID { get; set; }

        /// <summary>
        /// 重写ToString方法
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The display name falls back in a fixed order: NickName, then UserName, then Mobile.
            // Reordering these checks changes which name users see. IsNullOrWhiteSpace treats
            // null, "" and whitespace-only values such as "  " as missing. This matters because
            // UserName may hold an empty string for new users.
            if (!string.IsNullOrWhiteSpace(NickName))
                return NickName;
            if (!string.IsNullOrWhiteSpace(UserName))
                return UserName;
            // Mobile is the last fallback. Email, WeChat and QQ are never used for display.
            if (!string.IsNullOrWhiteSpace(Mobile))
                return Mobile;
            // When all three are missing, this returns an empty string rather than null, so
            // callers can use the result without a null check.
            return "";
        }
    }
}
