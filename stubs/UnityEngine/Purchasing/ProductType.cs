// Stand-in for Unity Purchasing: UnityEngine.Purchasing.ProductType.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }
}
