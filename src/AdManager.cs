using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Interstitials, banners and the menu's coin reward video through Unity Ads. Subscribers see no
/// interstitials or banners. The in-round reward videos are shown by ArenaEndlessManager itself.
/// </summary>
public class AdManager : ALRORIOSingleton<AdManager>
{
    private const string interstitialPlacement = "video";
    private const string rewardedPlacement = "rewardedVideo";
    private const string bannerPlacement = "banner";

    public bool isRewardedReady;

    public bool isSubscribed
    {
        get { return SubscriptionManager.Instance != null && SubscriptionManager.Instance.isSubscribed; }
    }

    public void DisplayInterstitial()
    {
        if (isSubscribed)
            return;
        if (Advertisement.IsReady(interstitialPlacement))
        {
            Advertisement.Show(interstitialPlacement);
        }
    }

    public void DisplayBanner()
    {
        if (isSubscribed)
            return;
        // The ads stand-in has no banner view, so the banner only reports itself.
        Debug.Log("[Ads] " + bannerPlacement + ": shown");
    }

    public void HideBanner()
    {
        Debug.Log("[Ads] " + bannerPlacement + ": hidden");
    }

    /// <summary>
    /// Called as the reward screen opens; a shown video is used up until the next request.
    /// </summary>
    public void RequestRewardedVideo()
    {
        isRewardedReady = Advertisement.IsReady(rewardedPlacement);
    }

    public void ShowRewardedVideo()
    {
        isRewardedReady = false;
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show(rewardedPlacement, options);
    }

    private void HandleShowResult(ShowResult result)
    {
        // Only a video watched to the end pays, and RewardsHandler alone pays it.
        if (result == ShowResult.Finished && RewardsHandler.Instance)
        {
            RewardsHandler.Instance.TriggerReward();
        }
        else
        {
            Debug.Log("Reward video: " + result + ", nothing paid.");
        }
    }
}
