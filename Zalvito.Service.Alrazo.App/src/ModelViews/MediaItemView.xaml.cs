/*
 * Shows one media item and keeps its favorite toggle in step with the app-wide media player's
 * favorite collection. Toggle clicks and right-clicks ask the player to add or remove the item,
 * and the player's collection-changed event updates IsFavorite, which in turn sets the toggle. The
 * _dataToUI flag marks changes made by code so the toggle handlers skip them and make no second
 * call to the player. Handlers are attached in Loaded and detached in Unloaded, so a view that is
 * not in the tree gets no player events. A left click plays the item, and the delete button only
 * raises OnAskDelete for the owner to handle.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zalvito.Service.Alrazo.App.Models;

namespace Zalvito.Service.Alrazo.App.ModelViews
{
    public partial class MediaItemView : UserControl
    {
        /// <summary>
        /// Guards against attaching handlers twice when Loaded fires again without an Unloaded in
        /// between.
        /// </summary>
        private bool _isLoaded;

        public MediaItemView()
        {
            InitializeComponent();
            Loaded += MediaItemView_Loaded;
            Unloaded += MediaItemView_Unloaded;
        }

        private void MediaItemView_Loaded(object sender, RoutedEventArgs e)
        {
            if (_isLoaded)
                return;
            _isLoaded = true;

            ToggleButton_SC.Checked += ToggleButton_SC_Checked;
            ToggleButton_SC.Unchecked += ToggleButton_SC_Unchecked;
            // The player outlives this view, so this handler must be removed in Unloaded or the
            // player would keep calling into a view that is no longer shown.
            ZBMYApp.CurrentZBMYApp.MediaPlayer.OnFavoriteMediaCollectionChanged += MediaPlayer_OnFavoriteMediaCollectionChanged;
        }
        private void MediaItemView_Unloaded(object sender, RoutedEventArgs e)
        {
            _isLoaded = false;

            ToggleButton_SC.Checked -= ToggleButton_SC_Checked;
            ToggleButton_SC.Unchecked -= ToggleButton_SC_Unchecked;
            ZBMYApp.CurrentZBMYApp.MediaPlayer.OnFavoriteMediaCollectionChanged -= MediaPlayer_OnFavoriteMediaCollectionChanged;
        }


        private MediaInfo _media;
        public MediaInfo Media
        {
            get
            {
                return _media;
            }
            set
            {
                _media = value;
                // XAML bindings display the media through the DataContext.
                DataContext = value;

                // Favorite state is found with IsSameMedia rather than by reference. The value
                // must be non-null, because FilePath is read on the next line.
                IsFavorite = ZBMYApp.CurrentZBMYApp.MediaPlayer.FavoriteMediaCollection.FirstOrDefault((x) => x.IsSameMedia(value)) != null;
                // Only items with a file path can be deleted.
                Button_Delete.Visibility = _media.FilePath != null ? Visibility.Visible : Visibility.Collapsed;
            }
        }


        private bool _isFavorite;
        public bool IsFavorite
        {
            get
            {
                return _isFavorite;
            }
            private set
            {
                // When the state is unchanged, the toggle and its tooltip are left untouched.
                if (value == _isFavorite)
                    return;
                _isFavorite = value;
                // This flag stops the Checked and Unchecked handlers from calling the player again
                // while the toggle is set to match the data.
                _dataToUI = true;
                ToggleButton_SC.IsChecked = value;
                ToggleButton_SC.ToolTip = ToggleButton_SC.IsChecked == true ? "从收藏中移除" : "收藏此音频";
                _dataToUI = false;
            }
        }

        /// <summary>
        /// A match in AddedItems sets IsFavorite to true and a match in RemovedItems sets it to
        /// false. Removals are checked second, so if the item appears in both lists it ends up not
        /// a favorite.
        /// </summary>
        private void MediaPlayer_OnFavoriteMediaCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            if (e.AddedItems != null)
            {
                if (e.AddedItems.Count == 1)
                {
                    if (((MediaInfo)e.AddedItems[0]).IsSameMedia(this.Media))
                        IsFavorite = true;
                }
                else
                {
                    if (e.AddedItems.FirstOrDefault(x => ((MediaInfo)x).IsSameMedia(this.Media)) != null)
                        IsFavorite = true;
                }
            }
            if (e.RemovedItems != null)
            {
                if (e.RemovedItems.Count == 1)
                {
                    if (((MediaInfo)e.RemovedItems[0]).IsSameMedia(this.Media))
                        IsFavorite = false;
                }
                else
                {

                    if (e.RemovedItems.FirstOrDefault(x => ((MediaInfo)x).IsSameMedia(this.Media)) != null)
                        IsFavorite = false;
                }
            }
        }


        private void Grid_Root_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ZBMYApp.CurrentZBMYApp.MediaPlayer.MediaPlay(this.Media);
        }


        #region ToggleButton_SC 收藏
        private bool _dataToUI;

        private void ToggleButton_SC_Checked(object sender, RoutedEventArgs e)
        {
            if (_dataToUI)
                return;


            // If the player refuses the add, the check is undone quietly. On success, IsFavorite
            // is set later by the collection-changed event.
            if (!ZBMYApp.CurrentZBMYApp.MediaPlayer.ShiftInMediaFavorite(this.Media))
            {
                _dataToUI = true;
                ToggleButton_SC.IsChecked = false;
                _dataToUI = false;
            }
        }
        private void ToggleButton_SC_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_dataToUI)
                return;

            // IsFavorite is not changed here; it follows the player's collection-changed event.
            ZBMYApp.CurrentZBMYApp.MediaPlayer.ShiftOutMediaFavorite(this.Media);
        }
        #endregion
        #region 删除
        private void Button_Delete_Click(object sender, RoutedEventArgs e)
        {
            // Only raises the event with the Media; removing the item is left to the subscriber.
            if (OnAskDelete != null)
                OnAskDelete(this, new Zalvito.ParamEventArgs(this.Media));
        }
        public event EventHandler<Zalvito.ParamEventArgs> OnAskDelete;

        private void UserControl_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Right-click calls the player directly instead of setting IsChecked. The toggle then
            // catches up through the collection-changed event.
            if (ToggleButton_SC.IsChecked == false)
            {
                if (!ZBMYApp.CurrentZBMYApp.MediaPlayer.ShiftInMediaFavorite(this.Media))
                {
                    _dataToUI = true;
                    ToggleButton_SC.IsChecked = false;
                    _dataToUI = false;
                }
            }
            else
            {
                ZBMYApp.CurrentZBMYApp.MediaPlayer.ShiftOutMediaFavorite(this.Media);
            }
        }

        #endregion
    }
}
