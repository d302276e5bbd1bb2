// A plain stand-in for the ad networks (interstitials, video and rewarded video, the banner): there
// is no ad network here. An ad is shown only when a field of the component says one is loaded (set
// in the scene or by a test; none is loaded by default). Each call logs what was asked and whether
// an ad was shown, and returns that.
using UnityEngine;

public class AdmobAds : MonoBehaviour
{
    public bool interstitial_loaded;

    public bool onclick()
    {
        return shown("interstitial", interstitial_loaded);
    }

    public static bool shown(string ad, bool loaded)
    {
        Debug.Log(ad + " ad asked: " + (loaded ? "shown" : "not loaded"));
        return loaded;
    }
}

public class unityAdManager : MonoBehaviour
{
    public bool video_loaded;

    public bool rewarded_loaded;

    public bool ShowAd()
    {
        return AdmobAds.shown("video", video_loaded);
    }

    public bool ShowRewardedAd()
    {
        return AdmobAds.shown("rewarded video", rewarded_loaded);
    }
}

public class BannerAd
{
    public static bool showBanner = true;
}
