using System.Collections.Generic;
using System.Text;

namespace Zalvito.Service.Net
{
    /// <summary>
    /// API接口SOA数据
    /// </summary>
    public class APISoaData
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="soaServiceConfig">服务配置</param>
        public APISoaData(SoaServiceConfig soaServiceConfig)
        {
            serviceConfig = soaServiceConfig;
            // SortedDictionary sorts keys with the default string comparer, and the sign string is
            // built in that order.
            parameters = new SortedDictionary<string, object>();
        }

        /// <summary>
        /// 是否已签名
        /// </summary>
        public bool IsSign
        {
            get { return isSigned; }
        }

        /// <summary>
        /// 添加参数
        /// </summary>
        /// <param name="key">参数名</param>
        /// <param name="value">参数值</param>
        public void AddParam(string key, object value)
        {
            // Add throws on a duplicate key, including the keys MakeSign adds, so MakeSign can
            // only run once.
            parameters.Add(key, value);
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="key">参数名</param>
        public object GetParam(string key)
        {
            object v = null;
            parameters.TryGetValue(key, out v);

            return v;
        }

        /// <summary>
        /// 判断是否已设置
        /// </summary>
        /// <param name="key">参数名</param>
        public bool IsSet(string key)
        {
            object v = null;
            parameters.TryGetValue(key, out v);

            // A key added with a null value counts as unset, and MakeSign leaves it out of the
            // sign string.
            return v != null;
        }

        /// <summary>
        /// 构造签名
        /// </summary>
        public void MakeSign()
        {
            parameters.Add(wDQNBxVGpf4m6iKxMw.YgI0CVypfxADOscSPl.tfgP2ms95L(114), serviceConfig.AppId);
            // The timestamp is a boxed long and never null, so the string below is never empty and
            // Substring never gets a negative length.
            parameters.Add(wDQNBxVGpf4m6iKxMw.YgI0CVypfxADOscSPl.tfgP2ms95L(128), DateTimeHelper.DateTimeToUnixTimestamp(System.DateTime.Now));
            parameters.Add(wDQNBxVGpf4m6iKxMw.YgI0CVypfxADOscSPl.tfgP2ms95L(150), serviceConfig.SecretKey);

            IEnumerator<KeyValuePair<string, object>> en = parameters.GetEnumerator();

            StringBuilder sb = new StringBuilder("");
            while (en.MoveNext())
            {
                // Only the signed text is lowercased. Order was fixed by the original keys, so "B"
                // and "a" sort by their own case.
                string key = en.Current.Key.ToLower();
                object value = en.Current.Value;

                if (value != null)
                {
                    sb.Append(key).Append(wDQNBxVGpf4m6iKxMw.YgI0CVypfxADOscSPl.tfgP2ms95L(56)).Append(value).Append(wDQNBxVGpf4m6iKxMw.YgI0CVypfxADOscSPl.tfgP2ms95L(62));
                }
            }

            // Drops the final character, the separator appended after the last pair.
            string sign = Cryptography.EncryptSHA256(sb.ToString().Substring(0, sb.Length - 1));
            // The signature is added after hashing, so it is not part of its own input.
            parameters.Add(wDQNBxVGpf4m6iKxMw.YgI0CVypfxADOscSPl.tfgP2ms95L(172), sign);

            isSigned = true;
        }

        /// <summary>
        /// 获取参数集
        /// </summary>
        public IDictionary<string, object> GetParams()
        {
            if (isSigned)
            {
                if (IsSet(wDQNBxVGpf4m6iKxMw.YgI0CVypfxADOscSPl.tfgP2ms95L(150)))
                {
                    // The secret key is signed but removed before sending. The live dictionary is
                    // returned, so caller edits change what gets sent.
                    parameters.Remove(wDQNBxVGpf4m6iKxMw.YgI0CVypfxADOscSPl.tfgP2ms95L(150));
                }

                return parameters;
            }

            // Parameters cannot be read before MakeSign has run.
            throw new System.Exception(wDQNBxVGpf4m6iKxMw.YgI0CVypfxADOscSPl.tfgP2ms95L(184));
        }

        /// <summary>
        /// 参数集
        /// </summary>
        private IDictionary<string, object> parameters;

        /// <summary>
        /// 是否已签名
        /// </summary>
        private bool isSigned;

        /// <summary>
        /// 服务配置
        /// </summary>
        private SoaServiceConfig serviceConfig;
    }
}
