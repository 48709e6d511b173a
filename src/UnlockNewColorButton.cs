/*
 * A button that, once shown, pulses its scale and plays a shine effect every 3 seconds while
 * active. Showing it again or deactivating it stops the loop and resets the effect position.
 */
using Dralavel;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnlockNewColorButton : ButtonParts
{
    [SerializeField] private KagayakiEffect kagayakiEffect;

    Coroutine appealCor;

    protected override void OnActivate()
    {
        base.OnActivate();
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        Stop();
    }

    public void Stop()
    {
        if (appealCor != null)
        {
            StopCoroutine(appealCor);
        }

        kagayakiEffect.ResetPos();
    }

    public void ShowButton(int price)
    {
        Stop();

        appealCor = StartCoroutine(Appeal());
    }

    IEnumerator Appeal()
    {
        // The first pulse waits one frame.
        yield return null;

        while (IsActive)
        {
            ChangeScale(Vector3.one, Vector3.one * 1.15f, 0.6f);
            kagayakiEffect.ShowKagayaki(new Vector2(350f, 120f), 1f, 1.2f);
            yield return new WaitForSeconds(3f);
        }

    }
}
