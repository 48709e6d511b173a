/*
 * A bridge tile that stretches its centre floor to the lane length when nearly straight, and only
 * runs the obstacle-spawning coroutine when speedRate is positive.
 */
using UnityEngine;

public class BaseBridge : BilliardsCarRoad
{
    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);

        // Nearly straight means directAngle strictly between -5 and 5, so 4 stretches and 5 does
        // not.
        if (-5 < directAngle && directAngle < 5 && floorInfo.freeParam3 <= 0)
        {
            var scale = centerFloor.transform.localScale;
            scale.z = laneLength;
            centerFloor.transform.localScale = scale;
        }

        //	張り出した先にオブジェクトが無い時
        if (speedRate <= 0) StopCoroutine(obstacleCor);
    }

    protected override void OnActivate()
    {
        //	張り出した先にオブジェクトが無い時
        if (speedRate <= 0) return;

        obstacleCor = StartCoroutine(SpawnObstacle());
    }
}
