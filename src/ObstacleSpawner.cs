/*
 * Feeds traffic into one floor's lane. After activation, a coroutine spawns a random car type at
 * this transform on a random or supplied interval, and a few starting cars can also be placed
 * ahead along the lane. Each car comes from ObjectPutter, faces along the spawner and is
 * initialised with the owning floor, a 33-unit travel limit and the speed rate. OnCrash stops the
 * loop until Deactivate hands the spawner back to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class ObstacleSpawner : MonoBehaviour
{

    private BaseFloor owner;
    private Coroutine obstacleCor;

    /// <summary>
    /// Shown level, read once in Awake; it sets the car mix in Spawn.
    /// </summary>
    private int currentLevel;

    /// <summary>
    /// Set in OnCrash, which stops the loop; Deactivate clears it for the next use from the pool.
    /// </summary>
    private bool isCrash;

    private float speedRate = 1f;

    private float laneLength = 10;
    private void Awake()
    {
        currentLevel = SingletonMonoBehaviour<LevelManager>.Instance.ShownCurrentLevel;
    }
    public void Activate(BaseFloor owner, float speedRate, bool putFirstObstacle = true)
    {
        this.owner = owner;
        this.speedRate = speedRate;
        // Default interval: a fresh random wait of 1.1 to 2.2 s after each car.
        obstacleCor = StartCoroutine(SpawnObstacle(() => { return Random.Range(1.1f, 2.2f); }));

        if (putFirstObstacle)
        {
            StartCoroutine(PutFirstObstacle());
        }
    }
    public void Activate(BaseFloor owner, float speedRate, System.Func<float> interval, bool putFirstObstacle = true)
    {
        this.owner = owner;
        this.speedRate = speedRate;
        obstacleCor = StartCoroutine(SpawnObstacle(interval));

        if (putFirstObstacle)
        {
            StartCoroutine(PutFirstObstacle());
        }
    }
    /// <summary>
    /// Stops the spawn loop and hands the spawner back to the pool.
    /// </summary>
    public void Deactivate()
    {
        if (obstacleCor != null)
        {
            StopCoroutine(obstacleCor);
        }
        isCrash = false;
        gameObject.SetActive(false);
    }
    IEnumerator SpawnObstacle(System.Func<float> interval)
    {
        // Random start delay of 0.3 to 2 s, which staggers spawners activated in the same frame.
        yield return new WaitForSeconds(Random.Range(0.3f, 2f));
        while (!isCrash)
        {
            Spawn(transform.position);

            yield return new WaitForSeconds(interval());
        }
    }
    /// <summary>
    /// Waits three frames, then places 1 to 3 cars (the integer Random.Range excludes 4), each 8 to
    /// 20 units further ahead than the last.
    /// </summary>
    IEnumerator PutFirstObstacle()
    {
        for (int i = 0; i < 3; i++)
        {
            yield return null;
        }

        var max = Random.Range(1, 4);
        var pos = transform.position;
        for (int i = 0; i < max; i++)
        {
            pos += transform.forward * Random.Range(8f, 20f);
            Spawn(pos);
            yield return null;
        }
    }
    /// <summary>
    /// Below shown level 30 the mix is taxi 30%, car 45% and bus 25%; from level 30 on it is taxi
    /// 25%, car 40% and bus 35%. A roll of 0.5 gives a car in both cases.
    /// </summary>
    private void Spawn(Vector3 spawnPos)
    {
        var value = Random.value;
        if (currentLevel < 30)
        {
            if (value < 0.3f)
            {
                Spawn(SpawnerType.Taxi, spawnPos);
                return;
            }
            else if (value < 0.75f)
            {
                Spawn(SpawnerType.Car, spawnPos);
                return;
            }
            else
            {
                Spawn(SpawnerType.Bus, spawnPos);
                return;
            }
        }
        else
        {
            if (value < 0.25f)
            {
                Spawn(SpawnerType.Taxi, spawnPos);
                return;
            }
            else if (value < 0.65f)
            {
                Spawn(SpawnerType.Car, spawnPos);
                return;
            }
            else
            {
                Spawn(SpawnerType.Bus, spawnPos);
                return;
            }
        }
    }

    private void Spawn(SpawnerType type, Vector3 spawnPos)
    {
        var obstacle = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type).GetComponent<Obstacle>();
        obstacle.MoveWorldPos(spawnPos);
        obstacle.transform.forward = transform.forward;
        // Travel limit is laneLength × 3.3, which is 33 units.
        obstacle.Init(this.owner, laneLength * 3.3f,speedRate);
    }

    public void OnCrash()
    {
        if(!isCrash)
        {
            isCrash = true;
            if (obstacleCor!=null)
            {
                this.StopCoroutine(obstacleCor);
            }
        }
    }

}
