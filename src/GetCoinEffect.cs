/*
 * UI burst that spawns 15 pooled images at this element's anchored position and scatters each to a
 * random point within 250 units, holds it briefly, then deactivates it. Needs a Spawner on the
 * same object; subclasses override PlayAnimation to change the path.
 */
using UnityEngine;
using Dralavel;

[RequireComponent(typeof(Spawner))]
public class GetCoinEffect : uGUIParts
{
    protected Spawner spawner;

    protected float circleDistance = 250f;

    protected override void Awake()
    {
        base.Awake();

        this.spawner = GetComponent<Spawner>();
    }

    public void PlayEffect()
    {
        for (int i = 0; i < 15; i++)
        {
            PlayAnimation(spawner.Spawn().GetComponent<ImageParts>(), MyAnchoredPos);
        }
    }

    protected virtual void PlayAnimation(ImageParts target, Vector3 start)
    {
        // E.g. insideUnitCircle (0.4, -0.2) times 250 gives an offset of (100, -50) from start.
        var pos = Random.insideUnitCircle * circleDistance;
        var end = start + new Vector3(pos.x, pos.y);

        target.transform.localScale = Vector3.one;
        target.Activate();
        // A 0.5 second move out, then a 0.1 second move from end to end that acts as a hold before
        // deactivation.
        target.MovePosition(start, end, 0.5f, () =>
        {
            target.MovePosition(end, end, 0.1f, () =>
            {
                target.Deactivate();
            });
        });
    }
}
