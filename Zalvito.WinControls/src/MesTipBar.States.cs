namespace Zalvito.WinControls
{
    public partial class MesTipBar
    {
        #region 视觉状态名称
        /// <summary>OpenStates: 关闭</summary>
        private const string ctVisualStateClosed = "Closed";
        /// <summary>OpenStates: 打开</summary>
        private const string ctVisualStateOpen = "Open";
        /// <summary>OpenStates: 模式打开</summary>
        private const string ctVisualStateOpenMode = "OpenMode";
        /// <summary>SplitPaneStates: 显示详细消息</summary>
        private const string ctSilptPaneStatesForMessage = "ForMessage";
        /// <summary>SplitPaneStates: 不显示详细消息</summary>
        private const string ctSilptPaneStatesForNoMessage = "ForNoMessage";
        /// <summary>MesTypeStates 的前缀, 后接 ExtMesType 的成员名</summary>
        private const string ctComMesTypeStates = "MesType";
        /// <summary>MesButtonStates 的前缀, 后接 ExtMesButtons 的成员名</summary>
        private const string ctComMesButtonStates = "MesButtons";
        #endregion
    }
}
