using Newtonsoft.Json.Linq;

namespace Zalvito.Service.Net
{
    /// <summary>
    /// 接口请求返回的结果
    /// </summary>
    public class JsonAPIResult
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="jsonData">JSON数据对象</param>
        public JsonAPIResult(JToken jsonData)
        {
            // Keep the raw token so ToString can return the reply exactly as received.
            jsonToken = jsonData;

            Code = jsonData.GetValue(wDQNBxVGpf4m6iKxMw.YgI0CVypfxADOscSPl.tfgP2ms95L(74));
            Msg = jsonData.GetValue(wDQNBxVGpf4m6iKxMw.YgI0CVypfxADOscSPl.tfgP2ms95L(86));
            MsgType = jsonData.GetIntValue(wDQNBxVGpf4m6iKxMw.YgI0CVypfxADOscSPl.tfgP2ms95L(96)).Value;
            // A missing data field leaves Data null, since the JToken indexer returns null for an
            // absent key. Otherwise Data stays a JToken.
            Data = jsonData[wDQNBxVGpf4m6iKxMw.YgI0CVypfxADOscSPl.tfgP2ms95L(44)];
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="data">二进制数据</param>
        public JsonAPIResult(byte[] data)
        {
            // Binary replies leave Code and Msg null and MsgType 0, which equals NormalTip.
            Data = data;
        }

        /// <summary>
        /// 响应编码
        /// </summary>
        public string Code { get; private set; }

        /// <summary>
        /// 响应消息
        /// </summary>
        public string Msg { get; private set; }

        /// <summary>
        /// 消息类型
        /// </summary>
        public int MsgType { get; private set; }

        /// <summary>
        /// 返回数据
        /// </summary>
        public object Data { get; private set; }

        /// <summary>
        /// 重写ToString方法
        /// </summary>
        public override string ToString()
        {
            // Only the JSON constructor sets jsonToken, so binary results give an empty string.
            if (jsonToken != null)
            {
                return jsonToken.ToString();
            }

            return "";
        }

        /// <summary>
        /// 原始JSON数据
        /// </summary>
        private JToken jsonToken;
    }
}
