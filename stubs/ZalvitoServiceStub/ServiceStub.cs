// Stand-in for the app's backend service, which can't be had. A small HTTP server on 127.0.0.1
// that answers what the app sends, under the names the app reads: knock, sign-in and BootAuth,
// registration, password reset and change, the media lists, search, the media storage token and
// its objects, the service prices and orders, the new version's installer (a placeholder in a zip)
// and a plain page for the official site and support links. It is a sign-in stand-in (accounts are only those
// registered through it, kept in accounts.json beside it; it grants no paid service) and a billing
// stand-in (an order always stays unpaid). Replies are built with the project's own JsonResponse.
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zalvito.Service.Models;
using Zalvito.Service.Net;

namespace Zalvito.Service.Stub
{
    /// <summary>
    /// 后台服务的替身
    /// </summary>
    public class ServiceStub
    {
        /// <summary>
        /// The hidden names the app uses for the knock reply and the BootAuth request (see the
        /// app's stringify_token stand-in, whose members hold their own names).
        /// </summary>
        private const string KeyServiceUrl = "f092a9640984a620b0a595ba94e65ace";
        private const string KeyOfficialUrl = "f092922a095a99bc3455e30d7bc1875e";
        private const string KeyNewVersion = "f09236f93ebba7eb98f1b0014f36e879";
        private const string KeyStoreVersion = "f0929fa69c002a88cff65acaf9313bdb";
        private const string KeyAppVersion = "f0926b26e0e6e2e0ec97abe9937a5c31";
        private const string KeyDownloadUrl = "f09227592d79ceaf73db8237f4e14010";
        private const string KeyBootToken = "f092a86b6f346c142f8c241218b4ad4c";
        private const string Bucket = "media";
        private const int PageSize = 12;

        private readonly HttpListener listener = new HttpListener();
        private readonly string root;
        private readonly string folder;
        private readonly string version;
        private readonly string minVersion;
        private readonly string accountsPath;
        private readonly List<Account> accounts;
        private readonly Dictionary<string, string> captchas = new Dictionary<string, string>();
        private readonly HashSet<string> smsIds = new HashSet<string>();
        private readonly Dictionary<string, string> smsCodes = new Dictionary<string, string>();
        private readonly Dictionary<string, Account> resetTokens = new Dictionary<string, Account>();
        private readonly Dictionary<string, DateTime> mediaGrants = new Dictionary<string, DateTime>();
        private readonly Random random = new Random();
        private int orderCount;

        /// <summary>
        /// 账号
        /// </summary>
        public class Account
        {
            public string Name { get; set; }
            public string Mobile { get; set; }
            public string PwdHash { get; set; }
            public long UID { get; set; }
            public string Token { get; set; }
            public string TokenSecret { get; set; }
        }

        /// <param name="port">端口</param>
        /// <param name="folder">数据目录(accounts.json, prices.json, media)</param>
        /// <param name="version">商店版本号, null 表示不提示新版本</param>
        /// <param name="minVersion">可运行的最低版本号, null 表示不强制升级</param>
        public ServiceStub(int port, string folder, string version, string minVersion)
        {
            this.root = "http://127.0.0.1:" + port;
            this.folder = folder;
            this.version = version;
            this.minVersion = minVersion;
            this.accountsPath = Path.Combine(folder, "accounts.json");
            this.accounts = File.Exists(this.accountsPath)
                ? JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(this.accountsPath))
                : new List<Account>();
            this.listener.Prefixes.Add(this.root + "/");
        }

