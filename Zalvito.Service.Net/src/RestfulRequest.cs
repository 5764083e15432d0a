using System.Collections.Generic;
using RestSharp;
using System;

namespace Zalvito.Service.Net
{
    /// <summary>
    /// Restful请求
    /// </summary>
    public class RestfulRequest : IRestfulRequest
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="apiUrl">接口路径</param>
        public RestfulRequest(string apiUrl)
        {
            restClient = new RestClient(apiUrl);
        }

        /// <summary>
        /// 执行请求
        /// </summary>
        /// <param name="source">路径</param>
        /// <param name="method">请求方法</param>
        /// <param name="keyValues">参数</param>
        public IRestResponse ExecuteRequest(string source, Method method, IDictionary<string, object> keyValues)
        {
            RestRequest request = new RestRequest(source, method);

            // Every pair goes in as a plain RestSharp parameter, which RestSharp places according
            // to the method.
            foreach (KeyValuePair<string, object> p in keyValues)
            {
                request.AddParameter(p.Key, p.Value);
            }

            // Execute does not throw on transport failure. Errors show in the response status and
            // ErrorException.
            return restClient.Execute(request);
        }

        /// <summary>
        /// 执行请求
        /// </summary>
        /// <param name="source">路径</param>
        /// <param name="method">请求方法</param>
        /// <param name="keyValues">参数</param>
        public TData ExecuteRequest<TData>(string source, Method method, IDictionary<string, object> keyValues)
            where TData : class
        {
            RestRequest request = new RestRequest(source, method);
            // GET sends each pair separately. Other methods send the whole dictionary as one JSON
            // body.
            if (method == Method.GET)
            {
                foreach (KeyValuePair<string, object> p in keyValues)
                {
                    request.AddParameter(p.Key, p.Value);
                }
            }
            else
            {
                request.AddJsonBody(keyValues);
            }

            // Two checks follow: the message-level Success flag, then the result Code.
            IRestResponse<ResponseMessage<TData>> response = restClient.Execute<ResponseMessage<TData>>(request);
            ResponseMessage<TData> responseMessage = response.Data;

            // No data means the request or the reading of its reply failed.
            if (responseMessage == null)
            {
                throw new Exception(response.ErrorMessage, response.ErrorException);
            }

            if (!responseMessage.Success)
            {
                throw new Exception(responseMessage.Error);
            }

            ResponseResult<TData> result = responseMessage.Result;

            // Code here is an int and must be exactly 200, unlike the string codes in
            // ResponseCode.
            if (result.Code != 200)
            {
                throw new Exception(result.Msg);
            }

            // Data may still be null even when Code is 200.
            return result.Data;
        }

        /// <summary>
        /// Restful客户端
        /// </summary>
        private readonly RestClient restClient;
    }
}
