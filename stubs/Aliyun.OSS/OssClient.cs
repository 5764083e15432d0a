// Stand-in for the object storage SDK, which is not served by a package registry here: only the
// members the app calls. It really fetches the object over HTTP, path style
// (<endpoint>/<bucket>/<key>), sending the access key id and the security token it was given.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace Aliyun.OSS
{
    /// <summary>
    /// 对象存储客户端
    /// </summary>
    public class OssClient
    {
        private readonly string endpoint;
        private readonly string accessKeyId;
        private readonly string securityToken;

        /// <summary>
        /// The accessKeySecret is ignored in this stub, so requests carry no signature. The Aliyun
        /// OSS SDK uses that secret to sign every request.
        /// </summary>
        public OssClient(string endpoint, string accessKeyId, string accessKeySecret, string securityToken)
        {
            this.endpoint = endpoint.Contains("://") ? endpoint : "http://" + endpoint;
            this.accessKeyId = accessKeyId;
            this.securityToken = securityToken;
        }

        /// <summary>
        /// 开始异步下载对象
        /// </summary>
        public IAsyncResult BeginGetObject(GetObjectRequest getObjectRequest, AsyncCallback callback, object state)
        {
            var task = Task.Factory.StartNew(s => this.GetObject(getObjectRequest), state);
            if (callback != null)
            {
                task.ContinueWith(t => callback(t));
            }
            return task;
        }

        /// <summary>
        /// 结束异步下载, 失败时抛出下载的异常
        /// </summary>
        public OssObject EndGetObject(IAsyncResult asyncResult)
        {
            return ((Task<OssObject>)asyncResult).GetAwaiter().GetResult();
        }

        private OssObject GetObject(GetObjectRequest request)
        {
            var http = (HttpWebRequest)WebRequest.Create(this.endpoint.TrimEnd('/') + "/" + request.BucketName + "/" + request.Key.TrimStart('/'));
            http.Headers["x-oss-access-key-id"] = this.accessKeyId;
            http.Headers["x-oss-security-token"] = this.securityToken;
            using (var response = (HttpWebResponse)http.GetResponse())
            using (var stream = response.GetResponseStream())
            {
                var content = new MemoryStream();
                var buffer = new byte[64 * 1024];
                long total = response.ContentLength;
                int len;
                while ((len = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    content.Write(buffer, 0, len);
                    request.OnProgress(content.Length, total < 0 ? 0 : total);
                }
                content.Position = 0;
                return new OssObject(content);
            }
        }
    }

    /// <summary>
    /// 下载对象的请求
    /// </summary>
    public class GetObjectRequest
    {
        public GetObjectRequest(string bucketName, string key)
        {
            this.BucketName = bucketName;
            this.Key = key;
        }

        public string BucketName { get; private set; }

        public string Key { get; private set; }

        /// <summary>
        /// 传输进度
        /// </summary>
        public event EventHandler<StreamTransferProgressArgs> StreamTransferProgress;

        internal void OnProgress(long transferredBytes, long totalBytes)
        {
            var handler = this.StreamTransferProgress;
            if (handler != null)
            {
                handler(this, new StreamTransferProgressArgs(transferredBytes, totalBytes));
            }
        }
    }

    /// <summary>
    /// 传输进度参数
    /// </summary>
    public class StreamTransferProgressArgs : EventArgs
    {
        public StreamTransferProgressArgs(long transferredBytes, long totalBytes)
        {
            this.TransferredBytes = transferredBytes;
            this.TotalBytes = totalBytes;
        }

        public long TransferredBytes { get; private set; }

        public long TotalBytes { get; private set; }
    }

    /// <summary>
    /// 下载到的对象
    /// </summary>
    public class OssObject
    {
        public OssObject(Stream content)
        {
            this.Content = content;
        }

        public Stream Content { get; private set; }
    }
}
