/*
 * Wraps a TrailRenderer for a tyre mark: Activate clears old points before enabling, so a reused
 * trail starts fresh, the width applies to both ends, and UpdateDistance changes only the local x
 * offset.
 */
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class TireTrace : MonoBehaviour {
    TrailRenderer trail;

    void Awake() {
        trail = GetComponent<TrailRenderer>();
    }

    public void Activate() {
        trail.Clear();
        trail.enabled = true;
    }

    public void Deactivate() {
        trail.enabled = false;
    }

    public void UpdateLineWidth(float width) {
        trail.startWidth = width;
        trail.endWidth = width;
    }

    public void UpdateDistance(float dis) {
        var pos = transform.localPosition;
        pos.x = dis;

        transform.localPosition = pos;
    }
}
