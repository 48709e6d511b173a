/*
 * Obstacle that runs on rails without gravity, sounds its horn on entering a NearMissArea trigger,
 * and stops its train sound when stopped. On hitting the player it picks one of three outcomes by
 * checking for the player ahead of it; the strongest launches the player, briefly slows time,
 * shakes the camera and ends the game. Roll does nothing.
 */
using System.Collections;
using UnityEngine;
using Dralavel;

public class Train : Obstacle {
    [SerializeField]
    AudioClip trainSound;

    [SerializeField]
    AudioClip hornSound;

    const string AchievementKey = "BlowUpTrainCount";

    int id = -1;

    public override void Lanch() {
        base.Lanch();
    }

    protected override void OnActivate () {
		base.OnActivate();
        // レールの上を走っているので
        rb.useGravity = false;
    }

    protected virtual void OnTriggerEnter(Collider col) {
        if(col.gameObject.CompareTag("NearMissArea")) {
            SoundManager.Instance.Play(SoundType.SE, hornSound, SoundManager.Space.TwoD, 0, 0.75f);
        }
    }

    protected override void Stop(Transform opp) {
        base.Stop(opp);

        SoundManager.Instance.Stop(SoundType.SE, trainSound.name, id);
    }

    public override void OnCrashToPlayer(Transform playerTrans) {
        var target = this.transform.position - playerTrans.position;
        var playerRb = playerTrans.GetComponent<Rigidbody>();
        var hitMask = LayerMask.GetMask("Player");

        // プレイヤー取ったら、即時、一定距離以内にプレイヤーがいることを確認
        if(ObjectSearcher.HasObject(transform.position, transform.forward, 30, hitMask)) {
            mapModel.UpdateCollisionEnable(false);

            playerRb.MoveRotation(
                Quaternion.Euler(transform.forward*10)
            );
            playerRb.AddForce((transform.forward + Vector3.up * 1.5f) * 30, ForceMode.Impulse);
            playerRb.AddTorque(10.0f * transform.forward * Mathf.PI, ForceMode.Impulse);

            StartCoroutine(CrashAction());
        } else if( ObjectSearcher.HasObjectInBox(transform.position, Vector3.one, transform.forward, 15, hitMask) ) {
            mapModel.UpdateCollisionEnable(false);

            playerRb.AddForce(transform.forward * 5f, ForceMode.Impulse);
            playerRb.AddTorque(10.0f * transform.forward * Mathf.PI, ForceMode.Impulse);

            base.OnCrashToPlayer(null);
        } else { 
            base.OnCrashToPlayer(null);
        }
    }

    public override void Roll(Transform playerTrans) {
    }

    /// <summary>
    /// Time drops to rate 0.05, and the wait is scaled by the same rate; normal speed then returns
    /// before a camera shake with parameters 1.5 and 0.3, followed by GameOver.
    /// </summary>
    IEnumerator CrashAction() {
        var rate = 0.05f;

        TimeController.Instance.UpdateTimeScale(rate);

        yield return new WaitForSeconds(0.3f * rate);

        TimeController.Instance.UpdateTimeScale(1.0f);

        CameraProvider.Instance.PlayAction(CameraFunctionType.SHAKE, new float[]{ 1.5f, 0.3f });
        GameManager.Instance.GameOver();
    }
}
