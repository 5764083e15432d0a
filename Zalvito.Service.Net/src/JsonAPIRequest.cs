/*
 * Sends a parameter object to an HTTP service, either as a JSON POST body or as a URL query, and
 * returns the reply as a JsonAPIResult, a deserialized object or raw bytes. When a sign secret is
 * given, each method first writes a Unix Timestamp into the caller's parameters if none is there.
 * It then signs the compact JSON of those parameters followed by the secret through
 * Cryptography.EncryptSHA256. POST methods wrap Sign and Params in one body, while query methods
 * append each parameter and then Sign. The async variants hand results and errors to a callback
 * instead of throwing.
 */
using System;
using System.Text;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zalvito.Service.Net
{
    /// <summary>
    /// 接口请求处理
    /// </summary>
    public class JsonAPIRequest
    {
        /// <summary>
        /// 请求接口服务
        /// </summary>
        /// <param name="paramsData"></param>
        /// <param name="url"></param>
        /// <param name="signSecret"></param>
        /// <returns></returns>
        public static JsonAPIResult ExecuteRequest(JToken paramsData, string url, string signSecret)
        {
            // The body is {"Sign": ..., "Params": {...}}; Sign is added first so it leads the
            // serialized text, and it is left out entirely when the secret is null or empty.
            var resultData = new JObject();
            if (!string.IsNullOrEmpty(signSecret))
            {
                // Timestamp is written into the caller's own paramsData, so the object is changed
                // after the call, and a second call with the same object reuses that timestamp.
                if (paramsData["Timestamp"] == null)
                {
                    paramsData["Timestamp"] = DateTimeHelper.DateTimeToUnixTimestamp(DateTime.Now).ToString();
                }
                // The signature covers the compact JSON of the parameters, Timestamp included,
                // directly followed by the secret; the server must serialize the same properties
                // in the same order to get a matching value.
                string sign = Cryptography.EncryptSHA256(paramsData.ToString(Newtonsoft.Json.Formatting.None) + signSecret);
                resultData.Add("Sign", sign);
            }
            resultData.Add("Params", paramsData);
            // UploadString with no method argument sends a POST and blocks until the reply
            // arrives; a network error or an HTTP error status surfaces as a WebException thrown
            // from this method.
            using (var wc = new WebClient())
            {
                wc.Encoding = Encoding.UTF8;
                // The reply must be JSON, because JToken.Parse throws on any other text.
                return new JsonAPIResult(JToken.Parse(wc.UploadString(url, resultData.ToString(Newtonsoft.Json.Formatting.None))));
            }
        }
        /// <summary>
        /// 请求接口服务
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="paramsData"></param>
        /// <param name="url"></param>
        /// <param name="signSecret"></param>
        /// <returns></returns>
        public static T ExecuteRequest<T>(JToken paramsData, string url, string signSecret)
        {
            // Builds the same signed body as the non-generic overload, but deserializes the reply
            // straight into T instead of wrapping it in JsonAPIResult.
            var resultData = new JObject();
            if (!string.IsNullOrEmpty(signSecret))
            {
                if (paramsData["Timestamp"] == null)
                {
                    paramsData["Timestamp"] = DateTimeHelper.DateTimeToUnixTimestamp(DateTime.Now).ToString();
                }
                string sign = Cryptography.EncryptSHA256(paramsData.ToString(Newtonsoft.Json.Formatting.None) + signSecret);
                resultData.Add("Sign", sign);
            }
            resultData.Add("Params", paramsData);
            using (var wc = new WebClient())
            {
                wc.Encoding = Encoding.UTF8;
                return JsonConvert.DeserializeObject<T>(wc.UploadString(url, resultData.ToString(Newtonsoft.Json.Formatting.None)));
            }
        }
        /// <summary>
        /// 请求接口服务（异步方式）
        /// </summary>
        /// <param name="paramsData"></param>
        /// <param name="url"></param>
        /// <param name="signSecret"></param>
        /// <param name="requestCompletedCallback"></param>
        public static void ExecuteRequestAsync(JToken paramsData, string url, string signSecret, Action<ExecuteRequestCompletedResult> requestCompletedCallback)
        {
            // Builds the same signed body as ExecuteRequest, then returns at once; the outcome
            // reaches requestCompletedCallback only when the upload completes.
            var resultData = new JObject();
            if (!string.IsNullOrEmpty(signSecret))
            {
                if (paramsData["Timestamp"] == null)
                {
                    paramsData["Timestamp"] = DateTimeHelper.DateTimeToUnixTimestamp(DateTime.Now).ToString();
                }
                string sign = Cryptography.EncryptSHA256(paramsData.ToString(Newtonsoft.Json.Formatting.None) + signSecret);
                resultData.Add("Sign", sign);
            }
            resultData.Add("Params", paramsData);
            WebClient client = new WebClient();
            client.Encoding = Encoding.UTF8;
            // The client is disposed only inside this handler, when the upload finishes, since
            // this method has already returned by then.
            client.UploadStringCompleted += (s, e) =>
            {
                client.Dispose();
                // With no callback the request still runs, and its result or error is dropped.
                if (requestCompletedCallback == null)
                {
                    return;
                }
                // Transport and HTTP errors arrive in e.Error rather than as thrown exceptions,
                // and are passed on as an error result.
                if (e.Error != null)
                {
                    requestCompletedCallback(new ExecuteRequestCompletedResult(e.Error));
                    return;
                }
                // A reply that is not JSON is reported through the callback as an error; an
                // exception thrown by the callback itself inside this try is caught too, and leads
                // to a second callback call carrying that exception.
                try
                {
                    JToken result = JToken.Parse(e.Result);
                    requestCompletedCallback(new ExecuteRequestCompletedResult(new JsonAPIResult(result)));
                }
                catch (Exception ex)
                {
                    requestCompletedCallback(new ExecuteRequestCompletedResult(ex));
                }
            };
            // The url must be absolute, otherwise the Uri constructor throws here, before any
            // request starts and without the callback being called.
            client.UploadStringAsync(new Uri(url, UriKind.Absolute), resultData.ToString(Newtonsoft.Json.Formatting.None));
        }
        /// <summary>
        /// 获取服务接口资源路径
        /// </summary>
        /// <param name="paramsData"></param>
        /// <param name="url"></param>
        /// <param name="signSecret"></param>
        public static Uri GetServiceResourceUrl(JObject paramsData, string url, string signSecret)
        {
            // Builds a GET address carrying the parameters and the signature in its query string,
            // without sending anything.
            var params2Query = new StringBuilder();
            // Timestamp is added before the loop so that it appears both in the query and in the
            // signed JSON.
            if (!string.IsNullOrEmpty(signSecret) && paramsData["Timestamp"] == null)
            {
                paramsData["Timestamp"] = DateTimeHelper.DateTimeToUnixTimestamp(DateTime.Now).ToString();
            }
            foreach (var param in paramsData)
            {
                // Values are URL encoded, so characters like & or = in a value stay in it.
                params2Query.Append(param.Key).Append("=").Append(Uri.EscapeDataString(param.Value.ToString())).Append("&");
            }
            // The signature is taken over the JSON of paramsData, not over the query text, so the
            // server has to rebuild that JSON from the query to check it; the trailing & left by
            // the loop is kept because Sign follows it.
            if (!string.IsNullOrEmpty(signSecret))
            {
                string sign = Cryptography.EncryptSHA256(paramsData.ToString(Newtonsoft.Json.Formatting.None) + signSecret);
                params2Query.Append("Sign").Append("=").Append(sign);
            }
            else if (params2Query.Length > 0)
            {
                // Without a secret the last & is trimmed: {"A":"1","B":"x y"} gives A=1&B=x%20y;
                // with no parameters and no secret the address ends in a bare ?.
                params2Query.Remove(params2Query.Length - 1, 1);
            }
            return new Uri(url + "?" + params2Query.ToString());
        }
        /// <summary>
        /// 请求文件下载服务
        /// </summary>
        /// <param name="paramsData"></param>
        /// <param name="url"></param>
        /// <param name="signSecret"></param>
        /// <returns></returns>
        public static byte[] DownloadData(JObject paramsData, string url, string signSecret)
        {
            // Builds the query exactly as GetServiceResourceUrl does, then fetches the reply as
            // raw bytes.
            var params2Query = new StringBuilder();
            if (!string.IsNullOrEmpty(signSecret) && paramsData["Timestamp"] == null)
            {
                paramsData["Timestamp"] = DateTimeHelper.DateTimeToUnixTimestamp(DateTime.Now).ToString();
            }
            foreach (var param in paramsData)
            {
                params2Query.Append(param.Key).Append("=").Append(Uri.EscapeDataString(param.Value.ToString())).Append("&");
            }
            if (!string.IsNullOrEmpty(signSecret))
            {
                string sign = Cryptography.EncryptSHA256(paramsData.ToString(Newtonsoft.Json.Formatting.None) + signSecret);
                params2Query.Append("Sign").Append("=").Append(sign);
            }
            else if (params2Query.Length > 0)
            {
                params2Query.Remove(params2Query.Length - 1, 1);
            }
            string dataUrl = url + "?" + params2Query.ToString();
            using (var wc = new WebClient())
            {
                wc.Encoding = Encoding.UTF8;
                // Blocks until the whole body is read, and errors are thrown as WebException; the
                // Encoding setting does not change the returned bytes.
                return wc.DownloadData(dataUrl);
            }
        }
        /// <summary>
        /// 异步请求文件下载服务
        /// </summary>
        /// <param name="paramsData"></param>
        /// <param name="url"></param>
        /// <param name="signSecret"></param>
        /// <param name="requestCompletedCallback"></param>
        /// <param name="progressChangedCallback"></param>
        public static void DownloadDataAsync(JObject paramsData, string url, string signSecret, Action<ExecuteRequestCompletedResult> requestCompletedCallback, Action<DownloadProgressChangedEventArgs> progressChangedCallback)
        {
            // Uses the same query building as DownloadData, but returns before the download
            // finishes and reports through the two callbacks.
            var params2Query = new StringBuilder();
            if (!string.IsNullOrEmpty(signSecret) && paramsData["Timestamp"] == null)
            {
                paramsData["Timestamp"] = DateTimeHelper.DateTimeToUnixTimestamp(DateTime.Now).ToString();
            }
            foreach (var param in paramsData)
            {
                params2Query.Append(param.Key).Append("=").Append(Uri.EscapeDataString(param.Value.ToString())).Append("&");
            }
            if (!string.IsNullOrEmpty(signSecret))
            {
                string sign = Cryptography.EncryptSHA256(paramsData.ToString(Newtonsoft.Json.Formatting.None) + signSecret);
                params2Query.Append("Sign").Append("=").Append(sign);
            }
            else if (params2Query.Length > 0)
            {
                params2Query.Remove(params2Query.Length - 1, 1);
            }
            string dataUrl = url + "?" + params2Query.ToString();
            WebClient client = new WebClient();
            client.Encoding = Encoding.UTF8;
            // Disposes the client as soon as the download ends, whatever the outcome.
            client.DownloadDataCompleted += (s, e) =>
            {
                client.Dispose();
                if (requestCompletedCallback == null)
                {
                    return;
                }
                if (e.Error != null)
                {
                    requestCompletedCallback(new ExecuteRequestCompletedResult(e.Error));
                    return;
                }
                // The raw bytes are wrapped in JsonAPIResult as they are, with no JSON parsing, so
                // no parse error can arise here.
                requestCompletedCallback(new ExecuteRequestCompletedResult(new JsonAPIResult(e.Result)));
            };
            // Progress events pass the WebClient event args through unchanged, and are ignored
            // when no progress callback is given.
            client.DownloadProgressChanged += (s, e) =>
            {
                if (progressChangedCallback == null)
                {
                    return;
                }
                progressChangedCallback(e);
            };
            // new Uri(dataUrl) throws here for a relative url, before the download begins.
            client.DownloadDataAsync(new Uri(dataUrl));
        }
    }
}
