/*
 * Exposes an existing IDictionary through lookup, counting and enumeration members only, with no
 * member that adds, changes or removes entries. The wrapped dictionary is held by reference, not
 * copied, so later changes made through the original reference show up here.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Zalvito
{
    /// <summary>
    /// 只读字典
    /// </summary>
    /// <typeparam name="TKey">Key类型</typeparam>
    /// <typeparam name="TValue">Value类型</typeparam>
    public class ReadOnlyDictionary<TKey, TValue> :
        IEnumerable<KeyValuePair<TKey, TValue>>, IEnumerable
    {
        private IDictionary<TKey, TValue> dictionary;

        /// <summary>
        /// 构造ReadOnlyDictionary
        /// </summary>
        /// <param name="collection">待只读的字典集合</param>
        public ReadOnlyDictionary(IDictionary<TKey, TValue> collection)
        {
            // A null collection is rejected up front, so every member below can use the field
            // without a null check.
            if (collection == null)
            {
                throw new Exception("construct ReadOnlyDictionary failed: the collection must not be null");
            }
            this.dictionary = collection;
        }

        #region 函数

        /// <summary>
        /// 获取指定键的值
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="defaultValue">无Key时则返回此默认值，默认为default(TValue)</param>
        /// <returns>返回的值</returns>
        public TValue GetValue(TKey key, TValue defaultValue = default(TValue))
        {
            TValue value;
            // Unlike the indexer, a missing key returns defaultValue instead of throwing; for
            // example, GetValue(k, -1) on an int map without k gives -1.
            if (this.dictionary.TryGetValue(key, out value))
            {
                return value;
            }
            return defaultValue;
        }

        /// <summary>
        /// 使用键检索此集合
        /// </summary>
        /// <param name="key">(参数)键</param>
        public TValue this[TKey key]
        {
            // Delegates directly, so a missing key raises the wrapped dictionary's exception,
            // which is KeyNotFoundException for Dictionary.
            get { return this.dictionary[key]; }
        }

        /// <summary>
        /// 获取字典数量
        /// </summary>
        public int Count
        {
            get { return this.dictionary.Count; }
        }

        /// <summary>
        /// 获取集合中的键
        /// </summary>
        public ICollection<TKey> Keys
        {
            // Returns the wrapped dictionary's own key collection rather than a snapshot, so it
            // reflects later changes to that dictionary.
            get { return this.dictionary.Keys; }
        }

        /// <summary>
        /// 获取此集合中的值
        /// </summary>
        public ICollection<TValue> Values
        {
            get { return this.dictionary.Values; }
        }

        /// <summary>
        /// 检查某物是否存在于此集合中
        /// </summary>
        /// <param name="item">(参数)要在此处搜索的键值项</param>
        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            // Matches only when both the key and its value equal the pair's, using the wrapped
            // dictionary's comparison.
            return this.dictionary.Contains(item);
        }

        /// <summary>
        /// 检查集合是否包含某项
        /// </summary>
        /// <param name="key">(参数)检索的键</param>
        public bool ContainsKey(TKey key)
        {
            return this.dictionary.ContainsKey(key);
        }

        /// <summary>
        /// 获取一个迭代数集合中的枚数值
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // If the wrapped Dictionary is modified through its original reference during
            // enumeration, its enumerator throws InvalidOperationException.
            return this.dictionary.GetEnumerator();
        }

        /// <summary>
        /// 尝试查找集合中的某项
        /// </summary>
        /// <param name="key">(参数)检索的键</param>
        /// <param name="value">(参数)退还的数字，如果它存在的话</param>
        public bool TryGetValue(TKey key, out TValue value)
        {
            return this.dictionary.TryGetValue(key, out value);
        }
        #endregion

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator comes from the same wrapped dictionary, so both foreach
            // forms yield the same pairs.
            return this.dictionary.GetEnumerator();
        }
    }
}
