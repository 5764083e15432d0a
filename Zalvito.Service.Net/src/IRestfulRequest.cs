/*
 * Contract for issuing RestSharp calls given a source, an HTTP method and a set of key-value
 * parameters.
 */
using System.Collections.Generic;
using RestSharp;

namespace Zalvito.Service.Net
{
    public interface IRestfulRequest
    {
        IRestResponse ExecuteRequest(string source, Method method, IDictionary<string, object> keyValues);

        /// <summary>
        /// The overload returns a TData result instead of the raw response, and TData must be a
        /// reference type.
        /// </summary>
        TData ExecuteRequest<TData>(string source, Method method, IDictionary<string, object> keyValues)
            where TData : class;
    }
}
