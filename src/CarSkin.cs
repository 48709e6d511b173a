/*
 * The component on every car skin prefab: the skin's look as the player's car uses it (theme
 * colour for the crash burst and the colour buttons, tyre trail width and spacing, tail lamp).
 * Deactivating a skin runs OnDeactivate only: the crashed car stays in view and takes a crash box.
 * BecomeReplica turns a copy into a show piece for the garage turntable, with no physics.
 */
using UnityEngine;

public class CarSkin : MapObject
{
    [SerializeField] private Gradient themaColor;
    [SerializeField] private float traceTrailWidth;
    [SerializeField] private float distanceOfTire;
    [SerializeField] private bool isShowTailLump;
    [SerializeField] private Vector3 tailLumpPos;

    public Gradient ThemaColor { get { return themaColor; } }
    public float TraceTrailWidth { get { return traceTrailWidth; } }
    public float DistanceOfTire { get { return distanceOfTire; } }
    public bool IsShowTailLump { get { return isShowTailLump; } }
    public Vector3 TailLumpPos { get { return tailLumpPos; } }

    public override void Deactivate()
    {
        OnDeactivate();
    }

    public void BecomeReplica()
    {
        foreach (Collider coll in GetComponentsInChildren<Collider>())
        {
            Destroy(coll);
        }
        foreach (Rigidbody rb in GetComponentsInChildren<Rigidbody>())
        {
            Destroy(rb);
        }
    }
}
