/*
 * A road piece that leaves the stage heading for a straight lane. Place lays it like any piece,
 * one width ahead of the previous one, then reads the lane from the level row: freeParam1 is the
 * lane's heading in degrees (directAngle, positive turns right) and freeParam2 its length
 * (laneLength). MakeRoad swings the lane about the previous piece's front corner on the turning
 * side, puts the start turnaround point where the player turns onto it and the end one on its last
 * cell, which is also EndPos, so the next piece carries on one width ahead of it. While the player
 * is inside a turnaround point it is steered through the turn. Filler meshes close the turn and
 * ground pieces lie along the lane; both go back to the pool with this piece. Traffic is the
 * subclasses' part: a crashed car sets isCrash through OnCrash, which stops their spawning.
 */
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

public class BilliardsRoad : BaseFloor
{
    [SerializeField] protected Renderer centerFloor;
    [SerializeField] protected TurnaroundPoint startTurnaroundPoint;
    [SerializeField] protected TurnaroundPoint endTurnaroundPoint;

    protected int directAngle;
    protected int laneLength;
    /// <summary>
    /// True when the lane turns right; it is also the side the crossing traffic comes from.
    /// </summary>
    protected bool isRightStraight;
    protected bool isCrash;
    protected List<MeshMaker> meshMakerList = new List<MeshMaker>();
    private List<BaseSide> sideFloorList = new List<BaseSide>();

    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);

        directAngle = floorInfo.freeParam1;
        laneLength = floorInfo.freeParam2;
        isRightStraight = 0 < directAngle;

        MakeRoad();

        // The player turns onto the lane at the start point and back to the stage heading at the
        // end point.
        startTurnaroundPoint.SetEnter(PrevFloor.Forward);
        endTurnaroundPoint.SetEnter(Forward);
        endTurnaroundPoint.SetExit(PrevFloor.Forward);

        UpdateCenterColor();
    }

    protected virtual void MakeRoad()
    {
        Vector3 direct = Quaternion.Euler(0, directAngle, 0) * Vector3.forward;
        // Place left EndPos at the centre of the cell the player turns in.
        Vector3 turnPos = EndPos;
        Vector3 edgePos = turnPos - PrevFloor.Forward * roadWidth * 0.5f;
        Vector3 pivot = edgePos + Quaternion.Euler(0, isRightStraight ? 90 : -90, 0) * PrevFloor.Forward * roadWidth * 0.5f;
        Vector3 laneStart = pivot + Quaternion.Euler(0, directAngle, 0) * (edgePos - pivot);

        MyWorldPos = laneStart + direct * laneLength * 0.5f;
        Rotate(Vector3.up * directAngle, Space.World);
        EndPos = laneStart + direct * (laneLength - roadWidth * 0.5f);

        startTurnaroundPoint.transform.position = turnPos;
        startTurnaroundPoint.Activate(this, true);
        startTurnaroundPoint.SetExit(direct);
        endTurnaroundPoint.transform.position = EndPos;
        endTurnaroundPoint.Activate(this, false);

        PutSideFloor(direct, laneStart + direct * roadWidth * 0.5f, EndPos);

        if (directAngle != 0)
        {
            PutFiller(PrevFloor.MyWorldPos, PrevFloor.Forward, direct, isRightStraight);
        }
    }

    /// <summary>
    /// Fills the wedge between the previous cell's front edge and the lane with a fan around the
    /// corner the road turns about, the previous cell's front corner on the turning side.
    /// </summary>
    protected virtual void PutFiller(Vector3 prevFloorPos, Vector3 prevFloorForward, Vector3 forward, bool isClockwise)
    {
        Quaternion toOutside = Quaternion.Euler(0, isClockwise ? -90 : 90, 0);
        Vector3 fromSide = toOutside * prevFloorForward * roadWidth;
        Vector3 toSide = toOutside * forward * roadWidth;

        Transform meshTrans = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.MeshMaker);
        MeshMaker mMaker = meshTrans.GetComponent<MeshMaker>();
        mMaker.UpdateDirect(isClockwise);

        int meshCount = 10;
        List<MeshInfo> infoList = new List<MeshInfo>();
        for (int i = 0; i <= meshCount; i++)
        {
            Vector3 outside = Vector3.Slerp(fromSide, toSide, (float)i / meshCount);
            infoList.Add(new MeshInfo(outside * 0.5f, isClockwise ? Vector3.zero : outside, isClockwise ? outside : Vector3.zero));
        }
        mMaker.MakeMesh(infoList, SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat);
        meshTrans.position = prevFloorPos + Quaternion.Euler(0, isClockwise ? 45 : -45, 0) * prevFloorForward * (roadWidth * 0.5f) * Mathf.Sqrt(2);
        meshMakerList.Add(mMaker);
    }

    /// <summary>
    /// Lays ground side pieces along forward, one road width apart, from one width past the start
    /// turnaround point up to endPos.
    /// </summary>
    protected void PutSideFloor(Vector3 forward, Vector3 endPos)
    {
        PutSideFloor(forward, startTurnaroundPoint.transform.position + forward * roadWidth, endPos);
    }

    /// <summary>
    /// Lays ground side pieces along forward, one road width apart, from startPos up to endPos.
    /// </summary>
    protected void PutSideFloor(Vector3 forward, Vector3 startPos, Vector3 endPos)
    {
        int count = Mathf.FloorToInt(Vector3.Dot(endPos - startPos, forward) / roadWidth);
        for (int i = 0; i <= count; i++)
        {
            sideFloorList.Add(SingletonMonoBehaviour<GroundManager>.Instance.PutGround(this, startPos + forward * roadWidth * i, SideType.Ground));
        }
    }

    public override Vector3 UpdateForward(float interval, Transform playerTrans)
    {
        if (startTurnaroundPoint.ExitPlayer)
        {
            return startTurnaroundPoint.GetForward();
        }
        if (endTurnaroundPoint.ExitPlayer)
        {
            return endTurnaroundPoint.GetForward();
        }
        return base.UpdateForward(interval, playerTrans);
    }

    /// <summary>
    /// Leaving the end turnaround point also counts as reaching the next piece.
    /// </summary>
    public override bool IsReached(Transform playerTrans)
    {
        return endTurnaroundPoint.IsPassed || base.IsReached(playerTrans);
    }

    public override void OnCrash()
    {
        isCrash = true;
    }

    protected override void UpdateCenterColor()
    {
        centerFloor.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        for (int i = 0; i < meshMakerList.Count; i++)
        {
            meshMakerList[i].gameObject.SetActive(false);
        }
        meshMakerList.Clear();
        for (int i = 0; i < sideFloorList.Count; i++)
        {
            sideFloorList[i].Deactivate();
        }
        sideFloorList.Clear();
        isCrash = false;
    }
}
