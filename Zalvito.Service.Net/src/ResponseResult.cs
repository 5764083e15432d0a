namespace Zalvito.Service.Net
{
    /// <summary>
    /// 响应业务对象
    /// </summary>
    public class ResponseResult<TData> where TData : class
    {
        /// <summary>
        /// 响应数据
        /// </summary>
        public TData Data { get; set; }

        /// <summary>
        /// 响应编码
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 响应消息
        /// </summary>
        public string Msg { get; set; }
    }
}
