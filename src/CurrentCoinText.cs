/*
 * Text showing the player's coin amount, set from MoneyManager's current amount on activation and
 * refreshed whenever MoneyManager raises its amount-update event.
 */
using UnityEngine;
using Dralavel;

public class CurrentCoinText : TextParts
{
    protected override void Awake()
    {
        base.Awake();

        // The subscription is made once in Awake, independent of later activations.
        MoneyManager.Instance.onUpdateAmountAction += (long amount) =>
        {
            UpdateAmount(amount);
        };
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        UpdateText(MoneyManager.Instance.CurrentAmount + string.Empty);
    }

    private void UpdateAmount(long current)
    {
        UpdateText(current + string.Empty);
    }
}
