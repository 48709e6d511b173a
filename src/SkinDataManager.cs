/*
 * Keeps track of which car skin is selected and which color variants of each skin are unlocked,
 * and persists both through encrypted PlayerPrefs. The selection is stored under one key as a
 * SkinData, and each skin's color flags are stored as a SkinSaveData under a key built from
 * "Skin_" and the skin id. Skin definitions come from the serialized skin tables, looked up by
 * group type. CurrentSkinSaveData is shared state that the load and unlock methods overwrite and
 * HasLockedColor reads, so it describes whichever skin was last loaded or unlocked.
 */
using HyperCasual.IOUtility;
using HyperCasual.User;
using Dralavel;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PlayerPrefs = HyperCasual.IOUtility.PlayerPrefs;

public class SkinDataManager : SingletonMonoBehaviour<SkinDataManager>
{
    [SerializeField]
    private List<SkinTable> skinTableList;

    private SkinData CurrentSkinData { get; set; }
    public SkinSaveData CurrentSkinSaveData { get; private set; }

    private const string PlayerSkinKey = "PlayerSkin";
    private const string SkinKey = "Skin";

    /// <summary>
    /// Skin names listed here count as unlocked even when nothing has been saved for them.
    /// </summary>
    private readonly string[] DefaultUnlockSkinKeys = new string[] { "DefaultCar" };

    /// <summary>
    /// Holds one flag per color variant of a skin; index 0 is the base color.
    /// </summary>
    [Serializable]
    public class SkinSaveData
    {
        public int skinId;
        public List<bool> unlockList;

        public SkinSaveData()
        {
            skinId = 0;
            unlockList = new List<bool>();
        }

