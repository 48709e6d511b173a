/*
 * Drives the level-clear panel. On activation it shows the label, hides the action buttons and
 * starts a coroutine that reveals them in stages. On the two Android channels tested against
 * AdsManager.ChannelName, it swaps the banner for a native ad when one can show. The next-level
 * and skin handlers both save earned money and the current score and increase the level before
 * leaving the panel, and on those same channels they hide the native ad and restore the banner
 * first. The more-coin path plays a coin effect, credits moreCoinButton.MyPrice and reveals the
 * skin button a second later.
 */
using System.Collections;

using UnityEngine;
using Dralavel.Skin;

namespace Dralavel {
    public class LevelClearPanel : Panel {
        [SerializeField] BaseTextParts labelText;
        [SerializeField] MoreCoinButton moreCoinButton;
        [SerializeField] ButtonParts nextButton;
        [SerializeField] ButtonParts transSkinButton;
        [SerializeField] UnlockNewColorButton newColorButton;
        [SerializeField] GetCoinEffect coinEffect;
        [SerializeField] SkinButton skinButton;
        [SerializeField] ButtonParts NativeAdButton;
        float timer;
        [SerializeField, Range(0.5f, 5f)] float duration = 3f;
        
        public override void Activate() {
            base.Activate();
            labelText.Activate();
            moreCoinButton.Deactivate();

            nextButton.Deactivate();
            transSkinButton.Deactivate();
            newColorButton.Deactivate();
            StartCoroutine(PlayPerformance(3));
            // Native ads are considered only on these two channels, and every other channel keeps
            // the native ad button hidden.
            if(AdsManager.ChannelName == AdsManager.AndroidChannelName.Oppo || AdsManager.ChannelName == AdsManager.AndroidChannelName.XiaoMi) {
            	if(AdsManager.Instance.GetNativeCanShow()) {
		    		AdsManager.Instance.HideBanner();
		    		AdsManager.Instance.ShowNativeAd();
		        	NativeAdButton.gameObject.SetActive(true);
	    		}else {
		    		NativeAdButton.gameObject.SetActive(false);
	    		}
            }else {
	    		NativeAdButton.gameObject.SetActive(false);
            }
            AdsManager.Instance.OnIntersClick();
        }

        IEnumerator PlayPerformance(float _duration) {
            // The skin button appears at once unless skinButton's UnclokRate is exactly 1. The
            // next button appears only after the one-second wait.
            if (skinButton.UnclokRate != 1) {
                transSkinButton.Activate();
            }
            yield return new WaitForSeconds(1);
            
            if (SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel == 49) {//피버타임 퍼포먼스
                
            }
            
            nextButton.Activate();
        }

        void ShowAds() {
            if(SingletonMonoBehaviour<GameManager>.Instance.IsContinued) {
                AfterAds();
                return;
            }else {
            }
        }
        public void ClickNativeAd() {
	    	AdsManager.Instance.ClickNativeAd();
            // Hiding the button after the click keeps it from reporting again until Activate runs
            // once more.
            NativeAdButton.gameObject.SetActive(false);
        }

        void AfterAds() {
            ((ThisGameManager)SingletonMonoBehaviour<GameManager>.Instance).TransNextLevel();
        }

        public void OnTapNextButton() {
        	if(AdsManager.ChannelName == AdsManager.AndroidChannelName.Oppo || AdsManager.ChannelName == AdsManager.AndroidChannelName.XiaoMi) {
	        	AdsManager.Instance.HideNativeAd();
	        	AdsManager.Instance.ShowBanner();
        	}
            // Money, score and the level increase are recorded before AfterAds asks the game
            // manager to move on, so they are stored before the transition starts.
            SingletonMonoBehaviour<MoneyManager>.Instance.SaveEarnMoney();
            SingletonMonoBehaviour<ScoreManager>.Instance.SaveCurrentScore();
            SingletonMonoBehaviour<LevelManager>.Instance.Increase();
            AfterAds();
        }
        public void OnTapMoreCoinButton() {
        }
        void AfterAdsOfMoreCoin() {
            coinEffect.PlayEffect();
            SingletonMonoBehaviour<MoneyManager>.Instance.EarnOnView(moreCoinButton.MyPrice);
            moreCoinButton.Deactivate();
            StartCoroutine(LateAction(1, () => {
                transSkinButton.Activate();
                return;
            }));
        }
        /// <summary>
        /// Runs lateAction once after duration seconds of scaled time. If the coroutine is stopped
        /// or the object is disabled first, lateAction never runs.
        /// </summary>
        IEnumerator LateAction(float duration, System.Action lateAction) {
            yield return new WaitForSeconds(duration);
            lateAction();
        }
        public void OnTapNewColorButton() {
        }
        public void OnTapTransSkin() {
        	if(AdsManager.ChannelName == AdsManager.AndroidChannelName.Oppo || AdsManager.ChannelName == AdsManager.AndroidChannelName.XiaoMi) {
	        	AdsManager.Instance.HideNativeAd();
	        	AdsManager.Instance.ShowBanner();
        	}
            // These are the same save-and-advance steps as OnTapNextButton, but the panel then
            // goes to the garage through TransGarageNow instead of loading the next level.
            SingletonMonoBehaviour<MoneyManager>.Instance.SaveEarnMoney();
            SingletonMonoBehaviour<ScoreManager>.Instance.SaveCurrentScore();
            SingletonMonoBehaviour<LevelManager>.Instance.Increase();
            ((ThisGameManager)SingletonMonoBehaviour<GameManager>.Instance).TransGarageNow(false);
        }
    }
}
