/*
 * Initializes Unity Ads once at Start and shows rewarded videos on the rewardedVideo placement.
 * When a video is watched to the end, it grants the reward and runs the caller's callback.
 */
using System;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.Modules;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : SingletonMonoBehaviour<AdsManager>
{
    public enum VideoReward
    {
        Shop,
        Energy,
        Respawn
    }

    private const string GAME_ID = "YOUR_ANDROID_GAME_ID";
    private const string REWARDED_PLACEMENT_ID = "rewardedVideo";

    private void Start()
    {
        if (Advertisement.isSupported && !Advertisement.isInitialized)
        {
            Advertisement.Initialize(GAME_ID, false);
        }
    }

    public bool RewardedVideoReady()
    {
        return Advertisement.IsReady(REWARDED_PLACEMENT_ID);
    }

    public void ShowRewardedAd(VideoReward reward, string place, Action onReward = null)
    {
        // With no ad ready the call only logs and onReward is not invoked, so the caller gets no
        // signal either way.
        if (!RewardedVideoReady())
        {
            Debug.Log("No rewarded ad ready for " + place);
            return;
        }

        var options = new ShowOptions
        {
            resultCallback = result =>
            {
                Debug.Log("Rewarded ad for " + place + ": " + result);
                // Skipped or failed views give nothing; only ShowResult.Finished reaches the
                // reward.
                if (result != ShowResult.Finished)
                {
                    return;
                }

                GiveReward(reward);
                if (onReward != null)
                {
                    onReward();
                }
            }
        };
        Advertisement.Show(REWARDED_PLACEMENT_ID, options);
    }

    public void ShowAdForRespawn(Action onReward)
    {
        ShowRewardedAd(VideoReward.Respawn, "respawn", onReward);
    }

    private void GiveReward(VideoReward reward)
    {
        // Only Energy is granted here; Shop and Respawn rewards rely on the caller's onReward.
        if (reward != VideoReward.Energy)
        {
            return;
        }

        var energyModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<EnergyModule>();
        if (energyModule.CanGetBuyEnergyReward())
        {
            // Adds the maximum energy, and only when CanGetBuyEnergyReward allows it.
            energyModule.AddEnergyReward(energyModule.GetMaxEnergy());
        }
    }
}
