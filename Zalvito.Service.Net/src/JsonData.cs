using Newtonsoft.Json.Linq;

namespace Zalvito.Service.Net
{
    /// <summary>
    /// Json数据
    /// </summary>
    public class JsonData : IJsonableObject
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="data">数据</param>
        public JsonData(JToken data)
        {
            // Wraps a ready token as IJsonableObject. ToJson returns this same instance, so later
            // edits to it appear in the output.
            Data = data;
        }

        /// <summary>
        /// 数据
        /// </summary>
        public JToken Data { get; private set; }

        /// <summary>
        /// 转换为Json
        /// </summary>
        public JToken ToJson()
        {
            return Data;
        }
    }
}
