namespace Zalvito
{
    /// <summary>
    /// 版本数据
    /// </summary>
    public class VersionData<T>
    {
        /// <summary>
        /// 版本
        /// </summary>
        public int Version { get; private set; }
        
        /// <summary>
        /// 数据
        /// </summary>
        public T Data { get; private set; }

        /// <summary>
        /// The version and data are stored together; nothing here checks that versions increase.
        /// </summary>
        public VersionData(int version, T data)
        {
            Data = data;
            Version = version;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="version"></param>
        /// <param name="data"></param>
        public virtual void UpdateData(int version, T data)
        {
            // Overwrites both values whatever the current version is; subclasses may override this
            // to add ordering rules.
            Version = version;
            Data = data;
        }
    }
}
