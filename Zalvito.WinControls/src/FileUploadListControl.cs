/*
 * Uploads one file to a web address in chunks by HTTP POST and exposes its progress and state as
 * read-only dependency properties; FileItemsChangedEventArgs only carries a new and an old list of
 * these entries. Upload opens the file and calls SendUploadRequest, which reads up to RequestLenth
 * bytes and posts them; SendBufferData writes that chunk in BufferLength slices on a background
 * callback, and GetResponse reads the reply and, back on the dispatcher thread, parses it and
 * calls SendUploadRequest for the next chunk. The loop ends when every byte is sent and the stream
 * is closed (Uploaded), or when State becomes Fail, which closes the stream. UploadedLength, the
 * open stream, the chunk buffer and UploadingRequest are shared by these steps, and
 * UploadingRequest lets replies to a replaced request be dropped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Zalvito.WinControls
{
    #region Event Args
    /// <summary>
    /// 文件改变事件参数
    /// </summary>
    public class FileItemsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 构造文件改变事件参数
        /// </summary>
        /// <param name="newFiles">新文件列表</param>
        /// <param name="oldFiles">旧文件列表</param>
        public FileItemsChangedEventArgs(IEnumerable<FileUploadInfo> newFiles, IEnumerable<FileUploadInfo> oldFiles)
        {
            // Both sequences are stored as given; either may be null, because nothing here checks
            // them.
            this.NewFiles = newFiles;
            this.OldFiles = oldFiles;
        }

        /// <summary>
        /// 获取新文件列表
        /// </summary>
        public IEnumerable<FileUploadInfo> NewFiles { get; private set; }

        /// <summary>
        /// 获取旧文件列表
        /// </summary>
        public IEnumerable<FileUploadInfo> OldFiles { get; private set; }
    }
    #endregion

    #region 文件上传信息
    /// <summary>
    /// 文件上传信息
    /// </summary>
    public class FileUploadInfo : DependencyObject
    {
        /// <summary>
        /// 文件信息
        /// </summary>
        private FileInfo file;
        /// <summary>
        /// 要上传文件流
        /// </summary>
        private FileStream UploadingFileStream;
        /// <summary>
        /// 发送数据缓冲区
        /// </summary>
        private byte[] UploadingFileBuffer;
        /// <summary>
        /// 当前的上传请求，之前请求的迟到回复被忽略
        /// </summary>
        private HttpWebRequest UploadingRequest;

        /// <summary>
        /// 获取或设置执行命令
        /// </summary>
        public ICommand Command { get; set; }
        /// <summary>
        /// 获取或设置是否可以执行命令
        /// </summary>
        public bool CanExecuteCommand { get; set; }

        /// <summary>
        /// 已经上传的长度
        /// </summary>
        protected long UploadedLength { get; private set; }

        /// <summary>
        /// 获取或设置文件对象
        /// </summary>
        public FileInfo File
        {
            // Null for entries made with the already-uploaded constructor, which never set a file.
            get { return file; }
            private set
            {
                file = value;
                // Setting a file also derives the display name, the size and a fresh server name,
                // so these three always match the file last assigned.
                if (file != null)
                {
                    this.FileName = this.File.Name;
                    // Length / 1024 is integer division before the result becomes a double, so a
                    // 1536-byte file shows 1 and a 1000-byte file shows 0.
                    this.FileSize = this.File.Length / 1024; //转换为K
                    //构造一个文件名称
                    this.ServerFileName = Guid.NewGuid().ToString() + "." + file.Name;
                }
                else
                {
                    // A null file clears the derived values.
                    this.FileName = "";
                    this.FileSize = 0;
                    this.ServerFileName = "";
                }
            }
        }

        /// <summary>
        /// 获取文件名
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// 获取文件内存，单位为k
        /// </summary>
        public double FileSize { get; private set; }

        /// <summary>
        /// 获取或设置上传后服务器路径名称
        /// </summary>
        public string ServerFileName { get; protected set; }

        /// <summary>
        /// 获取上传到的Uri
        /// </summary>
        public string UploadUri { get; private set; }

        /// <summary>
        /// 发送数据缓冲区长度
        /// </summary>
        public int BufferLength { get; private set; }

        /// <summary>
        /// 一次上传请求数据长度
        /// </summary>
        public long RequestLenth { get; private set; }

        /// <summary>
        /// 上传进度依赖属性只读键
        /// </summary>
        private static readonly DependencyPropertyKey ReadOnlyUploadProgressPropertyKey =
            DependencyProperty.RegisterReadOnly("UploadProgress", typeof(double), typeof(FileUploadInfo),
            new PropertyMetadata((double)0, new PropertyChangedCallback(OnUploadProgressPropertyChanged)));

        /// <summary>
        /// 上传进度依赖属性
        /// </summary>
        public static readonly DependencyProperty UploadProgressProperty =
            ReadOnlyUploadProgressPropertyKey.DependencyProperty;

        /// <summary>
        /// 获取上传进度
        /// </summary>
        public double UploadProgress
        {
            // Read-only to callers: only this class can write it, through the private key.
            get { return (double)base.GetValue(UploadProgressProperty); }
            private set { base.SetValue(ReadOnlyUploadProgressPropertyKey, value); }
        }

        /// <summary>
        /// 当上传进度依赖属性改变时调用函数
        /// </summary>
        /// <param name="d">依赖对象</param>
        /// <param name="e">属性值改变时间对象</param>
        private static void OnUploadProgressPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Runs on every change of UploadProgress and turns the fraction into a whole
            // percentage, for example 0.375 becomes 37.
            FileUploadInfo obj = d as FileUploadInfo;
            // The handler is read from the instance, so it is null until someone subscribes and no
            // event is raised then.
            if (obj.UploadProgressChanged != null)
            {
                ProgressChangedEventArgs arg = new ProgressChangedEventArgs((int)(obj.UploadProgress * 100), null);
                obj.UploadProgressChanged(obj, arg);
            }
        }

        /// <summary>
        /// 上传状态依赖属性只读键
        /// </summary>
        private static readonly DependencyPropertyKey ReadOnlySatePropertyKey =
            DependencyProperty.RegisterReadOnly("State", typeof(UploadState), typeof(FileUploadInfo),
            new PropertyMetadata(UploadState.Waiting, new PropertyChangedCallback(OnStatePropertyChanged)));

        /// <summary>
        /// 上传状态依赖属性
        /// </summary>
        public static readonly DependencyProperty StateProperty =
            ReadOnlySatePropertyKey.DependencyProperty;

        /// <summary>
        /// 获取当前上传状态
        /// </summary>
        public UploadState State
        {
            // Starts as Waiting from the property metadata.
            get { return (UploadState)base.GetValue(StateProperty); }
            private set { base.SetValue(ReadOnlySatePropertyKey, value); }
        }

        /// <summary>
        /// 上传状态依赖属性改变时调用函数
        /// </summary>
        /// <param name="d">依赖对象</param>
        /// <param name="e">属性值改变时间对象</param>
        private static void OnStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FileUploadInfo obj = d as FileUploadInfo;
            // Every state change raises StateChanged, including the one to Uploaded or Fail set
            // from the dispatcher callbacks.
            if (obj.StateChanged != null)
            {
                obj.StateChanged(obj, new EventArgs());
            }
        }

        /// <summary>
        /// 状态改变
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// 上传进度改变
        /// </summary>
        public event ProgressChangedEventHandler UploadProgressChanged;

        /// <summary>
        /// 构造文件上传信息
        /// </summary>
        /// <param name="file">上传文件路径信息</param>
        /// <param name="uploadUri">上传到远程的web服务器地址</param>
        public FileUploadInfo(FileInfo file, string uploadUri, int bufferLength = 1024 * 10, long requestLenth = 1048576)
        {
            // Goes through the File setter, which fills FileName, FileSize and ServerFileName.
            this.File = file;
            this.UploadUri = uploadUri;
            this.BufferLength = bufferLength;
            this.RequestLenth = requestLenth;
            // Only this constructor subscribes, so for file-backed entries every switch to Fail
            // replaces ServerFileName with a new GUID plus the file name, and a retry uploads
            // under a new name.
            this.StateChanged += new EventHandler(FileUploadInfo_StateChanged);
        }



        /// <summary>
        /// 构造一个已经上传成功的信息
        /// </summary>
        /// <param name="serverFileName">服务器上的文件名（一般包含路径信息）</param>
        /// <param name="fileName">文件包含后缀名称</param>
        /// <param name="fileLength">文件长度</param>
        public FileUploadInfo(string serverFileName, string fileName, long fileLength)
        {
            // Describes a file already on the server: File stays null, so calling Upload on this
            // instance throws.
            this.ServerFileName = serverFileName;
            this.FileName = fileName;
            // Same integer division as the File setter, for example 2047 bytes give 1.
            this.FileSize = fileLength / 1024; //转换为K
            this.UploadProgress = 1;
            this.BufferLength = 1024 * 10;
            this.RequestLenth = 1048576;
            // Raises StateChanged, but this constructor attaches no handler of its own.
            this.State = UploadState.Uploaded;
        }

        /// <summary>
        /// 设置进度改变
        /// </summary>
        private void DispatcherSetUploadProgress()
        {
            // Queued from SendBufferData after each slice; an empty file counts as fully done, so
            // it never divides by zero.
            this.UploadProgress = this.File.Length == 0 ? 1 : (double)this.UploadedLength / this.File.Length;
        }

        /// <summary>
        /// 状态改变后清理和启动上传任务
        /// </summary>
        /// <param name="sender">发送对象</param>
        /// <param name="e">上传状态</param>
        private void FileUploadInfo_StateChanged(object sender, EventArgs e)
        {
            //如果文件上传失败状态
            if (State == UploadState.Fail)
            {
                //重新构造一个文件名称
                this.ServerFileName = Guid.NewGuid().ToString() + "." + file.Name;
            }
        }

        /// <summary>
        /// 根据文件信息启动上传任务
        /// </summary>
        public void Upload()
        {
            // Entries without a file, such as those from the already-uploaded constructor, cannot
            // be uploaded.
            if (this.File == null)
            {
                throw new Exception("必须要设置文件信息");
            }
            // A second call while uploading, or after success, does nothing; from Waiting or Fail
            // it starts again at byte 0.
            if (State == UploadState.Uploaded || State == UploadState.Uploading)
            {
                return;
            }
            // A retry after Fail resends the whole file from the start, not from the last
            // acknowledged chunk.
            this.UploadedLength = 0;
            this.State = UploadState.Uploading;
            // A stream left by a stopped run whose reply has not come back yet is closed first.
            this.UploadingFileStream?.Close();
            this.UploadingFileStream = this.File.OpenRead();
            // The chunk offset actually used comes from UploadedLength and the stream position,
            // not from this argument.
            this.SendUploadRequest(0);
        }

        /// <summary>
        /// 停止上传任务
        /// </summary>
        public void StopUpload()
        {
            // Only an active upload can be stopped; the chunk in flight still finishes, and its
            // reply then finds Fail and closes the stream.
            if (this.State == UploadState.Uploading)
            {
                this.State = UploadState.Fail;
            }
        }

        /// <summary>
        /// 当创建上传请求时调用函数
        /// </summary>
        /// <param name="actualSendContentLenfth">实际发送数据长度</param>
        /// <returns></returns>
        protected virtual Uri OnCreateRequestUri(int actualSendContentLenfth)
        {
            //http://url/upload?filename=’data10K.bnk’&range=’0-10’&last=’true’
            return new UriBuilder(this.UploadUri)
            {
                Query = string.Format("filename='{0}'&range='{1}-{2}'&last='{3}'",
                Uri.EscapeDataString(this.ServerFileName),
                this.UploadedLength.ToString(),
                (this.UploadedLength + actualSendContentLenfth).ToString(),
                actualSendContentLenfth < this.RequestLenth ? "true" : "false")
            }.Uri;
        }


        /// <summary>
        /// 当分析服务器端返回结果时调用函数
        /// </summary>
        /// <param name="response">返回结果</param>
        /// <returns></returns>
        protected virtual bool OnParseResponse(string response)
        {
            // Null, empty or any other reply counts as a failed chunk.
            if (!string.IsNullOrEmpty(response))
            {
                // The check ignores case and surrounding whitespace, so " Success\r\n" is
                // accepted.
                if (response.ToLower().Trim() == "success")
                {
                    return true;
                }
                else if (response.ToLower().Trim() == "repeat")
                {
                    //构造一个文件名称
                    this.ServerFileName = Guid.NewGuid().ToString();
                    // GetResponse then sets Fail; for a file-backed entry that state change
                    // replaces this bare GUID name again with a GUID plus the file name.
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// 发送上传请求
        /// </summary>
        /// <param name="d"></param>
        private void SendUploadRequest(long d)
        {
            //如果上传失败
            if (State == UploadState.Fail)
            {
                //关闭上传
                if (this.UploadingFileStream != null)
                {
                    // Reached after StopUpload, a failed reply or a network error; clearing the
                    // field lets Upload open a new stream later.
                    this.UploadingFileStream.Close();
                    this.UploadingFileStream = null;
                }
            }
            else
            {
                //如果已经上传完成: 所有字节都已发送，且最后一次读取已到文件末尾并关闭了流。
                // An empty file, or one whose size is a multiple of RequestLenth, ends with an
                // empty last chunk.
                if (this.UploadedLength == this.File.Length && this.UploadingFileStream == null)
                {
                    //关闭
                    this.State = UploadState.Uploaded;
                }
                else
                {
                    //读取的长度
                    this.UploadingFileBuffer = new byte[this.RequestLenth];
                    //读取上传文件信息
                    int readedLength = this.UploadingFileStream.Read(this.UploadingFileBuffer, 0, this.UploadingFileBuffer.Length);
                    //如果需要读取的长度小于默认的缓存大小，则重新构造发送缓存
                    if (readedLength < this.RequestLenth)
                    {
                        // A short read marks the last chunk: the buffer is trimmed to the bytes
                        // read and the stream is closed, and a null stream is what the completion
                        // check above waits for. Example: 2,621,440 bytes with RequestLenth
                        // 1,048,576 send ranges 0-1048576, 1048576-2097152 (last='false') and
                        // 2097152-2621440 (last='true'); a file of exactly 1,048,576 bytes sends a
                        // second, empty chunk with last='true'.
                        byte[] newdata = new byte[readedLength];
                        Array.Copy(this.UploadingFileBuffer, newdata, readedLength);
                        this.UploadingFileBuffer = newdata;
                        this.UploadingFileStream.Close();
                        this.UploadingFileStream = null;
                    }


                    //后台启动发送数据
                    //构造请求
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(OnCreateRequestUri(readedLength));
                    // The URI is built before SendBufferData adds this chunk to UploadedLength, so
                    // its range starts at the current offset.
                    request.Method = "POST";
                    // Remembered so that GetResponse and FailUploadRequest act only on the latest
                    // request.
                    this.UploadingRequest = request;
                    request.BeginGetRequestStream(new AsyncCallback(SendBufferData), request);

                }
            }
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="d">异步结果对象</param>
        private void SendBufferData(IAsyncResult d)
        {
            // The request passed as state to BeginGetRequestStream.
            HttpWebRequest request = (HttpWebRequest)d.AsyncState;
            Stream stream;
            try
            {
                stream = request.EndGetRequestStream(d);
            }
            catch (WebException)
            {
                this.FailUploadRequest(request);
                return;
            }
            // The request stream is disposed after the last slice and before the response is
            // requested.
            using (stream)
            {
                // Slices run until one is shorter than BufferLength: a 25,000-byte chunk with
                // BufferLength 10,240 writes 10,240, 10,240 and 4,520; a 20,480-byte chunk writes
                // two full slices and then a 0-byte one, and an empty chunk writes one 0-byte
                // slice.
                int i = 0, sendLenth = this.BufferLength;
                do
                {
                    //把缓冲区的数据写入文件
                    sendLenth = Math.Min(this.UploadingFileBuffer.Length - i, this.BufferLength);
                    stream.Write(this.UploadingFileBuffer, i, sendLenth);
                    stream.Flush();
                    i += sendLenth;
                    // UploadedLength grows per slice as bytes are written, so progress can reach 1
                    // before the server has replied.
                    this.UploadedLength += sendLenth;
                    //返回控制UI线程
                    Dispatcher.BeginInvoke(new Action(DispatcherSetUploadProgress));

                } while (sendLenth == this.BufferLength);
            }

            //读取返回结果
            request.BeginGetResponse(new AsyncCallback(GetResponse), request);
        }

        /// <summary>
        /// 读取返回结果
        /// </summary>
        /// <param name="d">异步结果对象</param>
        private void GetResponse(IAsyncResult d)
        {
            // Holds the reply text captured by the dispatcher callback below.
            string responsestring = "";
            HttpWebRequest request = (HttpWebRequest)d.AsyncState;
            // EndGetResponse throws on a failed HTTP status or a network error; the file then
            // fails on the UI thread.
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.EndGetResponse(d);
            }
            catch (WebException)
            {
                this.FailUploadRequest(request);
                return;
            }
            // The reply body is read fully on the callback thread, while all state decisions wait
            // for the dispatcher.
            using (Stream responseStream = response.GetResponseStream())
            {
                using (StreamReader read = new StreamReader(responseStream))
                {
                    responsestring = read.ReadToEnd();

                    // State is a dependency property and is set on the dispatcher thread, so the
                    // rest of the decision runs there.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // A late reply to a request that a new Upload has replaced is ignored.
                        if (request != this.UploadingRequest)
                        {
                            return;
                        }
                        //如果文件上传失败状态，则继续发送
                        if (this.State == UploadState.Fail)
                        {
                            // After StopUpload, the pending reply ends the run: SendUploadRequest
                            // sees Fail and closes the stream instead of reading more.
                            this.SendUploadRequest(this.UploadedLength);
                            return;
                        }


                        //判断是否已经成功接收整个数据
                        if (!OnParseResponse(responsestring))
                        {
                            // A rejected chunk stops the whole upload; SendUploadRequest below
                            // then closes the stream because State is Fail.
                            this.State = UploadState.Fail;
                        }
                        //再次发起请求
                        this.SendUploadRequest(this.UploadedLength);
                    }));
                }
            }
        }

        /// <summary>
        /// 请求失败：在UI线程把文件设为上传失败，SendUploadRequest随后关闭上传流
        /// </summary>
        /// <param name="request">失败的请求</param>
        private void FailUploadRequest(HttpWebRequest request)
        {
            // Called from the background callbacks, so the state change is marshalled to the
            // dispatcher thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A failure of a request that a newer Upload has replaced does not touch the
                // current run.
                if (request == this.UploadingRequest)
                {
                    this.State = UploadState.Fail;
                    // With State now Fail this call only closes and clears the stream.
                    this.SendUploadRequest(this.UploadedLength);
                }
            }));
        }
    }
    #endregion
}
