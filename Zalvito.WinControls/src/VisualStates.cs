/*
 * Holds common visual state names and a helper that tries several states in order. GoToState stops
 * at the first name the control's template accepts. For example, passing MouseOver then Normal
 * falls back to Normal when the template has no MouseOver state. If no name matches, the control's
 * state stays unchanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvito.WinControls
{
    /// <summary>
    /// 控件的视觉状态名称与切换
    /// </summary>
    internal static class VisualStates
    {
        public const string StateNormal = "Normal";
        public const string StateMouseOver = "MouseOver";
        public const string StateDisabled = "Disabled";
        public const string StateSelected = "Selected";
        public const string StateUnselected = "Unselected";

        /// <summary>
        /// 按顺序切换到第一个存在的状态
        /// </summary>
        /// <param name="control">控件</param>
        /// <param name="useTransitions">是否使用过渡</param>
        /// <param name="states">状态名称,靠前的优先</param>
        public static void GoToState(Control control, bool useTransitions, params string[] states)
        {
            foreach (string state in states)
            {
                if (VisualStateManager.GoToState(control, state, useTransitions))
                {
                    return;
                }
            }
        }
    }
}
