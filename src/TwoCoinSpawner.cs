/*
 * Puts zero to three coins in a line behind each spawned obstacle. Each coin tracks the obstacle
 * at its own offset, and the first coin may be a big one.
 */
using Dralavel;
using UnityEngine;

public class TwoCoinSpawner : CoinSpawner
{
    BaseFloor floor;
    float interval = 1.7f;

    public override void Prepare(BaseFloor myFloor)
    {
        floor = myFloor;
    }

    public override void OnSpawnObstacle(Obstacle obs)
    {
        float rand = Random.value;

        int spawnCount = 0;
        // Odds are 20% none, 30% one, 30% two and 20% three coins.
        if (rand < 0.2f) spawnCount = 0;
        else if (rand < 0.50f) spawnCount = 1;
        else if (rand < 0.8f) spawnCount = 2;
        else spawnCount = 3;

        var type = Coin.Type.Normal;
        var spawnPoint = obs.MyWorldPos;
        // Coins are spaced 1.7 units along the obstacle's forward axis.
        var direct = obs.transform.forward * interval;

        for (int i = 0; i < spawnCount; i++)
        {
            var coin = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.Coin).GetComponent<Coin>();

            // 始点に追従する
            coin.transform.position = spawnPoint + (-direct);

            if (i == 0 && Random.value < 0.2f)
            {
                // 最初のコインは特別
                coin.Activate(this, Coin.Type.Big);

                // The big coin sits 1 unit up and 0.2 to one side, with the side picked by the
                // sign of forward x; a forward x of exactly zero takes the second side.
                if (0 < obs.transform.forward.x)
                {
                    coin.StartTrack(obs, -direct * (i + 1) + Vector3.up * 1.0f - obs.transform.right * 0.2f);
                }
                else
                {
                    coin.StartTrack(obs, -direct * (i + 1) + Vector3.up * 1.0f + obs.transform.right * 0.2f);
                }
            }
            else
            {
                coin.Activate(this, type);
                // Coin i trails (i+1) spacings behind, 0.5 up. For example, i = 1 sits 3.4 units
                // back.
                coin.StartTrack(obs, -direct * (i + 1) + Vector3.up * 0.5f);
            }
            spawnPoint -= direct;
        }
    }
}
