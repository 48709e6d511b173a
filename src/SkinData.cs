/*
 * Serializable record of the selected skin (its group, skin id and color id), defaulting to the
 * first skin of the Skin group.
 */
using System;

[Serializable]
public class SkinData
{
    public GroupType groupType;

    public int skinId;
    public int colorId;

    public SkinData()
    {
        groupType = GroupType.Skin;
        skinId = 0;
        colorId = 0;
    }

    public SkinData(GroupType type, int id, int cId = 0)
    {
        groupType = type;
        skinId = id;
        colorId = cId;
    }
}
