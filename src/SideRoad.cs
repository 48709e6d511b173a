/*
 * Runs traffic on a side road next to a floor. After Activate it places a few obstacles at once,
 * then keeps spawning cars, taxis and buses at alternating ends of the road at a fixed interval
 * until it is deactivated or crashed. Spawn points come from GetMaxPos, which offsets the floor's
 * center by half the road length and a quarter of its width, so the two directions travel in
 * separate lanes. Each obstacle is pulled from ObjectPutter, turned to face along the road, given
 * this road's speed rate and passed to the floor's gimmick if one exists. Subclasses can change
 * coloring, spawning and spawn positions through the virtual members.
 */
using Dralavel;
using System;
using System.Collections;
using UnityEngine;

public class SideRoad : BaseSide
{
    [SerializeField]
    private Renderer sideFloor;

    /// <summary>
    /// Drawn at random on each activation, so parallel roads move their traffic at different
    /// speeds.
    /// </summary>
    protected float speedRate = 0;
    protected bool isCrash;
    private BaseFloor myFloor;
    private int currentLevel;

    private Vector3 centerPos;
    protected Coroutine obstacleCor;

    protected virtual void UpdateSideRoadColor()
    {
        if (sideFloor == null)
            return;

        // Assigns the shared material, so the renderer uses whatever side-road material the
        // environment provides at activation.
        sideFloor.sharedMaterial = EnvironmentManager.Instance.SideRoadMat;
    }

    public virtual void Activate(BaseFloor floor, Func<float> spawnInterval)
    {
        // Read once here; PutObstacle's vehicle mix depends on it for the rest of this activation.
        currentLevel = LevelManager.Instance.CurrentLevel;
        myFloor = floor;

        Activate();
        isCrash = false;
        // Uniform between 0.7 and 1.4; a random value of 0.5 gives 1.05.
        speedRate = Mathf.Lerp(0.7f, 1.4f, UnityEngine.Random.value);

        // Both coroutines yield before calling GetMaxPos, so centerPos, set on the next line, is
        // in place by the time they use it.
        obstacleCor = StartCoroutine(SpawnObstacle(spawnInterval));
        centerPos = sideFloor.transform.position;
        StartCoroutine(PutFirstObstacle());
        UpdateSideRoadColor();
    }

    public void UpdateSpeedRate(float rate)
    {
        speedRate = rate;
    }

    protected override void OnDeactivate()
    {
        // Stops spawning before the base deactivation runs.
        if (obstacleCor != null)
            StopCoroutine(obstacleCor);

        base.OnDeactivate();
    }

    public void UpdateSpawnInterval(Func<float> interval)
    {
        // The interval function is read only when SpawnObstacle starts, so a new interval takes
        // effect only by restarting the coroutine.
        if (obstacleCor != null)
            StopCoroutine(obstacleCor);

        obstacleCor = StartCoroutine(SpawnObstacle(interval));
    }

    protected virtual IEnumerator SpawnObstacle(Func<float> interval)
    {
        // The interval is evaluated once, and the same wait object is reused for every spawn in
        // this run.
        var duration = new WaitForSeconds(interval.Invoke());
        // A random start delay keeps several roads from spawning in step.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f, 2.0f));

        while (true)
        {
            var pos = GetMaxPos(false);
            PutObstacle(pos, false);
            yield return duration;

            pos = GetMaxPos(true);
            PutObstacle(pos, true);
            yield return duration;
        }
    }

    private IEnumerator PutFirstObstacle()
    {
        yield return null;

        bool isLeft = false;
        // Random.Range with int bounds excludes the upper bound, so each end gets 0 to 2
        // obstacles.
        int max = UnityEngine.Random.Range(0, 3);

        var pos = GetMaxPos(false);
        for (int i = 0; i < max; i++)
        {
            // Each extra obstacle is placed 7 to 20 units further in from the left end, spacing
            // out the starting traffic.
            pos.x += UnityEngine.Random.Range(7f, 20f);
            PutObstacle(pos, isLeft);
            yield return null;
        }

        isLeft = true;
        max = UnityEngine.Random.Range(0, 3);

        pos = GetMaxPos(true);
        for (int i = 0; i < max; i++)
        {
            // At the right end, positions step back toward the center instead.
            pos.x -= UnityEngine.Random.Range(7f, 20f);
            PutObstacle(pos, isLeft);
            yield return null;
        }
    }

    protected void PutObstacle(Vector3 spawnPos, bool isRightLane)
    {
        var lottery = UnityEngine.Random.value;

        // Below level 30 the mix is 30% taxi, 45% car and 25% bus; from level 30 on it is 25%
        // taxi, 40% car and 35% bus.
        if (currentLevel < 30)
        {
            if (lottery < 0.3f)
            {
                SpawnObstacle(SpawnerType.Taxi, spawnPos, isRightLane, speedRate);
            }
            else if (lottery < 0.75f)
            {
                SpawnObstacle(SpawnerType.Car, spawnPos, isRightLane, speedRate);
            }
            else
            {
                SpawnObstacle(SpawnerType.Bus, spawnPos, isRightLane, speedRate);
            }
        }
        else
        {
            if (lottery < 0.25f)
            {
                SpawnObstacle(SpawnerType.Taxi, spawnPos, isRightLane, speedRate);
            }
            else if (lottery < 0.65f)
            {
                SpawnObstacle(SpawnerType.Car, spawnPos, isRightLane, speedRate);
            }
            else
            {
                SpawnObstacle(SpawnerType.Bus, spawnPos, isRightLane, speedRate);
            }
        }
    }

    public override void OnCrash()
    {
        // The flag makes any repeated crash call do nothing.
        if (!isCrash)
        {
            isCrash = true;
            if (obstacleCor != null)
                StopCoroutine(obstacleCor);
        }
    }

    protected void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRightLane, float speedRate = 1f)
    {
        var obstacle = ObjectPutter.Instance.PutObject(type).GetComponent<Obstacle>();
        var rot = Vector3.up * 90;

        // Vehicles in the right lane face the opposite way: -90 instead of 90 degrees about up.
        if (isRightLane)
            rot *= -1;

        obstacle.MoveWorldPos(spawnPos);
        obstacle.UpdateWorldRotation(rot);
        obstacle.Init(myFloor, myFloor.RoadLength, speedRate);

        if (myFloor.MyFloorInfo.myGimmick != null)
        {
            myFloor.MyFloorInfo.myGimmick.OnSpawnObstacle(obstacle);
        }
    }

    protected virtual Vector3 GetMaxPos(bool isRight, bool isShift = true)
    {
        // Raised 0.02 units, just above the floor surface.
        var pos = centerPos + Vector3.up * 0.02f;

        if (isRight)
        {
            // With a road length of 100, the spawn point sits 50 units right of center.
            pos += (Vector3.right) * myFloor.RoadLength * 0.5f;

            // The lane shift is rotated by the floor's slope so it follows the tilted surface;
            // right spawns shift back and left ones shift forward.
            if (isShift)
                pos += Quaternion.Euler(myFloor.SlopeAngle, 0, 0) * Vector3.back * myFloor.RoadWidth * 0.25f;
        }
        else
        {
            pos += (Vector3.left) * myFloor.RoadLength * 0.5f;

            if (isShift)
                pos += Quaternion.Euler(myFloor.SlopeAngle, 0, 0) * Vector3.forward * myFloor.RoadWidth * 0.25f;
        }

        return pos;
    }
}
