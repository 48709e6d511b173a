/*
 * Shows a praise phrase near the player. The tracker's target is set once in Awake from the game
 * manager's player. PlayEffect places the effect at the given point, starts tracking, and fades
 * and pops the text in with a sound. After one second the text fades out.
 */
using System;
using System.Collections;
using UnityEngine;
using Dralavel;

public class PraiseEffect : BaseEffect
{
    private TargetTracker targetTracker;
    [SerializeField] private TextParts phraseText = null;
    [SerializeField] private Billboard billboard = null;
    [SerializeField] private AudioClip praiseSE = null;

    private Coroutine lateAct;


    override protected void Awake()
    {
        base.Awake();

        targetTracker = GetComponentInChildren<TargetTracker>();
        targetTracker.UpdateTarget(((ThisGameManager)GameManager.Instance).Player.transform);
        targetTracker.UpdateBasePos(Vector3.up * 0.5f);
    }

    public override void PlayEffect<T>(T param)
    {
        // param must be a Vector3; any other T throws InvalidCastException at this cast.
        transform.position = (Vector3)(object)param;
        targetTracker.UpdateIsTrack(true);

        // The callback handed to Play stops tracking, hides the text, turns off the billboard and
        // disables the GameObject.
        Play(() =>
        {
            targetTracker.UpdateIsTrack(false);
            phraseText.Hide();
            billboard.isBillboard = false;

            gameObject.SetActive(false);
        });

        // Stopping the pending fade first means a replay within a second restarts the one-second
        // countdown, so the new phrase is not faded early.
        if (lateAct != null)
        {
            StopCoroutine(lateAct);
        }

        lateAct = StartCoroutine(LateAction(() =>
        {
            billboard.isBillboard = false;
            phraseText.ChangeTextColor(Color.white, new Color(1, 1, 1, 0), 0.6f, () =>
            {
                phraseText.Hide();
            });
        }));

        billboard.StartBillboard();
        phraseText.Show();


        ((uGUIParts)phraseText).MovePosition(Vector2.zero + Vector2.down, Vector2.zero + Vector2.up, 0.3f);


        phraseText.ChangeTextColor(new Color(1, 1, 1, 0), Color.white, 0.6f);
        // Scale pops from 0.2 up to 1.3 over 0.3, then the completion callback settles it from 1.3
        // to 1 over 0.4.
        phraseText.ChangeScale(Vector3.one * 0.2f, Vector3.one * 1.3f, 0.3f, () =>
                                    phraseText.ChangeScale(Vector3.one * 1.3f, Vector3.one, 0.4f));

        SoundManager.Instance.Play(SoundType.SE, praiseSE, SoundManager.Space.TwoD, 0, 0.6f);
    }

    private IEnumerator LateAction(Action action)
    {
        yield return new WaitForSeconds(1.0f);

        action();
    }

}
