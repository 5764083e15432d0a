namespace Zalvito.WinControls
{
    /// <summary>
    /// 控件显示的文字
    /// </summary>
    public static class Language
    {
        /// <summary>
        /// 关闭
        /// </summary>
        public const string TXT_CLOSE = "关闭";
        /// <summary>
        /// 关闭其他
        /// </summary>
        public const string TXT_CLOSE_OTHER = "关闭其他";
        /// <summary>
        /// 关闭全部
        /// </summary>
        public const string TXT_CLOSE_ALL = "关闭全部";
    }
}
