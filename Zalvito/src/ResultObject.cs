namespace Zalvito
{
    /// <summary>
    /// 返回的Json结果
    /// </summary>
    /// <typeparam name="T">返回结果类型</typeparam>
    public class ResultObject<T> : ResultBase
    {
        /// <summary>
        /// 约定的返回类型
        /// </summary>
        public T Data { get; set; }
    }

    /// <summary>
    /// 返回的Json结果
    /// </summary>
    public class ResultObject : ResultObject<object>
    {
    }
}
