/*
 * Runs a real-time countdown for a continue prompt and dispatches to four callbacks registered
 * with ResistAction. StartCountDown sets a deadline; Update reports the remaining seconds each
 * frame and fires the time-out callback once the deadline passes. DoContinue and DoCancel stop the
 * count and fire their own callbacks. ResistAction has to be called before counting starts or
 * either choice is made.
 */
using System;
using UnityEngine;

public class ContinueSystem : MonoBehaviour
{
    private Action<float> onCountDown;
    private Action onTimeOut;
    private Action onContinue;
    private Action onCancel;
    private bool counting;
    private float timeLimit;

    private void Update()
    {
        if (counting)
        {
            // Unscaled time keeps the countdown running when timeScale is 0; Clear runs before
            // onTimeOut so a countdown restarted inside the callback is not wiped.
            if (Time.unscaledTime > timeLimit)
            {
                Clear();
                onTimeOut();
                return;
            }

            onCountDown(timeLimit - Time.unscaledTime);
        }
    }

    public void StartCountDown(float duration)
    {
        this.counting = true;
        // E.g. at unscaled time 40 with duration 5, the deadline is 45 and the next Update reports
        // about 5 seconds left.
        this.timeLimit = Time.unscaledTime + duration;
    }

    public void ResistAction(Action<float> onCountDown, Action onTimeOut, Action onContinue, Action onCancel)
    {
        this.onCountDown = onCountDown;
        this.onTimeOut = onTimeOut;
        this.onContinue = onContinue;
        this.onCancel = onCancel;
    }

    public void DoContinue()
    {
        // For two specific Android ad channels, the native ad is hidden and the banner shown again
        // before continuing.
        if (AdsManager.ChannelName == AdsManager.AndroidChannelName.Oppo
            || AdsManager.ChannelName == AdsManager.AndroidChannelName.XiaoMi)
        {
            AdsManager.Instance.HideNativeAd();
            AdsManager.Instance.ShowBanner();
        }

       Clear();
       onContinue();
    }

    public void DoCancel()
    {
        if (AdsManager.ChannelName == AdsManager.AndroidChannelName.Oppo
           || AdsManager.ChannelName == AdsManager.AndroidChannelName.XiaoMi)
        {
            AdsManager.Instance.HideNativeAd();
            AdsManager.Instance.ShowBanner();
        }

        Clear();
        onCancel();
        AdsManager.Instance.OppoMoreGame.SetActive(true);
    }

    private void Clear()
    {
        this.counting = false;
        this.timeLimit = 0f;
    }
}
