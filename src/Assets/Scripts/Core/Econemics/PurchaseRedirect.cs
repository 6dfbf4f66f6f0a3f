
/*
 * An immutable pair of a product model and a string value, both fixed when it is constructed.
 */
namespace Core
{
    public sealed class PurchaseRedirect
    {
        public readonly IProductModel Model;
        public readonly string Value;

        public PurchaseRedirect(IProductModel model, string value)
        {
            this.Model = model;
            this.Value = value;
        }
    }
}
