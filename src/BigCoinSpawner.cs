/*
 * Places a row of big coins along a parabolic arc that starts just ahead of a floor's centre,
 * spaced five units apart horizontally.
 */
using System;
using Dralavel;
using UnityEngine;

public class BigCoinSpawner : CoinSpawner
{
    [SerializeField]
    private int diffHeight;

    protected override void PutCoin(BaseFloor myFloor)
    {
        coinInterval = 5;

        // The arc starts half a road width forward of the floor centre and 1.2 + diffHeight up
        // along the floor's own up axis. River floors get another 0.5 of world up.
        Vector3 startPos = myFloor.MyWorldPos + myFloor.Forward * myFloor.RoadWidth * 0.5f + myFloor.transform.up * (1.2f + diffHeight);
        if (myFloor.MySpawnerType == SpawnerType.River) {
            startPos += Vector3.up * 0.5f;
        }
        Vector3 floorForward = myFloor.Forward;
        //上りの場合
        Vector3 dir = floorForward;
        dir.y = 0;
        float dist = 0;
        // The arc's heading is the floor's forward averaged with world forward, and its launch
        // angle comes from that vector's z and y components.
        Vector3 firstDir = (floorForward + Vector3.forward).normalized;
        float firstDegree = DralavelMath.VecToDeg(new Vector2(firstDir.z, firstDir.y));
        Vector3 firstDirNoHeight = firstDir;
        firstDirNoHeight.y = 0;
        float firstAxis = GetMaxHeightHorizontalPos(v0, firstDegree);
        //下りの場合
        Vector3 directDir = (floorForward + Vector3.forward).normalized;
        float degree = DralavelMath.VecToDeg(new Vector2(directDir.z, directDir.y));
        Vector3 directDirNoHeight = directDir;
        directDirNoHeight.y = 0;
        float axis = GetMaxHeightHorizontalPos(v0, degree);

        for (int i = 0; i < maxPutCount; i++)
        {
            Vector3 localPos = Vector3.zero;
            // Until dist reaches firstAxis, the horizontal position of the first arc's peak, coins
            // follow the first arc. After that the second arc is sampled from its own peak on,
            // shifted by axis - firstAxis so the curve continues from the top.
            if (dist >= firstAxis)
            {
                localPos = DralavelMath.GetParabolaPos(v0, degree, axis + dist - firstAxis, directDirNoHeight);
            }
            else
            {
                localPos = DralavelMath.GetParabolaPos(v0, firstDegree, dist, firstDirNoHeight);
            }
            Coin newCoin = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.Coin).GetComponent<Coin>();
            newCoin.transform.position = startPos + localPos;
            newCoin.Activate(this, Coin.Type.Big);
            dist += coinInterval;
        }
    }
}