        /// <summary>
        /// 开始在后台线程处理请求
        /// </summary>
        public void Start()
        {
            this.listener.Start();
            new System.Threading.Thread(this.Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (this.listener.IsListening)
            {
                HttpListenerContext context;
                try { context = this.listener.GetContext(); } catch (HttpListenerException) { return; }
                try
                {
                    this.Handle(context);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("错误: " + ex.Message);
                    try { this.Write(context, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message)); } catch (Exception) { }
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            if (request.HttpMethod == "POST")
            {
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                var reply = this.Answer(JObject.Parse(body));
                this.Write(context, 200, "application/json", Encoding.UTF8.GetBytes(reply.ToJson().ToString(Formatting.None)));
            }
            else if (path.StartsWith("/" + Bucket + "/"))
            {
                this.GetObject(context, path.Substring(Bucket.Length + 2));
            }
            else if (path.StartsWith("/services/media/"))
            {
                this.WriteMedia(context, path.Substring("/services/media/".Length));
            }
            else if (path == "/")
            {
                this.Write(context, 200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(
                    "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>ZalvitoServiceStub</title></head>" +
                    "<body><h1>ZalvitoServiceStub</h1><p>后台服务的替身：官网与客服的页面都在这里。</p></body></html>"));
            }
            else if (this.version != null && path == this.SetupPath())
            {
                this.WriteSetup(context);
            }
            else
            {
                this.GetResource(context);
            }
        }

        #region 请求分派
        private JsonResponse Answer(JObject body)
        {
            var p = (JObject)body["Params"];
            string name = (string)(p["api"] ?? p["command"] ?? p["cmd"] ?? p["methname"]);
            if (name == null && (string)p[KeyServiceUrl] == "BootAuth") name = "BootAuth";
            // The sound list and the purchase screens send no request name: their params tell them apart.
            if (name == null && p["type"] != null && p["page"] != null) name = "SoundList";
            if (name == null && p["oid"] != null) name = "PayQuery";
            if (name == null && p["pid"] != null) name = "OrderSubmit";
            if (name == null && p["pt"] != null) name = "PriceList";
            Console.WriteLine("请求: " + name);

            switch (name)
            {
                case "ZalvitoClientApp.KnockService": return this.Knock();
                case "Login": return this.Login(body, p);
                case "BootAuth": return this.BootAuth(body, p);
                case "phoneregsms": return Ok(ResponseCode.Suc, new JValue(this.NewId(this.smsIds)));
                case "httpsendsms": return this.SendRegisterSms(p);
                case "mobilereg": return this.MobileRegister(p);
                case "phoneusrreg": return this.UserNameRegister(p);
                case "User.PwdRetrieve": return this.PwdRetrieve(p);
                case "User.PwdRetrieveReapply": return this.PwdRetrieveReapply(p);
                case "User.PwdRetrieveApply": return this.PwdRetrieveApply(p);
            }

            // Everything else belongs to a signed-in session.
            var account = this.FindByToken((string)(p["token"] ?? p["ApiName"]));
            if (account == null)
            {
                return Refuse("reject-invalid-token", "登录已失效，请重新登录");
            }
            if (!CheckSign(body, account.TokenSecret))
            {
                return Refuse("reject-invalid-sign", "签名错误");
            }
            switch (name)
            {
                case "user_changepwd": return this.ChangePassword(account, p);
                case "Info/MainMedia": return this.MainMedia(p);
                case "Info/MediaToken": return this.MediaToken();
                case "SoundList": return this.SoundList(p);
                case "media_search": return this.Search(p);
                case "PriceList": return Ok("S.001", JObject.Parse(File.ReadAllText(Path.Combine(this.folder, "prices.json"))));
                case "OrderSubmit": return this.SubmitOrder(p);
                // A billing stand-in: an order is never paid.
                case "PayQuery": return Ok("S.001", new JValue((int)PayOrderState.Submitted));
            }
            Console.WriteLine("未知的请求: " + body.ToString(Formatting.None));
            return Refuse(ResponseCode.Fail, "未知的请求");
        }

        private static JsonResponse Ok(string code, JToken data)
        {
            return new JsonResponse(code, "", ResponseMsgType.NormalTip, data == null ? null : new JsonData(data));
        }

        private static JsonResponse Refuse(string code, string msg)
        {
            return new JsonResponse(code, msg, ResponseMsgType.NormalTip);
        }

        /// <summary>
        /// The app signs the SHA-256 of the compact Params followed by the secret.
        /// </summary>
        private static bool CheckSign(JObject body, string secret)
        {
            return secret != null && (string)body["Sign"] == Zalvito.Cryptography.EncryptSHA256(body["Params"].ToString(Formatting.None) + secret);
        }

        private string NewId(HashSet<string> ids)
        {
            string id = Guid.NewGuid().ToString("N");
            ids.Add(id);
            return id;
        }
        #endregion

        #region 握手与登录
        private JsonResponse Knock()
        {
            var data = new JObject();
            data[KeyServiceUrl] = this.root + "/api";
            data[KeyOfficialUrl] = this.root + "/";
            if (this.version != null)
            {
                data[KeyNewVersion] = new JObject
                {
                    [KeyStoreVersion] = this.version,
                    // The lowest version that may still run; without --min-version no app is below it,
                    // so the notice is optional.
                    [KeyAppVersion] = this.minVersion ?? "0.0.0",
                    [KeyDownloadUrl] = this.root + this.SetupPath()
                };
            }
            return Ok("200", data);
        }

        private string SetupPath()
        {
            return "/setup/" + this.version + "/ZalvitoSetup.zip";
        }

        /// <summary>
        /// The installer can't be had: the zip holds one text file that stands in for it, which the
        /// app unzips and opens with its default program.
        /// </summary>
        private void WriteSetup(HttpListenerContext context)
        {
            using (var zip = new Ionic.Zip.ZipFile(Encoding.UTF8))
            using (var stream = new MemoryStream())
            {
                zip.AddEntry("ZalvitoSetup.txt", "这是 ZalvitoServiceStub 提供的安装程序替身(版本 " + this.version + ")，不安装任何东西。", Encoding.UTF8);
                zip.Save(stream);
                this.Write(context, 200, "application/zip", stream.ToArray());
            }
        }

        private JsonResponse Login(JObject body, JObject p)
        {
            var account = this.FindAccount((string)p["Account"]);
            if (account == null)
            {
                return Refuse(ResponseCode.InexistentAccount, "账号不存在");
            }
            // The sign-in is signed with the SHA-256 of the password, which is what is stored.
            if (!CheckSign(body, account.PwdHash))
            {
                return Refuse(ResponseCode.ErrorAccountPwd, "账号或密码错误");
            }
            account.Token = Guid.NewGuid().ToString("N");
            return this.StartSession(account, account.PwdHash, "200");
        }

        private JsonResponse BootAuth(JObject body, JObject p)
        {
            var account = this.FindByToken((string)p[KeyBootToken]);
            if (account == null)
            {
                return Refuse("reject-invalid-token", "登录已失效，请重新登录");
            }
            if (!CheckSign(body, account.TokenSecret))
            {
                return Refuse("reject-invalid-sign", "签名错误");
            }
            return this.StartSession(account, account.TokenSecret, "200");
        }

        /// <summary>
        /// The app derives the session's TokenSecret as SHA256(Token + the secret it signed with),
        /// so the server keeps the same value to check the session's later requests.
        /// </summary>
        private JsonResponse StartSession(Account account, string signSecret, string code)
        {
            account.TokenSecret = Zalvito.Cryptography.EncryptSHA256(account.Token + signSecret);
            this.SaveAccounts();
            var data = new JObject
            {
                ["UID"] = account.UID,
                ["NickName"] = account.Name,
                ["AuthTypeName"] = "",
                ["Token"] = account.Token,
                ["CSTitle"] = "联系客服",
                ["CSUrl"] = this.root + "/",
                ["OfficialUrl"] = this.root + "/",
                ["PayType"] = ((int)PayType.WxPay).ToString()
            };
            return Ok(code, data);
        }

        private Account FindAccount(string name)
        {
            return this.accounts.FirstOrDefault(x => x.Name == name);
        }

        private Account FindByToken(string token)
        {
            return token == null ? null : this.accounts.FirstOrDefault(x => x.Token == token);
        }

        private void SaveAccounts()
        {
            File.WriteAllText(this.accountsPath, JsonConvert.SerializeObject(this.accounts, Formatting.Indented));
        }
        #endregion

        #region 注册、找回与修改密码
        private void SendSms(string mobile)
        {
            string code = this.random.Next(100000, 1000000).ToString();
            this.smsCodes[mobile] = code;
            Console.WriteLine("短信 " + mobile + ": 验证码 " + code);
        }

        private bool CheckSms(string mobile, string code)
        {
            string sent;
            if (mobile == null || !this.smsCodes.TryGetValue(mobile, out sent) || sent != code)
            {
                return false;
            }
            this.smsCodes.Remove(mobile);
            return true;
        }

        private string IssueCaptcha(string id)
        {
            string code = this.captchas[id] = Zalvito.Identification.CreateCheckCode();
            Console.WriteLine("验证码 " + id + ": " + code);
            return code;
        }

        private bool CheckCaptcha(string id, string code)
        {
            string issued;
            if (id == null || !this.captchas.TryGetValue(id, out issued))
            {
                return false;
            }
            this.captchas.Remove(id);
            return string.Equals(issued, code, StringComparison.OrdinalIgnoreCase);
        }

        private JsonResponse SendRegisterSms(JObject p)
        {
            if (!this.smsIds.Remove((string)p["smscode"] ?? ""))
            {
                return Refuse(ResponseCode.Fail, "请重新获取验证码");
            }
            this.SendSms((string)p["mobile"]);
            return Ok(ResponseCode.Suc, null);
        }

        private JsonResponse Register(string name, string mobile, string pwdHash)
        {
            if (this.FindAccount(name) != null)
            {
                return Refuse(ResponseCode.ExistentAccount, "账号已存在");
            }
            var account = new Account { Name = name, Mobile = mobile, PwdHash = pwdHash, UID = 10000 + this.accounts.Count + 1, Token = Guid.NewGuid().ToString("N") };
            this.accounts.Add(account);
            return this.StartSession(account, pwdHash, ResponseCode.Suc);
        }

        private JsonResponse MobileRegister(JObject p)
        {
            string mobile = (string)p["mobile"];
            if (!this.CheckSms(mobile, (string)p["smscode"]))
            {
                return Refuse(ResponseCode.Fail, "短信验证码错误");
            }
            return this.Register(mobile, mobile, (string)p["pass_word"]);
        }

        private JsonResponse UserNameRegister(JObject p)
        {
            if (!this.CheckCaptcha((string)p["codeid"], (string)p["safe_vcode"]))
            {
                return Refuse(ResponseCode.Fail, "验证码错误");
            }
            return this.Register((string)p["user_name"], (string)p["safe_mobile"], (string)p["pass_word"]);
        }

        private JsonResponse PwdRetrieve(JObject p)
        {
            if (!this.CheckCaptcha((string)p["vCodeID"], (string)p["imgVCode"]))
            {
                return Refuse(ResponseCode.Fail, "验证码错误");
            }
            var account = this.FindAccount((string)p["account"]);
            if (account == null || string.IsNullOrEmpty(account.Mobile))
            {
                return Refuse(ResponseCode.InexistentAccount, "账号不存在或没有绑定手机");
            }
            string tmpToken = Guid.NewGuid().ToString("N");
            this.resetTokens[tmpToken] = account;
            string mobile = account.Mobile.Length > 7 ? account.Mobile.Substring(0, 3) + "****" + account.Mobile.Substring(account.Mobile.Length - 4) : account.Mobile;
            return Ok("0", new JObject { ["mobile"] = mobile, ["tmp_token"] = tmpToken });
        }

        private Account ResetAccount(JObject p)
        {
            Account account;
            this.resetTokens.TryGetValue((string)p["tmp_token"] ?? "", out account);
            return account != null && account.Mobile == (string)p["mobile"] ? account : null;
        }

        private JsonResponse PwdRetrieveReapply(JObject p)
        {
            var account = this.ResetAccount(p);
            if (account == null)
            {
                return Refuse(ResponseCode.Fail, "手机号与账号不符");
            }
            this.SendSms(account.Mobile);
            return Ok("0", null);
        }

        private JsonResponse PwdRetrieveApply(JObject p)
        {
            var account = this.ResetAccount(p);
            if (account == null || !this.CheckSms(account.Mobile, (string)p["smsVCode"]))
            {
                return Refuse(ResponseCode.Fail, "短信验证码错误");
            }
            this.resetTokens.Remove((string)p["tmp_token"]);
            account.PwdHash = (string)p["pwd"];
            account.Token = null;
            account.TokenSecret = null;
            this.SaveAccounts();
            return Ok("0", null);
        }

        private JsonResponse ChangePassword(Account account, JObject p)
        {
            if ((string)p["oldPwd"] != account.PwdHash)
            {
                return Refuse(ResponseCode.ErrorAccountPwd, "原密码错误");
            }
            account.PwdHash = (string)p["newPwd"];
            this.SaveAccounts();
            return Ok(ResponseCode.Suc, null);
        }
        #endregion

        #region 媒体
        /// <summary>
        /// The sound files: media/&lt;group&gt;/&lt;name&gt;, file names unique across groups.
        /// </summary>
        private List<string> MediaFiles(string group = null)
        {
            var mediaFolder = Path.Combine(this.folder, "media");
            return Directory.GetDirectories(mediaFolder)
                .Where(x => group == null || Path.GetFileName(x) == group || group == Path.GetFileName(x) + "音效")
                .SelectMany(Directory.GetFiles)
                .OrderBy(x => x, StringComparer.Ordinal)
                .ToList();
        }

        private JsonResponse MainMedia(JObject p)
        {
            var hot = new JArray();
            var files = this.MediaFiles();
            for (int i = 0; i < files.Count; i++)
            {
                string file = Path.GetFileName(files[i]);
                // Half the hot clips come through the storage token, half as /services/ paths.
                hot.Add(new JObject { ["SoundName"] = Path.GetFileNameWithoutExtension(file), ["FileName"] = file, ["FilePath"] = i % 2 == 0 ? "" : "/services/media/" + file });
            }
            var data = new JObject
            {
                ["Hots"] = new JArray { new JObject { ["Tag"] = "热门音效", ["MediaList"] = hot } },
                ["Tags"] = new JArray(Directory.GetDirectories(Path.Combine(this.folder, "media")).Select(Path.GetFileName).OrderBy(x => x, StringComparer.Ordinal))
            };
            if ((bool?)p["withHotKey"] == true)
            {
                data["MediaList"] = new JArray(files.Take(2).Select(x => new JObject { ["Title"] = Path.GetFileNameWithoutExtension(x), ["FileName"] = Path.GetFileName(x), ["HotKeyID"] = 0 }));
            }
            return Ok("200", data);
        }

        private JsonResponse SoundList(JObject p)
        {
            var files = this.MediaFiles((string)p["group"]);
            int pages = Math.Max(1, (files.Count + PageSize - 1) / PageSize);
            int page = Math.Min(Math.Max(1, (int?)p["page"] ?? 1), pages);
            var list = new JArray(files.Skip((page - 1) * PageSize).Take(PageSize)
                .Select(x => new JObject { ["key"] = Path.GetFileNameWithoutExtension(x), ["name"] = Path.GetFileName(x) }));
            return Ok("S.001", new JObject { ["list"] = list, ["count"] = pages, ["page"] = page });
        }

        private JsonResponse Search(JObject p)
        {
            string keywords = (string)p["keywords"] ?? "";
            string lastPoint = (string)p["lastPoint"];
            int count = Math.Max(1, (int?)p["resultCount"] ?? PageSize);
            var found = this.MediaFiles().Where(x => Path.GetFileNameWithoutExtension(x).Contains(keywords)).ToList();
            // The cursor is the title of the last clip of the previous page.
            if (lastPoint != null)
            {
                found = found.SkipWhile(x => Path.GetFileNameWithoutExtension(x) != lastPoint).Skip(1).ToList();
            }
            var page = found.Take(count).Select(x => new JObject { ["title"] = Path.GetFileNameWithoutExtension(x), ["url"] = Path.GetFileName(x) });
            return Ok(ResponseCode.Suc, new JObject { ["hasMoreResult"] = found.Count > count, ["mediaList"] = new JArray(page) });
        }

        private JsonResponse MediaToken()
        {
            string securityToken = Guid.NewGuid().ToString("N");
            var expiration = DateTime.Now.AddHours(1);
            this.mediaGrants[securityToken] = expiration;
            return Ok("200", new JObject
            {
                ["EndPoint"] = this.root,
                ["BucketName"] = Bucket,
                ["DirPath"] = "",
                ["AccessKeyID"] = "stub",
                ["AccessKeySecret"] = Guid.NewGuid().ToString("N"),
                ["SecurityToken"] = securityToken,
                ["Expiration"] = expiration.ToString("yyyy-MM-dd HH:mm:ss")
            });
        }

        private void GetObject(HttpListenerContext context, string key)
        {
            DateTime expiration;
            if (!this.mediaGrants.TryGetValue(context.Request.Headers["x-oss-security-token"] ?? "", out expiration) || expiration < DateTime.Now)
            {
                this.Write(context, 403, "text/plain", Encoding.UTF8.GetBytes("AccessDenied"));
                return;
            }
            this.WriteMedia(context, key);
        }

        private void WriteMedia(HttpListenerContext context, string fileName)
        {
            string file = this.MediaFiles().FirstOrDefault(x => Path.GetFileName(x) == fileName);
            if (file == null)
            {
                this.Write(context, 404, "text/plain", Encoding.UTF8.GetBytes("NoSuchKey"));
                return;
            }
            this.Write(context, 200, "audio/wav", File.ReadAllBytes(file));
        }
        #endregion

        #region 购买
        private JsonResponse SubmitOrder(JObject p)
        {
            var offer = JsonConvert.DeserializeObject<UserServiceOfferSheet>(File.ReadAllText(Path.Combine(this.folder, "prices.json")));
            var price = offer.PriceList.FirstOrDefault(x => x.PID == (int?)p["pid"]);
            if (price == null)
            {
                return Refuse(ResponseCode.ArgumentError, "没有这个会员服务");
            }
            string orderId = DateTime.Now.ToString("yyyyMMddHHmmss") + (++this.orderCount).ToString("D4");
            var order = new ServiceOrderSubmitResult
            {
                ResultCode = "SUCCESS",
                OrderID = orderId,
                OrderCost = price.WxPayTypeDisPrice,
                GoodsName = price.AuthTitle,
                PayData = this.root + "/pay/" + orderId
            };
            return Ok("S.001", JObject.FromObject(order));
        }
        #endregion

        #region 图片资源
        private void GetResource(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            var p = new JObject();
            foreach (string key in query.AllKeys.Where(x => x != null && x != "Sign"))
            {
                p[key] = query[key];
            }
            string image = null;
            if (query["methname"] == "getsafecode" && query["codeid"] != null)
            {
                image = this.IssueCaptcha(query["codeid"]);
            }
            else if (query["api"] == "User.VCodeImage" && query["vCodeID"] != null)
            {
                image = this.IssueCaptcha(query["vCodeID"]);
            }
            else if (query["url"] != null)
            {
                // The payment QR: a picture of the pay data, for a signed-in session only.
                var account = this.FindByToken(query["token"]);
                if (account != null && CheckSign(new JObject { ["Sign"] = query["Sign"], ["Params"] = p }, account.TokenSecret))
                {
                    image = query["url"];
                }
            }
            var bitmap = image == null ? null : Zalvito.Identification.CreateCheckCodeImage(image);
            if (bitmap == null)
            {
                Console.WriteLine("未知的资源: " + context.Request.Url);
                this.Write(context, 404, "text/plain", Encoding.UTF8.GetBytes("NotFound"));
                return;
            }
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                bitmap.Dispose();
                this.Write(context, 200, "image/png", stream.ToArray());
            }
        }
        #endregion

        private void Write(HttpListenerContext context, int status, string contentType, byte[] bytes)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
