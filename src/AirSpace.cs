/*
 * A road tile that, when placed, gets its roadside piece from GroundManager at the tile's end
 * position and paints its centre strip with the player road material. The traffic-signal flag is
 * cleared on activation and read in Place, so PutTrafficSignal only takes effect between those two
 * calls.
 */
using Dralavel;
using UnityEngine;

public class AirSpace : BaseFloor
{
    #region Inspecor params

    [SerializeField] protected SideType sideType;

    #endregion

    private bool putTrafficSignal;

    [SerializeField] protected Renderer centerFloor;

    protected BaseSide mySide;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        putTrafficSignal = false;
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        // Releases the roadside piece obtained in Place, and is skipped while no piece is held.
        if (mySide != null) mySide.Deactivate();
    }

    #region Place Methods

    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);

        mySide = SingletonMonoBehaviour<GroundManager>.Instance.PutGround(this, EndPos, sideType, putTrafficSignal);

        UpdateCenterColor();
    }

    protected override void UpdateCenterColor()
    {
        if (centerFloor == null) return;

        centerFloor.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
    }

    public void PutTrafficSignal()
    {
        putTrafficSignal = true;
    }

    #endregion
}
