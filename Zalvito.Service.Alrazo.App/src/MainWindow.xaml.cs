/*
 * Runs the main window, which plays audio clips, keeps the user's favorite clips bound to global
 * hot keys, and hosts navigation pages and menus. MediaPlay(MediaInfo) unloads the old clip, sets
 * CurrentMedia and the Loading state, and calls LoadMedia. LoadMedia opens either a local file or
 * a cache file stored in reversed byte order; when that cache file is absent it downloads it
 * first, through the OSS client or WebClient, and the download callback calls LoadMedia again.
 * While a clip plays, a 100 ms DispatcherTimer copies the player position into the seek slider.
 * Favorites live in a list exposed through a read-only wrapper and are written to
 * MediaFavorite.cfg after every add, removal or confirmed edit. InitMediaPlayer must run once
 * before any playback or favorite call.
 */
using System;
using System.IO;
using System.Net;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Collections.Generic;

using Aliyun.OSS;
using Zalvito.Media;
using Zalvito.WinAPI;
using Zalvito.WinControls;
using Zalvito.Service.Alrazo.App.Models;
using Zalvito.Service.Alrazo.App.ModelViews;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;

namespace Zalvito.Service.Alrazo.App
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : ExtWindow, IMediaPlayer
    {
        /// <summary>
        /// Set while the CurrentMedia setter writes ToggleButton_SC.IsChecked. The ToggleButton_SC
        /// handlers then ignore that programmatic change instead of adding or removing a favorite.
        /// </summary>
        bool _dataToUI = false;
        /// <summary>
        /// The stream the player reads from: either the opened local file or a MemoryStream holding
        /// the reordered cache bytes. UnloadMedia disposes it.
        /// </summary>
        Stream _waveStream;
        WavePlayer _wavePlayer;
        /// <summary>
        /// Created by each successful LoadMedia; UnloadMedia stops it and drops it.
        /// </summary>
        DispatcherTimer _mediaTimer;
        /// <summary>
        /// Clips with a download in flight. A clip whose Title is already listed is not downloaded
        /// again, and each download callback removes its own entry.
        /// </summary>
        List<MediaInfo> _mediaCacheing;
        /// <summary>
        /// Created in InitMediaPlayer and null before that, which UnRegisterAllHotKey and
        /// RegisterAllHotKey both tolerate.
        /// </summary>
        HotKeyManager _hotKey;

        MediaInfo _currentMedia;
        public MediaInfo CurrentMedia
        {
            get { return _currentMedia; }
            // Updates the title panel, which is hidden when the value is null. It also sets the
            // favorite toggle, which is checked only when some favorite IsSameMedia as the new
            // clip.
            private set
            {
                _currentMedia = value;

                _dataToUI = true;
                if (value != null)
                {
                    TextBlock_SoundName.Text = value.Title;
                }
                else
                {
                    TextBlock_SoundName.Text = "";
                }
                Panel_CurSoundInfo.Visibility = value != null ? Visibility.Visible : Visibility.Collapsed;

                if (_currentMedia == null)
                {
                    ToggleButton_SC.IsChecked = false;
                }
                else
                {
                    ToggleButton_SC.IsChecked = ZBMYApp.CurrentZBMYApp.MediaPlayer.FavoriteMediaCollection
                        .FirstOrDefault(x => x.IsSameMedia(_currentMedia)) != null;
                }
                _dataToUI = false;
            }
        }
        LoadState _mediaLoadState = LoadState.Unload;
        public LoadState MediaLoaded
        {
            get { return _mediaLoadState; }
            private set
            {
                // The setter returns early when the value is unchanged, so slider visibility and
                // the loading text are only touched on a real transition. The text is kept on
                // Error, so the error message stays visible.
                if (_mediaLoadState == value)
                    return;

                _mediaLoadState = value;

                // Loaded shows the seek slider. Every other state shows the buffer slider instead,
                // reset to 0 so it can show download progress.
                Slider_MediaPosition.Visibility = value == LoadState.Loaded ? Visibility.Visible : Visibility.Collapsed;
                Slider_MediaBuffer.Visibility = value == LoadState.Loaded ? Visibility.Collapsed : Visibility.Visible;
                Slider_MediaBuffer.Value = value == LoadState.Loaded ? 100 : 0;
                if (value != LoadState.Error)
                {
                    TextBlock_Loading.Text = "";
                }
            }
        }
        public TimeSpan MediaTotalTime
        {
            // Reads straight from _wavePlayer, so it is only valid after InitMediaPlayer.
            get { return _wavePlayer.TotalTime; }
        }
        TimeSpan _mediaCurrentTime = TimeSpan.Zero;
        public TimeSpan MediaCurrentTime
        {
            get { return _mediaCurrentTime; }
            set
            {
                // Setting Slider_MediaPosition.Value raises Slider_MediaPosition_ValueChanged,
                // which assigns this property back. This equality check is what ends that loop.
                if (value == _mediaCurrentTime)
                    return;

                _mediaCurrentTime = value;

                // Slider values are in milliseconds, matching the Maximum set in LoadMedia. For
                // example, 83,500 ms is shown as 01:23.
                Slider_MediaPosition.Value = value.TotalMilliseconds;
                Run_MediaPosition.Text = value.ToString(@"mm\:ss");
                // Every assignment also seeks the player, including the timer's writes of the
                // position the player has just reported.
                _wavePlayer.CurrentTime = value;
            }
        }
        public NAudio.Wave.PlaybackState MediaPlayState
        {
            get { return _wavePlayer.PlayState; }
        }
        private double? _mediaVolume;
        public double MediaVolume
        {
            get
            {
                // Read lazily from the "MainWindow" settings section the first time, with 1 as the
                // default.
                if (!_mediaVolume.HasValue)
                {
                    _mediaVolume = ClientApp.Current.AppSettings
                        .GetDoubleValue("mediaVolume", 1d, "MainWindow");
                }

                return _mediaVolume.Value;
            }
            set
            {
                // _mediaVolume is null until its first read, so the comparison is false and the
                // first assignment is never skipped.
                if (value == _mediaVolume)
                    return;

                _mediaVolume = value;

                ClientApp.Current.AppSettings.SetValue("mediaVolume", value, "MainWindow");

                Slider_MediaVolume.Value = value;
                _wavePlayer.Volume = (float)value;
                // A volume of 0 mutes and any other value unmutes. For example, dragging the
                // slider to 0.3 while muted sets the player to 0.3 and unchecks ToggleButton_Sound
                // through the mute setter.
                MediaIsMuted = value == 0;
            }
        }
        private bool? _mediaIsMuted;
        public bool MediaIsMuted
        {
            get
            {
                if (!_mediaIsMuted.HasValue)
                {
                    _mediaIsMuted = ClientApp.Current.AppSettings
                        .GetBoolValue("mediaIsMuted", false, "MainWindow");
                }

                return _mediaIsMuted.Value;
            }
            set
            {
                // ToggleButton_Sound's Checked and Unchecked handlers assign this property back,
                // and this check stops the repeat.
                if (value == _mediaIsMuted)
                    return;

                _mediaIsMuted = value;

                ClientApp.Current.AppSettings.SetValue("mediaIsMuted", value, "MainWindow");

                ToggleButton_Sound.IsChecked = value;
                // Unmuting restores the stored MediaVolume, so if MediaVolume is 0 the player
                // stays silent after unmuting.
                _wavePlayer.Volume = value ? 0 : (float)(MediaVolume);
            }
        }
        /// <summary>
        /// Creates the single player, applies the saved volume and mute state, and loads the
        /// favorites with their hot keys.
        /// </summary>
        void InitMediaPlayer()
        {
            if (_wavePlayer != null)
            {
                // A second call throws instead of replacing the player and its PlaybackStopped
                // subscription.
                throw new Exception("媒体播放器已初始化");
            }

            _wavePlayer = new WavePlayer();
            _wavePlayer.PlaybackStopped += _wavePlayer_PlaybackStopped;

            Slider_MediaVolume.Value = MediaVolume;
            ToggleButton_Sound.IsChecked = MediaIsMuted;
            _wavePlayer.Volume = MediaIsMuted ? 0 : (float)MediaVolume;

            // The hot-key manager must exist before LoadFavoriteMediaCollection, which registers
            // each favorite's key through _hotKey without a null check.
            _hotKey = HotKeyManager.NewHotKeyManager(this);
            _hotKey.OnHotKey += _hotKey_OnHotKey;

            LoadFavoriteMediaCollection();
        }
        /// <summary>
        /// Releases every global hot key, then stops and closes the current clip.
        /// </summary>
        void CloseMediaPlayer()
        {
            if (_hotKey != null)
            {
                _hotKey.ClearHotKey();
            }
            UnloadMedia();
        }
        /// <summary>
        /// When playback stops, MediaStop rewinds to zero and unchecks the play button, but only if
        /// a clip is Loaded.
        /// </summary>
        void _wavePlayer_PlaybackStopped(object sender, NAudio.Wave.StoppedEventArgs e)
        {
            MediaStop();
        }

        /// <summary>
        /// Entry point for playing a clip. If the clip is already current: Loaded restarts it from
        /// zero, Loading returns so a pending download is not repeated, and Error falls through and
        /// loads it again. The Error case is how a failed download or decode gets retried. Any
        /// other clip replaces the current one.
        /// </summary>
        public void MediaPlay(MediaInfo media)
        {
            ClientAppSession session = ClientApp.Current.AppSession;
            if (!session.AuthType.HasValue)
            {
                ClientApp.Current.ShowServiceMessage(string.Format("当前账户没有任何服务项目，只能免费下载素材；如果需要收听音频，请联系管理员开通服务。"), 2);
                return;
            }

            if (CurrentMedia != null && CurrentMedia.IsSameMedia(media))
            {
                if (MediaLoaded == LoadState.Loaded)
                {
                    MediaCurrentTime = TimeSpan.Zero;
                    MediaPlay();
                }
                if (MediaLoaded != LoadState.Error)
                {
                    return;
                }
            }
            // Unloading first clears CurrentMedia and the old stream. Only then is the new media
            // set and the state changed to Loading.
            UnloadMedia();
            CurrentMedia = media;
            MediaLoaded = LoadState.Loading;
            LoadMedia(media);
        }
        void LoadMedia(MediaInfo media)
        {
            bool loadSuccess = false;
            // Only a ".wav" extension, in any letter case, selects WAV. Every other extension,
            // including none, is decoded as MP3.
            var extInfo = Path.GetExtension(media.FileName).ToLower();
            WaveType type = extInfo == ".wav" ? WaveType.Wav : WaveType.Mp3;
            // A non-blank FilePath that does not start with "/services/" is a local file and is
            // opened in place. A blank path means a download from service storage, and a
            // "/services/" path means a download relative to ServiceUrl; both go through the
            // cache.
            if (!string.IsNullOrWhiteSpace(media.FilePath) && !media.FilePath.StartsWith("/services/"))
            {
                if (!File.Exists(media.FilePath))
                {
                    MediaLoaded = LoadState.Error;
                    TextBlock_Loading.Text = @"文件不存在";

                    MessageToolTip.Show(@"文件不存在");
                    return;
                }
                _waveStream = File.OpenRead(media.FilePath);
                loadSuccess = _wavePlayer.Open(_waveStream, type);
            }
            else
            {
                // The cache name is the FileName stem plus ".jym". For example, "bell.mp3" becomes
                // MediaCachePath + "bell.jym", so MediaCachePath has to end with a path separator.
                var cachePath = ((ZBMYApp)(ClientApp.Current)).MediaCachePath + Path.GetFileNameWithoutExtension(media.FileName) + ".jym";
                if (!File.Exists(cachePath))
                {
                    if (string.IsNullOrWhiteSpace(media.FilePath))
                    {
                        BufferServiceMedia(media, cachePath);
                    }
                    else
                    {
                        BufferNetMedia(media, cachePath);
                    }
                    // The download callback re-enters LoadMedia once the file exists. Until then
                    // MediaLoaded stays Loading.
                    return;
                }
                else
                {
                    using (var stream = File.OpenRead(cachePath))
                    {
                        // Cache files hold the audio bytes in reverse order, as written by the
                        // download callbacks. This loop reverses them back, so stored bytes 3,2,1
                        // reach the player as 1,2,3.
                        byte[] bs = new byte[stream.Length];
                        stream.Read(bs, 0, bs.Length);

                        byte[] cs = new byte[stream.Length];
                        for (int i = bs.Length - 1; i >= 0; i--)
                        {
                            cs[cs.Length - i - 1] = bs[i];
                        }

                        _waveStream = new MemoryStream(cs);
                    }
                    loadSuccess = _wavePlayer.Open(_waveStream, type);
                    if (!loadSuccess)
                    {
                        // A cache file that fails to decode is deleted. The next MediaPlay of this
                        // clip, which finds it in Error, then downloads it again.
                        File.Delete(cachePath);
                    }
                }
            }
            if (!loadSuccess)
            {
                MediaLoaded = LoadState.Error;
                TextBlock_Loading.Text = @"解码错误";

                MessageToolTip.Show(@"解码错误");
                return;
            }

            // The slider range is the clip length in milliseconds, the same unit MediaCurrentTime
            // writes.
            Slider_MediaPosition.Maximum = _wavePlayer.TotalTime.TotalMilliseconds;
            Run_MediaTime.Text = _wavePlayer.TotalTime.ToString(@"mm\:ss");

            // Polls the player position every 100 ms for as long as this clip stays loaded.
            _mediaTimer = new DispatcherTimer();
            _mediaTimer.Interval = TimeSpan.FromMilliseconds(100);
            _mediaTimer.Tick += _mediaTimer_Tick;
            _mediaTimer.Start();

            MediaLoaded = LoadState.Loaded;
            // Playback starts as soon as loading succeeds.
            MediaPlay();
        }
        /// <summary>
        /// Downloads a clip from service storage using the temporary credentials in
        /// ZBMYApp.CurrentZBMYApp.MediaToken. It writes the bytes reversed to the cache path and
        /// calls LoadMedia on the UI thread if the clip is still current. With no token it returns
        /// at once and the clip stays in Loading.
        /// </summary>
        void BufferServiceMedia(MediaInfo media, string chchePath)
        {
            OSS_STSToken token = ZBMYApp.CurrentZBMYApp.MediaToken;
            if (token == null)
                return;

            // Treat the token as expired one minute early, so a download cannot start on a token
            // that lapses mid-request. After a successful refresh the method calls itself again
            // with the same arguments. On failure it does nothing more, and the media stays in the
            // Loading state.
            if (token.Expiration.AddMinutes(-1) < DateTime.Now)
            {
                ProgressIndicatorMain.IsIndicating = true;

                ClientApp.Current.RequestClockAction((suc) =>
                {
                    ProgressIndicatorMain.IsIndicating = false;
                    if (suc)
                    {
                        BufferServiceMedia(media, chchePath);
                    }
                });
                return;
            }

            // Duplicates are detected by Title, not by IsSameMedia, so two clips with the same
            // title share one download slot.
            if (_mediaCacheing.Exists(x => x.Title == media.Title))
                return;

            _mediaCacheing.Add(media);

            // The object key is the token's DirPath followed directly by FileName. For example,
            // DirPath "x/" and "a.mp3" give "x/a.mp3".
            var file_name = token.DirPath + media.FileName;
            var client = new OssClient(token.EndPoint, token.AccessKeyID, token.AccessKeySecret, token.SecurityToken);
            var progress = new GetObjectRequest(token.BucketName, file_name);
            // Progress events arrive on a worker thread, so every UI update goes through
            // Dispatcher.BeginInvoke.
            progress.StreamTransferProgress += (s, e) =>
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (e.TotalBytes != 0)
                    {
                        // The percentage is computed on whole byte counts before it becomes a
                        // double: 512 of 2048 gives 25, and 1 of 3 gives 33. The loading text
                        // always updates, but the buffer slider only updates for the current clip.
                        double value = e.TransferredBytes * 100 / e.TotalBytes;
                        if (CurrentMedia != null && CurrentMedia.Title == media.Title)
                        {
                            Slider_MediaBuffer.Value = value;
                        }
                        TextBlock_Loading.Text = value.ToString() + "%";
                    }
                }));
            };
            // The completion callback runs off the UI thread. Any exception, including one from
            // EndGetObject, is caught and turned into the Error state on the UI thread.
            client.BeginGetObject(progress, (ar) =>
            {
                try
                {
                    // The entry is removed before EndGetObject, so a failed download also frees
                    // the title for a later retry; the UI thread, which owns the list, removes it.
                    Dispatcher.BeginInvoke(new Action(() => _mediaCacheing.Remove(media)));

                    var res = client.EndGetObject(ar);
                    var list = new List<byte>();
                    using (var stream = res.Content)
                    {
                        // Reads 1 MB at a time. A full read appends the whole buffer and a partial
                        // read appends only its first len bytes; for example, with full reads a
                        // 2.5 MB object adds 1 MB, 1 MB, then 0.5 MB.
                        byte[] bs = new byte[1024 * 1024];
                        int len = 0;
                        while ((len = stream.Read(bs, 0, bs.Length)) > 0)
                        {
                            if (len == bs.Length)
                            {
                                list.AddRange(bs);
                            }
                            else
                            {
                                list.AddRange(bs.Take(len));
                            }
                        }
                    }
                    using (var stream = File.OpenWrite(chchePath))
                    {
                        // Bytes are written last to first, which is the order LoadMedia's cache
                        // read reverses.
                        for (int i = list.Count - 1; i >= 0; i--)
                        {
                            stream.WriteByte(list[i]);
                        }
                    }

                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Reloads only if the user has not switched clips in the meantime.
                        // Otherwise the file simply stays cached for a later play.
                        if (media.IsSameMedia(CurrentMedia))
                        {
                            LoadMedia(media);
                        }
                    }));
                }
                catch (Exception ex)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The Error state lets a later MediaPlay of the same clip start the
                        // download again.
                        MediaLoaded = LoadState.Error;
                        TextBlock_Loading.Text = @"下载失败";

                        DevTools.WriteNote(@"下载失败:" + ex.Message, NoteApp.Alrazo);
                        MessageToolTip.Show(@"下载失败");
                    }));
                }
            }, null);
        }
        /// <summary>
        /// Downloads a "/services/" clip with WebClient relative to ServiceUrl, then caches and
        /// reloads it as BufferServiceMedia does. WebClient raises these events through the
        /// synchronization context captured at DownloadDataAsync, here the UI thread, so the
        /// handlers can touch controls directly.
        /// </summary>
        void BufferNetMedia(MediaInfo media, string chchePath)
        {
            if (_mediaCacheing.Exists(x => x.Title == media.Title))
                return;

            _mediaCacheing.Add(media);

            WebClient wc = new WebClient();
            wc.DownloadProgressChanged += (ws, we) =>
            {
                if (CurrentMedia != null && CurrentMedia.Title == media.Title)
                {
                    Slider_MediaBuffer.Value = we.ProgressPercentage;
                }
                TextBlock_Loading.Text = we.ProgressPercentage.ToString() + "%";
            };
            wc.DownloadDataCompleted += (ws, we) =>
            {
                // Removed first, so success and failure alike free the title for a later download.
                _mediaCacheing.Remove(media);

                if (we.Error != null)
                {
                    // Marked failed, so playing the same clip again retries it.
                    if (media.IsSameMedia(CurrentMedia))
                    {
                        MediaLoaded = LoadState.Error;
                    }
                    MessageToolTip.Show(media.Title + "下载失败：" + we.Error.Message);

                    wc.Dispose();
                    return;
                }
                using (var stream = File.OpenWrite(chchePath))
                {
                    // Stored in reverse byte order, matching what LoadMedia undoes when it reads
                    // the cache.
                    for (int i = we.Result.Length - 1; i >= 0; i--)
                    {
                        stream.WriteByte(we.Result[i]);
                    }
                }

                wc.Dispose();

                if (media.IsSameMedia(CurrentMedia))
                {
                    LoadMedia(media);
                }
            };
            // A FilePath starting with "/" replaces any path in ServiceUrl, so only its scheme,
            // host and port are kept.
            wc.DownloadDataAsync(new Uri(new Uri(ClientApp.Current.AppInfo.ServiceUrl), media.FilePath));
        }
        /// <summary>
        /// Acts only while a clip is current and playing. The setter also seeks the player to the
        /// position the player has just reported.
        /// </summary>
        void _mediaTimer_Tick(object sender, EventArgs e)
        {
            if (CurrentMedia == null)
                return;

            if (MediaPlayState != NAudio.Wave.PlaybackState.Playing)
                return;

            if (_wavePlayer == null)
                return;

            MediaCurrentTime = _wavePlayer.CurrentTime;
        }
        /// <summary>
        /// Tears down the current clip: clears the UI, the timer, playback, the player and the
        /// stream, and leaves MediaLoaded at Unload so a later LoadMedia can move it to Loaded.
        /// </summary>
        void UnloadMedia()
        {
            CurrentMedia = null;
            if (_mediaTimer != null)
            {
                _mediaTimer.Stop();
                _mediaTimer = null;
            }
            // MediaStop runs before Close, while MediaLoaded is still Loaded; after this line it
            // returns early. MediaLoaded is reset last.
            MediaStop();

            _wavePlayer.Close();

            if (_waveStream != null)
            {
                _waveStream.Dispose();
                _waveStream = null;
            }

            MediaLoaded = LoadState.Unload;
        }
        /// <summary>
        /// Starts or resumes playback. It does nothing for an account without a service
        /// authorization, or unless a clip is Loaded. Checking ToggleButton_Play raises
        /// ToggleButton_Play_Checked, which calls this method again if the button was unchecked.
        /// </summary>
        void MediaPlay()
        {
            ClientAppSession session = ClientApp.Current.AppSession;
            if (!session.AuthType.HasValue)
            {
                ClientApp.Current.ShowServiceMessage(string.Format("当前账户没有任何服务项目，只能免费下载素材；如果需要收听音频，请联系管理员开通服务。"), 2);
                return;
            }

            if (MediaLoaded != LoadState.Loaded)
            {
                return;
            }

            _wavePlayer.Play();

            ToggleButton_Play.IsChecked = true;
        }
        /// <summary>
        /// Pauses without rewinding, unlike MediaStop, which also sets MediaCurrentTime to zero.
        /// </summary>
        void MediaPause()
        {
            if (MediaLoaded != LoadState.Loaded)
            {
                return;
            }

            _wavePlayer.Pause();

            ToggleButton_Play.IsChecked = false;
        }
        private void MediaStop()
        {
            if (MediaLoaded != LoadState.Loaded)
            {
                return;
            }

            _wavePlayer.Stop();
            ToggleButton_Play.IsChecked = false;
            MediaCurrentTime = TimeSpan.Zero;
        }
        /// <summary>
        /// Unchecks itself whenever playback cannot start, so the button never shows playing for an
        /// unauthorized account or for a clip that is not Loaded.
        /// </summary>
        void ToggleButton_Play_Checked(object sender, RoutedEventArgs e)
        {
            ClientAppSession session = ClientApp.Current.AppSession;
            if (!session.AuthType.HasValue)
            {
                ToggleButton_Play.IsChecked = false;
                ClientApp.Current.ShowServiceMessage(string.Format("当前账户没有任何服务项目，只能免费下载素材；如果需要收听音频，请联系管理员开通服务。"), 2);
                return;
            }

            if (MediaLoaded != LoadState.Loaded)
            {
                ToggleButton_Play.IsChecked = false;
                return;
            }

            MediaPlay();
        }
        void ToggleButton_Play_Unchecked(object sender, RoutedEventArgs e)
        {
            if (MediaLoaded != LoadState.Loaded)
            {
                return;
            }

            MediaPause();
        }
        /// <summary>
        /// Dragging the seek slider moves the player through the MediaCurrentTime setter. The
        /// setter's own slider write comes back here with an equal value and stops.
        /// </summary>
        void Slider_MediaPosition_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            MediaCurrentTime = TimeSpan.FromMilliseconds(Slider_MediaPosition.Value);
        }
        void Slider_MediaVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            MediaVolume = Slider_MediaVolume.Value;
        }
        void ToggleButton_Sound_Checked(object sender, RoutedEventArgs e)
        {
            MediaIsMuted = true;
        }
        void ToggleButton_Sound_Unchecked(object sender, RoutedEventArgs e)
        {
            MediaIsMuted = false;
        }

        /// <summary>
        /// When the user checks the toggle, CurrentMedia is added to the favorites. If that is
        /// refused, because there is no current clip or the hot-key dialog was cancelled, the
        /// toggle is unchecked again.
        /// </summary>
        void ToggleButton_SC_Checked(object sender, RoutedEventArgs e)
        {
            if (_dataToUI)
                return;

            if (!ShiftInMediaFavorite(CurrentMedia))
            {
                ToggleButton_SC.IsChecked = false;
            }
        }
        /// <summary>
        /// When the user unchecks the toggle, the current clip is removed from the favorites and
        /// its hot key is released.
        /// </summary>
        void ToggleButton_SC_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_dataToUI)
                return;

            ShiftOutMediaFavorite(CurrentMedia);
        }

        #region 热键收藏逻辑处理

        /// <summary>
        /// Raised after each favorite that ShiftInMediaFavorite adds or ShiftOutMediaFavorite
        /// removes, with the unused side null.
        /// </summary>
        public event EventHandler<CollectionChangeEventArgs> OnFavoriteMediaCollectionChanged;
        /// <summary>
        /// Plays the favorite whose hot-key ID matches the pressed key. Pressing the key of the
        /// clip that is already loaded restarts it from zero.
        /// </summary>
        void _hotKey_OnHotKey(object sender, HotKeyEventArgs e)
        {
            var soundInfo = FavoriteMediaCollection.FirstOrDefault(x => x.MediaHotKey.ID == e.Key.ID);
            if (soundInfo == null)
                return;

            MediaPlay(soundInfo);
        }
        /// <summary>
        /// Writes every favorite's JSON as one array to MediaFavorite.cfg in the user settings
        /// directory, then refreshes the empty-list hint.
        /// </summary>
        void SaveFavoriteMediaCollection()
        {
            JArray array = new JArray();
            foreach (var item in FavoriteMediaCollection)
            {
                JContainer appInfo = item.ToJson();
                array.Add(appInfo);
            }

            FileSystem.SaveStringWithSafe(array.ToString(), ClientApp.Current.AppSession.UserSettingDirectoryPath + @"\MediaFavorite.cfg");
            TextBlock_EmptyTip.Visibility = FavoriteMediaCollection.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }
        public const string SETTINGNODE = "MainWindow";
        /// <summary>
        /// Rebuilds the favorites, their views and their hot keys. With config null it reads
        /// MediaFavorite.cfg, and if that read returns null the list ends empty. With a
        /// server-supplied array it uses that array and then overwrites the file with it.
        /// </summary>
        void LoadFavoriteMediaCollection(JArray config = null)
        {
            // The whole list is replaced, so every old registration is dropped before the new set
            // is registered.
            UnRegisterAllHotKey();

            var panel = Panel_MediaFavorite;
            panel.Children.Clear();
            List<HotKeyMediaInfo> favorite = new List<HotKeyMediaInfo>();
            var favoriteConfig = config;
            if (favoriteConfig == null)
            {
                string value = FileSystem.ReadStringWithSafe(ClientApp.Current.AppSession.UserSettingDirectoryPath + @"\MediaFavorite.cfg");
                if (value != null)
                {
                    favoriteConfig = JArray.Parse(value);
                }
            }
            if (favoriteConfig != null && favoriteConfig.Count > 0)
            {
                foreach (JToken item in favoriteConfig)
                {
                    // Entries that ParseJson rejects are skipped. An ID of 0 or less means no key
                    // is assigned. A failed registration keeps the favorite but records
                    // HotKeyError.
                    var soundInfo = HotKeyMediaInfo.ParseJson(item);
                    if (soundInfo != null)
                    {
                        if (soundInfo.MediaHotKey.ID > 0 && !_hotKey.RegisterHotKey(soundInfo.MediaHotKey))
                        {
                            soundInfo.HotKeyError = "注册热键失败";
                        }
                        favorite.Add(soundInfo);

                        MediaFavoriteView mediaView = new MediaFavoriteView();
                        mediaView.Media = soundInfo;
                        mediaView.OnAskEdit += ItemView_OnAskEdit;
                        panel.Children.Add(mediaView);
                    }
                }
            }

            // The ReadOnlyCollection wraps _favoriteMediaList rather than copying it, so later Add
            // or Remove calls on FavoriteMediaList show through FavoriteMediaCollection.
            _favoriteMediaList = favorite;
            _favoriteMediaCollection = new ReadOnlyCollection<HotKeyMediaInfo>(_favoriteMediaList);

            TextBlock_EmptyTip.Visibility = FavoriteMediaCollection.Count == 0 ? Visibility.Visible : Visibility.Collapsed;

            // Only a server-supplied list is written back; a list just read from the file is not
            // saved again.
            if (config != null)
            {
                SaveFavoriteMediaCollection();
            }
        }

        List<HotKeyMediaInfo> _favoriteMediaList;
        List<HotKeyMediaInfo> FavoriteMediaList
        {
            get { return _favoriteMediaList; }
        }
        ReadOnlyCollection<HotKeyMediaInfo> _favoriteMediaCollection;
        public ReadOnlyCollection<HotKeyMediaInfo> FavoriteMediaCollection
        {
            get { return _favoriteMediaCollection; }
        }

        /// <summary>
        /// Adds a clip to the favorites after the user sets its hot key. Returns false for null or
        /// a cancelled dialog. Returns true without opening the dialog if an equal clip is already
        /// present.
        /// </summary>
        public bool ShiftInMediaFavorite(MediaInfo media)
        {
            if (media == null)
                return false;

            var exist = FavoriteMediaList.FirstOrDefault(x => x.IsSameMedia(media));
            if (exist != null)
                return true;

            var soundInfo = HotKeyMediaInfo.CreateFromMediaInfo(media);

            // All keys stay unregistered while HotKeySettingWindow is open, and they are
            // registered again whichever way the dialog ends.
            UnRegisterAllHotKey();

            if (!HotKeySettingWindow.SetHotKey(soundInfo))
            {
                RegisterAllHotKey();
                return false;
            }

            // Added before RegisterAllHotKey, so the new favorite's key is registered along with
            // the rest.
            FavoriteMediaList.Add(soundInfo);

            RegisterAllHotKey();

            MediaFavoriteView mediaView = new MediaFavoriteView();
            mediaView.Media = soundInfo;
            mediaView.OnAskEdit += ItemView_OnAskEdit;
            Panel_MediaFavorite.Children.Add(mediaView);
            SaveFavoriteMediaCollection();

            List<object> addedItems = new List<object>();
            addedItems.Add(soundInfo);
            // The new favorite is the only entry. RaiseFavoriteMediaCollectionChanged checks
            // ToggleButton_SC when it is the current clip.
            RaiseFavoriteMediaCollectionChanged(addedItems.AsReadOnly(), null);

            return true;
        }
        /// <summary>
        /// Removes the favorite equal to the clip, along with its hot key and its view. Returns
        /// false for null or when no favorite matches.
        /// </summary>
        public bool ShiftOutMediaFavorite(MediaInfo media)
        {
            if (media == null)
                return false;

            var exist = FavoriteMediaCollection.FirstOrDefault(x => x.IsSameMedia(media));
            if (exist == null)
                return false;

            // Only this favorite's key is released; the other keys stay registered.
            if (exist.MediaHotKey.ID > 0)
            {
                _hotKey.UnRegisterHotKey(exist.MediaHotKey.ID);
            }

            var ok = FavoriteMediaList.Remove(exist);
            if (ok)
            {
                MediaFavoriteView mediaView = null;
                // The view is found by IsSameMedia, and its OnAskEdit handler is detached before
                // it is removed from the panel.
                foreach (MediaFavoriteView item in Panel_MediaFavorite.Children)
                {
                    if (item.Media.IsSameMedia(media))
                    {
                        mediaView = item;
                        break;
                    }
                }
                if (mediaView != null)
                {
                    mediaView.OnAskEdit -= ItemView_OnAskEdit;
                    Panel_MediaFavorite.Children.Remove(mediaView);
                }
                SaveFavoriteMediaCollection();

                List<object> removedItems = new List<object>();
                removedItems.Add(exist);
                RaiseFavoriteMediaCollectionChanged(null, removedItems.AsReadOnly());
            }

            return ok;
        }
        /// <summary>
        /// Keeps ToggleButton_SC in step when the current clip is among the changed items, then
        /// notifies subscribers. _dataToUI is false here, so the toggle's handlers do run, but they
        /// find the clip already added or already removed and change nothing more.
        /// </summary>
        private void RaiseFavoriteMediaCollectionChanged(ReadOnlyCollection<object> addedItems, ReadOnlyCollection<object> removedItems)
        {
            if (CurrentMedia != null)
            {
                if (addedItems != null && addedItems.FirstOrDefault(x => ((MediaInfo)x).IsSameMedia(CurrentMedia)) != null)
                {
                    ToggleButton_SC.IsChecked = true;
                }
                if (removedItems != null && removedItems.FirstOrDefault(x => ((MediaInfo)x).IsSameMedia(CurrentMedia)) != null)
                {
                    ToggleButton_SC.IsChecked = false;
                }
            }

            if (OnFavoriteMediaCollectionChanged != null)
            {
                OnFavoriteMediaCollectionChanged(this, new CollectionChangeEventArgs(addedItems, removedItems));
            }
        }
        /// <summary>
        /// Reopens the hot-key dialog for an existing favorite, refreshing its view and saving only
        /// on confirm. Keys are released for the dialog and registered again afterwards either way.
        /// </summary>
        void ItemView_OnAskEdit(object sender, ParamEventArgs e)
        {
            MediaFavoriteView view = sender as MediaFavoriteView;

            UnRegisterAllHotKey();

            if (HotKeySettingWindow.SetHotKey(view.Media))
            {
                view.ReLoadData();
                SaveFavoriteMediaCollection();
            }

            RegisterAllHotKey();
            return;
        }
        void UnRegisterAllHotKey()
        {
            if (_hotKey != null)
            {
                _hotKey.ClearHotKey();
            }
        }
        /// <summary>
        /// Registers every assigned key and rewrites each HotKeyError: set when registration fails,
        /// cleared when it succeeds or when the ID is 0 or less.
        /// </summary>
        void RegisterAllHotKey()
        {
            if (_hotKey != null)
            {
                foreach (var item in FavoriteMediaCollection)
                {
                    if (item.MediaHotKey.ID > 0 && !_hotKey.RegisterHotKey(item.MediaHotKey))
                    {
                        item.HotKeyError = "注册热键失败";
                    }
                    else
                    {
                        item.HotKeyError = null;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Only _mediaCacheing is created here. The player, hot keys and favorites are set up in
        /// the Loaded handler.
        /// </summary>
        public MainWindow()
        {
            _mediaCacheing = new List<MediaInfo>();

            InitializeComponent();
            this.Loaded += MainWindow_Loaded;
        }
        bool _isLoaded = false;
        /// <summary>
        /// Loaded can be raised more than once. _isLoaded makes the setup run only the first time,
        /// which also keeps the tag buttons and hot-list entries from being added twice.
        /// </summary>
        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (_isLoaded)
            {
                return;
            }
            _isLoaded = true;

            this.Title = ClientApp.Current.AppInfo.AppName + " - " + ClientApp.Current.AppSession.Account;
            MenuItem_User.Header = ClientApp.Current.AppSession.NickName;

            // The contact menu needs both a title and a URL; if either is blank it is hidden.
            if (string.IsNullOrWhiteSpace(ClientApp.Current.AppInfo.CSTitle)
                || string.IsNullOrWhiteSpace(ClientApp.Current.AppInfo.CSUrl))
            {
                MenuItem_ContactUs.Visibility = Visibility.Collapsed;
            }
            else
            {
                MenuItem_ContactUs.Header = ClientApp.Current.AppInfo.CSTitle;
            }
            if (ClientApp.Current.AppInfo.PayType.Count == 0)
            {
                MenuItem_UpdateAuth.Visibility = Visibility.Collapsed;
            }

            // InitMediaPlayer must come before LoadMainPageData, which reads
            // FavoriteMediaCollection.Count, and that collection only exists after
            // LoadFavoriteMediaCollection has run.
            InitMediaPlayer();
            ZBMYApp.CurrentZBMYApp.InitMediaPlayer(this);

            NavRadioButton_MoYin.IsChecked = true;
            LoadMainPageData();

            MesDialog.ShowMes();
        }


        #region MenuItem ItemEvents
        /// <summary>
        /// Handles clicks from every item of the user menu by comparing e.OriginalSource with each
        /// item.
        /// </summary>
        void MenuItem_User_Click(object sender, RoutedEventArgs e)
        {
            // Accounts that already have an authorization get the upgrade dialog; all others get
            // the purchase dialog.
            if (e.OriginalSource == MenuItem_UpdateAuth)
            {
                if (ClientApp.Current.AppSession.AuthType.HasValue)
                {
                    ServiceBuyWindow.ShowUpdateDialog();
                }
                else
                {
                    ServiceBuyWindow.ShowBuyDialog();
                }
            }
            else if (e.OriginalSource == MenuItem_Logout)
            {
                ClientApp.Current.LogoutSession();
            }
            else if (e.OriginalSource == MenuItem_ContactUs)
            {
                AppServices.OpenUri(new Uri(ClientApp.Current.AppInfo.CSUrl, UriKind.Absolute));
            }
            else if (e.OriginalSource == MenuItem_AuthInfo)
            {
                var session = ClientApp.Current.AppSession;
                if (!session.AuthType.HasValue)
                {
                    ExtMessageBox.Show("当前账户没有任何服务项目。", "授权信息", ExtMesType.None, ExtMesButtons.Ok);
                }
                else
                {
                    // A missing expiration is shown as unlimited; otherwise the expiry is shown to
                    // the hour.
                    if (!session.AuthExpiration.HasValue)
                    {
                        ExtMessageBox.Show("您已购买" + session.AuthTypeName + "，有效期：无限制。", "授权信息", ExtMesType.None, ExtMesButtons.Ok);
                    }
                    else
                    {
                        ExtMessageBox.Show("您已购买" + session.AuthTypeName + "，有效期截止："
                        + session.AuthExpiration.Value.ToString("yyyy年MM月dd日 HH时"), "授权信息", ExtMesType.None, ExtMesButtons.Ok);
                    }
                }
            }
            else if (e.OriginalSource == MenuItem_About)
            {
                var win = new AboutWindow();
                win.Owner = this;
                win.ShowDialog();
            }
            else if (e.OriginalSource == MenuItem_ChangePwd)
            {
                var win = new ChangePwdWindow();
                win.Owner = this;
                win.ShowDialog();
            }
            else if (e.OriginalSource == Button_ResetSetting)
            {
                if (e.OriginalSource == Button_ResetSetting)
                {
                    // After confirmation, the whole user settings directory, MediaFavorite.cfg
                    // included, is deleted recursively and the session is logged out.
                    if (ExtMessageBox.Show("您将清除本机所有与账户关联的設定，仅保留升级时所需的数据，建议您在进行操作之前预先保存重要件。\r\n\r\n"
                        + "单击“确定”继续，单击“取消”退出。", "重置設定", ExtMesType.Warn, ExtMesButtons.OkCancel) == ExtMesResult.Ok)
                    {
                        Directory.Delete(ClientApp.Current.AppSession.UserSettingDirectoryPath, true);
                        ExtMessageBox.Show("重置設定操作已完成。", "授权信息", ExtMesType.None, ExtMesButtons.Ok);
                        ClientApp.Current.LogoutSession();
                    }
                }
            }
        }
        #endregion

        #region 文本搜索
        /// <summary>
        /// Enter runs the same search as the box's button.
        /// </summary>
        void ButtonEditor_Search_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ButtonEditor_Search_ExtendButtonClick(null, null);
            }
        }
        /// <summary>
        /// Opens a new non-modal search window owned by this one and searches with the box text.
        /// Closing the search window brings this window back to the front.
        /// </summary>
        void ButtonEditor_Search_ExtendButtonClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(ButtonEditor_Search.Text))
            {
                MessageToolTip.Show("输入需要搜索的内容再进行搜索。");
                return;
            }

            MediaSearchWindow win = new MediaSearchWindow() { Owner = this };
            win.Closed += (x, y) =>
            {
                this.Activate();
            };
            win.Show();
            win.SearchData(ButtonEditor_Search.Text);
        }
        #endregion

        #region 导航

        /// <summary>
        /// Each page is created on its first selection, added hidden to Grid_Body, and reused
        /// afterwards.
        /// </summary>
        SoundListPage _remenListPage;
        SoundListPage _gaoxiaoListPage;
        SoundListPage _hanmaiListPage;
        SoundListPage _youxiListPage;
        BenDiSoundListPage _bendiListPage;

        void NavRadioButton_MoYin_Checked(object sender, RoutedEventArgs e)
        {
            ShowPage(Grid_MediaFirstPage);
        }
        void NavRadioButton_BenDi_Checked(object sender, RoutedEventArgs e)
        {
            if (_bendiListPage == null)
            {
                _bendiListPage = new BenDiSoundListPage();
                _bendiListPage.Visibility = Visibility.Hidden;
                Grid_Body.Children.Add(_bendiListPage);
            }
            ShowPage(_bendiListPage);
        }
        /// <summary>
        /// Shared by the tag buttons that LoadMainPageData adds. Each button keeps its page in Tag
        /// and passes its ToolTip text to the page as the category.
        /// </summary>
        void NavRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var btn = sender as RadioButton;
            var tag = btn.Tag as SoundListPage;
            if (tag == null)
            {
                tag = new SoundListPage(btn.ToolTip.ToString());
                tag.Visibility = Visibility.Hidden;
                btn.Tag = tag;
                Grid_Body.Children.Add(tag);
            }
            ShowPage(tag);
        }

        void NavRadioButton_ReMen_Checked(object sender, RoutedEventArgs e)
        {
            if (_remenListPage == null)
            {
                _remenListPage = new SoundListPage(null);
                _remenListPage.Visibility = Visibility.Hidden;
                Grid_Body.Children.Add(_remenListPage);
            }
            ShowPage(_remenListPage);
        }
        void NavRadioButton_GaoXiao_Checked(object sender, RoutedEventArgs e)
        {
            if (_gaoxiaoListPage == null)
            {
                _gaoxiaoListPage = new SoundListPage("搞笑维权");
                _gaoxiaoListPage.Visibility = Visibility.Hidden;
                Grid_Body.Children.Add(_gaoxiaoListPage);
            }
            ShowPage(_gaoxiaoListPage);
        }
        void NavRadioButton_HanMai_Checked(object sender, RoutedEventArgs e)
        {
            if (_hanmaiListPage == null)
            {
                _hanmaiListPage = new SoundListPage("客服咭嗲");
                _hanmaiListPage.Visibility = Visibility.Hidden;
                Grid_Body.Children.Add(_hanmaiListPage);
            }
            ShowPage(_hanmaiListPage);
        }
        void NavRadioButton_YouXi_Checked(object sender, RoutedEventArgs e)
        {
            if (_youxiListPage == null)
            {
                _youxiListPage = new SoundListPage("电竞游戏");
                _youxiListPage.Visibility = Visibility.Hidden;
                Grid_Body.Children.Add(_youxiListPage);
            }
            ShowPage(_youxiListPage);
        }
        /// <summary>
        /// Makes presentPage the only visible child of Grid_Body and collapses the rest. The header
        /// gets a 60-unit top margin only on the first page.
        /// </summary>
        void ShowPage(UIElement presentPage)
        {
            if (presentPage == Grid_MediaFirstPage)
            {
                Grid_Header.Margin = new Thickness(0, 60, 0, 0);
            }
            else
            {
                Grid_Header.Margin = new Thickness(0);
            }

            foreach (UIElement item in Grid_Body.Children)
            {
                if (item != presentPage)
                {
                    item.Visibility = Visibility.Collapsed;
                }
                else
                {
                    item.Visibility = Visibility.Visible;
                }
            }
        }

        #endregion

        #region 界面首次加载数据
        /// <summary>
        /// Requests the main-page data once, then fills the favorites, the hot lists and the
        /// category buttons from the reply.
        /// </summary>
        void LoadMainPageData()
        {
            var request = new JObject();
            request["ApiName"] = ClientApp.Current.AppSession.Token;
            request["cmd"] = "Info/MainMedia";

            // Asks for the server's list only when there are no local favorites. A returned
            // MediaList then replaces the favorites and is saved.
            if (FavoriteMediaCollection.Count == 0)
            {
                request["withHotKey"] = true;
            }

            ClientApp.Current.RequestServiceAsync(request, ClientApp.Current.AppSession.TokenSecret, (result) =>
            {
                // Any reply without code "200" leaves these sections empty and shows no message.
                if (result == null || result.Code != "200")
                    return;

                var json = result.Data as JToken;
                var items = json["MediaList"] as JArray;
                if (items != null)
                {
                    LoadFavoriteMediaCollection(items);
                }

                TextBlock tb;
                // Each Hots entry adds a gray tag header, then one MediaItemView per clip, all to
                // Panel_HotMediaList.
                foreach (var item in json["Hots"])
                {
                    tb = new TextBlock();
                    tb.Text = item.GetValue("Tag");
                    tb.Foreground = System.Windows.Media.Brushes.Gray;
                    tb.Margin = new Thickness(5, 10, 0, 10);
                    tb.Width = 510;
                    Panel_HotMediaList.Children.Add(tb);

                    foreach (var item2 in item["MediaList"])
                    {
                        var media = new MediaInfo(item2.GetValue("SoundName"), item2.GetValue("FileName"), item2.GetValue("FilePath"));
                        var view = new MediaItemView();
                        view.Media = media;
                        Panel_HotMediaList.Children.Add(view);
                    }
                }

                RadioButton btn;
                // Each Tags entry adds a navigation button labelled with the tag plus "音效",
                // handled by NavRadioButton_Checked.
                foreach (var item in json["Tags"])
                {
                    btn = new RadioButton();
                    btn.Content = item.ToString() + "音效";
                    btn.ToolTip = item.ToString() + "音效";
                    btn.Style = FindResource("NavRadioButtonStyle") as System.Windows.Style;
                    btn.Checked += NavRadioButton_Checked;
                    Panel_Nav.Children.Add(btn);
                }
            });
        }
        #endregion

        /// <summary>
        /// Hot keys are released and the clip is unloaded before the window finishes closing.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            CloseMediaPlayer();

            base.OnClosed(e);
        }
    }
}
