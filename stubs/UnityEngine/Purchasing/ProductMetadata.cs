// Stand-in for Unity Purchasing: UnityEngine.Purchasing.ProductMetadata. No store answers here, so no price is known.
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; } = string.Empty;

        public decimal localizedPrice { get; private set; }

        public string isoCurrencyCode { get; private set; } = string.Empty;
    }
}
