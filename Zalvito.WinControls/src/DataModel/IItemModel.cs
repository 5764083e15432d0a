using System.Windows;

namespace Zalvito.WinControls.DataModel
{
    /// <summary>
    /// 简单控件的Model
    /// </summary>
    public interface IItemModel : ICommandItemModel
    {
        /// <summary>
        /// 图标
        /// </summary>
        object Icon { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        object Header { get; set; }
        /// <summary>
        /// 说明
        /// </summary>
        string Discription { get; set; }

        /// <summary>
        /// These let a bound control hide the icon or header independently of whether a value is
        /// set.
        /// </summary>
        Visibility IconVisibility { get; set; }
        Visibility HeaderVisibility { get; set; }
    }
}
