/*
 * Keeps settings as a JSON tree loaded from the file at Path, where each value is addressed by a
 * key under a chain of parent keys. Every getter, setter and ToString reaches the tree through
 * Get, which reads the file on first use and walks down the key chain, creating missing objects on
 * the way. Setters and RemoveValue change the tree in memory and, when AutoSave is on, call Save,
 * which writes the whole tree on a background thread. All access locks on the instance itself, so
 * the file loading, the changes and the background writes are serialized against each other.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Zalvito
{
    /// <summary>
    /// 设置管理
    /// </summary>
    public class SettingManager
    {
        /// <summary>
        /// 设置实例
        /// </summary>
        private JToken jToken;

        /// <summary>
        /// 设置路径
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// 是否自动保存
        /// </summary>
        public bool AutoSave { get; private set; }

        /// <summary>
        /// 设置管理
        /// </summary>
        /// <param name="path">设置文件路径</param>
        /// <param name="autoSave">自动保存</param>
        public SettingManager(string path, bool autoSave = true)
        {
            // Only stores the values; the file is not opened until the first read, write or
            // ToString, so a missing or unreadable file is handled then and never here.
            Path = path;
            AutoSave = autoSave;
        }

        /// <summary>
        /// 获取上一级
        /// </summary>
        /// <param name="path">key的集合</param>
        /// <returns></returns>
        private JToken Get(params string[] path)
        {
            // Public callers already hold this same lock when they call Get; Monitor locks are
            // reentrant, so taking it again on the same thread does not block.
            lock (this)
            {
                //懒加载
                if (jToken == null)
                {
                    // After this call jToken is non-null, so the walk below always has a root to
                    // start from.
                    LazyLoadData();
                }
                JToken obj = jToken;
                // Calls such as Get() pass an empty array rather than null, and then the loop runs
                // zero times, so both cases return the root.
                if (path == null)
                {
                    return obj;
                }
                foreach (string key in path)
                {
                    // Missing levels are created as empty objects, so even a read leaves them in
                    // the tree and the next Save writes them out; for example Get("a","b") on {}
                    // turns the root into {"a":{"b":{}}} and returns the inner object.
                    if (obj[key] == null)
                    {
                        obj[key] = new JObject();
                    }
                    obj = obj[key];
                }
                return obj;
            }
        }

        #region GET

        /// <summary>
        /// 获取字符串
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="path">key的集合</param>
        /// <returns></returns>
        public string GetValue(string key, params string[] path)
        {
            lock (this)
            {
                return Get(path).GetValue(key, null);
            }
        }

        /// <summary>
        /// 获取字符串数组
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="path">key的集合</param>
        /// <returns></returns>
        public List<string> GetValues(string key, params string[] path)
        {
            lock (this)
            {
                // Null comes back both when the key is missing and when its value is not a JSON
                // array; otherwise each element becomes its ToString text.
                var array = Get(path)[key] as JArray;
                if (array == null)
                {
                    return null;
                }
                return array.Select(x => x.ToString()).ToList();
            }
        }

        /// <summary>
        /// 获取字符串
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="defaultValue">默认值</param>
        /// <param name="path">key的集合</param>
        /// <returns></returns>
        public string GetStringValue(string key, string defaultValue, params string[] path)
        {
            lock (this)
            {
                return Get(path).GetValue(key, defaultValue);
            }
        }

        /// <summary>
        /// 获取字符串数组
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="path">key的集合</param>
        /// <returns></returns>
        public List<string> GetStringValues(string key, params string[] path)
        {
            lock (this)
            {
                // Gives the same result as GetValues for the same arguments.
                var array = Get(path)[key] as JArray;
                if (array == null)
                {
                    return null;
                }
                return array.Select(x => x.ToString()).ToList();
            }
        }

        /// <summary>
        /// 获取true或者false
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="defaultValue">默认值</param>
        /// <param name="path">key的集合</param>
        /// <returns></returns>
        public bool GetBoolValue(string key, bool defaultValue, params string[] path)
        {
            lock (this)
            {
                return Get(path).GetBoolValue(key, defaultValue).Value;
            }
        }

        /// <summary>
        /// 获取true或者false数组
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="path">key的集合</param>
        /// <returns></returns>
        public List<bool> GetBoolValues(string key, params string[] path)
        {
            lock (this)
            {
                var array = Get(path)[key] as JArray;
                if (array == null)
                {
                    return null;
                }
                // Each element goes through Json.NET's explicit cast, so an element that cannot be
                // converted, such as a nested object, makes the whole call throw instead of being
                // skipped; the int, float, double and DateTime list getters behave the same way.
                return array.Select(x => (bool)x).ToList();
            }
        }

        /// <summary>
        /// 获取int
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="defaultValue">默认值</param>
        /// <param name="path">key的集合</param>
        /// <returns></returns>
        public int GetIntValue(string key, int defaultValue, params string[] path)
        {
            lock (this)
            {
                return Get(path).GetIntValue(key, defaultValue).Value;
            }
        }

        /// <summary>
        /// 获取int数组
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="path">key的集合</param>
        /// <returns></returns>
        public List<int> GetIntValues(string key, params string[] path)
        {
            lock (this)
            {
                var array = Get(path)[key] as JArray;
                if (array == null)
                {
                    return null;
                }
                return array.Select(x => (int)x).ToList();
            }
        }


        /// <summary>
        /// 获取float
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="defaultValue">默认值</param>
        /// <param name="path">key的集合</param>
        /// <returns></returns>
        public float GetFloatValue(string key, float defaultValue, params string[] path)
        {
            lock (this)
            {
                return Get(path).GetFloatValue(key, defaultValue).Value;
            }
        }

        /// <summary>
        /// 获取float数组
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="path">key的集合</param>
        /// <returns></returns>
        public List<float> GetFloatValues(string key, params string[] path)
        {
            lock (this)
            {
                var array = Get(path)[key] as JArray;
                if (array == null)
                {
                    return null;
                }
                return array.Select(x => (float)x).ToList();
            }
        }

        /// <summary>
        /// 获取double
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="defaultValue">默认值</param>
        /// <param name="path">key的集合</param>
        /// <returns></returns>
        public double GetDoubleValue(string key, double defaultValue, params string[] path)
        {
            lock (this)
            {
                return Get(path).GetDoubleValue(key, defaultValue).Value;
            }
        }

        /// <summary>
        /// 获取double数组
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="path">key的集合</param>
        /// <returns></returns>
        public List<double> GetDoubleValues(string key, params string[] path)
        {
            lock (this)
            {
                var array = Get(path)[key] as JArray;
                if (array == null)
                {
                    return null;
                }
                return array.Select(x => (double)x).ToList();
            }
        }

        /// <summary>
        /// 获取DateTime
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="defaultValue">默认值</param>
        /// <param name="path">key的集合</param>
        /// <returns></returns>
        public DateTime GetDateTimeValue(string key, DateTime defaultValue, params string[] path)
        {
            lock (this)
            {
                return Get(path).GetDateTimeValue(key, defaultValue).Value;
            }
        }

        /// <summary>
        /// 获取DateTime数组
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="path">key的集合</param>
        /// <returns></returns>
        public List<DateTime> GetDateTimeValues(string key, params string[] path)
        {
            lock (this)
            {
                var array = Get(path)[key] as JArray;
                if (array == null)
                {
                    return null;
                }
                return array.Select(x => (DateTime)x).ToList();
            }
        }

        #endregion

        #region Set

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="value">值</param>
        /// <param name="path">key的集合</param>
        public void SetValue(string key, object value, params string[] path)
        {
            lock (this)
            {
                // Get builds any missing parent objects, so setting a value under "a","b" also
                // works when the file was empty.
                var obj = Get(path);
                // A non-null value replaces any existing token with its JSON form from
                // JToken.FromObject; null instead deletes the key, and does nothing when the key
                // is absent.
                if (value != null)
                {
                    obj[key] = JToken.FromObject(value);
                }
                else if (obj[key] != null)
                {
                    // obj[key] is the value, and its Parent is the JProperty that holds it, so
                    // removing the parent deletes both the name and the value from the object.
                    obj[key].Parent.Remove();
                }
                // Save is started while this lock is still held, but its worker takes the same
                // lock, so the write cannot start until this method has returned.
                if (AutoSave)
                {
                    Save();
                }
            }
        }

        /// <summary>
        /// 设置数组
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="values">值的集合</param>
        /// <param name="path">key的集合</param>
        public void SetValues(string key, IEnumerable values, params string[] path)
        {
            lock (this)
            {
                var obj = Get(path);
                if (values != null)
                {
                    // A new JArray replaces the old value, so the stored array holds exactly the
                    // given items in order, and an empty sequence stores [].
                    var list = new JArray();
                    foreach (var value in values)
                    {
                        list.Add(value);
                    }
                    obj[key] = list;
                }
                else if (obj[key] != null)
                {
                    obj[key].Parent.Remove();
                }
                if (AutoSave)
                {
                    Save();
                }
            }
        }

        #endregion

        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="path">key的集合</param>
        public void RemoveValue(string key, params string[] path)
        {
            lock (this)
            {
                // Get may still create empty parent objects here, and with AutoSave the file is
                // rewritten even when the key was absent.
                var obj = Get(path);
                if (obj[key] != null)
                {
                    obj[key].Parent.Remove();
                }
                if (AutoSave)
                {
                    Save();
                }
            }
        }

        /// <summary>
        /// 载入文件
        /// </summary>
        private void LazyLoadData()
        {
            try
            {
                var str = Path.ReadStringWithSafe();
                // A null result from the read is treated as no saved settings and starts an empty
                // object.
                if (str != null)
                {
                    jToken = JToken.Parse(str);
                }
                else
                {
                    jToken = new JObject();
                }
            }
            catch
            {
                // Any exception while reading or parsing deletes the settings file and starts from
                // an empty object, so the next save holds only what is set afterwards.
                System.IO.File.Delete(Path);
                jToken = new JObject();
            }
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        public void Save()
        {
            // BeginInvoke runs the delegate on a thread-pool thread, so Save returns before the
            // file is written and the caller does not wait for it.
            new System.Action(() =>
             {
                 lock (this)
                 {
                     // The text is built under the lock when the worker runs, not when Save was
                     // called, so it holds every change made up to then; each write covers the
                     // whole tree, so whichever write runs last leaves the newest state on disk.
                     ToString().SaveStringWithSafe(Path);
                 }
             }).BeginInvoke(null, null);
        }

        /// <summary>
        /// 设置文本
        /// </summary>
        public override string ToString()
        {
            // Serializes the whole root tree; when called first it also triggers the lazy load
            // through Get, which takes the lock itself.
            return Get().ToString();
        }
    }
}
