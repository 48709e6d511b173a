/*
 * Drives the right and left tyre trails as one pair, passing activation, deactivation and line
 * width to both unchanged.
 */
using UnityEngine;
using Dralavel;

public class PlayerTrace : MonoBehaviour
{
    [SerializeField] private TireTrace rightTrace = null;
    [SerializeField] private TireTrace leftTrace = null;

    public void Activate()
    {
        rightTrace.Activate();
        leftTrace.Activate();
    }

    public void Deactivate()
    {
        rightTrace.Deactivate();
        leftTrace.Deactivate();
    }

    public void UpdateLineWidth(float width)
    {
        rightTrace.UpdateLineWidth(width);
        leftTrace.UpdateLineWidth(width);
    }

    public void UpdateDistance(float dis)
    {
        rightTrace.UpdateDistance(dis);
        // The left trail receives the negated offset, so 0.3 gives the right trail 0.3 and the
        // left -0.3.
        leftTrace.UpdateDistance(-dis);
    }
}
