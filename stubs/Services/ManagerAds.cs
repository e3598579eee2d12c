// Stand-in for the ad network's manager (ManagerAds): nothing is shown; each call logs what it would
// show, and a rewarded video counts as watched to the end.
using System;
using UnityEngine;

public class ManagerAds
{
    static ManagerAds ins;

    public static ManagerAds Ins
    {
        get
        {
            if (ins == null)
            {
                ins = new ManagerAds();
            }
            return ins;
        }
    }

    public void ShowInterstitial(Action callback)
    {
        Debug.Log("Ads: interstitial shown");
        if (callback != null)
        {
            callback();
        }
    }

    public void ShowRewardedVideo(Action<bool> callback)
    {
        Debug.Log("Ads: rewarded video watched");
        if (callback != null)
        {
            callback(true);
        }
    }

    public void RateApp()
    {
        Debug.Log("Ads: rate page opened");
    }
}
