/*
 * UI for the garage screen: coin display, skin list, random-unlock button and a reward-video coin
 * bonus. Show activates the coin text and unlock button and starts ShowAdsCall, which polls static
 * AdsManager flags every frame until a rewarded video succeeds or fails or the coin offer is
 * withdrawn. On success the player earns 100 coins and the unlock button refreshes. Random unlock
 * spends the button's current price only when the player can afford it and the skin list can still
 * unlock something.
 */
using System.Collections;
using System.Collections.Generic;
using WellaZo;
using UnityEngine;
using RDG;
using Dralavel;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class GaragePanel : MonoBehaviour
{
    [SerializeField]
    private CurrentCoinText currentCoinText;
    [SerializeField]
    private SkinList skinList;
    [SerializeField]
    private UnlockRandomButton unlockRandomButton;
    [SerializeField]
    private GetCoinEffect coinEffect;

    public GameObject LianXi;

    public void Prepare(SkinInfo info)
    {
        skinList.Prepare(info);
    }

    public void Show()
    {
        currentCoinText.Activate();
        unlockRandomButton.Activate();

        // Each Show starts its own polling coroutine, and OnTapMovie starts another, so several
        // can run at once.
        StartCoroutine(ShowAdsCall());
        
        Debug.Log(AdsManager.NotShowCoin + "显仓页");

        // The extra panel object is hidden for one Android channel and shown for all others.
        if(AdsManager.ChannelName == AdsManager.AndroidChannelName.XiaoMi)
        {
            LianXi.SetActive(false);
        }
        else
        {
            LianXi.SetActive(true);
        }
    }

    public void Hide()
    {
        currentCoinText.Deactivate();
        unlockRandomButton.Deactivate();
    }

    public void OnTapRandomUnlock()
    {
        // Both checks pass before money is spent, so a refused unlock costs nothing.
        if (MoneyManager.Instance.IsEnoughMoney(unlockRandomButton.CurrentPrice) && skinList.CanRandomUnlock())
        {
            MoneyManager.Instance.SpendMoney(unlockRandomButton.CurrentPrice);

            skinList.StartRandomUnlock();

            unlockRandomButton.Stop();
        }
    }

    public void OnTapMovie()
    {
        AdsManager.Instance.ShowVideoEvent(VideoEvent.EarnCoin);
        StartCoroutine(ShowAdsCall());
    }

    public int GetTotalUnlockedAmount()
    {
        return skinList.GetTotalUnlockedAmount();
    }

    public int GetTotalItemAmount()
    {
        return skinList.GetTotalItemAmount();
    }

    public void Update()
    {     
    }

    private IEnumerator ShowAdsCall()
    {
        while (true)
        {
            // The success flag is cleared after handling, so each successful video grants the
            // reward once.
            if (AdsManager.SucceedEarnCoinCall)
            {
                coinEffect.PlayEffect();
                MoneyManager.Instance.Earn(100);
                unlockRandomButton.UpdateState();
                unlockRandomButton.HideMovie();
                AdsManager.SucceedEarnCoinCall = false;

                // NotShowColor becomes true only when both the colour offer and the coin button
                // were showing; otherwise it is cleared.
                if (AdsManager.CurShowColor && AdsManager.CurShowCoin)
                {
                    AdsManager.NotShowColor = true;
                }
                else
                {
                    AdsManager.NotShowColor = false;
                }
                break;
            }
            if (AdsManager.FauilEarnCoinCall)
            {
                AdsManager.FauilEarnCoinCall = false;
                break;
            }

            // Records each frame whether the earn-coin button is visible, for the condition above.
            AdsManager.CurShowCoin = unlockRandomButton.earnCoinBtn.activeSelf;

            // When the coin offer is flagged as not shown, the movie button is hidden, the flag is
            // consumed and polling ends.
            if (AdsManager.NotShowCoin)
            {
                unlockRandomButton.HideMovie();
                AdsManager.NotShowCoin = false;
                break;
            }
            yield return null;
        }
    }
}
