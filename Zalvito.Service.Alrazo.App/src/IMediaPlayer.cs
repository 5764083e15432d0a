using System;
using System.Collections.ObjectModel;

using Zalvito.Service.Alrazo.App.Models;

namespace Zalvito.Service.Alrazo.App
{
	/// <summary>
	/// 定义媒体播放的基本接口。
	/// </summary>
	public interface IMediaPlayer
	{
		/// <summary>
		/// 当喜爱媒体收集改变时发生。
		/// </summary>
		event EventHandler<CollectionChangeEventArgs> OnFavoriteMediaCollectionChanged;
		/// <summary>
		/// 获取喜爱媒体文件集。
		/// </summary>
		ReadOnlyCollection<HotKeyMediaInfo> FavoriteMediaCollection { get; }
		/// <summary>
		/// 播放指定的媒体。
		/// </summary>
		/// <param name="media">媒体文件信息</param>
		void MediaPlay(MediaInfo media);
		/// <summary>
		/// 增加一个媒体到喜爱媒体集中，成功返回 true，如果已存在则返回 false。
		/// </summary>
		/// <param name="media">媒体文件信息</param>
		bool ShiftInMediaFavorite(MediaInfo media);
		/// <summary>
		/// 从喜爱媒体集中移除一个媒体，成功返回 true，如果不存在则返回 false。
		/// </summary>
		/// <param name="media">媒体文件信息</param>
		bool ShiftOutMediaFavorite(MediaInfo media);
	}
}
