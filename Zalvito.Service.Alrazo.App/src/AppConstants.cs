namespace Zalvito.Service.Alrazo.App
{
    /// <summary>
    /// 笔记文件名
    /// </summary>
    public static class NoteApp
    {
        /// <summary>
        /// 本程序的笔记文件
        /// </summary>
        public const string Alrazo = "Alrazo.log";
    }

    /// <summary>
    /// 服务端数据的键名
    /// </summary>
    public static class AppKeys
    {
        /// <summary>
        /// 会员服务价格分组
        /// </summary>
        public static class ServicePriceGroup
        {
            public const string AuthType = "AuthType";
            public const string Title = "Title";
            public const string Memo = "Memo";
        }
    }
}
