/*
 * The continue offer after a failed run, with the progress reached (its CurrentProgressText part).
 * Activating it registers its callbacks with the ContinueSystem on the same object and starts the
 * countdown, which the revive gauge shows. The revive button (OnTapContinue) plays the
 * ContinueGame video and, once the ad service reports it watched, revives the car through
 * GameManager.Continue; the button is not offered when CanRevive is false. The decline button
 * (OnTapCancel) and the end of the countdown restart the level through GameManager.Retry.
 */
using System.Collections;
using Dralavel;
using UnityEngine;

[RequireComponent(typeof(ContinueSystem))]
public class ContinuePanel : Panel
{
    [SerializeField] private float countDownDuration = 5f;
    [SerializeField] private uGUIParts reviveButton;
    [SerializeField] private ReviveGauge reviveGauge;

    private ContinueSystem continueSystem;
    private Coroutine videoCor;

    public bool CanRevive { get; set; } = true;
    /// <summary>
    /// Why the run ended: one of DralavelAdManager's failure keys, set before GameOver.
    /// </summary>
    public string FailureType { get; set; }

    protected override void Awake()
    {
        base.Awake();
        continueSystem = GetComponent<ContinueSystem>();
    }

    public override void Activate()
    {
        base.Activate();

        if (!CanRevive)
        {
            reviveButton.Deactivate();
        }
        reviveGauge.InitFillAmount();

        continueSystem.ResistAction(OnCountDown, Retry, ShowContinueVideo, Retry);
        continueSystem.StartCountDown(countDownDuration);
    }

    public void OnTapContinue()
    {
        continueSystem.DoContinue();
    }

    public void OnTapCancel()
    {
        continueSystem.DoCancel();
    }

    private void OnCountDown(float remainingTime)
    {
        reviveGauge.UpdateFillAmount(countDownDuration, remainingTime);
    }

    private void ShowContinueVideo()
    {
        AdsManager.Instance.ShowVideoEvent(VideoEvent.ContinueGame);

        if (videoCor != null)
        {
            StopCoroutine(videoCor);
        }
        videoCor = StartCoroutine(WaitContinueVideo());
    }

    private IEnumerator WaitContinueVideo()
    {
        while (!AdsManager.SucceedContinueGameCall)
        {
            yield return null;
        }
        AdsManager.SucceedContinueGameCall = false;

        SingletonMonoBehaviour<GameManager>.Instance.Continue();
    }

    private void Retry()
    {
        SingletonMonoBehaviour<GameManager>.Instance.Retry();
    }
}
