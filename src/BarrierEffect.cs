/*
 * A crash-barrier effect that, once played at a position, enables its trigger collider for 20
 * seconds and passes its centre to OnCrashBarrier on every obstacle it touches.
 */
using System.Collections;
using UnityEngine;
using Dralavel;

[RequireComponent(typeof(Collider))]
public class BarrierEffect : BaseEffect
{
    private Collider myColl;
    private Coroutine cor;

    protected override void Awake()
    {
        base.Awake();
        myColl = GetComponent<Collider>();
        myColl.enabled = false;
        Stop();
    }

    public override void PlayEffect<T>(T param)
    {
        // The param must be a Vector3, and any other type throws InvalidCastException.
        var centerPos = (Vector3)(object)param;
        transform.position = centerPos;
        Play();
        myColl.enabled = true;
        // A replay during the 20 seconds restarts the timer instead of ending early.
        if (cor != null) StopCoroutine(cor);
        cor = StartCoroutine(Show());
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag("Obstacle"))
        {
            var obstacle = (Obstacle)coll.GetComponent<MapModel>().MapObj;
            obstacle.OnCrashBarrier(transform.position);
        }
    }

    private IEnumerator Show()
    {
        yield return new WaitForSeconds(20f);
        Stop();
        myColl.enabled = false;
    }
}
