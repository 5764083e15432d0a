using System.Collections.ObjectModel;

namespace Zalvito.WinControls.DataModel
{
    /// <summary>
    /// 树形结构的ItemModel
    /// </summary>
    public interface ITreeViewItemModel: IListItemModel
    {
        /// <summary>
        /// 子节点
        /// </summary>
        ObservableCollection<ITreeViewItemModel> Children { get; set; }
    }
}
