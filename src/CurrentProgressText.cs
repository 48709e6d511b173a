/*
 * On activation shows stage progress as a whole percentage plus a localized suffix; e.g.
 * ProgressRate 0.678 gives 67.8, floored to 67.
 */
using UnityEngine;
using Dralavel;

public class CurrentProgressText : TextParts
{
    protected override void OnActivate()
    {
        base.OnActivate();

        // The as cast yields null if StageManager.Instance is not a ThisStageManager.
        var rate = (StageManager.Instance as ThisStageManager).ProgressRate * 100f;
        var percent = Mathf.FloorToInt(rate);
        UpdateText(percent + LanguageTranslater.Loc("continue.completed"));
    }
}
