namespace Zalvito
{
    /// <summary>
    /// 结果基类
    /// </summary>
    public class ResultBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public int Result { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; set; }
    }
}
