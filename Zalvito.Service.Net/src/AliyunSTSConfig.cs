/*
 * Holds settable values for an Aliyun STS request: region, access key pair, role ARN and a
 * duration in seconds.
 */
namespace Zalvito.Service.Net
{
    public class AliyunSTSConfig
    {
        public string RegionID { get; set; }
        public string AccessKeyID { get; set; }
        public string AccessKeySecret { get; set; }
        public string RoleArn { get; set; }
        public int DurationSeconds { get; set; }
    }
}
