/*
 * Asset listing the skins of one group. Skins are found by id, and each skin's colour variants by
 * index into its skins list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using OneLine;

[CreateAssetMenu(menuName = ("traffic-run/Create SkinTable"), fileName = ("SkinTable"))]
public class SkinTable : ScriptableObject
{
	[SerializeField] public GroupType groupType;
	[OneLine] [SerializeField] public List<SkinInfo> skinList;

    public int SkinCount => skinList.Count;

    /// <summary>
    /// Returns null when no entry has the id. With duplicate ids, the first entry wins.
    /// </summary>
    public SkinInfo GetInfo(int id)
    {
        return skinList.FirstOrDefault(n => n.id == id);
    }

    public GameObject GetSkin(int id, int colorId = 0)
    {
        SkinInfo info = this.GetInfo(id);
        if (info == null)
        {
            return null;
        }
        // Colour ids past the last variant fall back to the last one. For example, colorId 5 with
        // 3 variants gives index 2.
        return info.skins[Mathf.Min(colorId, info.skins.Count - 1)];
    }
}
