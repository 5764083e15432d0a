namespace Zalvito.Service.Models
{
    /// <summary>
    /// 用户充值
    /// </summary>
    public class UserRecharge
    {
        /// <summary>
        /// 充值金额
        /// </summary>
        public decimal Cost { get; set; }

        /// <summary>
        /// 充值时间
        /// </summary>
        public string CreateTime { get; set; }

        /// <summary>
        /// 充值备注
        /// </summary>
        public string Remarks { get; set; }
    }
}
