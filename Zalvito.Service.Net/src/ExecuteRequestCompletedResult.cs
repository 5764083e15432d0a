using System;

namespace Zalvito.Service.Net
{
    /// <summary>
    /// 执行请求完成结果
    /// </summary>
    public class ExecuteRequestCompletedResult
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="error">错误消息</param>
        public ExecuteRequestCompletedResult(Exception error)
        {
            // Each constructor sets only one of Error and Result, and the other stays null.
            Error = error;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="result">请求结果</param>
        public ExecuteRequestCompletedResult(JsonAPIResult result)
        {
            Result = result;
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        public Exception Error { get; private set; }

        /// <summary>
        /// 请求结果
        /// </summary>
        public JsonAPIResult Result { get; private set; }
    }
}
