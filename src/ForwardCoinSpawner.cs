using UnityEngine;
using Dralavel;

public class ForwardCoinSpawner : CoinSpawner
{
    protected override void PutCoin(BaseFloor myFloor)
    {
        var pos = myFloor.MyWorldPos + Vector3.up;
        var forward = myFloor.Forward;

        float pivot = 2.5f;

        var waitPos = pos;

        for (int i = 0; i < maxPutCount; i++)
        {
            var type = Coin.Type.Normal;

            if (i + 1 == maxPutCount && putBigCoinOnLast)
            {
                type = Coin.Type.Big;
            }

            var coin = ObjectPutter.Instance.PutObject(SpawnerType.Coin).GetComponent<Coin>();

            coin.transform.position = waitPos;
            coin.Activate(this, type);

            waitPos += forward * pivot;
        }
    }
}
