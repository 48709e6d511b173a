/*
 * Water lane tile that sinks the player at most once per activation. OnActivate re-arms it by
 * enabling the water model's collision and clearing isSubmerged. The first hit sets the flag and,
 * unless the player is at the Goal, calls OnSubmerged, turns the collision off, stops camera
 * tracking and plays the splash effect and sound.
 */
using UnityEngine;
using Dralavel;

/// <summary>
/// 湿地タイル
/// </summary>
public class Waterway : BaseSide
{
    [SerializeField]
    private MapModel waterModel;

    [SerializeField]
    private BaseEffect splashEffect;

    [SerializeField]
    private AudioClip splashSound;


    /// <summary>
    /// 沈んだかのフラグ
    /// </summary>
    private bool isSubmerged;


    /// <summary>
    /// アクティベート
    /// </summary>
    protected override void OnActivate()
    {
        base.OnActivate();

        waterModel.UpdateCollisionEnable(true);
        isSubmerged = false;
    }


    /// <summary>
    /// ヒット時
    /// </summary>
    /// <param name="coll">衝突物</param>
    protected override void OnHittedEnter(Transform coll)
    {
        if (isSubmerged == false) {

            // The flag is set before the state check, so a hit while the player is at the Goal still
            // uses up this activation's one chance to sink.
            isSubmerged = true;
            var state = coll.transform.parent.GetComponent<PlayerProvider>().MyState;
            if (state != ActorState.State.Goal) {
                coll.transform.parent.GetComponent<PlayerProvider>().OnSubmerged();
                waterModel.UpdateCollisionEnable(false);
                SingletonMonoBehaviour<CameraProvider>.Instance.UpdateIsTracking(false);

                // エフェクトと音再生
                var pos = coll.position;
                // The splash height is the water model's y plus 2.5 plus 0.1; for example, water
                // at y 0 puts the effect at y 2.6.
                pos.y = waterModel.transform.position.y + 2.5f + 0.1f;
                splashEffect.PlayEffect(pos, 0);
                SingletonMonoBehaviour<SoundManager>.Instance.Play(
                    SoundType.SE,
                    splashSound,
                    SoundManager.Space.TwoD, 0, 0.8f);
            }
        }
    }
}
