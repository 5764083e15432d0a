/*
 * Groups visit settings, with no logic: a link and remark, a price description, two integer
 * scores, and a share title, text and image.
 */
namespace Zalvito.Service.Models
{
    public class VisitConfigInfo
    {
        public string VisitUrl { get; set; }
        public string VisitRemark { get; set; }
        public string PriceDesc { get; set; }
        public int AwardScore { get; set; }
        public int GiveScore { get; set; }
        public string ShareTitle { get; set; }
        public string ShareRemark { get; set; }
        public string ShareImg { get; set; }
    }
}
