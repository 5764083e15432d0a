using System.Xml.Linq;

namespace Zalvito.Service.Net
{
    /// <summary>
    /// xml数据对象
    /// </summary>
    public class XmlData : IXmlableObject
    {
        /// <summary>
        /// xml数据
        /// </summary>
        public XElement Data { get; private set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public XmlData(XElement data)
        {
            this.Data = data;
        }
        /// <summary>
        /// 序列化为Xml对象
        /// </summary>
        /// <returns></returns>
        public XElement ToXml()
        {
            // This returns the held element itself, not a copy, so caller edits change this
            // object.
            return this.Data;
        }
    }
}
