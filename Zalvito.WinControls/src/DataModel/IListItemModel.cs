namespace Zalvito.WinControls.DataModel
{
    /// <summary>
    /// 列表控件的ItemModel
    /// </summary>
    public interface IListItemModel: IItemModel
    {
        /// <summary>
        /// 索引
        /// </summary>
        int Index { get; set; }
    }
}
