/*
 * Starts the game when the player presses down on this UI element, after hiding the more-games
 * object and showing the banner.
 */
using UnityEngine;
using Dralavel;
using UnityEngine.EventSystems;

public class GameTransfer : Transfer, IPointerDownHandler
{
    #region IPointerDownHandler implementation
	public void OnPointerDown(PointerEventData data) {
		OnDown();
	}

	void OnDown() {
		Hutui.instance.OppoMoreGame.SetActive(false);
		AdsManager.Instance.ShowBanner();
		AdsManager.Instance.SucceedClockAds();
		SingletonMonoBehaviour<GameManager>.Instance.StartGame();
	}

    #endregion
}
