/*
 * Coin button that shows a price and, while active, repeats a pulse and shine every three seconds.
 * ShowButton restarts that loop, and deactivation stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class MoreCoinButton
    : ButtonParts
{
    [SerializeField]
    private KagayakiEffect kagayakiEffect;
    [SerializeField]
    private TextParts priceText;
    private Coroutine appealCor;
    public int MyPrice
    {
        get;private set;
    }

    protected override void Awake()
    {
        base.Awake();
    }

	protected override void OnActivate()
	{
		base.OnActivate ();
	}
	protected override void OnDeactivate()
	{
		base.OnDeactivate ();
		Stop();
	}
    /// <summary>
    /// Also resets the shine position, so it can be called when no loop is running.
    /// </summary>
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
        this.MyPrice = price;
        priceText.UpdateText(MyPrice + string.Empty);
        Stop();
        appealCor = StartCoroutine(Appeal());
    }
    /// <summary>
    /// Waits one frame before checking IsActive. Each pass then scales from 1 to 1.15 over 0.6 s
    /// and shines a 350 by 120 area.
    /// </summary>
    IEnumerator Appeal()
    {
        yield return null;

        while (IsActive)
        {
            ChangeScale(Vector3.one, Vector3.one*1.15f, 0.6f);
            kagayakiEffect.ShowKagayaki(new Vector2(350, 120), 1f, 1.2f);
            yield return new WaitForSeconds(3f);
        }
    }
}
