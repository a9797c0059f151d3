// Stand-in for the ad service: shows no ads. An interstitial is logged; a rewarded video counts as
// watched at once when rewardedVideoReady is set, and is not available otherwise (the default).
using System;
using UnityEngine;

public enum Location { MissionEnd }

public class AdsManager : MonoBehaviour {
    public static AdsManager Instance { get; private set; }

    public bool rewardedVideoReady;

    public event Action OnPlayerReward;

    void Awake() {
        Instance = this;
    }

    public void ShowAds(Location location) {
        Debug.Log("Interstitial ad: " + location);
    }

    public bool ShowAdsReward() {
        if (!rewardedVideoReady) return false;
        if (OnPlayerReward != null) OnPlayerReward();
        return true;
    }
}
