/*
 * A WPF button that keeps a list of files to upload, picked through a browse button in its
 * template, and uploads them one at a time. Picked files are filtered by size and by name, turned
 * into FileUploadInfo items by a delegate or a virtual method, and passed to AddFiles. AddFiles,
 * ClearFiles and the per-item remove command raise FileItemsChanged, and the control handles that
 * event itself: it stops removed files, recomputes State and UploadProgress in UpdateMsg, and
 * starts uploading when AutoUpload is on. UploadFile takes the first waiting file and subscribes
 * to its events; when that file leaves Uploading, the handler unsubscribes and calls UploadFile
 * again. State and UploadProgress are read-only dependency properties whose change callbacks raise
 * StateChanged and UploadProgressChanged, and a move to Fail calls StopUpload on every listed
 * file.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Zalvito.WinControls
{
    /// <summary>
    /// Derives from Button so that focus and mouse handlers can drive IsPopupOpen; both template
    /// parts are optional, because OnApplyTemplate null-checks each one.
    /// </summary>
    public class Accessory : Button
    {

        /// <summary>
        /// 浏览
        /// </summary>
        private Button _browseButton;

        /// <summary>
        /// 文件列表
        /// </summary>
        private ExtListBox _fileListBox;

        /// <summary>
        /// 创建FileUploadInfo的委托
        /// </summary>
        private Func<FileInfo, FileUploadInfo> _onCreateFileUploadInfoFunc;

        /// <summary>
        /// 状态改变的事件委托
        /// </summary>
        private EventHandler _stateChangedEventHandler;

        /// <summary>
        /// 上传进度改变的事件委托
        /// </summary>
        private ProgressChangedEventHandler _uploadProgressChangedEventHandler;

        /// <summary>
        /// 创建FileUploadInfo的委托。
        /// </summary>
        public Func<FileInfo, FileUploadInfo> OnCreateFileUploadInfoFunc
        {
            // When non-null, the browse handler calls this for each picked file instead of
            // OnCreateFileUploadInfo; a null result drops that file from the batch.
            get
            {
                return _onCreateFileUploadInfoFunc;
            }

            set
            {
                _onCreateFileUploadInfoFunc = value;
            }
        }

        /// <summary>
        /// 判断浮动层是否打开的依赖属性
        /// </summary>
        public static readonly DependencyProperty IsPopupOpenProperty =
            DependencyProperty.Register("IsPopupOpen", typeof(bool), typeof(Accessory), new PropertyMetadata(false,
            delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
            }));

        /// <summary>
        /// 判断浮动层是否打开的依赖属性
        /// </summary>
        public bool IsPopupOpen
        {
            // Toggled by focus changes and by left-button release; the registered change callback
            // is empty, so only readers and bindings of the property react to it.
            get { return (bool)GetValue(IsPopupOpenProperty); }
            set { SetValue(IsPopupOpenProperty, value); }
        }

        /// <summary>
        /// 显示数量的依赖属性键
        /// </summary>
        private static readonly DependencyPropertyKey ItemsCountVisibilityPropertyKey =
            DependencyProperty.RegisterReadOnly("ItemsCountVisibility", typeof(Visibility), typeof(Accessory), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// 显示数量的依赖属性
        /// </summary>
        public static readonly DependencyProperty ItemsCountVisibilityProperty =
            ItemsCountVisibilityPropertyKey.DependencyProperty;

        /// <summary>
        /// 文件列表的依赖属性键
        /// </summary>
        private static readonly DependencyPropertyKey FileUploadInfoListPropertyKey =
            DependencyProperty.RegisterReadOnly("FileUploadInfoList", typeof(System.Collections.ObjectModel.ObservableCollection<FileUploadInfo>), typeof(Accessory), null);

        /// <summary>
        /// 文件列表的依赖属性
        /// </summary>
        public static readonly DependencyProperty FileUploadInfoListProperty =
            FileUploadInfoListPropertyKey.DependencyProperty;

        /// <summary>
        /// 上传Uri的依赖属性
        /// </summary>
        public static readonly DependencyProperty UploadUriProperty =
            DependencyProperty.Register("UploadUri", typeof(string), typeof(Accessory), null);

        /// <summary>
        /// 文件列表
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<FileUploadInfo> FileUploadInfoList
        {
            get
            {
                // The CLR property is private, but the public read-only dependency property lets
                // bindings reach the list; the constructor sets it once per instance.
                return (System.Collections.ObjectModel.ObservableCollection<FileUploadInfo>)GetValue(FileUploadInfoListProperty);
            }
            set
            {
                // Writes through the key because the property is registered read-only; calling
                // SetValue with the plain property would throw.
                SetValue(FileUploadInfoListPropertyKey, value);
            }
        }

        /// <summary>
        /// 上传Uri
        /// </summary>
        public string UploadUri
        {
            get
            {
                return (string)GetValue(UploadUriProperty);
            }
            set
            {
                SetValue(UploadUriProperty, value);
            }
        }

        /// <summary>
        /// 上传进度的依赖属性键
        /// </summary>
        private static readonly DependencyPropertyKey UploadProgressPropertyKey =
            DependencyProperty.RegisterReadOnly("UploadProgress", typeof(double), typeof(Accessory), new PropertyMetadata((double)1, 
                delegate(DependencyObject d, DependencyPropertyChangedEventArgs e){
                    // Runs only when UploadProgress actually changes, and passes the new value on
                    // to UploadProgressChanged subscribers; UpdateMsg treats the default of 1 as
                    // complete.
                    Accessory accessory = d as Accessory;
                    if (accessory._uploadProgressChangedEventHandler != null)
                    {
                        // Turns the fraction into a truncated percentage, e.g. 0.456 becomes 45 in
                        // ProgressPercentage.
                        ProgressChangedEventArgs pce = new ProgressChangedEventArgs((int)(accessory.UploadProgress * 100), null);
                        accessory._uploadProgressChangedEventHandler(accessory, pce);
                    }
                }));

        /// <summary>
        /// 上传进度的依赖属性
        /// </summary>
        public static readonly DependencyProperty UploadProgressProperty =
            UploadProgressPropertyKey.DependencyProperty;

        /// <summary>
        /// 上传进度
        /// </summary>
        public double UploadProgress
        {
            get
            {
                return (double)GetValue(UploadProgressProperty);
            }
            // Only UpdateMsg and fileInfo_UploadProgressChanged write this, both as the mean of
            // per-file progress.
            private set
            {
                SetValue(UploadProgressPropertyKey, value);
            }
        }

        /// <summary>
        /// 当状态改变时出发，需要遍历即可执行
        /// </summary>
        private static readonly DependencyPropertyKey UploadStatePropertyKey =
            DependencyProperty.RegisterReadOnly("State", typeof(UploadState), typeof(Accessory), new PropertyMetadata(UploadState.Waiting,
                delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                {
                    // Calls the StateChanged handlers through the backing delegate; the
                    // constructor adds accessory_StateChanged first, so it runs before handlers
                    // added later.
                    Accessory accessory = d as Accessory;
                    if (accessory._stateChangedEventHandler != null)
                    {
                        accessory._stateChangedEventHandler(accessory, new EventArgs());
                    }
                }));

        /// <summary>
        /// 上传状态的依赖属性
        /// </summary>
        public static readonly DependencyProperty StateProperty =
            UploadStatePropertyKey.DependencyProperty;

        /// <summary>
        /// 上传状态
        /// </summary>
        public UploadState State
        {
            get
            {
                // The key's DependencyProperty is the same object as StateProperty, so this reads
                // the public property.
                return (UploadState)GetValue(UploadStatePropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(UploadStatePropertyKey, value);
            }
        }

        /// <summary>
        /// 状态改变的事件句柄
        /// </summary>
        private void accessory_StateChanged(object sender, EventArgs e)
        {
            // The overall State becomes Fail through StopUpload or through UpdateMsg finding no
            // file waiting or uploading; every listed file is then told to stop.
            if (State == UploadState.Fail)
            {
                foreach (FileUploadInfo item in FileUploadInfoList)
                {
                    item.StopUpload();
                }
            }
        }

        /// <summary>
        /// 自动上传的依赖属性
        /// </summary>
        public static readonly DependencyProperty AutoUploadProperty =
          DependencyProperty.Register("AutoUpload", typeof(bool), typeof(Accessory), new PropertyMetadata(true,
           delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
           {
               // Fires only when the value changes; switching to true calls UploadFiles at once,
               // which returns early unless State is Waiting. Switching to false does not halt a
               // running chain, because fileInfo_StateChanged never reads this flag.
               Accessory accessory = d as Accessory;

               if (accessory.AutoUpload)
               {
                   accessory.UploadFiles();
               }
           }));

        /// <summary>
        /// 自动上传
        /// </summary>
        public bool AutoUpload
        {
            get { return (bool)GetValue(AutoUploadProperty); }
            set { SetValue(AutoUploadProperty, value); }
        }

        /// <summary>
        /// 上传文件的过滤器
        /// </summary>
        public static readonly DependencyProperty UploadFilterProperty =
          DependencyProperty.Register("UploadFilter", typeof(string), typeof(Accessory), new PropertyMetadata(""));

        /// <summary>
        /// 上传文件的过滤器
        /// </summary>
        public string UploadFilter
        {
            // Handed to OpenFileDialog.Filter only when not blank, so it must use the dialog's
            // "description|pattern" syntax.
            get { return (string)GetValue(UploadFilterProperty); }
            set { SetValue(UploadFilterProperty, value); }
        }

        /// <summary>
        /// 能否多文件上传的依赖属性
        /// </summary>
        public static readonly DependencyProperty MultiUploadProperty = DependencyProperty.Register("MultiUpload", typeof(bool), typeof(Accessory), new PropertyMetadata(true,
          delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
          {
              Accessory accessory = d as Accessory;
              // The count display follows the mode: Visible when several files are allowed,
              // Collapsed otherwise.
              accessory.SetValue(ItemsCountVisibilityPropertyKey, accessory.MultiUpload ? Visibility.Visible : Visibility.Collapsed);

              if (!accessory.MultiUpload)
              {
                  // Single mode trims the list to its first item. Each RemoveFile runs that item's
                  // remove command, which raises FileItemsChanged and stops the removed file; with
                  // A, B and C listed, B and then C go.
                  while (accessory.FileUploadInfoList.Count > 1)
                  {
                      accessory.RemoveFile(accessory.FileUploadInfoList[1]);
                  }
              }
          }));

        /// <summary>
        /// 允许多文件上传
        /// </summary>
        public bool MultiUpload
        {
            get { return (bool)GetValue(MultiUploadProperty); }
            set { SetValue(MultiUploadProperty, value); }
        }

        /// <summary>
        /// 单文件大小的依赖属性
        /// </summary>
        public static readonly DependencyProperty MaxFileLengthProperty =
          DependencyProperty.Register("MaxFileLength", typeof(int), typeof(Accessory), new PropertyMetadata(0));

        /// <summary>
        /// 单文件大小
        /// </summary>
        public int MaxFileLength
        {
            // Compared in bytes with FileInfo.Length in the browse handler; 0, the default, or any
            // negative value disables the check.
            get { return (int)GetValue(MaxFileLengthProperty); }
            set { SetValue(MaxFileLengthProperty, value); }
        }

        /// <summary>
        /// 文件列表改变的事件
        /// </summary>
        public event EventHandler<FileItemsChangedEventArgs> FileItemsChanged;

        /// <summary>
        /// 当状态改变时触发的事件
        /// </summary>
        public event EventHandler StateChanged
        {
            // Handlers are kept in a private delegate so that the State change callback can call
            // them directly.
            add
            {
                _stateChangedEventHandler = (EventHandler)Delegate.Combine(_stateChangedEventHandler, value);
            }
            remove
            {
                _stateChangedEventHandler = (EventHandler)Delegate.Remove(_stateChangedEventHandler, value);
            }
        }

        /// <summary>
        /// 上传进度改变的时间
        /// </summary>
        public event ProgressChangedEventHandler UploadProgressChanged
        {
            // Same pattern; the UploadProgress change callback calls these handlers with a
            // whole-number percentage.
            add
            {
                _uploadProgressChangedEventHandler = (ProgressChangedEventHandler)Delegate.Combine(_uploadProgressChangedEventHandler, value);
            }

            remove
            {
                _uploadProgressChangedEventHandler = (ProgressChangedEventHandler)Delegate.Remove(_uploadProgressChangedEventHandler, value);
            }
        }

        /// <summary>
        /// 初始化。
        /// </summary>
        public Accessory()
            : base()
        {
            // Makes the control look up a style keyed to Accessory rather than Button's default
            // style.
            this.DefaultStyleKey = typeof(Accessory);
            // With Hover, Button raises Click when the mouse enters the control instead of on
            // press or release.
            ClickMode = System.Windows.Controls.ClickMode.Hover;
            // The control subscribes to its own events, so list and state changes go through the
            // same path as outside handlers, and these handlers run first.
            FileItemsChanged += accessory_FileItemsChanged;
            StateChanged += accessory_StateChanged;

            // The property is registered with no default, so the list must exist here before any
            // callback such as MultiUpload's reads it.
            FileUploadInfoList = new System.Collections.ObjectModel.ObservableCollection<FileUploadInfo>();
        }

        /// <summary>
        /// 获取文件列表。
        /// </summary>
        /// <returns>文件列表。</returns>
        public List<FileUploadInfo> GetFileUploadInfos()
        {
            // Returns a copy, so callers can iterate it while the live collection changes.
            return FileUploadInfoList.ToList();
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="fileUploadInfo">文件信息。</param>
        public void RemoveFile(FileUploadInfo fileUploadInfo)
        {
            // Removal goes through the item's Command, which AddFiles points at
            // removeFileItem_Click.
            fileUploadInfo.Command.Execute(fileUploadInfo);
        }

        /// <summary>
        /// 清空列表。
        /// </summary>
        public void ClearFiles()
        {
            // Snapshot taken before clearing so that FileItemsChanged can report every removed
            // file as OldFiles, which the control's handler then stops.
            List<FileUploadInfo> temp = GetFileUploadInfos();
            FileUploadInfoList.Clear();

            if (FileItemsChanged != null)
            {
                FileItemsChanged(this, new FileItemsChangedEventArgs(null, temp));
            }
        }

        /// <summary>
        /// 添加文件。
        /// </summary>
        /// <param name="fileUploadInfos">文件列表。</param>
        public void AddFiles(IEnumerable<FileUploadInfo> fileUploadInfos)
        {
            foreach (var item in fileUploadInfos)
            {
                item.CanExecuteCommand = true;
                // Each added item gets a remove command bound to this control, so RemoveFile and
                // anything executing Command take the same path.
                item.Command = new ActionCommand(removeFileItem_Click, null);
                FileUploadInfoList.Add(item);
            }

            if (FileItemsChanged != null)
            {
                // Reports the caller's sequence as NewFiles; with OldFiles null, the handler stops
                // nothing, recomputes state and may start uploading.
                FileItemsChanged(this, new FileItemsChangedEventArgs(fileUploadInfos, null));
            }
        }

        /// <summary>
        /// 执行上传。
        /// </summary>
        public void UploadFiles()
        {
            // UploadFile takes the same lock again, which Monitor allows on the same thread.
            lock (this)
            {
                // Refreshes State from the files first; only Waiting, meaning some file waits and
                // progress is below 1, starts a chain.
                UpdateMsg();
                if (State != UploadState.Waiting)
                {
                    return;
                }
                else
                {
                    // Set before UploadFile, so a nested UploadFiles call, for example from
                    // FileItemsChanged, returns early instead of starting a second chain.
                    State = UploadState.Uploading;
                    UploadFile();
                }
            }
        }

        /// <summary>
        /// 停止上传
        /// </summary>
        public void StopUpload()
        {
            // Only an active upload moves to Fail; Waiting and Uploaded stay as they are. The Fail
            // change then stops every file through accessory_StateChanged.
            if (State == UploadState.Uploading)
            {
                State = UploadState.Fail;
            }
        }

        /// <summary>
        /// 当应用程序代码或者内部过程（例如一个生成过程）调用System.Windows.FrameworkElement.ApplyTemplate()时调用。继承类能够重写这一方法来添加生成过程完成时调用的特殊逻辑。
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Unhooks the previous template's button before a re-apply, so a stale part no longer
            // triggers a browse and a reused button is not hooked twice.
            if (_browseButton != null)
            {
                _browseButton.Click -= _browseButton_Click;
            }
            _browseButton = GetTemplateChild("PART_BrowseButton") as Button;
            if (_browseButton != null)
            {
                _browseButton.Click += _browseButton_Click;
            }

            // Used only to scroll the current file into view, and left null when the template
            // lacks it.
            _fileListBox = GetTemplateChild("PART_FileListBox") as ExtListBox;
        }

        /// <summary>
        /// 当此对象在输入焦点上得到焦点时调用。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            // Gaining focus opens the popup and losing it closes it.
            IsPopupOpen = true;
        }

        /// <summary>
        /// 当此对象在输入焦点上失去焦点的时发生。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            IsPopupOpen = false;
        }

        /// <summary>
        /// 当鼠标左键在此元素上释放时调用。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            // Runs after the base handler; each release flips the popup, so a click on an open
            // popup closes it.
            IsPopupOpen = !IsPopupOpen;
        }
         
        /// <summary>
        /// 创建FileUploadInfo。
        /// </summary>
        /// <param name="fileInfo">文件信息。</param>
        /// <returns></returns>
        protected virtual FileUploadInfo OnCreateFileUploadInfo(FileInfo fileInfo)
        {
            // Builds the default item for UploadUri with the sizes 10240 and 1048576 bytes, whose
            // meaning is set by FileUploadInfo.
            return new FileUploadInfo(fileInfo, UploadUri, 10 * 1024, 1024 * 1024);
        }

        /// <summary>
        /// 超过文件大小时调用
        /// </summary>
        /// <param name="files">所有文件。</param>
        protected virtual void OnOverMaxFileLength(
            System.Collections.Generic.IEnumerable<System.IO.FileInfo> files)
        {
            // Shows the limit as bytes converted to megabytes with three decimals, e.g. 5242880
            // shows as "5.000M".
            ExtMessageBox.Show("单个上传文件不能超过 " + (this.MaxFileLength / 1024f / 1024f).ToString("F3") + "M", "Zalvito.WinControls", ExtMesType.None, ExtMesButtons.Ok);
        }

        /// <summary>
        /// 删除项命令的执行方法。
        /// </summary>
        /// <param name="d">要删除的文件信息。</param>
        private void removeFileItem_Click(object d)
        {
            // Removes the item and reports it as OldFiles, so the control's handler stops it and
            // recomputes state.
            FileUploadInfo fileUploadInfo = d as FileUploadInfo;
            FileUploadInfoList.Remove(fileUploadInfo);

            if (FileItemsChanged != null)
            {
                FileItemsChanged(this, new FileItemsChangedEventArgs(null, new[] { fileUploadInfo }));
            }
        }

        /// <summary>
        /// 执行上传。
        /// </summary>
        private void UploadFile()
        {
            // Called by UploadFiles and again each time a file leaves Uploading. UpdateMsg runs
            // first, and the chain ends if every file is complete (Uploaded) or the control was
            // stopped (Fail).
            UpdateMsg();
            if (State == UploadState.Uploaded || State == UploadState.Fail)
            {
                return;
            }

            // No waiting file is left, so the chain ends with State as UpdateMsg set it.
            if (FileUploadInfoList.Count(x => { return x.State == UploadState.Waiting; }) == 0)
            {
                return;
            }

            lock (this)
            {
                // Files are taken in list order, the first Waiting one each time.
                FileUploadInfo fileInfo = FileUploadInfoList.First(x => { return x.State == UploadState.Waiting; });
                if (_fileListBox != null)
                {
                    _fileListBox.ScrollIntoView(fileInfo);
                }
                // Keeps the overall state at Uploading while this file runs.
                State = UploadState.Uploading;
                // Handlers are attached only while this file is current and detached once it
                // leaves Uploading, so only one file at a time drives the chain.
                fileInfo.StateChanged += fileInfo_StateChanged;
                fileInfo.UploadProgressChanged += fileInfo_UploadProgressChanged;

                try
                {
                    // The next step comes through fileInfo_StateChanged, which calls UploadFile
                    // for the next waiting file.
                    fileInfo.Upload();
                }
                catch
                {
                    ExtMessageBox.Show("上传失败！", "Zalvito.WinControls", ExtMesType.Error, ExtMesButtons.Ok);
                    // The file is marked failed, so its StateChanged handler goes on with the next
                    // waiting file.
                    fileInfo.StopUpload();
                    fileInfo.StateChanged -= fileInfo_StateChanged;
                    fileInfo.UploadProgressChanged -= fileInfo_UploadProgressChanged;
                }
            }
        }

        /// <summary>
        /// 上传进度改变的事件句柄。
        /// </summary>
        /// <param name="d">引发事件的文件信息。</param>
        /// <param name="e">事件参数。</param>
        private void fileInfo_UploadProgressChanged(object d, ProgressChangedEventArgs e)
        {
            // An empty list counts as complete, which also avoids dividing by zero.
            if (FileUploadInfoList.Count == 0)
            {
                UploadProgress = 1;
                return;
            }

            // Mean over all files, finished and failed included: files at 1, 0.5 and 0 give 0.5.
            this.UploadProgress = FileUploadInfoList.Sum(x => { return x.UploadProgress; }) / this.FileUploadInfoList.Count;
        }

        /// <summary>
        /// 状态改变的事件句柄。
        /// </summary>
        /// <param name="d">引发事件的文件信息。</param>
        /// <param name="e">事件参数。</param>
        private void fileInfo_StateChanged(object d, EventArgs e)
        {
            FileUploadInfo fileInfo = d as FileUploadInfo;

            // Any move out of Uploading ends this file's turn: both handlers are detached, and
            // then UploadFile picks the next waiting file. Moves into Uploading are ignored.
            if (fileInfo.State != UploadState.Uploading)
            {
                fileInfo.StateChanged -= fileInfo_StateChanged;
                fileInfo.UploadProgressChanged -= fileInfo_UploadProgressChanged;

                //继续上传
                UploadFile();
            }
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        private void UpdateMsg()
        {
            int waitCount = FileUploadInfoList.Count(x => { return x.State == UploadState.Waiting; });
            int finishCount = FileUploadInfoList.Count(x => { return x.State == UploadState.Fail; });
            int uploadingCount = FileUploadInfoList.Count(x => { return x.State == UploadState.Uploading; });

            // Same mean as the progress handler, with an empty list counted as 1.
            if (FileUploadInfoList.Count == 0)
            {
                this.UploadProgress = 1;
            }
            else
            {
                this.UploadProgress = FileUploadInfoList.Sum(x => { return x.UploadProgress; }) / this.FileUploadInfoList.Count;
            }

            // Exact match with 1 means complete. An empty list also lands here, so after
            // ClearFiles the state is Uploaded until new files bring progress below 1.
            if (UploadProgress == 1)
            {
                State = UploadState.Uploaded;
            }
            else
            {
                // While files are waiting, a running chain keeps Uploading; otherwise State
                // becomes Waiting, which lets UploadFiles start. After Uploaded, adding a file at
                // progress 0 moves State back to Waiting this way.
                if (waitCount != 0)
                {
                    if (State != UploadState.Uploading)
                    {
                        State = UploadState.Waiting;
                    }
                }
                else if (uploadingCount != 0)
                {
                    // Nothing is waiting, but a file is still in progress.
                    State = UploadState.Uploading;
                }
                else
                {
                    // Nothing is waiting or uploading and progress is below 1: files at 1 and 0.3
                    // give 0.65, so the state is Fail, and every file is then stopped.
                    State = UploadState.Fail;
                }
            }
        }

        /// <summary>
        /// 文件列表改变的事件句柄。
        /// </summary>
        /// <param name="sender">当前Accessory实例。</param>
        /// <param name="e">事件句柄。</param>
        private void accessory_FileItemsChanged(object sender, FileItemsChangedEventArgs e)
        {
            // Removed files are already out of the list, so stopping them here keeps them from
            // running on while UpdateMsg no longer counts them.
            if (e.OldFiles != null)
            {
                foreach (FileUploadInfo file in e.OldFiles)
                {
                    file.StopUpload();
                }
            }

            UpdateMsg();

            // Starts only from Waiting; after a finished batch, adding files takes Uploaded to
            // Waiting in UpdateMsg, and uploading resumes.
            if (State == UploadState.Waiting && AutoUpload)
            {
                UploadFiles();
            }
        }

        /// <summary>
        /// 浏览按钮点击事件句柄。
        /// </summary>
        /// <param name="sender">浏览按钮。</param>
        /// <param name="e">事件参数。</param>
        protected void _browseButton_Click(object sender, RoutedEventArgs e)
        {
            var ofd = new OpenFileDialog();
            // A blank filter leaves the dialog showing every file.
            if (!string.IsNullOrWhiteSpace(UploadFilter))
            {
                ofd.Filter = UploadFilter;
            }
            // Single mode limits the dialog to one file.
            ofd.Multiselect = MultiUpload;
            bool? result = ofd.ShowDialog();
            // ShowDialog returns a nullable bool, and only true, a confirmed pick, goes on.
            if (result == true)
            {

                // Select is deferred, so FileInfo objects are created again on each enumeration
                // until the ToList below.
                System.Collections.Generic.IEnumerable<System.IO.FileInfo> fileInfos = ofd.FileNames.Select(x => { return new System.IO.FileInfo(x); });
                // One oversized file rejects the whole pick: with a limit of 1048576, files of
                // 500000 and 2000000 bytes are both left out.
                if (MaxFileLength > 0 && fileInfos.Count(d => d.Length > MaxFileLength) != 0)
                {
                    //超过最大值    
                    this.OnOverMaxFileLength(fileInfos.Where(d => d.Length > MaxFileLength));
                    return;
                }

                // Duplicates are found by FileInfo.Name against each listed item's FileName, so a
                // same-named file from another folder is skipped.
                var fnames = FileUploadInfoList.Select(x => { return x.FileName; });
                // ToList fixes the batch, so AddFiles and the FileItemsChanged arguments see the
                // same item objects.
                System.Collections.Generic.IEnumerable<FileUploadInfo> fileUploadInfos =
                    fileInfos.Where(x => !fnames.Contains(x.Name)).Select(d =>
                    {
                        if (OnCreateFileUploadInfoFunc != null)
                        {
                            return OnCreateFileUploadInfoFunc(d);
                        }
                        return OnCreateFileUploadInfo(d);
                    }).Where(x => x != null).ToList();

                // Every pick was a duplicate or came back null, so the list stays as it was.
                if (fileUploadInfos.Count() == 0)
                {
                    return;
                }

                // In single-file mode, a new pick replaces the existing file. Calling Clear here
                // raises no FileItemsChanged event for the replaced file, so it is stopped first.
                if (!MultiUpload)
                {
                    foreach (var item in FileUploadInfoList)
                    {
                        item.StopUpload();
                    }
                    FileUploadInfoList.Clear();
                }

                // AddFiles attaches remove commands and raises FileItemsChanged, which may start
                // uploading at once.
                AddFiles(fileUploadInfos);
            }
        }
    }
}
