// Stand-in for the ad service (AdsManager): prints each ad it is asked to show; every video is watched to the end.
using System;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    // The store the build is published on; a host sets ChannelName.
    public enum AndroidChannelName { Default, Oppo, XiaoMi }

    public static AndroidChannelName ChannelName;

    // Video outcomes and what the garage buttons show, polled and cleared by the UI.
    public static bool SucceedEarnCoinCall;
    public static bool FauilEarnCoinCall;
    public static bool SucceedNewColorCarCall;
    public static bool FauilNewColorCarCall;
    public static bool SucceedContinueGameCall;
    public static bool NotShowCoin;
    public static bool NotShowColor;
    public static bool CurShowCoin;
    public static bool CurShowColor;

    private static AdsManager instance;

    // The one in the scene, else one made on first use.
    public static AdsManager Instance
    {
        get
        {
            if (instance == null) new GameObject("AdsManager").AddComponent<AdsManager>();
            return instance;
        }
    }

    // True once the ad service reported it may show rewarded videos.
    public bool succeedClock;
    public GameObject OppoMoreGame;

    private void Awake()
    {
        instance = this;
    }

    public AndroidChannelName GetChannelName() => ChannelName;

    public void SucceedClockAds() => succeedClock = true;

    public void ShowBanner() => Engine.Print("banner: show");

    public void HideBanner() => Engine.Print("banner: hide");

    // A native ad is always loaded.
    public bool GetNativeCanShow() => true;

    public void ShowNativeAd() => Engine.Print("native ad: show");

    public void HideNativeAd() => Engine.Print("native ad: hide");

    public void ClickNativeAd() => Engine.Print("native ad: click");

    public void OnIntersClick() => Engine.Print("interstitial: show");

    public void OpenMoreGame() => Engine.Print("more games");

    // Takes the game's VideoEvent (this project does not see it) and raises the success flag of
    // the same name.
    public void ShowVideoEvent(VideoEvent videoEvent)
    {
        Engine.Print("video: " + videoEvent);
        switch (videoEvent)
        {
            case VideoEvent.EarnCoin:
                SucceedEarnCoinCall = true;
                break;
            case VideoEvent.NewColorCar:
                SucceedNewColorCarCall = true;
                break;
            case VideoEvent.ContinueGame:
                SucceedContinueGameCall = true;
                break;
        }
    }
}
