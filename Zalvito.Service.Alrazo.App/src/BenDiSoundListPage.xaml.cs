/*
 * Keeps a list of local audio and video files, stored as a JSON array under the user setting
 * directory, and shows it one page at a time as item views. The list is read once on first load,
 * then changed by import, per-item delete and clear, and each change is saved to the file before
 * the pager and the visible page are rebuilt. UpdatePageControllerState sets the page count and
 * page with the PageChanged handler detached, and ShowMediaList then fills the panel for the page
 * it is given.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zalvito.WinControls;
using Zalvito.Service.Alrazo.App.Models;
using Zalvito.Service.Alrazo.App.ModelViews;
using Newtonsoft.Json.Linq;

namespace Zalvito.Service.Alrazo.App
{
    /// <summary>
    /// BenDiSoundListPage.xaml 的交互逻辑
    /// </summary>
    public partial class BenDiSoundListPage : UserControl
    {
        public BenDiSoundListPage()
        {
            // Page size, used both for the page count and for the slice of the list each page
            // shows.
            _mediaShowCount = 28;
            this.InitializeComponent();
            this.Loaded += BenDiSoundListPage_Loaded;
        }

        private bool _isLoaded;

        private int _mediaShowCount;

        void BenDiSoundListPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The flag limits the file read to the first Loaded event, so a later Loaded does not
            // reload and redraw the list.
            if (_isLoaded)
                return;
            _isLoaded = true;

            LoadBenDiMediaCollection();
        }

        /// <summary>
        /// Newest imports sit at the front. This stays null until the first load, and the import,
        /// delete and clear handlers all assume it has been set.
        /// </summary>
        private List<MediaInfo> _bendiMediaList;

        /// <summary>
        /// Rebuilds the panel from scratch. An empty list shows the tip instead, and a page past
        /// the end is clamped to the last page. For example, 30 items and page 2 give totalPage 2,
        /// startIndex 28 and endIndex 55 clamped to 29, so two views are added.
        /// </summary>
        private void ShowMediaList(int page = 1)
        {
            Panel_MediaList.Children.Clear();
            if (_bendiMediaList.Count == 0)
            {
                TextBlock_EmptyTip.Visibility = Visibility.Visible;
                return;
            }
            else
            {
                TextBlock_EmptyTip.Visibility = Visibility.Collapsed;
            }

            int totalPage = (int)Math.Ceiling((double)_bendiMediaList.Count / (double)_mediaShowCount);
            if (page > totalPage)
                page = totalPage;
            int startIndex = _mediaShowCount * (page - 1);
            int endIndex = _mediaShowCount * page - 1;
            if(endIndex >= _bendiMediaList.Count)
                endIndex =  _bendiMediaList.Count - 1;

            for (int i = startIndex; i <= endIndex; i++)
            {
                MediaItemView itemView = new MediaItemView();
                itemView.Media = _bendiMediaList[i];
                // The view passes itself as sender, which ItemView_OnAskDelete uses to find both
                // the view and its media.
                itemView.OnAskDelete += ItemView_OnAskDelete;
                Panel_MediaList.Children.Add(itemView);
            }
        }

        private void PageController_Main_PageChanged(object sender, PageChangedEventArgs e)
        {
            ShowMediaList(e.NewPage);
        }

        private void SaveBenDiMediaCollection()
        {
            // Nothing is written before the first load, so an early call cannot replace the file
            // with an empty array.
            if (_bendiMediaList == null)
                return;

            JArray ja = new JArray();
            foreach (var item in _bendiMediaList)
            {
                ja.Add(item.ToJson());
            }

            FileSystem.SaveStringWithSafe(ja.ToString(), ClientApp.Current.AppSession.UserSettingDirectoryPath + @"\appsettings\本地媒体库.json");
        }

        private void LoadBenDiMediaCollection()
        {
            List<MediaInfo> mlist = new List<MediaInfo>();
            JArray mlistJarray = null;

            var mjsonstr = FileSystem.ReadStringWithSafe(ClientApp.Current.AppSession.UserSettingDirectoryPath + @"\appsettings\本地媒体库.json");
            // A null read leaves an empty list, and entries for which ParseJson returns null are
            // skipped.
            if (mjsonstr !=null)
            {
                mlistJarray = JArray.Parse(mjsonstr);
            }

            if(mlistJarray != null && mlistJarray.Count > 0)
            {
                foreach(var item in mlistJarray)
                {
                    MediaInfo mf = MediaInfo.ParseJson(item);
                    if (mf != null)
                    {
                        mlist.Add(mf);
                    }
                }
            }

            _bendiMediaList = mlist;
            // The pager is set to page 1 before that page is drawn, so the two agree.
            UpdatePageControllerState(1);
            ShowMediaList(1);
        }


        /// <summary>
        /// The handler is detached so any PageChanged raised by these assignments does not redraw
        /// the list; callers draw the page themselves. An empty list still gets one page, e.g. 57
        /// items give ceil(57/28) = 3 pages, and a null currentPage leaves the pager's page as it
        /// is.
        /// </summary>
        private void UpdatePageControllerState(int? currentPage = null)
        {
            PageController_Main.PageChanged -= PageController_Main_PageChanged;
            if (_bendiMediaList.Count > 0)
            {
                PageController_Main.PageCount = (int)Math.Ceiling((double)_bendiMediaList.Count / (double)_mediaShowCount);
            }
            else
            {
                PageController_Main.PageCount = 1;
            }
            if (currentPage != null)
                PageController_Main.CurrentPage = (int)currentPage;
            PageController_Main.PageChanged += PageController_Main_PageChanged;
        }

        private void ImportBenDiMedia()
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Multiselect = true;
            dialog.Filter = @"视频文件|*.avi;*.m3u8;*.flv;*.mp4;*.mkv;*.mpg;*.rm;*.mpeg;*.ts;*.mov;*.vob;*.wmv;*.f4v;|音频文件|*.m4a;*.mp3;*.aac;*.wma;*.wav";

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                List<MediaInfo> mlist = new List<MediaInfo>();
                foreach (var item in dialog.FileNames)
                {
                    // Display name without extension, file name with extension, and full path.
                    mlist.Add(new MediaInfo(System.IO.Path.GetFileNameWithoutExtension(item), System.IO.Path.GetFileName(item), item));
                }
                // Imports go to the front, so they appear on page 1, which is then selected and
                // shown.
                _bendiMediaList.InsertRange(0, mlist);
                SaveBenDiMediaCollection();

                UpdatePageControllerState(1);
                ShowMediaList(1);
            }
        }

        private void Button_Import_Click(object sender, RoutedEventArgs e)
        {
            ImportBenDiMedia();
        }

        private void TextBlock_EmptyTip_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ImportBenDiMedia();
        }

        private void ItemView_OnAskDelete(object sender, ParamEventArgs e)
        {
            MediaItemView miView = sender as MediaItemView;
            // Only this view is removed and the page is not refilled from the following items
            // until it runs empty.
            Panel_MediaList.Children.Remove(miView);
            _bendiMediaList.Remove(miView.Media);
            SaveBenDiMediaCollection();

            UpdatePageControllerState(null);
            // Once the last view on a page is gone, the page is redrawn. For example, with 29
            // items and one view on page 2, deleting it leaves 28 items and one page, and
            // ShowMediaList clamps page 2 down to page 1.
            if (Panel_MediaList.Children.Count == 0)
            {
                ShowMediaList(PageController_Main.CurrentPage);
            }
        }

        private void Button_Clear_Click(object sender, RoutedEventArgs e)
        {
            if (ExtMessageBox.Show("Q:确认清空所有本地媒体库记录吗？", "媒体库", ExtMesType.Question, ExtMesButtons.YesNo) == ExtMesResult.Yes)
            {
                _bendiMediaList.Clear();
                SaveBenDiMediaCollection();
                // With no arguments the pager keeps its page, while ShowMediaList uses page 1 and
                // shows the empty tip.
                UpdatePageControllerState();
                ShowMediaList();
            }
        }
    }
}
