/*
 * Contract for types that can render themselves as a LINQ to XML element.
 */
using System.Xml.Linq;

namespace Zalvito.Service.Net
{
    public interface IXmlableObject
    {

        XElement ToXml();
    }
}
