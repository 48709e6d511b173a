/*
 * Road piece with random car traffic in its straight lane. Place reads the traffic speed from the
 * level data. On activation, if that speed is positive, a repeating spawner starts along with a
 * one-off burst of cars already on the road. Deactivation stops the spawner before the base clears
 * the road, and the vehicle mix depends on the level shown when the piece woke.
 */
using System.Collections;
using UnityEngine;

public class BilliardsCarRoad : BilliardsRoad
{
    private int currentLevel;
    protected float speedRate = 1;

    protected Coroutine obstacleCor;

    protected override void Awake()
    {
        base.Awake();
        currentLevel = Dralavel.SingletonMonoBehaviour<LevelManager>.Instance.ShownCurrentLevel;
    }

    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);
        // freeParam3 is the traffic speed multiplier; zero or below turns traffic off for this
        // piece.
        speedRate = floorInfo.freeParam3;
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        if (speedRate > 0)
        {
            obstacleCor = StartCoroutine(SpawnObstacle());
            StartCoroutine(PutFirstObstacle());
        }
    }

    protected override void OnDeactivate()
    {
        if (obstacleCor != null)
        {
            StopCoroutine(obstacleCor);
        }
        base.OnDeactivate();
    }

    protected IEnumerator SpawnObstacle()
    {
        // First car after 0.3–2 s, then one every 1.1–2.2 s at the lane's end until isCrash is
        // set.
        yield return new WaitForSeconds(Random.Range(0.3f, 2f));
        while (!isCrash)
        {
            Vector3 pos = GetMaxPos(isRightStraight, false);
            PutObstacle(pos, isRightStraight);
            yield return new WaitForSeconds(Random.Range(1.1f, 2.2f));
        }
    }

    protected IEnumerator PutFirstObstacle()
    {
        yield return null;
        yield return null;
        yield return null;
        if (speedRate > 0)
        {
            // Integer Random.Range excludes its maximum, so 1 to 3 cars are placed, one per frame.
            // Each sits 8–20 units further along Forward than the last.
            int max = Random.Range(1, 4);
            Vector3 pos = GetMaxPos(isRightStraight, false);
            for (int i = 0; i < max; i++)
            {
                pos = pos + Forward * Random.Range(8f, 20f);
                PutObstacle(pos, isRightStraight);
                yield return null;
            }
        }
    }

    private void PutObstacle(Vector3 spawnPos, bool isRight)
    {
        // Below level 30 the split is 30% taxi, 45% car, 25% bus; from level 30 it is 25% taxi,
        // 40% car, 35% bus. Every vehicle runs laneLength × 3.3.
        var rand = Random.value;
        if (currentLevel < 30)
        {
            if (rand < 0.3f)
            {
                SpawnObstacle(Dralavel.SpawnerType.Taxi, spawnPos, isRight, laneLength * 3.3f, speedRate);
            }
            else if (rand < 0.75f)
            {
                SpawnObstacle(Dralavel.SpawnerType.Car, spawnPos, isRight, laneLength * 3.3f, speedRate);
            }
            else
            {
                SpawnObstacle(Dralavel.SpawnerType.Bus, spawnPos, isRight, laneLength * 3.3f, speedRate);
            }
        }
        else
        {
            if (rand < 0.25f)
            {
                SpawnObstacle(Dralavel.SpawnerType.Taxi, spawnPos, isRight, laneLength * 3.3f, speedRate);
            }
            else if (rand < 0.65f)
            {
                SpawnObstacle(Dralavel.SpawnerType.Car, spawnPos, isRight, laneLength * 3.3f, speedRate);
            }
            else
            {
                SpawnObstacle(Dralavel.SpawnerType.Bus, spawnPos, isRight, laneLength * 3.3f, speedRate);
            }
        }
    }
}
