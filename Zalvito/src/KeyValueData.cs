namespace Zalvito
{
    /// <summary>
    /// 键值对
    /// </summary>
    public struct KeyValueData<T, K>
    {
        /// <summary>
        /// 初始化键值对
        /// </summary>
        public KeyValueData(T key, K value)
        {
            // The setters are private, so key and value are fixed once the pair is built. A
            // default instance holds default values for both.
            this.Key = key;
            this.Value = value;
        }
        /// <summary>
        /// 键
        /// </summary>
        public T Key { get; private set; }
        /// <summary>
        /// 值
        /// </summary>
        public K Value { get; private set; }
    }
}
