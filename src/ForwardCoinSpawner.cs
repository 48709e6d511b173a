/*
 * Lays maxPutCount coins in a straight line starting one unit above the floor's position and
 * stepping coinInterval along the floor's forward direction, optionally making the last one big.
 */
using UnityEngine;
using Dralavel;

public class ForwardCoinSpawner : CoinSpawner
{
    protected override void PutCoin(BaseFloor myFloor)
    {
        var coinPos = myFloor.MyWorldPos + Vector3.up;
        var forward = myFloor.Forward;

        for (int i = 0; i < maxPutCount; i++)
        {
            var type = Coin.Type.Normal;

            // E.g. maxPutCount 5 with putBigCoinOnLast makes only the coin at i = 4 big.
            if (i + 1 == maxPutCount && putBigCoinOnLast)
            {
                type = Coin.Type.Big;
            }

            var coin = ObjectPutter.Instance.PutObject(SpawnerType.Coin).GetComponent<Coin>();

            coin.transform.position = coinPos;
            coin.Activate(this, type);

            coinPos += forward * coinInterval;
        }
    }
}
