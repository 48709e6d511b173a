/*
 * Base for a road piece that lays itself out after the previous piece and tracks whether the
 * player has passed it. Init stores the level data and calls Place. Place sets the position and
 * rotation from PrevFloor's EndPos, slope and horizontal angle, and may build a curved filler
 * mesh. The next piece then reads this piece's EndPos, so pieces must be initialised in track
 * order. The player logic can call UpdateForward to steer and IsReached to detect passing;
 * IsReached measures against NextFloor once SetNextFloor has linked it. Obstacles come from the
 * ObjectPutter pool and are found again by box queries so they can be deactivated with the floor.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dralavel;
using UnityEngine;

public abstract class BaseFloor : MapObject
{
    public float RoadLength { get { return roadLength; } }
    public float RoadWidth { get { return roadWidth; } }
    public int SlopeAngle { get { return slopeAngle; } }
    public int HorizontalAngle { get { return horizontalAngle; } }
    public LevelTable.Floor MyFloorInfo { get { return myFloorInfo; } }
    public BaseFloor PrevFloor { get; private set; }
    public BaseFloor NextFloor { get; private set; }
    /// <summary>
    /// Point the next piece is measured from. It is set to the final position at the end of Place,
    /// or to the current position by SetParameter.
    /// </summary>
    public Vector3 EndPos { get; protected set; }
    [SerializeField, ReadOnly]
    private int floorId;
    public int FloorId
    {
        get { return floorId; }
        set { floorId = value; }
    }
    [SerializeField, ReadOnly]
    private int totalFloorId;
    public int TotalFloorId
    {
        get { return totalFloorId; }
        set { totalFloorId = value; }
    }
    public bool IsPassed { get; private set; }
    /// <summary>
    /// Smallest player distance IsReached has seen so far. Init sets it to 99999 so the first
    /// measured distance is always smaller.
    /// </summary>
    [HideInInspector]
    public float prevDiff;
    protected float roadLength, roadWidth;
    protected int slopeAngle, horizontalAngle;
    protected LevelTable.Floor myFloorInfo;

    /// <summary>
    /// Stores the piece data and takes EndPos from the current position without moving or rotating
    /// anything. Ids, IsPassed, prevDiff and NextFloor are left as they were.
    /// </summary>
    public void SetParameter(BaseFloor prevFloor, LevelTable.Floor floorInfo, float _roadLength, float _roadWidth)
    {
        PrevFloor = prevFloor;
        roadLength = _roadLength;
        roadWidth = _roadWidth;
        myFloorInfo = floorInfo;
        slopeAngle = floorInfo.slopeAngle;
        horizontalAngle = floorInfo.horizontalAngle;

        EndPos = MyWorldPos;
    }

    /// <summary>
    /// NextFloor is cleared so a pooled piece does not keep the link from its last use. The gimmick
    /// is prepared only after Place, so it sees the final position and rotation.
    /// </summary>
    public virtual void Init(BaseFloor prevFloor, LevelTable.Floor floorInfo, float _roadLength, float _roadWidth, int floorNum, int totalFloorNum)
    {
        if (NextFloor != null)
        {
            NextFloor = null;
        }
        prevDiff = 99999f;
        PrevFloor = prevFloor;
        roadLength = _roadLength;
        roadWidth = _roadWidth;
        myFloorInfo = floorInfo;
        slopeAngle = floorInfo.slopeAngle;
        horizontalAngle = floorInfo.horizontalAngle;
        FloorId = floorNum;
        TotalFloorId = totalFloorNum;
        IsPassed = false;

        Place(floorInfo);

        if (floorInfo.myGimmick != null)
        {
            floorInfo.myGimmick.Prepare(this);
        }
    }

    protected virtual void Place(LevelTable.Floor floorInfo)
    {
        float halfWidth = roadWidth * 0.5f;
        Vector3 nextPos = Vector3.zero;
        if (PrevFloor == null)
        {
            // The first piece has no predecessor and starts three road widths behind the world
            // origin.
            nextPos = Vector3.back * roadWidth * 3;
        }
        else
        {
            // Each half-width is tilted by its own piece's slope, so the pieces meet at their
            // shared edge. Example: with roadWidth 4 and both slopes 0, diffVec is
            // (0,0,2)+(0,0,2), which puts the centres exactly one width apart.
            Vector3 diffVec =  Quaternion.Euler(PrevFloor.SlopeAngle, 0, 0) * Vector3.forward * halfWidth + Quaternion.Euler(slopeAngle, 0, 0) * Vector3.forward * halfWidth;
            nextPos = PrevFloor.EndPos + diffVec;
        }
        MoveWorldPos(nextPos);
        UpdateLocalRotation(Vector3.right * slopeAngle);

        if (PrevFloor != null)
        {
            // On a turn, or right after one, the piece is first laid straight along the previous
            // forward one width ahead, then swung to its new heading.
            if (horizontalAngle != 0 || PrevFloor.HorizontalAngle != 0)
            {
                transform.forward = PrevFloor.Forward;
                MoveWorldPos(PrevFloor.EndPos + (Forward * roadWidth));
                int angle = horizontalAngle - PrevFloor.HorizontalAngle;
                if (angle != 0)
                {
                    // The pivot is a back corner of this square cell. Euler 135 turns forward
                    // (0,0,1) into (0.71,0,-0.71); times w/2·√2 this gives (w/2,0,-w/2) from the
                    // centre. A positive angle pivots on that corner, and zero or negative on the
                    // 225° corner, so the edge on that side stays joined.
                    Vector3 rotateAxis = MyWorldPos + Quaternion.Euler(0, 135 + (angle <= 0 ? 90 : 0), 0) * PrevFloor.Forward * (roadWidth * 0.5f) * Mathf.Sqrt(2);
                    transform.RotateAround(rotateAxis, Vector3.up, angle);
                }
                // The slope change is a tilt about the centre of the back edge, around the piece's
                // own right axis. The back edge stays put while the front lifts or drops.
                MyTrans.RotateAround(MyWorldPos - (Forward * halfWidth), MyTrans.right, slopeAngle - PrevFloor.SlopeAngle);
                if (angle != 0)
                {
                    // A generated mesh covers the wedge that opens between the two pieces on a
                    // turn.
                    PutFiller(angle > 0);
                }
            }
        }

        // Translate works in local space by default, so step raises the piece along its own up
        // axis. EndPos is read afterwards, so the next piece inherits the raise.
        transform.Translate(Vector3.up * floorInfo.step);
        EndPos = MyWorldPos;
    }

    public virtual void SetNextFloor(BaseFloor nextFloor)
    {
        NextFloor = nextFloor;
    }

	/// <summary>
	/// Vector3.Lerp clamps its factor. With interval 0.1 the player turns 40% of the way toward
	/// this piece's forward; from interval 0.25 upward it snaps fully.
	/// </summary>
	public virtual Vector3 UpdateForward(float interval, Transform playerTrans)
    {
        return Vector3.Lerp(playerTrans.forward, transform.forward, interval * 4);
    }

    /// <summary>
    /// The target is NextFloor's centre, or this one's if unlinked, pushed half a width forward.
    /// While the distance shrinks or holds, it returns false. Only when the distance grows does it
    /// test z: with target z 10 and width 4, the player must be past z 8. A growing distance does
    /// not raise prevDiff, so it stays at the minimum.
    /// </summary>
    public virtual bool IsReached(Transform playerTrans)
    {
        Vector3 targetPos = NextFloor != null ? NextFloor.MyWorldPos : MyWorldPos; 

        float diff = (targetPos - (-Forward * roadWidth * 0.5f) - playerTrans.position).magnitude;
        if (diff < prevDiff)
        {
            prevDiff = diff;
            return false;
        }
        else if (diff == prevDiff)
        {
            return false;
        }

        float reachZ = targetPos.z - (roadWidth * 0.5f);
        float distZ = reachZ - playerTrans.position.z;
        if (distZ >= 0)
        {
            return false;
        }
        return true;
    }

    public virtual void Passed()
    {
        IsPassed = true;
    }

    public virtual void Reached(Transform playerTrans)
    {
    }

    public virtual void OnCrash()
    {
    }

    protected override void OnDeactivate()
    {
        // Obstacles left on the road go back to the pool along with the floor.
        MapObject[] currentUsingObs = GetObstaclesOnRoad();
        for (int i = 0; i < currentUsingObs.Length; i++)
        {
            currentUsingObs[i].Deactivate();
        }
    }

    protected virtual MapObject[] GetObstaclesOnRoad()
    {
        Vector3 pos = MyWorldPos;
        // Box query centred on the floor with size (roadLength/2, 3, roadWidth/2 - 0.1). Each hit
        // must carry a MapModel, and anything with a Train component is left alone.
        Vector3 size = new Vector3(roadLength / 2f, 3f, roadWidth / 2f - 0.1f);
        int mask = LayerMask.GetMask("Obstacle");
        var objs = ObjectSearcher.GetObject(ObjectSearcher.Form.Box, pos, size, mask).Select(n => n.GetComponent<MapModel>().MapObj);
        return objs.Where(n => n.GetComponent<Train>() == null).ToArray();
    }

    /// <summary>
    /// Returns a point at one end of the road along world x, half of roadLength from the centre and
    /// 0.02 up. With isShift it also moves a quarter width back (right end) or forward (left end)
    /// along the slope, so the two ends sit in opposite lanes.
    /// </summary>
    protected virtual Vector3 GetMaxPos(bool isRight, bool isShift = true)
    {
        Vector3 pos = MyWorldPos + Vector3.up * 0.02f;
        if (isRight)
        {
            pos += Vector3.right * roadLength * 0.5f;
            if (isShift)
            {
                pos += Quaternion.Euler(slopeAngle, 0, 0) * Vector3.back * roadWidth * 0.25f;
            }
        }
        else
        {
            pos += Vector3.left * roadLength * 0.5f;
            if (isShift)
            {
                pos += Quaternion.Euler(slopeAngle, 0, 0) * Vector3.forward * roadWidth * 0.25f;
            }
        }
        return pos;
    }

    /// <summary>
    /// Takes an obstacle from the pool and turns it 90° about Y for the left lane or -90° for the
    /// right lane, so the lanes face opposite ways. Its distance is roadLength, and the floor's
    /// gimmick, if any, is then told about it.
    /// </summary>
    protected void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRightLane, float speedRate = 1)
    {
        Obstacle newObs = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type).GetComponent<Obstacle>();
        Vector3 rotate = Vector3.up * 90;
        if (isRightLane)
        {
            rotate *= -1;
        }
        newObs.MoveWorldPos(spawnPos);
        newObs.UpdateWorldRotation(rotate);
        newObs.Init(this, roadLength, speedRate);
        if (myFloorInfo.myGimmick != null)
        {
            myFloorInfo.myGimmick.OnSpawnObstacle(newObs);
        }
    }

    /// <summary>
    /// Same as above, except the caller chooses the distance passed to the obstacle.
    /// </summary>
    protected virtual void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRightLane, float distance, float speedRate = 1)
    {
        Obstacle newObs = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type).GetComponent<Obstacle>();
        Vector3 rotate = Vector3.up * 90;
        if (isRightLane)
        {
            rotate *= -1;
        }
        newObs.MoveWorldPos(spawnPos);
        newObs.UpdateWorldRotation(rotate);
        newObs.Init(this, distance, speedRate);
        if (myFloorInfo.myGimmick != null)
        {
            myFloorInfo.myGimmick.OnSpawnObstacle(newObs);
        }
    }

    /// <summary>
    /// Waits three frames, then deactivates every obstacle, triggers included, inside a box around
    /// the floor turned by rotateAngle about Y. The box is 1.2 × width wide, 20 high and 600 long,
    /// and each hit must have a MapModel.
    /// </summary>
    protected IEnumerator ClearObstacle(float width, int rotateAngle)
    {
        yield return null;
        yield return null;
        yield return null;
        Collider[] colls = Physics.OverlapBox(transform.position, new Vector3(width * 0.6f, 10, 300), Quaternion.Euler(Vector3.up * rotateAngle), LayerMask.GetMask("Obstacle"), QueryTriggerInteraction.Collide);
        if (colls != null && colls.Length > 0)
        {
            int l = colls.Length;
            for (int i = 0; i < l; i++)
            {
                colls[i].GetComponent<MapModel>().MapObj.Deactivate();
            }
        }
    }

    protected virtual void UpdateCenterColor()
    {
    }

    protected virtual void PutFiller(bool isClockwise)
    {
        // Builds a curved strip from the previous piece's front edge to this piece's back edge.
        // Corner points lie w/2·√2 from each centre at 45° steps. All are taken relative to
        // offsetPos, the previous front corner on the turning side, and the mesh object is placed
        // there at the end.
        Vector3 offsetPos = PrevFloor.EndPos + Quaternion.Euler(0, isClockwise ? 45 : -45, 0) * PrevFloor.Forward * (roadWidth * 0.5f) * Mathf.Sqrt(2);

        Vector3 leftVec = PrevFloor.EndPos + Quaternion.Euler(0, 45, 0) * PrevFloor.Forward * (roadWidth * 0.5f) * Mathf.Sqrt(2) - offsetPos;
        Vector3 rightVec = PrevFloor.EndPos + Quaternion.Euler(0, -45, 0) * PrevFloor.Forward * (roadWidth * 0.5f) * Mathf.Sqrt(2) - offsetPos;
        Vector3 leftStraightVec = MyWorldPos + Quaternion.Euler(0, 135, 0) * Forward * (roadWidth * 0.5f) * Mathf.Sqrt(2) - offsetPos;
        Vector3 rightStraightVec = MyWorldPos + Quaternion.Euler(0, 225, 0) * Forward * (roadWidth * 0.5f) * Mathf.Sqrt(2) - offsetPos;
        List<Vector3> insideVec = new List<Vector3>();
        List<Vector3> outsideVec = new List<Vector3>();
        if (isClockwise)
        {
            insideVec.Add(rightVec);
            // Each edge is a quadratic Bézier. Its middle control point is the midpoint of its
            // ends pushed 1% of a width sideways from the averaged heading.
            insideVec.Add((rightVec + rightStraightVec) * 0.5f + Quaternion.Euler(0, -90, 0) * (PrevFloor.Forward + Forward).normalized * roadWidth * 0.01f);
            insideVec.Add(rightStraightVec);
            outsideVec.Add(leftVec);
            outsideVec.Add((leftVec + leftStraightVec) * 0.5f + Quaternion.Euler(0, -90, 0) * (PrevFloor.Forward + Forward).normalized * roadWidth * 0.01f);
            outsideVec.Add(leftStraightVec);
        }
        else
        {
            insideVec.Add(leftVec);
            insideVec.Add((leftVec + leftStraightVec) * 0.5f + Quaternion.Euler(0, 90, 0) * (PrevFloor.Forward + Forward).normalized * roadWidth * 0.01f);
            insideVec.Add(leftStraightVec);
            outsideVec.Add(rightVec);
            outsideVec.Add((rightVec + rightStraightVec) * 0.5f + Quaternion.Euler(0, 90, 0) * (PrevFloor.Forward + Forward).normalized * roadWidth * 0.01f);
            outsideVec.Add(rightStraightVec);
        }

        Transform meshTrans = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.MeshMaker);
        MeshMaker mMaker = meshTrans.GetComponent<MeshMaker>();
        // Eleven samples per edge, at rate 0, 0.1 … 1. Each point's direction is set once the next
        // middle is known, pointing at it, and the last point takes this piece's forward.
        int meshCount = 10;
        Vector3 meshInnerForward = Forward;
        List<MeshInfo> infoList = new List<MeshInfo>();
        for (int i = 0; i <= meshCount; i++)
        {
            float rate = Mathf.Clamp01((float)i / meshCount);
            Vector3 inside = DralavelMath.CalcBezierPos(insideVec, rate);
            Vector3 outside = DralavelMath.CalcBezierPos(outsideVec, rate);
            Vector3 middle = Vector3.Lerp(outside, inside, 0.5f);
            MeshInfo info = new MeshInfo(middle, isClockwise ? outside : inside, isClockwise ? inside : outside);
            if (i == meshCount)
            {
                info.SetDirect(meshInnerForward);
            }
            if (i > 0)
            {
                infoList[infoList.Count - 1].SetDirect((middle - infoList[infoList.Count - 1].Pos).normalized);
            }
            infoList.Add(info);
        }
        mMaker.MakeMesh(infoList, SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat);
        meshTrans.transform.position = offsetPos;
    }
}
