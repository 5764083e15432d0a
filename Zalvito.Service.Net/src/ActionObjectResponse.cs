namespace Zalvito.Service.Net
{
    /// <summary>
    /// 对象响应
    /// </summary>
    public class ActionObjectResponse : ActionResponse
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="code">响应编码</param>
        /// <param name="msg">响应消息</param>
        /// <param name="msgType">消息类型</param>
        public ActionObjectResponse(string code, string msg, int msgType = ResponseMsgType.NormalTip)
            : this(code, msg, msgType, null)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="code">响应编码</param>
        /// <param name="msg">响应消息</param>
        /// <param name="msgType">消息类型</param>
        /// <param name="data">数据</param>
        public ActionObjectResponse(string code, string msg, int msgType, object data)
            : base(code, msg, msgType)
        {
            // Data accepts any object, unlike JsonResponse, which needs IJsonableObject. The short
            // constructor passes null here, and its message type defaults to NormalTip (0).
            Data = data;
        }

        /// <summary>
        /// 响应数据
        /// </summary>
        public object Data { get; set; }
    }
}
