/*
 * Button that offers a new car colour for a rewarded video. UpdateState shows it while any skin is
 * still locked. Activation slides it in and starts a pulse loop, plus a coroutine that polls
 * static AdsManager flags every frame until a video result arrives. A success shows the new colour
 * through the SkinList, clears the flag and deactivates the button when CanActivate is false. The
 * poller also reports the button's visibility to AdsManager and hides the button when AdsManager
 * asks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class NewColorButton : ButtonParts {
    [SerializeField]
    private SkinList skinList;
    private Vector2 basePos;

    [SerializeField]
    private KagayakiEffect kagayakiEffect;
    private Coroutine appealCor;

    protected override void Awake()
    {
        base.Awake();
        this.basePos = this.rectTrans.anchoredPosition;
    }

    /// <summary>
    /// Activates if at least one unlockList entry is false; an empty list or a fully unlocked list
    /// deactivates it.
    /// </summary>
    public void UpdateState(SkinDataManager.SkinSaveData saveData)
    {
        var list = saveData.unlockList;

        for (var i = 0; i < list.Count; i++)
        {
            if (list[i] == false)
            {
                Activate();
                return;
            }
        }
        Deactivate();
    }
    protected override bool CanActivate()
    {
		return AdsManager.Instance.succeedClock;
    }
    protected override void OnActivate()
    {
        base.OnActivate();

        if (appealCor != null)
            StopCoroutine(appealCor);

        appealCor = StartCoroutine(Appeal());
		StartCoroutine(ShowAdsCall());
		Debug.Log (AdsManager.SucceedEarnCoinCall + "解锁颜色");
    }
    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        if (appealCor != null)
        {
            StopCoroutine(appealCor);
        }
    }
    /// <summary>
    /// Starts at anchored x -50 and slides back to the stored position over 0.5 s. It then waits
    /// 1.5 s and pulses to 1.1 scale every 3 s while active.
    /// </summary>
    IEnumerator Appeal()
    {
        var startPos = basePos;
        startPos.x = -50f;
        MovePosition(startPos, basePos, 0.5f);
        yield return new WaitForSeconds(1.5f);
        while (IsActive)
        {
            ChangeScale(Vector3.one, Vector3.one*1.1f, 0.6f);
            kagayakiEffect.ShowKagayaki(new Vector2(200,100),1f,1.2f);
            yield return new WaitForSeconds(3f);
        }
    }
    protected override void OnClick()
    {
        AdsManager.Instance.ShowVideoEvent(VideoEvent.NewColorCar);
		StartCoroutine(ShowAdsCall());
    }
	/// <summary>
	/// OnActivate and OnClick can each start a poller. The first poller to see the success flag
	/// clears it, so ShowNewColor runs once per success.
	/// </summary>
	IEnumerator ShowAdsCall()
	{		
		while (true) {
			if (AdsManager.SucceedNewColorCarCall) {
				skinList.ShowNewColor ();
				if (!CanActivate ())
					Deactivate ();
				AdsManager.SucceedNewColorCarCall = false;
				if (AdsManager.CurShowColor && AdsManager.CurShowCoin) {
					AdsManager.NotShowCoin = true;
				} else {
					AdsManager.NotShowCoin = false;
				}
				break;
			} else if (AdsManager.FauilNewColorCarCall) {
				AdsManager.FauilNewColorCarCall = false;
				break;
			}	
			// Records every frame whether this button is visible; the success branch combines this
			// with the coin flag to set NotShowCoin.
			AdsManager.CurShowColor = transform.gameObject.activeSelf;
			if (AdsManager.NotShowColor) {
				transform.gameObject.SetActive (false);
				AdsManager.NotShowColor = false;
				break;
			}
			yield return null;
		}		
	}
	
}
