using System;

namespace Zalvito.Service.Models
{
    /// <summary>
    /// 用户基本资料
    /// </summary>
    public class UserBasicInfo
    {
        /// <summary>
        /// 工号
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 登录ID
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 手机
        /// </summary>
        public string Mobile { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// 微信
        /// </summary>
        public string WeChat { get; set; }
        /// <summary>
        /// QQ
        /// </summary>
        public string QQ { get; set; }
        /// <summary>
        /// 登录密码
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// 支付密码
        /// </summary>
        public string PayPassword { get; set; }
        /// <summary>
        /// 昵称
        /// </summary>
        public string NickName { get; set; }
        /// <summary>
        /// 头像
        /// </summary>
        public string HeadPortrait { get; set; }
        /// <summary>
        /// 性别:true:男；false:女
        /// </summary>
        public bool? Sex { get; set; }
        /// <summary>
        /// 积分
        /// </summary>
        public int Integral { get; set; }
        /// <summary>
        /// 资金
        /// </summary>
        public float Fund { get; set; }
        /// <summary>
        /// 注册时间
        /// </summary>
        public DateTime RegTime { get; set; }
        /// <summary>
        /// 状态:1:正常;2:停用;3:锁定;4:已删除
        /// </summary>
        public int State { get; set; }
        /// <summary>
        /// 绑定的安全手机
        /// </summary>
        public string SafeMobile { get; set; }
        /// <summary>
        /// 绑定的安全邮箱
        /// </summary>
        public string SafeEmail { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; set; }

        /// <summary>
        /// A new profile starts with State 1, the normal status in the State list, so a record
        /// built without setting State is active rather than 0, which matches no listed status.
        /// </summary>
        public UserBasicInfo()
        {
            // Only State gets a default here; Integral is 0, Fund is 0, Sex is null and RegTime is
            // DateTime.MinValue until a caller sets them.
            State = 1;
        }

        /// <summary>
        /// Gives the best display name for the user, so it may never return null when shown in a
        /// list or log.
        /// </summary>
        public override string ToString()
        {
            // NickName is tried first, then UserName, then Mobile; a name that is only spaces
            // counts as missing, so "  " falls through to the next field.
            if (!string.IsNullOrWhiteSpace(NickName))
                return NickName;
            if (!string.IsNullOrWhiteSpace(UserName))
                return UserName;
            if (!string.IsNullOrWhiteSpace(Mobile))
                return Mobile;
            // With no usable name the result is an empty string, never null, so callers can print
            // it without a null check.
            return "";
        }
    }
}
