/*
 * Extension methods for Dictionary<TKey,TValue>, for string-to-string dictionaries and for any
 * IEnumerable. Each WithLock method locks the dictionary instance itself around one lookup, write,
 * removal or clear. These locks keep callers apart only when every caller touching that dictionary
 * uses these methods or locks the same object. The unlocked GetValue and SetValue do the same work
 * without a lock. The typed getters return null for a missing key or unparsable text instead of
 * throwing. The two join methods build one delimited string and skip null items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;

namespace Zalvito
{
    /// <summary>
    /// 枚举器扩展
    /// </summary>
    public static class IEnumeratorExtensions
    {
        /// <summary>
        /// 获取
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TValue GetValueWithLock<TKey, TValue>(this Dictionary<TKey, TValue> source, TKey key, TValue defaultValue = default(TValue))
        {
            // The lock object is the dictionary passed in, so a read here waits for any
            // SetValueWithLock, RemoveWithLock or ClearWithLock running on the same dictionary in
            // another thread.
            lock (source)
            {
                TValue value;
                if (source.TryGetValue(key, out value))
                {
                    return value;
                }
                // A missing key is not added; defaultValue, which is default(TValue) when omitted,
                // is returned instead.
                return defaultValue;
            }
        }
        /// <summary>
        /// 设置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetValueWithLock<TKey, TValue>(this Dictionary<TKey, TValue> source, TKey key, TValue value)
        {
            lock (source)
            {
                // Both branches end like an indexer assignment: an existing key's value is
                // replaced and a new key is added, so a duplicate key never throws. Holding the
                // lock keeps the check and the write together against other WithLock callers.
                if (source.ContainsKey(key))
                {
                    source[key] = value;
                }
                else
                {
                    source.Add(key, value);
                }
            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RemoveWithLock<TKey, TValue>(this Dictionary<TKey, TValue> source, TKey key)
        {
            lock (source)
            {
                // Returns false when the key was absent, and the dictionary is then unchanged.
                return source.Remove(key);
            }
        }
        /// <summary>
        /// 清空集合中的所有键和值
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearWithLock<TKey, TValue>(this Dictionary<TKey, TValue> source)
        {
            lock (source)
            {
                source.Clear();
            }
        }

        /// <summary>
        /// 获取
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TValue GetValue<TKey, TValue>(this Dictionary<TKey, TValue> source, TKey key, TValue defaultValue = default(TValue))
        {
            TValue value;
            // Same lookup as GetValueWithLock but without the lock, so nothing orders it against
            // another thread writing the dictionary.
            if (source.TryGetValue(key, out value))
            {
                return value;
            }
            return defaultValue;
        }
        /// <summary>
        /// 设置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetValue<TKey, TValue>(this Dictionary<TKey, TValue> source, TKey key, TValue value)
        {
            if (source.ContainsKey(key))
            {
                source[key] = value;
            }
            else
            {
                source.Add(key, value);
            }
        }
        /// <summary>
        /// 获取
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int? GetIntValue(this Dictionary<string, string> source, string key)
        {
            string value;
            int valueN;
            // Null is returned both for an absent key and for text that is not an integer, so
            // callers cannot tell the two apart. For example "42" gives 42, while "4.2" or a value
            // beyond int's range gives null.
            if (source.TryGetValue(key, out value) && int.TryParse(value, out valueN))
            {
                return valueN;
            }
            return null;
        }
        /// <summary>
        /// 获取
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float? GetFloatValue(this Dictionary<string, string> source, string key)
        {
            string value;
            float valueN;
            // As in GetIntValue, an absent key or text that float.TryParse rejects gives null; the
            // decimal separator is read from the current culture.
            if (source.TryGetValue(key, out value) && float.TryParse(value, out valueN))
            {
                return valueN;
            }
            return null;
        }
        /// <summary>
        /// 获取
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime? GetDateTimeValue(this Dictionary<string, string> source, string key)
        {
            string value;
            DateTime valueN;
            if (source.TryGetValue(key, out value) && DateTime.TryParse(value, out valueN))
            {
                return valueN;
            }
            return null;
        }

        /// <summary>
        /// 用分隔符来分隔数据集合
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToSplitString(this IEnumerable value, string splitString = ",")
        {
            StringBuilder result = new StringBuilder();
            foreach (var item in value)
            {
                // Null items add neither text nor a separator: items 1, null, 2 with "," give
                // "1,2".
                if (item != null)
                {
                    result.Append(item.ToString());
                    result.Append(splitString);
                }
            }

            // Every appended item is followed by one separator, so removing the last
            // splitString.Length characters drops only that trailing copy. An empty collection, or
            // one holding only nulls, returns an empty string.
            if (result.Length > 0 && splitString.Length > 0)
            {
                result.Remove(result.Length - splitString.Length, splitString.Length);
            }
            return result.ToString();
        }
        /// <summary>
        /// 用分隔符来分隔数字集合
        /// </summary>
        /// <param name="numberCount">固定长度</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToSplitNumberString(this IEnumerable value, int numberCount, string splitString = ",")
        {
            StringBuilder result = new StringBuilder();
            foreach (var item in value)
            {
                if (item != null)
                {
                    // PadLeft only widens and never cuts: with numberCount 3, 7 becomes "007" and
                    // 1234 stays "1234". A negative numberCount makes PadLeft throw
                    // ArgumentOutOfRangeException.
                    result.Append(item.ToString().PadLeft(numberCount, '0'));
                    result.Append(splitString);
                }
            }

            if (result.Length > 0 && splitString.Length > 0)
            {
                result.Remove(result.Length - splitString.Length, splitString.Length);
            }
            return result.ToString();
        }
    }
}
