/*
 * Turns server JSON into two pricing models: ServicePriceInfo for a service's authorization-based
 * price, and PayTypesInfo for a way of producing content with its price and display image. Neither
 * parser catches errors, so any exception raised while reading a field reaches the caller.
 */
using Newtonsoft.Json.Linq;

namespace Zalvito.Service.Alrazo.App.Models
{
    /// <summary>
    /// 服务的计费方式
    /// </summary>
    public class ServicePriceInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 授权类型
        /// </summary>
        public int AuthType { get; set; }

        /// <summary>
        /// 授权类型标题
        /// </summary>
        public string AuthTitle { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public float Price { get; set; }

        /// <summary>
        /// 原价
        /// </summary>
        public float SourcePrice { get; set; }

        /// <summary>
        /// 购买类型
        /// </summary>
        public string PurchaseType { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Example: AuthTitle "Month" with Price 9.9 gives "Month:9.9"; the float is formatted
            // with the current culture.
            return AuthTitle + ":" + Price.ToString();
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="jData"></param>
        /// <returns></returns>
        public static ServicePriceInfo ParseFromJson(JToken jData)
        {
            var serviceInfo = new ServicePriceInfo();
            // Keys are matched exactly as written here, including mixed case (Id, authType,
            // AuthTypeTitle). Each numeric field is taken through .Value, with no fallback value
            // supplied.
            serviceInfo.ID = jData.GetIntValue("Id", null).Value;
            serviceInfo.AuthType = jData.GetIntValue("authType", null).Value;
            serviceInfo.AuthTitle = jData.GetValue("AuthTypeTitle", null);
            serviceInfo.Price = jData.GetFloatValue("Price", null).Value;
            serviceInfo.SourcePrice = jData.GetFloatValue("SourcePrice", null).Value;
            serviceInfo.PurchaseType = jData.GetValue("PurchaseType", null);
            return serviceInfo;
        }
    }
    /// <summary>
    /// 制作方式
    /// </summary>
    public class PayTypesInfo
    {
        /// <summary>
        /// 在服务器的ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 制作类型
        /// </summary>
        public int PayTypes { get; set; }

        /// <summary>
        /// 类型值
        /// </summary>
        public string PayType { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Desc { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public float Price { get; set; }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string ImageSource { get; set; }

        /// <summary>
        /// 原价
        /// </summary>
        public float SourcePrice { get; set; }

        /// <summary>
        /// Builds a PayTypesInfo from one JSON entry. A pid of -1 means no server ID is given and
        /// leaves ID at its default of 0; any other value is stored as the ID. SourcePrice is not
        /// read here and keeps its default.
        /// </summary>
        public static PayTypesInfo PayParseFormJson(JToken jData,int pid)
        {
            var pay = new PayTypesInfo();

            if(pid!=-1)
            {
                pay.ID = pid;
            }

            // Lower-case payTypes and payType hold the numeric and text forms of the type, and the
            // description comes from the key Descrip.
            pay.PayTypes = jData.GetIntValue("payTypes", null).Value;
            pay.PayType = jData.GetValue("payType", null);
            pay.Price = jData.GetFloatValue("Price", null).Value;
            pay.Desc = jData.GetValue("Descrip", null);
            // Only PayTypes 2 selects the clipping image; 1, 3 and every other value select the
            // create image, so payTypes 3 yields /Images/ComposeWays_Create.png.
            if(pay.PayTypes==1)
            {
                pay.ImageSource = "/Images/ComposeWays_Create.png";
            }
            else if(pay.PayTypes==2)
            {
                pay.ImageSource = "/Images/ComposeWays_Clipping.png";
            }
            else if(pay.PayTypes==3)
            {
                pay.ImageSource = "/Images/ComposeWays_Create.png";
            }
            else
            {
                pay.ImageSource = "/Images/ComposeWays_Create.png";
            }

            return pay;
        }

    }
}
