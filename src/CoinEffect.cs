/*
 * Awake points the tracker at the player, half a unit up, and each play moves the effect to the
 * given spot, tracks while playing, then stops tracking and hides itself.
 */
using Dralavel;
using UnityEngine;

public class CoinEffect : BaseEffect
{
  TargetTracker targetTracker;

  protected override void Awake()
  {
    base.Awake();

    targetTracker = GetComponentInChildren<TargetTracker>();

    // The player is read once here, so the game manager must already be a ThisGameManager with its
    // Player set when this effect awakes.
    targetTracker.UpdateTarget(((ThisGameManager)Dralavel.SingletonMonoBehaviour<GameManager>.Instance).Player.transform);
    targetTracker.UpdateBasePos(Vector3.up * 0.5f);
  }

  public override void PlayEffect<T>(T param)
  {
    // Unboxing throws InvalidCastException unless the parameter is a Vector3.
    var pos = (Vector3)(object)param;

    transform.position = pos;
    targetTracker.UpdateIsTrack(true);

    Play(() =>
    {
      targetTracker.UpdateIsTrack(false);
      gameObject.SetActive(false);
    });
  }
}
