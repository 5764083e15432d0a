/*
 * Stores objects under string keys. Assigning null removes a key, and reading a missing key yields
 * null. Writes and ClearData lock the inner dictionary, but reads do not.
 */
using System.Collections.Generic;

namespace Zalvito
{
    /// <summary>
    /// 可以存储任何类型数据的Map
    /// </summary>
    public class MapData
    {
        private Dictionary<string, object> _data;

        /// <summary>
        /// 获取或设置对应的值，请注意这不是一个线程安全对象
        /// </summary>
        /// <param name="key">键</param>
        public object this[string key]
        {
            get
            {
                object data;
                // Null is never stored, so a null result always means the key is absent.
                return _data.TryGetValue(key, out data) ? data : null;
            }
            set
            {
                lock (_data)
                {
                    if (_data.ContainsKey(key))
                    {
                        // Assigning null deletes the existing entry; assigning null to an absent
                        // key leaves the map unchanged.
                        if (value != null) _data[key] = value;
                        else _data.Remove(key);
                    }
                    else
                    {
                        if (value != null) _data.Add(key, value);
                    }
                }
            }
        }

        /// <summary>
        /// 清理数据
        /// </summary>
        public void ClearData()
        {
            lock (_data)
            {
                _data.Clear();
            }
        }

        /// <summary>
        /// 构造，数据可通过字典键值对获取
        /// </summary>
        public MapData()
        {
            this._data = new Dictionary<string, object>();
        }
    }
}
