/*
 * Gives the cliff its road and cliff-bottom materials from the environment manager, then places
 * the floor and has the ground manager put ground at the cliff's end position; the ground goes
 * back to the pool with the cliff.
 */
using Dralavel;
using UnityEngine;

public class Cliff : BaseFloor
{
  [SerializeField] Renderer centerFloor; // エフェクトが表示される中央の地面

  [SerializeField] Renderer deepTerrian; // 道の端にある崖下

  BaseSide ground;

  protected override void Place(LevelTable.Floor floorInfo)
  {
    UpdateCenterColor();
    
    base.Place(floorInfo);
    ground = SingletonMonoBehaviour<GroundManager>.Instance.PutGround(this, EndPos, SideType.Ground, false);
  }

  protected override void OnDeactivate()
  {
    base.OnDeactivate();
    ground.Deactivate();
  }

  protected override void UpdateCenterColor()
  {
    centerFloor.sharedMaterial = Dralavel.SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
    deepTerrian.sharedMaterial = Dralavel.SingletonMonoBehaviour<EnvironmentManager>.Instance.DeepGroundMat;
  }
}
