/*
 * Shows one timed discount offer and buys its product. Init takes effect only once; it binds the
 * labels to the two ItemModels of a DiscountData and refreshes them on each model OnUpdate. While
 * the object is enabled, a once-per-second repeat redraws the remaining time and deactivates the
 * object when the discount is missing or no longer available.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using GALMEZA.StoreSale.Core;
using GALMEZA.Shop;

using Core;

public class OfferBillingItem : MonoBehaviour
{
    private bool _isInited = false;

    [SerializeField]
    private Text _coinsLabel;

    [SerializeField]
    private Text _saleLabel;

    [SerializeField]
    private Text _oldCost;

    [SerializeField]
    private Text _currentCost;

    [SerializeField]
    private Text _timer;

    private DiscountData _discountData;
    private ItemModel _model;
    private ItemModel _discountedModel;

    #region Unity API

    private void OnEnable()
    {
        // Init has to run before the first tick. Otherwise CheckAvailability finds no discount
        // data and hides the object.
        InvokeRepeating("DrawTimerUpdate", 0.0f, 1.0f);
    }

    private void OnDisable()
    {
        CancelInvoke();
    }

    private void OnDestroy()
    {
        // If Init never ran, the models are null and unsubscribing throws; the exception is caught
        // and logged.
        try
        {
            _model.OnUpdate -= OnUpdateModelHandler;
            _discountedModel.OnUpdate -= OnUpdateDiscountedModelHanlder;
        }
        catch (System.Exception ex)
        {
            Debug.Log("In ShopItem something went wrong : " + ex.Message);
        }
    }

    #endregion

    private void OnUpdateModelHandler()
    {
        // The coins label shows the count of the model's first item. Any exception, such as one
        // from an empty item list, ends the update without changing the remaining labels.
        try
        {
            _coinsLabel.text = _model.Items.First().Count.ToString();
            _currentCost.text = _model.Value;
        }
        catch
        {
            return;
        }
    }

    public void Purchase()
    {
        InAppController.Instance.Buy(_model);
    }

    public void Init(DiscountData discountData)
    {
        if (_isInited) return;

        _discountData = discountData;
        // A DiscountPercent of 30 shows as "30%" with "Off" on the next line.
        _saleLabel.text = string.Format("{0}%\nOff", _discountData.DiscountPercent);

        // Both models must be ItemModel instances. The as-cast gives null otherwise, and
        // subscribing throws before _isInited is set.
        _model = _discountData.DiscountProductModel as ItemModel;
        _model.OnUpdate += OnUpdateModelHandler;

        _discountedModel = _discountData.DiscountedProductModel as ItemModel;
        _discountedModel.OnUpdate += OnUpdateDiscountedModelHanlder;

        OnUpdateModelHandler();
        OnUpdateDiscountedModelHanlder();

        _isInited = true;
    }

    private void OnUpdateDiscountedModelHanlder()
    {
        try
        {
            // The old price comes from the discounted product model, while the current price comes
            // from the discount product model.
            _oldCost.text = _discountedModel.Value;
        }
        catch
        {
            return;
        }
    }

    private void CheckAvailability()
    {
        if (_discountData != null && _discountData.IsAvailable())
        {
            return;
        }

        gameObject.SetActive(false);
    }

    private void DrawTimerUpdate()
    {
        CheckAvailability();

        if (_discountData == null)
        {
            return;
        }

        System.TimeSpan ts = _discountData.GetTimeToEnd();
        string tstr = DiscountData.GetFormattedTimer(ts);
        _timer.text = tstr;
    }

}
