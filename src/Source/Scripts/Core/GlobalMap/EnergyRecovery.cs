/*
 * Popup that refills energy either for 25 coins or by watching a rewarded ad. Show rebinds every
 * button each time it opens, so opening it again never stacks handlers. The blocker and close
 * buttons both hide the window. The ad option appears only when a rewarded video is ready, and its
 * indicator shows whether EnergyModule still grants the ad reward.
 */
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.Modules;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;
using UnityEngine.UI;
using SimpleUI.YesNoDialog;

public class EnergyRecovery : PopUp
{
	[SerializeField]
	private GameObject _watchAdObject;
	[SerializeField]
	private Button _buyButton;
	[SerializeField]
	private Button _watchAdButton;
	[SerializeField]
	private Button _modalBlockerButton;
	[SerializeField]
	private Button _closeButton;

	[SerializeField]
	private StartTripButtonUI _watchAdButtonActiveIndicator;

	public void Show()
	{
		gameObject.SetActive(true);

		_watchAdObject.SetActive(AdsManager.Instance.RewardedVideoReady());

		_buyButton.onClick.RemoveAllListeners();
		_buyButton.onClick.AddListener(ButtonBuyClick);

		_watchAdButton.onClick.RemoveAllListeners();
		_watchAdButton.onClick.AddListener(ButtonEnergyClick);

		_watchAdButtonActiveIndicator.State(SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<EnergyModule>().CanGetBuyEnergyReward());

		_modalBlockerButton.onClick.RemoveAllListeners();
		_modalBlockerButton.onClick.AddListener(DisableWindow);

		_closeButton.onClick.RemoveAllListeners();
		_closeButton.onClick.AddListener(DisableWindow);

		ShowWindow();
	}

	private void ButtonEnergyClick()
	{
		// Once the ad reward is used up, only an informational dialog opens and the window stays
		// open.
		if (SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<EnergyModule>().CanGetBuyEnergyReward())
		{
			AdsManager.Instance.ShowRewardedAd(AdsManager.VideoReward.Energy, "energy");
			DisableWindow();
		}
		else
		{
			YesNoDialog.Show(GameLocalization.Localize("ended_ad_energy_title"),
								   GameLocalization.Localize("ended_ad_energy_descr"),
								   GameLocalization.Localize("ok_key"), () =>
								   {
									   return;
								   });
		}
	}

	private void ButtonBuyClick()
	{
		// Nothing is bought or logged unless SpendMoney takes the 25 coins.
		if (!SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<MoneyModule>().SpendMoney(25))
			return;

		// Buys the module's maximum energy amount, then logs the purchase; the energy difference
		// is read afterward, from the state after the purchase.
		SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<EnergyModule>().BuyEnergy(SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<EnergyModule>().GetMaxEnergy());
		Anal.AnalManager.InAppPurchase("EnergyReplenish", "energy", 1, 25, "Coin");

		var energyCount = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<EnergyModule>().GetMaxEnergy() - SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<EnergyModule>().GetCurrentEnergy();

		Anal.AnalManager.OnFastTravelForMoney(energyCount, SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<EnergyModule>().GetCurrentEnergy());
		DisableWindow();
	}
}
