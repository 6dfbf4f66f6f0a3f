/*
 * Runs one pet slot of the shop panel. Init sets the icon, price and owned state for a Creeps
 * value. BuyThis takes payment by rewarded video or from the wallet and hands the purchase to
 * MinionsManager. SetActive starts a cooldown and asks MinionPlacing to place the pet. The
 * cooldown is filledPlace's fill amount, drained from 1 to 0 by the Reset coroutine, which is kept
 * in reset while it runs. OnDisable saves the fill and the time under saveKey, and OnEnable
 * reloads them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using VacuumShaders.MeshMaterializer;
using Advertise;
using Core.UI;
using UnityEngine.Events;

namespace Survival.Minions
{
    public class CreepSlot : MonoBehaviour
    {
        [SerializeField]
        private GameObject _adInd;
        const string PLACEMENT_ID_PET_FOX = "petFox";
        [SerializeField] private Image icon;
        public Image filledPlace;
        public GameObject buyThisPanel;
        public Text costText;
        public string saveKey;
        GameObject minionPrefab;
        public float callDownSpeed;
        public bool sharedCallDown;
        
        int cost;

        Creeps creep;
        public IEnumerator reset;

        public const string resourcesPath = "Pets";
        public void Init(Creeps c, GameObject prefab, bool isActive = true)
        {
            creep = c;
            saveKey = c.ToString();
            minionPrefab = prefab;

            icon.sprite = Resources.Load<Sprite>(string.Format("{0}/{1}", resourcesPath, c));
            var item = BalanceManager.ShopBalance.FirstOrDefault(x => x.Name == c.ToString());
            if (item != null)
            {
                // The price comes from the shop entry's HP field; a pet with no shop entry costs 0
                // and is treated as an ad reward.
                cost = item.HP;
                costText.text = item.HP.ToString();
            }
            else
            {
                cost = 0;
                costText.text = "0";
            }

            // Seconds for a full cooldown: Reset takes Time.deltaTime / 300 off per frame, so a
            // full bar empties after 300 seconds, and stands at 0.5 after 150.
            callDownSpeed = 300;

            // The buy overlay shows only for pets not yet owned; MinionsManager passes the owned
            // bit as isActive.
            buyThisPanel.SetActive((isActive != true));

            _adInd.SetActive(cost == 0); // Если бесплатный на рекламу ставим
            
            
        }

        public void SetActive()
        {
            // A stored coroutine means this slot's cooldown is still running, so the call is
            // ignored.
            if (reset != null)
                return;

			if (sharedCallDown)
			{
				// Every sibling slot with sharedCallDown starts its cooldown at once; the
				// coroutines run on this slot, but each one is stored in its own slot's reset.
				var slots = transform.parent.GetComponentsInChildren<CreepSlot>();

				foreach (var slot in slots)
				{
					if (slot.sharedCallDown)
					{
						slot.filledPlace.fillAmount = 1;
						slot.reset = slot.Reset();
						StartCoroutine(slot.reset);
					}
				}
			}
			else 
			{
				filledPlace.fillAmount = 1;
				reset = Reset();
				StartCoroutine(reset);
			}

			MinionPlacing.Instance.TurnOn(minionPrefab);
		}

        public IEnumerator Reset()
        {
            while (filledPlace.fillAmount > 0)
            {
                yield return null;
                // Each step waits a frame first. The loop stops once the fill reaches zero, and
                // clearing reset then lets SetActive run again.
                filledPlace.fillAmount -= Time.deltaTime / callDownSpeed;
            }
            reset = null;
        }

        void OnEnable()
        {
            SingletonMonoBehaviour<AdvertiseService>.Instance.OnRewardRecieved += OnRewardRecieved;

            filledPlace.fillAmount = SaveController.GetKey<float>(saveKey, SaveController.GlobalSaveId);
            var time = SaveController.GetKey<string>(saveKey + "time", SaveController.GlobalSaveId);
            if (!string.IsNullOrEmpty(time))
            {
                var lastTime = DateTime.Parse(time);
                // Time away from the panel still counts: a saved fill of 0.8 after 60 seconds
                // becomes 0.8 - 60/300 = 0.6.
                var lostTime = (DateTime.Now - DateTime.Parse(SaveController.GetKey<string>(saveKey + "time", SaveController.GlobalSaveId)));
                var totalSeconds = (float)lostTime.TotalSeconds;
                filledPlace.fillAmount -= totalSeconds / callDownSpeed;
            }

            if (filledPlace.fillAmount > 0)
            {
                if (reset != null)
                    StopCoroutine(reset);

                reset = Reset();
                StartCoroutine(reset);
            }
        }

        void OnDisable()
        {
            SingletonMonoBehaviour<AdvertiseService>.Instance.OnRewardRecieved -= OnRewardRecieved;

            if (!SaveController.instance) return;

            SaveController.instance.WriteKey(saveKey, filledPlace.fillAmount, SaveController.GlobalSaveId);
            SaveController.instance.WriteKey(saveKey + "time", DateTime.Now.ToString(), SaveController.GlobalSaveId);
            reset = null;
        }

        void BuyThis()
        {
            if (cost == 0)
            {
                // Free pets are bought with a rewarded video; OnRewardRecieved hides the buy
                // overlay when the PET_FOX reward arrives.
                SingletonMonoBehaviour<AdvertiseService>.Instance.ShowRewardedVideo(RewardType.PET_FOX, PLACEMENT_ID_PET_FOX);
            }
            else
            {
                var wallet = Wallet.Instance;
                Debug.Log(cost + "PlayerStats.instance.goldValue " + wallet.Gold);

                if (wallet.CanBuy(cost))
                {
                    // Payment happens only inside the confirm callback; AddCreep then records
                    // ownership and rebuilds all slots.
                    ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.ShopSure, () =>
                    {
                        wallet.Buy(cost);
                        GoogleAnalyticsService.SendEvent("System", "Buy Pet " + minionPrefab.name, "Buy", 1);
                        ErrorDialog.Instance.SetActive(false);
                        MinionsManager.Instance.AddCreep(creep, true);
                    }, null);
                }
                else
                {
                    ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.NotEnoughtMoney, null, null);
                }
            }
        }

        private void OnRewardRecieved(RewardType type)
        {
            if (type == RewardType.PET_FOX)
                if (creep == Creeps.PetFox)
                    buyThisPanel.SetActive(false);
        }
    }
}
