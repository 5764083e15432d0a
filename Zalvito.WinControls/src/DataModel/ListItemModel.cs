/*
 * A list item that carries its position and raises a change notice for Index only when a different
 * value is assigned.
 */
namespace Zalvito.WinControls.DataModel
{
    /// <summary>
    /// 列表控件的ItemModel
    /// </summary>
    public class ListItemModel : ItemModel, IListItemModel
    {
        private int _index;
        /// <summary>
        /// 索引
        /// </summary>
        public int Index
        {
            get { return this._index; }
            set
            {
                if (this._index == value)
                    return;
                this._index = value;
                this.RaisePropertyChanged("Index");
            }
        }
    }
}
