/*
 * Builds one pooled colour button per entry of a skin's unlock list, tinting locked entries dark,
 * and forwards taps on unlocked buttons to a callback registered through Prepare. OnSelect hides
 * the buttons shown before, then spawns and prepares fresh ones. OnUnlockNewColor repaints a
 * single already-spawned button in place. CurrentColorId tracks the last chosen or newly unlocked
 * colour and is reset to 0 by Prepare and OnSelect. Until Prepare has stored a callback, taps are
 * ignored.
 */
using System;
using System.Linq;
using Dralavel;
using UnityEngine;

public class ColorButtonSpawner : Spawner
{
    private Action<int> onChangeColorAction;
    public int CurrentColorId { get; private set; }

    public void Prepare(Action<int> changeColorAction)
    {
        this.CurrentColorId = 0;
        this.onChangeColorAction = changeColorAction;
    }

    public void OnSelect(SkinInfo info, SkinDataManager.SkinSaveData skinSaveData)
    {
        HideButtons();

        // The reset happens even when nothing is unlocked and the method returns early below.
        this.CurrentColorId = 0;

        var unlockList = skinSaveData.unlockList;
        var unlockCount = unlockList.Count(n => n);

        // With no unlocked entry, no buttons are spawned at all, so the list stays hidden.
        if (unlockCount < 1)
        {
            return;
        }

        var skinList = info.skins;
        
        // Index i pairs unlockList with info.skins, so skins needs at least as many entries as
        // unlockList.
        for (var i = 0; i < unlockList.Count; i++)
        {
            var color = Color.gray;
            var isUnlock = unlockList[i];
            if (isUnlock)
            {
                color = skinList[i].GetComponent<CarSkin>().ThemaColor.colorKeys[0].color;
            }
            else
            {
                var origin = skinList[i].GetComponent<CarSkin>().ThemaColor.colorKeys[0].color;
                // Locked colours are darkened to 30%, e.g. (1, 0.5, 0) becomes (0.3, 0.15, 0);
                // alpha is forced back to opaque because the multiplication scaled it too.
                color = origin * 0.3f;
                color.a = 1f;
            }

            var button = Spawn().GetComponent<ColorChangeButton>();
            button.Prepare(i, color, isUnlock);
            button.Activate();

            // Spawn may hand back a recycled button; subscribing only when its delegate is empty
            // keeps one tap from calling OnChangeColor several times.
            if (button.onTapAction.IsNullOrEmpty())
            {
                button.onTapAction += OnChangeColor;
            }
        }
    }

    private void HideButtons()
    {
        if (spawnList.Count > 0)
        {
            var buttons = GetCurrentActiveObjList().Select(n => n.GetComponent<ColorChangeButton>()).ToList();
            for (var i = 0; i < buttons.Count; i++)
            {
                buttons[i].Deactivate();
            }
        }
    }

    /// <summary>
    /// CurrentColorId changes only when a callback is registered, and only after that callback has
    /// run.
    /// </summary>
    private void OnChangeColor(int colorId)
    {
        if (onChangeColorAction.IsNullOrEmpty())
        {
            return;
        }

        onChangeColorAction(colorId);
        CurrentColorId = colorId;
    }

    public void OnUnlockNewColor(SkinInfo info, SkinDataManager.SkinSaveData skinSaveData, int colorId)
    {
        if (spawnList.Count <= 0)
        {
            return;
        }

        // Only active buttons are searched; the one whose MyColorId matches is re-prepared as
        // unlocked with the skin's full colour, and CurrentColorId follows it. If none matches,
        // nothing changes.
        var buttons = GetCurrentActiveObjList().Select(n => n.GetComponent<ColorChangeButton>()).ToList();

        var skinList = info.skins;
        var color = skinList[colorId].GetComponent<CarSkin>().ThemaColor.colorKeys[0].color;

        for (var i = 0; i < buttons.Count; i++)
        {
            if (buttons[i].MyColorId != colorId)
            {
                continue;
            }

            this.CurrentColorId = colorId;

            buttons[i].Prepare(colorId, color, true);
            buttons[i].Activate();
            break;
        }
    }
}
