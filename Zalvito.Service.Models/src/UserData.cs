namespace Zalvito.Service.Models
{
    /// <summary>
    /// 当前登录的用户的相关授权服务统一上下文信息
    /// </summary>
    public class UserData
    {
        /// <summary>
        /// 构造的时候初始化最基本的信息
        /// </summary>
        /// <param name="loginInfo"></param>
        public UserData(UserCertificate loginInfo)
        {
            //登录凭证对象
            this.LoginInfo = loginInfo;
        }


        /// <summary>
        /// 用户登录的信息
        /// </summary>
        public UserCertificate LoginInfo { get; private set; }
    }
}
