/*
 * Runs Zalvito.Service.Net's JSON API, resource URL, SOA signing, RESTful and config helpers
 * against a local HttpListener. The constructor picks a free loopback port, starts the listener
 * and starts a background thread that answers requests one at a time. Each test sets reply before
 * it makes its call, then inspects sentBody, sentQuery and sentMethod, which the serving thread
 * overwrites on every request. Dispose closes the listener, which ends the serving thread. Tests
 * that aim at a port from FreePort with no listener get a transport error instead of a reply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using RestSharp;
using Xunit;
using Zalvito.Service.Net;

namespace Zalvito.Tests
{
    /// <summary>
    /// Zalvito.Service.Net against an HttpListener on 127.0.0.1 that answers each request
    /// with the reply the test gives and keeps what it was sent.
    /// </summary>
    public class ServiceNetTests : IDisposable
    {
        /// <summary>
        /// These fields are shared with the serving thread without locks; a test reads the sent
        /// fields only after its reply arrives, and the server writes them before it writes that
        /// reply.
        /// </summary>
        private readonly HttpListener listener = new HttpListener();
        private string reply = "{}";
        private string sentBody;
        private string sentQuery;
        private string sentMethod;

        public ServiceNetTests()
        {
            // The prefix ends in a slash, as HttpListener requires, and the JSON tests post to
            // this same URL.
            this.Url = "http://127.0.0.1:" + FreePort() + "/api/";
            this.listener.Prefixes.Add(this.Url);
            this.listener.Start();
            new Thread(this.Serve) { IsBackground = true }.Start();
        }

        public string Url { get; private set; }

        internal static int FreePort()
        {
            // Binding to port 0 lets the system choose an unused port, which is read back and then
            // released so nothing listens on it.
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            return port;
        }

        private void Serve()
        {
            while (this.listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener, and returning then ends the
                // background thread.
                try { context = this.listener.GetContext(); } catch { return; }
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    // A request with no body, such as a GET, stores an empty string here.
                    this.sentBody = reader.ReadToEnd();
                }
                this.sentQuery = context.Request.Url.Query;
                this.sentMethod = context.Request.HttpMethod;
                // Every request gets the same reply text as JSON, whatever its path or method.
                byte[] bytes = Encoding.UTF8.GetBytes(this.reply);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            this.listener.Close();
        }

        /// <summary>
        /// Runs ExecuteRequestAsync and waits for what it hands to its callback.
        /// </summary>
        private static ExecuteRequestCompletedResult ExecuteAsync(JObject paramsData, string url, string signSecret)
        {
            // The callback may run on another thread; the event makes the test fail after 20
            // seconds instead of hanging if the callback never fires.
            ExecuteRequestCompletedResult completed = null;
            var done = new ManualResetEvent(false);
            JsonAPIRequest.ExecuteRequestAsync(paramsData, url, signSecret, r => { completed = r; done.Set(); });
            Assert.True(done.WaitOne(20000));
            return completed;
        }

        [Fact]
        public void JsonAPIRequest_AsyncSignsTheCompactParamsAndHandsOnTheReply()
        {
            // The reply is built with JsonResponse, so the client parses the same shape the
            // library writes.
            this.reply = new JsonResponse(ResponseCode.Suc, "请购买", ResponseMsgType.BuyTip, new JsonData(new JObject { ["UID"] = 7 })).ToJson().ToString();
            var completed = ExecuteAsync(new JObject { ["cmd"] = "Info/MainMedia" }, this.Url, "secret");

            Assert.Null(completed.Error);
            var result = completed.Result;
            Assert.Equal(ResponseCode.Suc, result.Code);
            Assert.Equal("请购买", result.Msg);
            Assert.Equal(ResponseMsgType.BuyTip, result.MsgType);
            Assert.Equal(7, ((JToken)result.Data)["UID"].Value<int>());
            // The client wraps the params under Params, adds a Timestamp to them, and signs their
            // compact JSON with the secret appended, hashed with SHA-256.
            var body = JObject.Parse(this.sentBody);
            var sentParams = (JObject)body["Params"];
            Assert.Equal("Info/MainMedia", (string)sentParams["cmd"]);
            Assert.NotNull(sentParams["Timestamp"]);
            Assert.Equal(Zalvito.Cryptography.EncryptSHA256(sentParams.ToString(Newtonsoft.Json.Formatting.None) + "secret"), (string)body["Sign"]);
        }

        [Fact]
        public void JsonAPIRequest_WithoutSecretSendsNoSign()
        {
            this.reply = new JsonResponse(ResponseCode.Fail, "no").ToJson().ToString();
            var result = JsonAPIRequest.ExecuteRequest(new JObject { ["a"] = "1" }, this.Url, null);
            Assert.Equal("no", result.Msg);
            // With a null secret the body carries no Sign field at all.
            Assert.Null(JObject.Parse(this.sentBody)["Sign"]);
        }

        [Fact]
        public void JsonAPIRequest_AsyncGivesTheErrorForAClosedPort()
        {
            // Nothing listens on this port, and the callback still fires, with Error set and no
            // Result.
            var completed = ExecuteAsync(new JObject(), "http://127.0.0.1:" + FreePort() + "/", "s");
            Assert.NotNull(completed.Error);
            Assert.Null(completed.Result);
        }

        [Fact]
        public void GetServiceResourceUrl_PutsTheParamsAndTheirSignInTheQuery()
        {
            var data = new JObject { ["req"] = "VCode", ["Timestamp"] = "100" };
            Uri url = JsonAPIRequest.GetServiceResourceUrl(data, this.Url, "k");
            // The params go into the query in their own order, followed by Sign, computed as for
            // the POST body.
            Assert.Equal("?req=VCode&Timestamp=100&Sign=" + Zalvito.Cryptography.EncryptSHA256(data.ToString(Newtonsoft.Json.Formatting.None) + "k"), url.Query);

            // A value with the query's own characters stays one value.
            Assert.Equal("?q=a%26b%3Dc%2Bd%23", JsonAPIRequest.GetServiceResourceUrl(new JObject { ["q"] = "a&b=c+d#" }, this.Url, null).Query);
        }

        [Fact]
        public void APISoaData_SignsOnceAndHidesTheSecret()
        {
            // The secret is given with spaces, which the sign computation strips, as the comment
            // below states.
            var soa = new APISoaData(new SoaServiceConfig("app", this.Url, " se cret "));
            soa.AddParam("b", 2);
            soa.AddParam("a", null);
            // GetParams throws until MakeSign has run.
            Assert.Throws<Exception>(() => soa.GetParams());

            soa.MakeSign();
            Assert.True(soa.IsSign);
            // Signing drops the param whose value was null.
            Assert.False(soa.IsSet("a"));
            var sent = soa.GetParams();
            // The app name is among the values sent, but the secret is not.
            Assert.DoesNotContain("secret", sent.Values);
            Assert.Contains("app", sent.Values);
            // A second MakeSign on the same object throws ArgumentException.
            Assert.Throws<ArgumentException>(() => soa.MakeSign());

            // The sign is SHA-256 of key=value pairs in key order, keys lowercased, the secret
            // (without its spaces) among them and null values left out, less the last separator's final character.
            // The key names and separators are the library's hidden strings.
            Func<int, string> hidden = id => (string)typeof(APISoaData).Assembly.GetType("wDQNBxVGpf4m6iKxMw.YgI0CVypfxADOscSPl")
                .GetMethod("tfgP2ms95L", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { id });
            // Rebuilds the signed set: the secret goes in under the key the lookup returns for
            // 150, and the sign's own entry, keyed by 172, comes out.
            var signed = new SortedDictionary<string, object>(sent) { [hidden(150)] = "secret" };
            signed.Remove(hidden(172));
            // SortedDictionary orders the pairs by their original keys, and the keys are
            // lowercased only as the text is built, with the strings for 56 and 62 as separators.
            string text = string.Concat(signed.Where(p => p.Value != null).Select(p => p.Key.ToLower() + hidden(56) + p.Value + hidden(62)));
            Assert.Equal(Zalvito.Cryptography.EncryptSHA256(text.Substring(0, text.Length - 1)), sent[hidden(172)]);
        }

        [Fact]
        public void RestfulRequest_ReadsTheResultData()
        {
            // The reply nests a second Code and Msg inside Result.Data, and the returned
            // ResponseResult<string> is read from that inner object, so Msg is "内" rather than the
            // outer empty string.
            this.reply = "{\"Success\":true,\"Result\":{\"Code\":200,\"Msg\":\"\",\"Data\":{\"Code\":5,\"Msg\":\"内\"}}}";
            var request = new RestfulRequest(this.Url);
            var data = request.ExecuteRequest<ResponseResult<string>>("items", Method.GET, new Dictionary<string, object> { ["page"] = 2 });
            Assert.Equal("内", data.Msg);
            Assert.Equal("GET", this.sentMethod);
            // A GET sends its parameters in the query string.
            Assert.Equal("?page=2", this.sentQuery);

            this.reply = "{\"Success\":true,\"Result\":{\"Code\":500,\"Msg\":\"坏\"}}";
            // A Result code of 500 makes the call throw with Result's Msg, and a POST sends the
            // parameters as a JSON body.
            Assert.Equal("坏", Assert.Throws<Exception>(() => request.ExecuteRequest<ResponseResult<string>>("items", Method.POST, new Dictionary<string, object> { ["page"] = 2 })).Message);
            Assert.Equal(2, (int)JObject.Parse(this.sentBody)["page"]);

            this.reply = "{\"Success\":false,\"Error\":\"拒\"}";
            // When Success is false, the call throws with the Error text.
            Assert.Equal("拒", Assert.Throws<Exception>(() => request.ExecuteRequest<ResponseResult<string>>("items", Method.GET, new Dictionary<string, object>())).Message);

            // No server: the transport error is handed on.
            var closed = new RestfulRequest("http://127.0.0.1:" + FreePort() + "/");
            // With no server, the call throws an Exception whose InnerException holds the
            // transport error.
            Assert.NotNull(Assert.Throws<Exception>(() => closed.ExecuteRequest<ResponseResult<string>>("items", Method.GET, new Dictionary<string, object>())).InnerException);
        }

        [Fact]
        public void ConfigHelper_MissingKeyThrows()
        {
            // A key that is absent from the configuration makes GetIntValues throw a plain
            // Exception.
            Assert.Throws<Exception>(() => ConfigHelper.GetIntValues("NoSuchKey"));
        }
    }
}