        public SkinSaveData(int id, int colorCount, bool isUnlockAll = false)
        {
            skinId = id;
            unlockList = new List<bool>();

            for (int i = 0; i < colorCount; i++)
                unlockList.Add(false);

            // The first color is always unlocked, so colorCount must be at least 1; 3 colors give
            // true, false, false.
            unlockList[0] = true;

            // A default-unlocked skin gets every color, e.g. true, true, true.
            if (isUnlockAll)
            {
                for (int i = 0; i < colorCount; i++)
                    unlockList[i] = true;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        SetParent(GameStructure.Type.Manager);

        // Load runs in Awake, so the selection is loaded as soon as the manager exists.
        Load();
    }

    private void Load()
    {
        if(CurrentSkinData == null)
        {
            // A missing selection is replaced by the default SkinData and saved at once, so later
            // loads find it.
            CurrentSkinData = PlayerPrefs.LoadEncryptedObject<SkinData>(SkinKey);

            if(CurrentSkinData == null)
            {
                CurrentSkinData = new SkinData();
                PlayerPrefs.SaveEncryptedObject(SkinKey, CurrentSkinData);
            }

            CurrentSkinSaveData = PlayerPrefs.LoadEncryptedObject<SkinSaveData>("Skin_" + CurrentSkinData.skinId);

            if(CurrentSkinSaveData == null)
            {
                var info = GetCurrentSkinInfo();
                // The color count comes from the skin's prefab list, and default unlocking is
                // decided by the skin's name.
                CurrentSkinSaveData = new SkinSaveData(CurrentSkinData.skinId, info.skins.Count, IsDefaultUnlock(info.name));
                PlayerPrefs.SaveEncryptedObject("Skin_" + CurrentSkinData.skinId, CurrentSkinSaveData);
            }
        }
    }

    public SkinInfo GetInfo(GroupType type, int skinId)
    {
        for (int i = 0; i < skinTableList.Count; i++)
        {
            if (skinTableList[i].groupType == type)
            {
                // Only the first table with a matching group is searched; the method returns null
                // when no table matches.
                return skinTableList[i].GetInfo(skinId);
            }
        }

        return null;
    }

    public SkinInfo GetCurrentSkinInfo()
    {
        if (CurrentSkinData == null)
            Load();

        for (int i = 0; i < skinTableList.Count; i++)
        {
            if (skinTableList[i].groupType == CurrentSkinData.groupType)
            {
                return skinTableList[i].GetInfo(CurrentSkinData.skinId);
            }
        }

        return null;
    }

    public GameObject GetCurrentSkin()
    {
        if (CurrentSkinData == null)
            Load();

        for (int i = 0; i < skinTableList.Count; i++)
        {
            if (skinTableList[i].groupType == CurrentSkinData.groupType)
            {
                return skinTableList[i].GetSkin(CurrentSkinData.skinId, CurrentSkinData.colorId);
            }
        }

        return null;
    }

    public bool UpdateCurrentSkin(SkinData data)
    {
        // Returns false without saving when group, skin and color all match the current selection.
        if (CurrentSkinData.groupType == data.groupType && CurrentSkinData.skinId == data.skinId && CurrentSkinData.colorId == data.colorId)
        {
            return false;
        }

        // Copies field by field into the existing object instead of keeping a reference to the
        // caller's data.
        CurrentSkinData.groupType = data.groupType;
        CurrentSkinData.skinId = data.skinId;
        CurrentSkinData.colorId = data.colorId;

        PlayerPrefs.SaveEncryptedObject(SkinKey, CurrentSkinData);

        return true;
    }

    public bool Unlock(string key, string skinName)
    {
        // Skins that are already unlocked or unlocked by default return false and are not logged
        // again.
        if (IsUnlocked(key, skinName))
            return false;

        PlayerPrefs.SaveEncryptedBool(key, true);
        InGameItemLogger.Instance.GetSkin(key);
        return true;
    }

    public SkinSaveData LoadSkinSaveData(GroupType type, int skinId, string key, string skinName)
    {
        var skinSave = PlayerPrefs.LoadEncryptedObject<SkinSaveData>("Skin_" + skinId);

        // A missing record is built fresh and becomes current but is not saved here; it is written
        // only on the first color unlock.
        if (skinSave == null)
        {
            var skinInfo = GetInfo(type, skinId);

            if (skinInfo == null)
                return null;

            CurrentSkinSaveData = new SkinSaveData(skinId, skinInfo.skins.Count, IsDefaultUnlock(skinName));
            return CurrentSkinSaveData;
        }

        CurrentSkinSaveData = skinSave;
        return skinSave;
    }

    public SkinSaveData UnlockNewColor(GroupType type, int skinId, string skinName, int colorId = 0)
    {
        var skinSave = PlayerPrefs.LoadEncryptedObject<SkinSaveData>("Skin_" + skinId);

        if (skinSave == null)
        {
            var skinInfo = GetInfo(type, skinId);

            if (skinInfo == null)
                return null;

            skinSave = new SkinSaveData(skinId, skinInfo.skins.Count, IsDefaultUnlock(skinName));
        }

        // Pads the list when colorId is past its end; 3 stored flags and colorId 4 add 2 false
        // entries.
        if (skinSave.unlockList.Count <= colorId)
        {
            var loopCount = colorId - skinSave.unlockList.Count + 1;

            for (int i = 0; i < loopCount; i++)
            {
                skinSave.unlockList.Add(false);
            }
        }

        // Null signals that the color was already unlocked; nothing is saved or logged.
        if (skinSave.unlockList[colorId])
            return null;

        skinSave.unlockList[colorId] = true;

        PlayerPrefs.SaveEncryptedObject("Skin_" + skinId, skinSave);
        InGameItemLogger.Instance.GetSkin("NewColor_" + skinId + "_" + colorId);

        CurrentSkinSaveData = skinSave;

        return skinSave;
    }

    public bool HasLockedColor()
    {
        // Looks only at the record in CurrentSkinSaveData, not at the selected skin directly.
        var list = CurrentSkinSaveData.unlockList;

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == false)
                return true;
        }

        return false;
    }

    public bool IsUnlocked(string key, string skinName)
    {
        var defaultVal = false;

        // A saved flag overrides this default when present.
        if (IsDefaultUnlock(skinName))
            defaultVal = true;

        return PlayerPrefs.LoadEncryptedBool(key, defaultVal);
    }

    private bool IsDefaultUnlock(string uniqueKey)
    {
        for (int i = 0; i < DefaultUnlockSkinKeys.Length; i++)
        {
            // Uses an exact, case-sensitive string comparison.
            if (DefaultUnlockSkinKeys[i] == uniqueKey)
                return true;
        }

        return false;
    }
}
