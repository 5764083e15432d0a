namespace Zalvito.Service.Models
{
    /// <summary>
    /// 广告Model
    /// </summary>
    public class Advert
    {
        /// <summary>
        /// 广告标题
        /// </summary>
        public string AdTitle { get; set; }
        /// <summary>
        /// 广告链接Url
        /// </summary>
        public string AdUrl { get; set; }
        /// <summary>
        /// 横幅广告文件名
        /// </summary>
        public string HorAdImgName { get; set; }
        /// <summary>
        /// 横幅广告图片Url
        /// </summary>
        public string HorAdImgUrl { get; set; }
        /// <summary>
        /// 竖版广告文件名
        /// </summary>
        public string VerAdImgName { get; set; }
        /// <summary>
        /// 竖版广告Url
        /// </summary>
        public string VerAdImgUrl { get; set; }
    }
}
