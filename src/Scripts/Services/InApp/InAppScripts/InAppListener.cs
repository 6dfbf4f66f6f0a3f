/*
 * Credits gold for successful in-app purchases, either at once or after the billing verificator
 * confirms them. The verificator is configured once from the loaded Verify settings. With
 * verification on, a Google purchase is wrapped in VerificationData and written to the
 * verificator, and gold is added only when it reports Success. With verification off, gold is
 * added straight from the purchase result.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using SA.Common.Pattern;
using System.Linq;
using GALMEZA.Services.InApp;
using Dev.ConferenceCall.ADNUtilities;

using GALMEZA.Billing.Verification;

#pragma warning disable 618
public class InAppListener : SingletonMonoBehaviour<InAppListener>
{
	private const byte APPLICATION_NUMBER = 2;
    private const byte APPLICATION_NUMBER_PRO = 6;
	
	public bool VERIFY_PAYMENTS_ENABLE = true;
	private bool _isVerificatorSetup = false;
	private IVerificator _verificator;

	/// <summary>
	/// Runs from the base Awake before OnEnable, so _verificator is set by the time OnEnable
	/// subscribes to it.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
		_verificator = FindObjectOfType<BillingVerificator>() ??
			gameObject.AddComponent<BillingVerificator>();
	}

    private void Start()
    {
		// Covers JSON that finished loading before this object subscribed to Verify.OnJsonLoaded.
		OnJsonLoadedHandler(Verify.Instance.JsonLoaded);
    }

	private void OnEnable()
	{
		UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFinishedHandler;
        Verify.OnJsonLoaded += OnJsonLoadedHandler;
		_verificator.OnVerificationResult += OnVerificationResult;
	}

	private void OnVerificationResult(VerificationResult result, IPurchaseData data)
	{
		if (result != VerificationResult.Success)
		{
			return;
		}

		// Any failure while resolving the product or its gold value is logged and swallowed, and
		// no gold is added for that result.
		try
		{
			var product = UM_InAppPurchaseManager.GetProductById(data.ProductID);
			var value = InAppHelper.GetValue(product);

			Wallet.Instance.AddGold(value);
		}
		catch (System.Exception ex)
		{
			Debug.Log("OnVerificationResult in InAppListener failed :( " + ex.Message);
		}
	}

	void OnDisable()
	{
        UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFinishedHandler;
        Verify.OnJsonLoaded -= OnJsonLoadedHandler;
		_verificator.OnVerificationResult -= OnVerificationResult;
	}

    private void OnJsonLoadedHandler(bool isJsonLoaded)
    {
        if (!isJsonLoaded)
            return;

        // Ensures the verificator is set up only once, however often JSON loads or purchases
        // arrive.
        if (_isVerificatorSetup) return;

        Debug.Log("OnJsonLoadedHandler");

        var t = Verify.Instance.Timers;
        var timers = new VerificationTimers(t.VerifyPaymentTime, t.VerifyDelayPaymentTime, t.FirstMinuteVerifyTime);
        var billingVerificatorConnectionInfo = new ConnectionInfo(Verify.Instance.PrimaryBillingServer.IPAdress, Verify.Instance.PrimaryBillingServer.Port);

        _verificator.Setup(APPLICATION_NUMBER, timers, billingVerificatorConnectionInfo);

		_isVerificatorSetup = true;
    }

	private void OnPurchaseFinishedHandler(UM_PurchaseResult result)
	{
		if (!result.isSuccess)
		{
			return;
		}

		if ( VERIFY_PAYMENTS_ENABLE )
		{
			var product = result.product;

			Debug.Log(
				"###### [InAppListener] -> OnPurchaseFinished "
				+ result.product.id + result.isSuccess
				+ UM_InAppPurchaseManager.Client.IsProductPurchased(result.product));

			// Only purchases carrying Google purchase info are sent for verification.
			if (result.Google_PurchaseInfo != null)
			{
                bool isSubscription = product.id.Contains("subscription");

				VerificationData data = new VerificationData (
					productId: product.id,
					token: result.Google_PurchaseInfo.Token,
					account: GooglePlayManager.Instance.currentAccount,
					isSuccess: result.isSuccess,
					type: (product.IsConsumable) ? PurchaseType.Consumable : PurchaseType.NonConsumable);

                // Sets up the verificator if the JSON has loaded in the meantime. It does nothing
                // when setup is already done or the JSON is not loaded yet.
                OnJsonLoadedHandler(Verify.Instance.JsonLoaded);
				_verificator.WritePurchaseData(data);
			}
		} else {
			var product = result.product;
			var value = InAppHelper.GetValue(product);

			Wallet.Instance.AddGold(value);
		}
	}

	/// <summary>
	/// Geting the coins amount from product name
	/// </summary>
	/// <param name="product"></param>
	/// <returns></returns>
	public static int GetValue(UM_InAppProduct product)
	{
		// Takes the digits of the first dot-separated part of the id, so "coins500.pack" gives
		// 500. int.Parse throws if that part has no digits.
		var splitted = product.id.Split('.');
		int value = int.Parse(new string(splitted[0].Where(char.IsDigit).ToArray()));

		if (!string.IsNullOrEmpty(product.Title))
		{
			var title = product.Title;

			// With a percent sign, the title's digits are joined and the last two are dropped, so
			// "1000 coins +20%" gives "100020" and then "1000".
			if (title.Contains("%")) { 
				title = new string(title.Where(char.IsDigit).ToArray());
				title = title.Substring(0, title.Length - 2);
			}

			// A parseable title overrides the value taken from the id. A title without digits
			// makes TryParse fail and sets value to 0.
			int.TryParse(new string(title.Where(char.IsDigit).ToArray()), out value);
		}

		return value;
	}
}
