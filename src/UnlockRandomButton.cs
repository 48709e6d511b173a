/*
 * A random-unlock button whose price grows with use. The price is 100 times a use count stored
 * encrypted under the key, capped at 600. On activation it lays itself out by ad state, refreshes
 * the price label, then pulses and takes taps if money suffices, or shows a guard and blocks taps.
 */
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

public class UnlockRandomButton : ButtonParts
{
    [SerializeField] private TextParts priceText;
    [SerializeField] private KagayakiEffect kagayakiEffect;
    [SerializeField] private ImageParts guardImage;

    public int CurrentPrice { get; private set; }
    private int useCount;

    const string key = "CountOfRandomUnlock";

    int basePrice = 100;
    [SerializeField] int price = 100;

    Coroutine appealCor;
    [SerializeField] Transform zhong;
    [SerializeField] Transform origin;

    [SerializeField] public GameObject earnCoinBtn;

    protected override void Awake()
    {
        base.Awake();

        useCount =HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedInt(key, 1);
        // The count defaults to 1 when nothing is saved. Counts 1, 3 and 7 give prices of 100, 300
        // and 600 (700 capped).
        CurrentPrice = Mathf.Min(basePrice * useCount, 600);
    }

    protected override void OnActivate()
    {
        Debug.Log(AdsManager.Instance.succeedClock + "-------------------------------------------");

        earnCoinBtn.SetActive(AdsManager.Instance.succeedClock);

        // Sits at zhong when the ad-coin button is hidden and at origin when it is shown.
        if (!AdsManager.Instance.succeedClock) { transform.position = zhong.position; }
        else { transform.position = origin.position; }

        base.OnActivate();
        CurrentPrice = Mathf.Min(basePrice * useCount, 600);

        priceText.UpdateText(CurrentPrice + string.Empty);
        UpdateState();
    }

    public void UpdateState()
    {
        if (CanUse())
        {
            Stop();
            appealCor = StartCoroutine(Appeal());
            UpdateRaycastTarget(true);
            guardImage.Hide();
        }
        else
        {
            Stop();
            // Resets the scale so a stopped pulse does not leave the button enlarged.
            ChangeScale(Vector3.one);
            UpdateRaycastTarget(false);
            guardImage.Show();
        }
    }

    bool CanUse()
    {
        return SingletonMonoBehaviour<MoneyManager>.Instance.IsEnoughMoney(CurrentPrice);
    }

    public bool CanUseOnView()
    {
        return SingletonMonoBehaviour<MoneyManager>.Instance.IsEnoughMoneyOnView(CurrentPrice);
    }

    /// <summary>
    /// Persists the new count and updates the label only. Interactivity changes when UpdateState
    /// next runs.
    /// </summary>
    public void OnPaid()
    {
        useCount++;
        HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt(key, useCount);
        CurrentPrice = Mathf.Min(basePrice * useCount, 600);

        priceText.UpdateText(CurrentPrice + string.Empty);
    }

    public void Stop()
    {
        if (appealCor != null)
        {
            StopCoroutine(appealCor);
        }
    }

    IEnumerator Appeal()
    {
        // The first pulse waits 1.5s.
        yield return new WaitForSeconds(1.5f);

        while (IsActive)
        {
            ChangeScale(Vector3.one, Vector3.one * 1.15f, 0.6f);
            kagayakiEffect.ShowKagayaki(new Vector2(400f, 120f), 1f, 1.2f);
            yield return new WaitForSeconds(3f);
        }
    }

    /// <summary>
    /// Repeats the ad-state layout from OnActivate without touching price or tap state.
    /// </summary>
    public void HideMovie()
    {

        earnCoinBtn.SetActive(AdsManager.Instance.succeedClock);

        if (!AdsManager.Instance.succeedClock) { transform.position = zhong.position; }
        else { transform.position = origin.position; }

    }
}
