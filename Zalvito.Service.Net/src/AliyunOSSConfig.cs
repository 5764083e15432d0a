/*
 * Holds settable connection values for an Aliyun OSS bucket: endpoint, bucket name, access key
 * pair and a directory string.
 */
namespace Zalvito.Service.Net
{
    public class AliyunOSSConfig
    {
        public string EndPoint { get; set; }
        public string BucketName { get; set; }
        public string AccessKeyID { get; set; }
        public string AccessKeySecret { get; set; }
        public string Dir { get; set; }
    }
}
