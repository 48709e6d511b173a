/*
 * One car of a garage page (SkinGroup). Prepare binds it to a SkinInfo of a group and the page's
 * selection callback; a click hands the item to that callback once the car is unlocked (a locked
 * car is only reached by the random unlock). OnSelect and OnCancel show and hide the selection
 * frame. The unlock flag and the colours live in SkinDataManager's saves: the flag under
 * "CarItem_<group>_<id>", the colours in the car's SkinSaveData.
 */
using System;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

public class CarItem : ButtonParts
{
    [SerializeField] private ImageParts selectFrame;
    [SerializeField] private ImageParts lockIcon;
    [SerializeField] private TextParts nameText;

    private Action<CarItem> onSelect;
    private string unlockKey;

    public SkinInfo MySkinInfo { get; private set; }
    public GroupType MyGroupType { get; private set; }

    public bool IsUnlocked
    {
        get { return SkinDataManager.Instance.IsUnlocked(unlockKey, MySkinInfo.name); }
    }

    /// <summary>
    /// Loaded on every read; SkinDataManager also keeps it as its current save data.
    /// </summary>
    public SkinDataManager.SkinSaveData MySkinSaveData
    {
        get { return SkinDataManager.Instance.LoadSkinSaveData(MyGroupType, MySkinInfo.id, unlockKey, MySkinInfo.name); }
    }

    public void Prepare(SkinInfo info, GroupType type, Action<CarItem> onSelect)
    {
        MySkinInfo = info;
        MyGroupType = type;
        this.onSelect = onSelect;
        unlockKey = "CarItem_" + (int)type + "_" + info.id;

        nameText.UpdateText(info.name);
        OnCancel();
        UpdateLockIcon();
    }

    public void OnSelect()
    {
        selectFrame.Show();
    }

    public void OnCancel()
    {
        selectFrame.Hide();
    }

    /// <summary>
    /// False when the car was already unlocked.
    /// </summary>
    public bool Unlock()
    {
        bool isUnlocked = SkinDataManager.Instance.Unlock(unlockKey, MySkinInfo.name);
        UpdateLockIcon();
        return isUnlocked;
    }

    /// <summary>
    /// Unlocks one of the car's locked colours, picked at random, and returns its id, or -1 when
    /// every colour is unlocked.
    /// </summary>
    public int UnlockNewColor()
    {
        List<bool> unlockList = MySkinSaveData.unlockList;
        List<int> lockedIds = new List<int>();
        for (int i = 0; i < MySkinInfo.skins.Count; i++)
        {
            if (unlockList.Count <= i || !unlockList[i])
            {
                lockedIds.Add(i);
            }
        }
        if (lockedIds.Count == 0)
        {
            return -1;
        }

        int colorId = lockedIds[UnityEngine.Random.Range(0, lockedIds.Count)];
        SkinDataManager.Instance.UnlockNewColor(MyGroupType, MySkinInfo.id, MySkinInfo.name, colorId);
        return colorId;
    }

    protected override void OnClick()
    {
        if (IsUnlocked)
        {
            onSelect(this);
        }
    }

    private void UpdateLockIcon()
    {
        if (IsUnlocked)
        {
            lockIcon.Hide();
        }
        else
        {
            lockIcon.Show();
        }
    }
}
