/*
 * A railway crossing beside a floor segment. Activate(BaseFloor) stores the floor, picks a random
 * train direction and starts the crossing alarm. SpawnTrain places a train from the ObjectPutter
 * pool beyond the road end and gives it a travel distance. The floor must be set before
 * SpawnTrain, because both the position and the spawn rely on myFloor. A crash stops the alarm
 * once per activation.
 */
using System;
using UnityEngine;
using Dralavel;

public class RailRoad : BaseSide, ITrainRoad
{
    private BaseFloor myFloor = null;
    private CrossingAlarm alarm = null;
    private Train train = null;

    private Coroutine cor = null;

    private bool isRight;
    private bool isCrash;

    override protected void Awake()
    {
        base.Awake();

        alarm = GetComponentInChildren<CrossingAlarm>();
    }

    public void Activate(BaseFloor floor)
    {
        myFloor = floor;
        Activate();
        // Each activation picks the side trains come from with even odds.
        isRight = UnityEngine.Random.value < 0.5f;

        alarm.Activate();
        isCrash = false;
    }

    protected override void OnDeactivate()
    {
        alarm.Deactivate();

        base.OnDeactivate();
    }

	/// <summary>
	/// 車の呼び出し
	/// </summary>
    public void SpawnTrain()
    {
        // With isShift false the start is the road end on the chosen side with no lane offset. It
        // is pushed another half road length outward. E.g. RoadLength 10, MyWorldPos.x 0, right: x
        // = 5 + 5 = 10, distance = |10 - 0| * 2 = 20.
        var pos = GetMaxPos(isRight, false);
        float distance;
        if (isRight)
        {
            pos.x += myFloor.RoadLength * 0.5f;
            distance = Mathf.Abs(pos.x - MyWorldPos.x) * 2;
        }
        else
        {
            pos.x -= myFloor.RoadLength * 0.5f;
            distance = Mathf.Abs(pos.x - MyWorldPos.x) * 2;
        }
        SpawnObstacle(SpawnerType.Train, pos, isRight, distance);
    }

    protected virtual void SpawnObstacle(SpawnerType type, Vector3 spawnPos,
                                            bool isRightLane, float distance, float speedRate = 1)
    {
        var obstacle = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject
                                                    (type).GetComponent<Obstacle>();
        // Trains from the right face -90 degrees about Y, others +90.
        var rot = Vector3.up * 90;
        if (isRightLane)
        {
            rot *= -1;
        }

        obstacle.MoveWorldPos(spawnPos);
        obstacle.UpdateWorldRotation(rot);
        obstacle.Init(myFloor, distance, speedRate);

        // The floor's gimmick, when present, is told about every spawned obstacle.
        if (myFloor.MyFloorInfo.myGimmick != null)
        {
            myFloor.MyFloorInfo.myGimmick.OnSpawnObstacle(obstacle);
        }
    }

    protected virtual Vector3 GetMaxPos(bool isRight, bool isShift = true)
    {
        var spawnPos = MyWorldPos + Vector3.up * 0.02f;
        if (isRight)
        {
            spawnPos += Vector3.right * myFloor.RoadLength * 0.5f;
            if (isShift)
            {
                // The lane offset is a quarter road width, tilted by the floor's slope so it
                // follows the road surface.
                spawnPos += Quaternion.Euler(myFloor.SlopeAngle, 0, 0) * Vector3.back * myFloor.RoadWidth * 0.25f;
            }
        }
        else
        {
            spawnPos += Vector3.left * myFloor.RoadLength * 0.5f;
            if (isShift)
            {
                spawnPos += Quaternion.Euler(myFloor.SlopeAngle, 0, 0) * Vector3.forward * myFloor.RoadWidth * 0.25f;
            }
        }

        return spawnPos;
    }

    public override void OnCrash()
    {
        // The isCrash guard makes repeated crashes stop the alarm only once until Activate resets
        // it.
        if (isCrash)return;
        isCrash = true;
        alarm.StopAlart();
    }
}
