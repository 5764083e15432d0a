namespace Zalvito.WinControls
{
    /// <summary>
    /// 控件使用的常量
    /// </summary>
    internal static class Consts
    {
        /// <summary>
        /// 带秒的时间格式
        /// </summary>
        public const string Mask_Time_With_Second = "HH:mm:ss";
        /// <summary>
        /// 密码框不能用输入法输入时的提示
        /// </summary>
        public const string Message_CannotInputMultiLanguage = "密码不能使用输入法输入，请切换到英文输入状态";
        /// <summary>
        /// 密码输入的字符(可见ASCII字符与空格)
        /// </summary>
        public const string Mask_Password_With_WhiteSpace = @"^[\x20-\x7E]+$";
        /// <summary>
        /// PopupEditor模板中Popup的名称
        /// </summary>
        public const string ParentPopup = "PART_Popup";
    }
}
