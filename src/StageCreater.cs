/*
 * Builds a stage as a linked chain of pooled floors. CreateStage lays a few empty lead-in floors
 * and the first rows of a LevelTable, and each CreateNextFloor call adds one more row. Once every
 * row exists, a goal and a run of empty floors follow. prevSpawnFloor is the head that new floors
 * link onto, and currentEndFloor is the oldest floor still kept; NextFloor links run between them.
 * While the player is active, a coroutine trims floors behind it every half second. The player
 * provider's events start and stop it, and reaching the goal stops it. Distances are measured in
 * total floor ids, taken from totalSpawnFloorCount.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Dralavel;
using UnityEngine;

public class StageCreater : MonoBehaviour
{
    [SerializeField] private PlayerProvider playerProvider;

    [SerializeField] [Range(1f, 6f)] private float roadWidth = 4f;
    [SerializeField] [Range(10f, 200f)] private float roadLegnth = 100f;

    /// <summary>
    /// Table rows built up front by CreateStage. The remaining rows come one at a time from
    /// CreateNextFloor.
    /// </summary>
    [SerializeField] [Range(5f, 30f)] private int firstCreateFloorCount = 10;
    /// <summary>
    /// Floors kept behind the player. A gap of twice this many triggers catch-up trimming in
    /// ThroughFloor.
    /// </summary>
    [SerializeField] [Range(1, 10)] private int afterRemoveFloorCount = 5;
    /// <summary>
    /// Empty floors placed after the goal.
    /// </summary>
    [SerializeField] [Range(5, 30)] private int afterGoalFloorCount = 20;

    /// <summary>
    /// Set by CreateStage. IsCreatedAllFloor and CreateNextFloor read it, so they need CreateStage
    /// to have run first.
    /// </summary>
    private LevelTable currentTable = null;
    /// <summary>
    /// The chain head. It is not reset between stages, so a new stage's floors continue the same
    /// chain.
    /// </summary>
    private BaseFloor prevSpawnFloor = null;
    /// <summary>
    /// The oldest kept floor. The first floor ever spawned sets it, and after that only
    /// ThroughFloor moves it forward.
    /// </summary>
    private BaseFloor currentEndFloor = null;

    /// <summary>
    /// Index of the next table row to build.
    /// </summary>
    private int currentIndex = 0;
    /// <summary>
    /// Counts every floor spawned, including lead-in and after-goal floors. Each floor receives
    /// this value as its total id.
    /// </summary>
    private int totalSpawnFloorCount = 0;

    /// <summary>
    /// Kept so that a restart or stop can end the running trimming loop before another starts.
    /// </summary>
    private Coroutine removeCor = null;

    public BaseFloor PrevSpawnFloor => prevSpawnFloor;
    public BaseFloor CurrentEndFloor => this.currentEndFloor;
    /// <summary>
    /// True once every row of the current table has been built.
    /// </summary>
    public bool IsCreatedAllFloor => currentTable.MaxFloorCount <= currentIndex;

    public float RoadWidth => this.roadWidth;
    /// <summary>
    /// World z of the goal object, set when the goal is placed.
    /// </summary>
    public float GoalPos { get; private set; }

    /// <summary>
    /// Ties trimming to the player's lifecycle. It starts on activate and reactivate, and stops on
    /// deactivate and at the goal.
    /// </summary>
    private void Awake()
    {
        this.playerProvider.onActivateAction += () => { this.ActivateRemoveFloor(); };
        this.playerProvider.onDeactivateAction += (a,b) => { this.DeactivateRemoveFloor(); };
        this.playerProvider.onReactivateAction += () => { this.ActivateRemoveFloor(); };
        GameManager manager = Dralavel.SingletonMonoBehaviour<GameManager>.Instance;
        manager.OnGoal += () =>
        {
            this.DeactivateRemoveFloor();
        };
    }

    /// <summary>
    /// Prepends empty floors with negative numbers so that the first table row is floor 0. That
    /// means six floors (-6 to -1) for the very first stage, and two when a chain already exists.
    /// Then it builds up to firstCreateFloorCount rows. For example, a 7-row table with the default
    /// 10 builds all 7 rows at once.
    /// </summary>
    public void CreateStage(LevelTable targetTable)
    {
        this.currentIndex = 0;
        this.currentTable = targetTable;
        int firstCreateMax = Mathf.Min(this.currentTable.MaxFloorCount, this.firstCreateFloorCount);

        int count = 2;
        if (prevSpawnFloor == null)
        {
            // 最初だけ
            count = 6;
        }
        for (int i = 0; i < count; i++)
        {
            this.CreateFloor(new LevelTable.Floor(LineType.None, 0), -count + i);
        }

        this.currentIndex = 0;
        while (this.currentIndex < firstCreateMax)
        {
            this.CreateFloor(this.currentTable.floorList[this.currentIndex], this.currentIndex);
            this.currentIndex++;
        }

        // Equal counts also land here. When every row is already built, CreateNextFloor would find
        // nothing left to do, so the goal must be placed now.
        if (this.currentTable.MaxFloorCount <= this.firstCreateFloorCount)
        {
            this.CreateGoal();
            this.CreateFloorAfterGoal();
        }
    }

    /// <summary>
    /// Maps the row's line type to a pool type, spawns that floor, initialises it against the
    /// previous head and makes it the new head. Signal and Building rows both use the
    /// building-space pool. A line type not listed keeps SpawnerType.Null.
    /// </summary>
    private void CreateFloor(LevelTable.Floor floorInfo, int floorNum)
    {
        BaseFloor newFloor = null;
        SpawnerType spawnerType = SpawnerType.Null;

        switch (floorInfo.lineType)
        {
            case LineType.None:
                {
                    spawnerType = SpawnerType.AirSpace;
                }
                break;
            case LineType.Road:
                {
                    spawnerType = SpawnerType.Road;
                }
                break;
            case LineType.Signal:
                {
                    spawnerType = SpawnerType.BuildingSpace;
                }
                break;
            case LineType.Train:
                {
                    spawnerType = SpawnerType.TrainRoad;
                }
                break;
            case LineType.Building:
                {
                    spawnerType = SpawnerType.BuildingSpace;
                }
                break;
            case LineType.Cliff:
                {
                    spawnerType = SpawnerType.Cliff;
                }
                break;
            case LineType.River:
                {
                    spawnerType = SpawnerType.River;
                }
                break;
            case LineType.Billiards:
                {
                    spawnerType = SpawnerType.BilliardsRoad;
                }
                break;
            case LineType.TrainBilliards:
                {
                    spawnerType = SpawnerType.BilliardsTrainRoad;
                }
                break;
            case LineType.ThreeLine:
                {
                    spawnerType = SpawnerType.ThreeLineRoad;
                }
                break;
            case LineType.Horizontal:
                {
                    spawnerType = SpawnerType.HorizontalRoad;
                }
                break;
            case LineType.Tutorial_start:
                {
                    spawnerType = SpawnerType.Tutorial_start;
                }
                break;
            case LineType.Tutorial_end:
                {
                    spawnerType = SpawnerType.Tutorial_end;
                }
                break;
            case LineType.RoundAbout:
                {
                    spawnerType = SpawnerType.Roundabout;
                }
                break;
            case LineType.Bridge:
                {
                    spawnerType = SpawnerType.Bridge;
                }
                break;
            case LineType.Highway:
                {
                    spawnerType = SpawnerType.Highway;
                }
                break;
            default:
                break;
        }
        newFloor = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(spawnerType).GetComponent<BaseFloor>();
        // A signal row gets a traffic light only when the next table row is a road. Both callers
        // build row currentIndex, so currentIndex + 1 is the row after this one.
        if (floorInfo.lineType == LineType.Signal)
        {
            // 横が道だったら信号機設置
            if (currentIndex + 1 < currentTable.MaxFloorCount)
            {
                LevelTable.Floor nextFloor = this.currentTable.floorList[currentIndex + 1];
                if (nextFloor.lineType == LineType.Road)
                {
                    newFloor.GetComponent<AirSpace>().PutTrafficSignal();
                }
            }
        }
        // prevSpawnFloor still holds the old head here. It is linked forward to the new floor and
        // only then replaced by it.
        newFloor.Init(prevSpawnFloor, floorInfo, this.roadLegnth, this.roadWidth, floorNum, totalSpawnFloorCount);

        if (prevSpawnFloor != null)
        {
            prevSpawnFloor.SetNextFloor(newFloor);
        }
        prevSpawnFloor = newFloor;

        // Only the first floor ever spawned sets the tail.
        if (currentEndFloor == null)
        {
            currentEndFloor = newFloor;
        }

        // Incremented after Init, so the first floor spawned gets total id 0.
        totalSpawnFloorCount++;
    }

    /// <summary>
    /// All after-goal floors share floor number -10, but each still gets the next total id.
    /// </summary>
    private void CreateFloorAfterGoal()
    {
        for (int i = 0; i < this.afterGoalFloorCount; i++)
        {
            this.CreateFloor(new LevelTable.Floor(LineType.None, 0), -10);
        }
    }

    /// <summary>
    /// Builds one row. If that was the last row, it immediately adds the goal and the after-goal
    /// floors. Calls after that do nothing.
    /// </summary>
    public void CreateNextFloor()
    {
        if (!IsCreatedAllFloor)
        {
            this.CreateFloor(this.currentTable.floorList[this.currentIndex], this.currentIndex);
            this.currentIndex++;
            if (IsCreatedAllFloor)
            {
                this.CreateGoal();
                this.CreateFloorAfterGoal();
            }
        }
    }

    /// <summary>
    /// The goal is initialised after the last floor and numbered with the row count. It is not
    /// linked into the chain and does not advance totalSpawnFloorCount, so the after-goal floors
    /// continue from the last row.
    /// </summary>
    private void CreateGoal()
    {
        Transform goalTransform = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.Goal);
        goalTransform.GetComponent<Goal>().Init(this.prevSpawnFloor, new LevelTable.Floor(LineType.None, 0), this.roadLegnth, this.roadWidth, this.currentTable.floorList.Count, totalSpawnFloorCount);
        GoalPos = goalTransform.transform.position.z;
    }

    /// <summary>
    /// Returns a forward-facing MeshInfo whose edges lie half the width to each side. For example,
    /// width 4 puts them at x ±2 from position.
    /// </summary>
    private MeshInfo GetMeshInfo(Vector3 position, float width)
    {
        MeshInfo meshInfo = new MeshInfo(position, Vector3.forward);
        float harfWidth = width * 0.5f;
        meshInfo.SetMeshWidth(position + (Vector3.right * harfWidth), position + (Vector3.left * harfWidth));
        return meshInfo;
    }

    /// <summary>
    /// Stops any earlier trimming loop, then starts a new one.
    /// </summary>
    private void ActivateRemoveFloor()
    {
        if (removeCor != null)
        {
            StopCoroutine(this.removeCor);
        }
        this.removeCor = StartCoroutine(RemoveNeedlessFloor());
    }

    private void DeactivateRemoveFloor()
    {
        if (removeCor != null)
        {
            StopCoroutine(this.removeCor);
        }
    }

    /// <summary>
    /// Every 0.5 s, while the player is Ignore (waiting after Init or a revive) or Operational, trims floors up to the player's
    /// current floor. The loop ends on its own once the player leaves those states.
    /// </summary>
    private IEnumerator RemoveNeedlessFloor()
    {
        WaitForSeconds duration = new WaitForSeconds(0.5f);
        while (this.playerProvider.MyState == ActorState.State.Operational
           || this.playerProvider.MyState == ActorState.State.Ignore)
        {
            yield return duration;
            this.ThroughFloor(this.playerProvider.CurrentFloor.TotalFloorId);
        }
    }

    /// <summary>
    /// length is how many total ids the tail lags behind the player's floor. At twice the keep
    /// count or more, floors are dropped in a loop until the gap falls below the keep count.
    /// Between once and twice, one floor is dropped per call. With the default 5, a gap of 12 is
    /// cut to 4, while a gap of 7 drops one floor and leaves 6.
    /// </summary>
    private void ThroughFloor(int nowTotalFloorId)
    {
        int length = nowTotalFloorId - this.currentEndFloor.TotalFloorId;
        if (afterRemoveFloorCount * 2 <= length)
        {
            while (afterRemoveFloorCount <= length)
            {
                // Stops at the chain head so the tail never moves past the newest floor.
                if (currentEndFloor.NextFloor == null)
                {
                    break;
                }
                BaseFloor newEndFloor = currentEndFloor.NextFloor;
                if (currentEndFloor != null)
                {
                    currentEndFloor.Deactivate();
                }
                currentEndFloor = newEndFloor;
                length = nowTotalFloorId - this.currentEndFloor.TotalFloorId;
            }
        }
        else if (afterRemoveFloorCount <= length)
        {
            BaseFloor newEndFloor = currentEndFloor.NextFloor;
            if (currentEndFloor != null)
            {
                currentEndFloor.Deactivate();
            }
            currentEndFloor = newEndFloor;
        }
    }
}
