using System.ComponentModel;

namespace Zalvito.WinControls.Primitives
{
    /// <summary>
    /// Item取消事件参数
    /// </summary>
    public class ItemCancelEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Item参数
        /// </summary>
        /// <param name="item">项目</param>
        public ItemCancelEventArgs(object item)
        {
            // The item stays read-only once set; handlers set Cancel to stop the action on it.
            this.Item = item;
        }

        /// <summary>
        /// 项目
        /// </summary>
        public object Item { get; private set; }
    }
}
