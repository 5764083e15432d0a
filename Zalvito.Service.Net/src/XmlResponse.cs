using System.Xml.Linq;

namespace Zalvito.Service.Net
{
    /// <summary>
    /// xml响应对象
    /// </summary>
    public class XmlResponse : ActionResponse
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="code">响应状态码</param>
        /// <param name="msg">响应消息</param>
        /// <param name="msgType">消息类型，0:文本,10:图片,20:图文,30:文件,40:视频,50:音频,60:富媒体</param>
        public XmlResponse(string code, string msg, int msgType = ResponseMsgType.NormalTip)
            : this(code, msg, msgType, null) { }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="code">响应状态码</param>
        /// <param name="msg">响应消息</param>
        /// <param name="msgType">消息类型，0:文本,10:图片,20:图文,30:文件,40:视频,50:音频,60:富媒体</param>
        /// <param name="data">响应数据对象</param>
        public XmlResponse(string code, string msg, int msgType, IXmlableObject data)
            : base(code, msg, msgType)
        {
            this.Data = data;
        }
        /// <summary>
        /// 响应数据对象
        /// </summary>
        public IXmlableObject Data { get; set; }
        /// <summary>
        /// 序列化为Xml对象
        /// </summary>
        /// <returns></returns>
        public XElement ToXml()
        {
            // Output shape is <response code="…" msg="…" msgType="…">, with the payload as its
            // only child when present.
            XElement response = new XElement("response");
            response.Add(new XAttribute("code", this.Code.ToString()));
            // XAttribute rejects a null value, so Msg must be non-null before ToXml is called.
            response.Add(new XAttribute("msg", this.Msg));
            response.Add(new XAttribute("msgType", this.MsgType));
            // A null Data yields an empty response element rather than an error.
            if (this.Data != null)
                response.Add(Data.ToXml());
            return response;
        }
    }
}
