namespace Zalvito.Service.Net
{
    /// <summary>
    /// 响应消息
    /// </summary>
    public class ResponseMessage<TData> where TData : class
    {
        /// <summary>
        /// 业务响应是否成功
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 业务响应失败时,描述失败原因
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// 响应业务对象
        /// </summary>
        public ResponseResult<TData> Result { get; set; }
    }
}
