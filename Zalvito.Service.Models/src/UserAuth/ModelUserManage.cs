/*
 * Declares two integer enums whose members carry explicit values 0 to 2, so the numbers stay fixed
 * if members are reordered.
 */
namespace Zalvito.Service.Models.UserAuth
{
    public enum UserCanPurchaseCode
    {
        CanPurchaseService=0,

        PurchaseCurrentServiceLifelong=1,

        PurchaseHigherVersion=2,
    }

    public enum PurchaseType
    {
        NewPuchase=0, ReNew=1, Upgrade=2,
    }
}
