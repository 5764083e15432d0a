namespace Zalvito.Service.Net
{
    /// <summary>
    /// 请求参数键常量
    /// </summary>
    public static class RequestParamKey
    {
        #region 公共参数
        /// <summary>
        /// Action 接口名称（固定）
        /// </summary>
        public const string ACTION = "Action";

        /// <summary>
        /// 业务数据参数键.JSON格式
        /// </summary>
        public const string DATA = "Data";

        /// <summary>
        /// Data要参与签名参数
        /// </summary>
        public const string SIGN = "Sign";

        /// <summary>
        /// 创建者登录名（职员/VIP商家）
        /// </summary>
        public const string USERNAME = "UserName";

        /// <summary>
        /// 登录账户名
        /// </summary>
        public const string ACCOUNT = "Account";

        /// <summary>
        /// 登录密码
        /// </summary>
        public const string PWD = "Pwd";

        /// <summary>
        /// 旧密码
        /// </summary>
        public const string OLDPWD = "OldPwd";

        /// <summary>
        /// 新密码
        /// </summary>
        public const string NEWPWD = "NewPwd";

        /// <summary>
        /// 会话标识
        /// </summary>
        public const string SID = "SID";

        /// <summary>
        /// 客户端身份标识
        /// </summary>
        public const string CLIENTID = "ClientID";

        /// <summary>
        /// 客户端名称
        /// </summary>
        public const string CLIENTNAME = "ClientName";

        /// <summary>
        /// 应用程序类型
        /// </summary>
        public const string APPTYPE = "AppType";

        /// <summary>
        /// 应用程序编码
        /// </summary>
        public const string APPCODE = "AppCode";

        /// <summary>
        /// 应用程序版本
        /// </summary>
        public const string APPVERSION = "AppVersion";

        /// <summary>
        /// 登录信息JSON格式
        /// </summary>
        public const string LOGININFO = "LoginInfo";

        /// <summary>
        /// 临时授权Token
        /// </summary>
        public const string TEMPTOKEN = "TempToken";

        /// <summary>
        /// 访问授权Token
        /// </summary>
        public const string TOKEN = "Token";

        /// <summary>
        /// Token签名
        /// </summary>
        public const string TOKENSECRET = "TokenSecret";

        /// <summary>
        /// 全局用户标识
        /// </summary>
        public const string UID = "UID";

        /// <summary>
        /// 校验码标识
        /// </summary>
        public const string CODEID = "CodeID";

        /// <summary>
        /// 图形校验码
        /// </summary>
        public const string IMGCODE = "ImgCode";

        /// <summary>
        /// 描述
        /// </summary>
        public const string DESC = "Desc";

        /// <summary>
        /// 备注
        /// </summary>
        public const string REMARK = "Remark";


        /// <summary>
        /// 说说
        /// </summary>
        public const string REMARKS = "Remarks";

        /// <summary>
        /// 搜索关键字
        /// </summary>
        public const string KEYWORDS = "Keywords";

        /// <summary>
        /// 上次看的位置
        /// </summary>
        public const string LASTPOINT = "LastPoint";

        /// <summary>
        /// 是否有更多
        /// </summary>
        public const string HASMORE = "HasMore";

        /// <summary>
        /// 代理公司ID
        /// </summary>
        public const string AGENTID = "AgentID";

        /// <summary>
        /// 认证标题
        /// </summary>
        public const string AUTHTITLE = "AuthTitle";

        /// <summary>
        /// 认证类型
        /// </summary>
        public const string AUTHTYPE = "AuthType";

        /// <summary>
        /// 认证简介
        /// </summary>
        public const string AUTHTYPEDESC = "AuthTypeDesc";

        /// <summary>
        /// 认证类型名
        /// </summary>
        public const string AUTHTYPENAME = "AuthTypeName";

        /// <summary>
        /// 租用价格列表 index1:月租 2:季租 3:年租
        /// </summary>
        public const string PRICELIST = "PriceList";

        /// <summary>
        /// 用户积分
        /// </summary>
        public const string USERINTEGRAL = "UserIntegral";

        /// <summary>
        /// 用户本次积分消费
        /// </summary>
        public const string USERINTEGRALCOST = "UserIntegralCost";

        /// <summary>
        /// 商品类型
        /// </summary>
        public const string GOODSTYPE = "GoodsType";

        /// <summary>
        /// 商品ID
        /// </summary>
        public const string GOODSID = "GoodsID";

        /// <summary>
        /// 分组
        /// </summary>
        public const string GROUP = "Group";

        /// <summary>
        /// 总数
        /// </summary>
        public const string COUNT = "Count";

        /// <summary>
        /// 当前页码
        /// </summary>
        public const string PAGE = "Page";

        /// <summary>
        /// 总页码
        /// </summary>
        public const string PAGECOUNT = "PageCount";

        /// <summary>
        /// 总金额
        /// </summary>
        public const string AMOUNT = "Amount";

        /// <summary>
        /// 列表
        /// </summary>
        public const string LIST = "List";

        /// <summary>
        /// 通知站点信息
        /// </summary>
        public const string NOTICESITEINFO = "NoticeSiteInfo";

        /// <summary>
        /// 站点名
        /// </summary>
        public const string SITENAME = "SiteName";

        /// <summary>
        /// 站点URL
        /// </summary>
        public const string SITEURL = "SiteUrl";

        /// <summary>
        /// 用户数
        /// </summary>
        public const string USERCOUNT = "UserCount";

        /// <summary>
        /// 级别
        /// </summary>
        public const string GRADE = "Grade";

        /// <summary>
        /// 站点类型
        /// </summary>
        public const string SITETYPE = "SiteType";

        /// <summary>
        /// 手机号
        /// </summary>
        public const string MOBILE = "Mobile";

        /// <summary>
        /// 短信验证码(手机)
        /// </summary>
        public const string SMSCODE = "SMSCode";

        /// <summary>
        /// 短信验证码(邮箱)
        /// </summary>
        public const string VCODE = "VCode";

        /// <summary>
        /// 客户端所在应用市场编码
        /// </summary>
        public const string APPSTORE = "AppStore";

        /// <summary>
        /// 时间戳,转int
        /// </summary>
        public const string TIMESTAMP = "TimeStamp";

        /// <summary>
        /// 标题
        /// </summary>
        public const string TITLE = "Title";

        /// <summary>
        /// 消息
        /// </summary>
        public const string MESSAGE = "Message";

        /// <summary>
        /// 订单ID
        /// </summary>
        public const string ORDERID = "OrderID";

        /// <summary>
        /// 开发就应用ID
        /// </summary>
        public const string APPID = "AppID";

        /// <summary>
        /// 支付标识(调用系统的支付统一标识，可以保证一个“产品”在任何场景下都不会被重复支付)
        /// </summary>
        public const string PID = "PID";

        /// <summary>
        /// 支付类型(alipay,wx)
        /// </summary>
        public const string PAYTYPE = "PayType";

        /// <summary>
        /// 支付方式(ALIPAY-APP)
        /// </summary>
        public const string PAYMODE = "PayMode";

        /// <summary>
        /// 安全手机号
        /// </summary>
        public const string SAFEMOBILE = "SafeMobile";

        /// <summary>
        /// 计划任务ID
        /// </summary>
        public const string PLANID = "PlanID";

        /// <summary>
        /// 天数
        /// </summary>
        public const string DAYS = "Days";

        /// <summary>
        /// 系统类型（IOS,ANDROID,WINPHONE,PC）
        /// </summary>
        public const string SYSTEMTYPE = "SystemType";

        /// <summary>
        /// Holds the same text as TIMESTAMP, so both keys name one request field; setting both in
        /// one dictionary writes the same key twice, and a dictionary Add would throw on the
        /// duplicate.
        /// </summary>
        public const string AppTIMESTAMP = "TimeStamp";

        /// <summary>
        /// Request field name for a version value; it is a separate key from APPVERSION, so the two
        /// are never interchangeable.
        /// </summary>
        public const string VERSION = "Version";

        /// <summary>
        /// The field name sent is "IsClear", which is not the constant's name; code that searches
        /// for the wire text must look for "IsClear".
        /// </summary>
        public const string ISCLARE = "IsClear";

        /// <summary>
        /// The wire text is "CPType" in upper case, unlike the constant's mixed-case name; the
        /// server sees only the string, so its casing must not change.
        /// </summary>
        public const string CpType = "CPType";

       /// <summary>
       /// Request field name for a cost value; it is separate from USERINTEGRALCOST and AMOUNT, so
       /// renaming any of these three changes a different field on the wire.
       /// </summary>
       public const string COST = "Cost";
        #endregion

        #region 通行证系统参数
        /// <summary>
        /// 通行证ID
        /// </summary>
        public const string PASSPORT = "PassPort";

        /// <summary>
        /// 子站点SID
        /// </summary>
        public const string SubSID = "SubSID";

        /// <summary>
        /// 开始时间
        /// </summary>
        public const string BEGINTIME = "BeginTime";

        /// <summary>
        /// 结束时间
        /// </summary>
        public const string ENDTIME = "EndTime";

        /// <summary>
        /// 开通类型
        /// </summary>
        public const string SUBSCRIPTID = "SubScriptID";

        /// <summary>
        /// 月份
        /// </summary>
        public const string MONTH = "Month";

        /// <summary>
        /// 校验码(URL)
        /// </summary>
        public const string CODE = "Code";

        /// <summary>
        /// (验证码)图片URL
        /// </summary>
        public const string IMGURL = "ImgUrl";


        /// <summary>
        /// 反馈类型
        /// </summary>
        public const string FEEDBACKTYPE = "FeedBackType";

        /// <summary>
        /// 联系方式
        /// </summary>
        public const string CONTRACTS = "Contracts";

        /// <summary>
        /// 评价分数
        /// </summary>
        public const string SCORE = "Score";

        /// <summary>
        /// 文章
        /// </summary>
        public const string ARTICLE = "Article";

        /// <summary>
        /// IP
        /// </summary>
        public const string IP = "IP";

        /// <summary>
        /// 访问ID
        /// </summary>
        public const string VISITID = "VisitID";

        /// <summary>
        /// 功能名
        /// </summary>
        public const string FUNCNAME = "FuncName";

        /// <summary>
        /// 文件
        /// </summary>
        public const string FILE = "File";

        #endregion
    }
}
