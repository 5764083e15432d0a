/*
 * Declares the plain enumerations shared across the control library: arrow directions, item
 * positions in a bar, message box buttons, results and icon types, layout docking, open states,
 * scroll item kinds, split states, upload states and validation timing. They hold only named
 * values, with no methods or flags.
 */
namespace Zalvito.WinControls
{
    /// <summary>
    /// 箭头方向
    /// </summary>
    public enum ArrowDirection
    {
        Up, 
        Down, 
        Left,
        Right
    }

    /// <summary>
    /// item的位置
    /// </summary>
    public enum BarItemPostion
    {
        header,
        body,
        tail
    }

    /// <summary>
    /// Message按钮
    /// </summary>
    public enum ExtMesButtons
    {
        Ok,
        OkCancel,
        YesNo,
        YesNoCancel,
        RetryCancel,
        AbortRetryIgnore
    }

    /// <summary>
    /// Message执行结果
    /// </summary>
    public enum ExtMesResult
    {
        /// <summary>
        /// None is pinned to 0, the enum's default value, so an unset field of this type reads as
        /// None. The rest follow in order, so Ok is 1 and No is 7.
        /// </summary>
        None = 0,
        Ok,
        Cancel,
        Abort,
        Retry,
        Ignore,
        Yes,
        No
    }

    /// <summary>
    /// Message类型
    /// </summary>
    public enum ExtMesType
    {
        /// <summary>
        /// As in ExtMesResult, 0 means None, and Ok through Question follow as 1 to 4.
        /// </summary>
        None = 0,
        Ok,
        Warn,
        Error,
        Question
    }

    /// <summary>
    /// 布局停靠枚举
    /// </summary>
    public enum LayoutDock
    {
        None,
        Top,
        Bottom,
        Left,
        Right,
        Fill
    }

    /// <summary> 
    /// 状态
    /// </summary>
    public enum OpenState
    {
        Open,
        OpenMode,
        DetailOpen,
        DetailOpenMode,
        Closed
    }

    /// <summary>
    /// 滚动条item类型
    /// </summary>
    public enum ScrollItemType
    {
        Current,
        Next,
        Prev,
        First, 
        Last
    }

    /// <summary>
    /// 分栏状态
    /// </summary>
    public enum SplitState
    {
        HorLeft,
        HorCenter,
        HorRight,
        VerTop,
        VerCenter,
        VerBottom
    }

    /// <summary>
    /// 上传状态
    /// </summary>
    public enum UploadState
    {
        Waiting,
        Uploading,
        Uploaded,
        Fail
    }

    public enum ValidateTime
    {
        OnTextInput,
        OnLostFocus
    }
}
