/*
 * Carries the items added to and removed from a collection. MainWindow fills one side and passes
 * null for the other; for example, adding one favorite gives a one-item AddedItems and a null
 * RemovedItems.
 */
using System;
using System.Collections.ObjectModel;

namespace Zalvito.Service.Alrazo.App
{
	#region --类 CollectionChangeEventArgs--
	/// <summary>
	/// 集合变更事件参数
	/// </summary>
	public class CollectionChangeEventArgs : EventArgs
	{
		/// <summary>
		/// 类构造函数
		/// </summary>
		public CollectionChangeEventArgs(ReadOnlyCollection<object> addedItems, ReadOnlyCollection<object> removedItems)
		{
			this.AddedItems = addedItems;
			this.RemovedItems = removedItems;
		}

		#region --属性--
		/// <summary>
		/// 新增的项
		/// </summary>
		public ReadOnlyCollection<object> AddedItems
		{
			get;
			private set;
		}

		/// <summary>
		/// 移除的项
		/// </summary>
		public ReadOnlyCollection<object> RemovedItems
		{
			get;
			private set;
		}
		#endregion
	}

    #endregion
}
