/*
 * Coin burst for world-space use: each spawned image is reset to local origin, identity rotation
 * and unit scale, then scattered from that origin; the passed start is ignored.
 */
using UnityEngine;
using Dralavel;

[RequireComponent(typeof(Spawner))]
public class GetCoinEffectOnWorld : GetCoinEffect
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void PlayAnimation(ImageParts target, Vector3 start)
    {
        var pos = Random.insideUnitCircle * circleDistance;
        // The end point is relative to the local origin, e.g. (100, -50) whatever start was
        // passed.
        var end = new Vector3(pos.x, pos.y);

        target.transform.localScale = Vector3.one;
        target.transform.localRotation = Quaternion.identity;
        target.transform.localPosition = Vector3.zero;
        target.Activate();
        target.MovePosition(Vector2.zero, end, 0.5f, () =>
        {
            target.MovePosition(end, end, 0.1f, () =>
            {
                target.Deactivate();
            });
        });
    }
}
