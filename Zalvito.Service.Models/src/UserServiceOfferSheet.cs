/*
 * Holds a user's integral figures together with a list of service prices, without any logic.
 */
using System.Collections.Generic;

namespace Zalvito.Service.Models
{
    /// <summary>
    /// 用户服务积分报价单
    /// 包含服务审核后需要的积分数，可用积分数及报价列表
    /// </summary>
    public class UserServiceOfferSheet
    {
        public int UserIntegral { get; set; }
        public float UserIntegralCost { get; set; }
        /// <summary>
        /// Starts null unless a caller assigns it.
        /// </summary>
        public List<UserServicePrice> PriceList { get; set; }

    }
}
