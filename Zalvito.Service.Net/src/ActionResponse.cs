/*
 * Defines the result envelope that service methods return: a code, a message and a display-mode
 * number, plus a typed Data payload in the generic subclass, all written out as compact JSON
 * through Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace Zalvito.Service.Net
{
    /// <summary>
    /// 方法执行返回结果对象
    /// </summary>
    public partial class ActionResponse
    {
        /// <summary>
        /// These key names equal the property names below, which is how default serialization names
        /// them in the JSON.
        /// </summary>
        public const string CODE = "Code";
        public const string MSG = "Msg";
        public const string MSGTYPE = "MsgType";
        public const string DATA = "Data";
        /// <summary>
        /// 结果代号
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 结果描述
        /// </summary>
        public string Msg { get; set; }
        /// <summary>
        /// 结果描述显示方式
        /// </summary>
        public int MsgType { get; set; }
        /// <summary>
        /// 结果对象(供JSON反序列化使用)
        /// </summary>
        public ActionResponse()
        {
        }
        /// <summary>
        /// 结果对象
        /// </summary>
        public ActionResponse(string code, string msg, int msgType = ResponseMsgType.NormalTip)
        {
            Code = code;
            Msg = msg;
            MsgType = msgType;
        }
        /// <summary>
        /// 获取JSON格式化的数据对象
        /// </summary>
        public virtual string ToJsonData()
        {
            // Serializes the runtime object, so an ActionResponse<T> also writes its Data
            // property.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.None);
        }
    }
    /// <summary>
    /// Adds only the Data payload; the code, message and display mode come from the base class.
    /// </summary>
    public class ActionResponse<T> : ActionResponse
    {
        /// <summary>
        /// 结果数据对象
        /// </summary>
        public T Data { get; set; }
        public ActionResponse()
        {

        }
    }
}
