/*
 * Shows one favorited media item as a user control whose bindings read from the item set through
 * Media, which becomes the DataContext. Clicking the root grid plays the item through the app-wide
 * media player. The remove button asks that same player to drop the item from favorites. The edit
 * button leaves editing to whoever subscribed to OnAskEdit, and ReLoadData lets a caller refresh
 * the display after changing the item in place.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Zalvito.Service.Alrazo.App.Models;

namespace Zalvito.Service.Alrazo.App.ModelViews
{
    /// <summary>
    /// MediaFavoriteView.xaml 的交互逻辑
    /// </summary>
    public partial class MediaFavoriteView : UserControl
    {
        #region 私有变量
        /// <summary>
        /// 保存当前媒体
        /// </summary>
        private HotKeyMediaInfo _media;

        /// <summary>
        /// 是否已经加载
        /// </summary>
        private bool _isLoaded = false;
        #endregion

        #region 事件
        /// <summary>
        /// Raised by the edit button with a ParamEventArgs whose object array holds the current
        /// Media as its only element; with no subscribers the click does nothing.
        /// </summary>
        public event EventHandler<ParamEventArgs> OnAskEdit;
        #endregion

        #region 实例化
        /// <summary>
        /// 实例化
        /// </summary>
        public MediaFavoriteView()
        {
            InitializeComponent();

            // Loaded and Unloaded keep _isLoaded in step with whether the control is in the visual
            // tree, because WPF can raise Loaded again each time the control is re-attached.
            this.Loaded += new RoutedEventHandler(MediaFavoriteView_Loaded);
            this.Unloaded += new RoutedEventHandler(MediaFavoriteView_Unloaded);
        }

        /// <summary>
        /// 测试是否加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MediaFavoriteView_Loaded(object sender, RoutedEventArgs e)
        {
            if (_isLoaded == true)
            {
                return;
            }
            _isLoaded = true;
        }
        /// <summary>
        /// 释放已经加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MediaFavoriteView_Unloaded(object sender, RoutedEventArgs e)
        {
            _isLoaded = false;
        }
        #endregion

        #region 属性
        /// <summary>
        /// 媒体
        /// </summary>
        public HotKeyMediaInfo Media
        {
            get { return _media; }
            set 
            {
                    _media = value;
                    // Handing the item to DataContext is what makes the XAML bindings display it;
                    // assigning null clears them.
                    this.DataContext = value;
            }
        }

        #endregion

        #region 交互事件
        /// <summary>
        /// 点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_Root_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ZBMYApp.CurrentZBMYApp.MediaPlayer.MediaPlay(this.Media);
        }

        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Remove_Click(object sender, RoutedEventArgs e)
        {
            ZBMYApp.CurrentZBMYApp.MediaPlayer.ShiftOutMediaFavorite(this.Media);
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Edit_Click(object sender, RoutedEventArgs e)
        {
            if(this.OnAskEdit!=null)
            {
                OnAskEdit(this, new ParamEventArgs(new object[] { this.Media }));
            }
        }
        #endregion

        public void ReLoadData()
        {
            // Assigning the same reference again would not notify the bindings, so clearing to
            // null first forces every binding to re-read the item's current values.
            this.DataContext = null;
            this.DataContext = this.Media;
        }
    }
}
