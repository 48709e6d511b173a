/*
 * Holds the player's lifecycle state and Normal/PowerUp mode, and changes them in reaction to
 * PlayerProvider events. Init parks the car in Ignore, activation makes it Operational, and
 * deactivation returns it to Ignore. At the goal it enters Goal and deactivates five seconds
 * later. After reactivation, control returns only once a touch is seen.
 */
using System.Collections;
using Dralavel;
using UnityEngine;

public class PlayerState : ActorState
{
    // プレイヤーの状態、これはステータスを意味しています
    public Mode MyMode { get; set; }

    public enum Mode
    {
        Normal,
        PowerUp
    }

    /// <summary>
    /// Needs the provider on the same object; calling it again would add the handlers again.
    /// </summary>
    public void Prepare() {

        var provider = GetComponent<PlayerProvider>();
        provider.onActivateAction += Activate;
        provider.onBecomeNormalAction += BecomeNormal;
        provider.onPowerUpAction += PowerUp;
        provider.onDeactivateAction += Deactivate;
        provider.onGoalAction += OnGoal;

    }

    public override void Init() {
        MyState = State.Ignore;
        MyMode = Mode.Normal;
    }

    public override void Activate() {
        MyState = State.Operational;
    }

    void Deactivate(Obstacle opp, float speedRate) {
        MyState = State.Ignore;
    }

    public override void Reactivate() {
        StartCoroutine(StayTap());
    }

    /// <summary>
    /// Polls the touch phase every frame; the first phase other than None restores Operational and
    /// Normal.
    /// </summary>
    IEnumerator StayTap() {

        var touchInfo = TapUtility.GetTouchInfo();
        while (touchInfo == TouchInfo.None) {
            yield return null;

            touchInfo = TapUtility.GetTouchInfo();
        }

        MyState = State.Operational;
        MyMode = Mode.Normal;
    }

    
    void OnGoal() {
        MyState = State.Goal;

        // Sets the mode directly, without raising the provider's event.
        if (MyMode == Mode.PowerUp)
            BecomeNormal();

        StartCoroutine(GoalActionAfterGoal());
    }

    void BecomeNormal() {
        MyMode = Mode.Normal;
    }

    void PowerUp() {
        MyMode = Mode.PowerUp;
        StartCoroutine(PlayPowerUp());
    }


    IEnumerator GoalActionAfterGoal() {
        yield return new WaitForSeconds(5);
        Deactivate();
    }
    
    /// <summary>
    /// Waits 0.4 s, then polls every 0.125 s until the mode leaves PowerUp.
    /// </summary>
    IEnumerator PlayPowerUp() {

        var interval = 0.05f;
        for(int i = 0; i < 8; i++) {
            yield return new WaitForSeconds(interval);
        }

        while (MyMode == Mode.PowerUp) {
            yield return new WaitForSeconds(interval * 2.5f);
        }
    }
}
