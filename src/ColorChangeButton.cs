/*
 * A colour swatch button that remembers its colour index and reports it through onTapAction when
 * tapped, but only if it was prepared as usable.
 */
using System;
using Dralavel;
using UnityEngine;

public class ColorChangeButton : ButtonParts
{
    [SerializeField]
    private ImageParts shadow;

    public Action<int> onTapAction;
    private int colorId;
    private bool canUse;

    public int MyColorId
    {
        get
        {
            return colorId;
        }
    }

    /// <summary>
    /// Resets scale, depth and rotation so a button reused from an earlier layout starts clean;
    /// _canUse defaults to false, so callers pass true to make the button respond.
    /// </summary>
    public void Prepare(int cId, Color myColor, bool _canUse = false)
    {
        canUse = _canUse;
        this.colorId = cId;

        this.ChangeScale(
            Vector3.one
        );

        var pos = this.MyPos;
        pos.z = 0f;
        this.transform.localPosition = pos;

        this.Rotate(Vector3.zero);

        ChangeColor(myColor);

        // The shadow is 0.3 darker per channel, e.g. (0.5, 0.5, 0.5) gives (0.2, 0.2, 0.2), with
        // alpha unchanged.
        shadow.ChangeColor(myColor - new Color(0.3f, 0.3f, 0.3f, 0f));
    }

    protected override void OnClick()
    {
        if (canUse)
        {
            onTapAction(colorId);
        }
    }
}
