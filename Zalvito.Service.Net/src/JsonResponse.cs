using Newtonsoft.Json.Linq;

namespace Zalvito.Service.Net
{
    /// <summary>
    /// Json响应
    /// </summary>
    public class JsonResponse : ActionResponse
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="code">响应编码</param>
        /// <param name="msg">响应消息</param>
        /// <param name="msgType">消息类型</param>
        public JsonResponse(string code, string msg, int msgType = ResponseMsgType.NormalTip)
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
        public JsonResponse(string code, string msg, int msgType, IJsonableObject data)
            : base(code, msg, msgType)
        {
            Data = data;
        }

        /// <summary>
        /// 响应数据
        /// </summary>
        public IJsonableObject Data { get; set; }

        /// <summary>
        /// 转换为Json
        /// </summary>
        public JToken ToJson()
        {
            // The keys are the same ones JsonAPIResult reads, so a reply built here parses back
            // into Code, Msg, MsgType and Data.
            JObject jData = new JObject();

            jData[wDQNBxVGpf4m6iKxMw.YgI0CVypfxADOscSPl.tfgP2ms95L(74)] = Code.ToString();
            jData[wDQNBxVGpf4m6iKxMw.YgI0CVypfxADOscSPl.tfgP2ms95L(86)] = Msg;
            jData[wDQNBxVGpf4m6iKxMw.YgI0CVypfxADOscSPl.tfgP2ms95L(96)] = MsgType;

            // With no data the data key is left out entirely, not written as null. A reader
            // parsing it gets Data null either way.
            if (Data != null)
            {
                jData[wDQNBxVGpf4m6iKxMw.YgI0CVypfxADOscSPl.tfgP2ms95L(44)] = Data.ToJson();
            }

            return jData;
        }
    }
}
