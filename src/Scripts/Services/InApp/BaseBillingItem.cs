/*
 * Holds the in-app product that a shop entry stands for and starts its purchase by product id. The
 * product can be set directly, built from a Google product template, or looked up by SKU. The SKU
 * path goes through the virtual overload, so subclasses refresh their display as well.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using SA.Common.Pattern;
using UnityEngine.UI;

public class BaseBillingItem : MonoBehaviour
{
    [SerializeField]
    protected UM_InAppProduct _product;
    const string CONNECT_TO_SERVICE_KEY = "Billing.ConnectToServices";

    public UM_InAppProduct Product { get { return _product; } }

    public virtual void InitProduct(UM_InAppProduct product)
    {
        _product = product;
    }

	public virtual void InitProduct(GoogleProductTemplate gpt, Sprite sprite = null)
	{

		// A missing template texture is replaced by a blank 1x1 texture, so Product.Texture is not
		// null after this overload.
		_product = new UM_InAppProduct
		{
			id = gpt.SKU,
			Description = gpt.Description,
			DisplayName = gpt.Title,
			Texture = gpt.Texture == null ? new Texture2D(1,1) : gpt.Texture
		};
	}

    public void InitProduct(string sku)
    {
        var product = UM_InAppPurchaseManager.GetProductById(sku);
        InitProduct(product);
    }

    public void Purchase()
    {
		UM_InAppPurchaseManager.Client.Purchase(_product.id);
    }

	public void Subscribe()
	{
		UM_InAppPurchaseManager.Client.Purchase(_product.id);
	}

    #region Private methods

    private bool IsServicesConnected()
    {
		return true;
    }

    private void ConnectToGP()
    {
        GooglePlayConnection.Instance.Connect();
        ErrorDialog.Instance.SetActive(false);
    }

    #endregion
}
