/*
 * Contract for types that can render themselves as a Newtonsoft JSON token.
 */
using Newtonsoft.Json.Linq;

namespace Zalvito.Service.Net
{
    public interface IJsonableObject
    {
        JToken ToJson();
    }
}
