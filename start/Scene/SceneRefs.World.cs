// The world objects and assets of the main scene that the other builders read.
using System.Collections.Generic;
using UnityEngine;

public partial class SceneRefs
{
    public PlayerProvider Player;
    public ThisGameManager GameManager;
    public Camera MainCamera;
    // The garage's tables, the same assets SkinDataManager uses (one per GroupType, in its order).
    public List<SkinTable> SkinTables;
}
