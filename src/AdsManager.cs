using UnityEngine;
using System;
using Prime31;
using ChartboostSDK;

public class AdsManager : MonoBehaviour
{
    private static AdsManager instance;
    /// <summary>
    /// Falls back to a scene search if accessed before Awake assigns the instance.
    /// </summary>
    public static AdsManager Instance { get { if (instance == null) instance = FindObjectOfType<AdsManager>(); return instance; } }

    /// <summary>
    /// This field is never assigned; the local listener below is the one that gets registered.
    /// </summary>
    private static HZIncentivizedAd.AdDisplayListener displayListener;

    private void Awake()
    {
        instance = this;

        // Automatic fetching is turned off, so every video is fetched here by hand.
        if (SaveManager.Instance.isAmazonBuild)
            HeyzapAds.start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_DISABLE_AUTOMATIC_FETCHING | HeyzapAds.AMAZON);
        else
            HeyzapAds.start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_DISABLE_AUTOMATIC_FETCHING);

        HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
        {
            if (adState.Equals("show"))
            {
                // Called when the incentivized ad has displayed.
                SoundManager.Pause();
            }
            if (adState.Equals("hide"))
            {
                // Called when the incentivized ad has closed.
            }
            if (adState.Equals("click"))
            {
                // Called when the ad is clicked.
            }
            if (adState.Equals("failed"))
            {
                // Called when the ad failed to show.
            }
            if (adState.Equals("available"))
            {
                // Called when the ad has been fetched and is available.
                ScreenManager.Instance.screenShop.SetButtonWatchVideo(true);
            }
            if (adState.Equals("fetch_failed"))
            {
                // Called when the ad failed to fetch. This could happen if there is no internet connection or no ad is available.
            }
            if (adState.Equals("incentivized_result_complete"))
            {
                // The user has watched the entire video and should be given a reward.
                PopupBankManager.Instance.ShowPopupOk("WatchVideoReward", new string[] { StoreManager.watchVideoReward.ToString() }, null, string.Empty);
                // Coins are added once per complete result. The next video is fetched right away
                // so the button can become available again.
                SaveManager.Instance.Money += StoreManager.watchVideoReward;
                HZIncentivizedAd.fetch("default");
                SoundManager.UnPause();
                SoundManager.PlaySFX("money", false, .5f);
            }
            if (adState.Equals("incentivized_result_incomplete"))
            {
                // The user did not watch the complete video and should not be rewarded.
                SoundManager.UnPause();
            }
        };

        HZIncentivizedAd.setDisplayListener(listener);

        // Interstitials are cached only when no AdsDisabled key is saved.
        if(!ES2.Exists("AdsDisabled"))
            Chartboost.cacheInterstitial(CBLocation.HomeScreen);
        HZIncentivizedAd.fetch("default");
    }
}
