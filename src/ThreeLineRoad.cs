/*
 * Extends BilliardsRoad with two LaneRoad children that are placed, activated and deactivated
 * together with it, and lays out an angled road segment starting from the previous floor's end.
 * MakeRoad derives the segment's centre, end point and turnaround points from directAngle,
 * roadWidth and laneLength. PutFiller then draws a fan-shaped curved line joining the previous
 * floor to this one, plus a short straight trailer strip. GetObstaclesOnRoad finds Obstacle-layer
 * objects in a box around the road.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dralavel;
using static LevelTable;
using static LaneRoad;

public class ThreeLineRoad : BilliardsRoad {
    [SerializeField] LaneRoad leftLaneRoad;
    [SerializeField] LaneRoad rightLaneRoad;

    /// <summary>
    /// Extra length, along the previous floor's forward axis, that the road width occupies at the
    /// current angle. MakeRoad sets it, and PutFiller and GetObstaclesOnRoad read it.
    /// </summary>
    float lineDiff;

    protected override void Place(Floor floorInfo) {
        base.Place(floorInfo);

        // Both lanes get the same placement parameters and lane length, and each removes obstacles
        // according to the road's angle.
        leftLaneRoad.SetParameter(PrevFloor, floorInfo, roadLength, roadWidth);
        rightLaneRoad.SetParameter(PrevFloor, floorInfo, roadLength, roadWidth);

        leftLaneRoad.SetRoadLength(laneLength);
        rightLaneRoad.SetRoadLength(laneLength);

        leftLaneRoad.RemoveObstacle(directAngle);
        rightLaneRoad.RemoveObstacle(directAngle);
    }

    protected override void OnActivate () {
        base.OnActivate();

        leftLaneRoad.Activate();
        rightLaneRoad.Activate();
    }

    protected override void OnDeactivate () {
        base.OnDeactivate();

        leftLaneRoad.Deactivate();
        rightLaneRoad.Deactivate();
    }

    protected override void MakeRoad() {
        // roadWidth divided by cos(90 - |angle|), which is sin|angle|: at 90 degrees lineDiff
        // equals roadWidth, and at 30 degrees it is twice roadWidth.
        lineDiff = roadWidth/Mathf.Cos((90 - Mathf.Abs(directAngle)) * Mathf.Deg2Rad);
        var floorEdgePos = EndPos + PrevFloor.Forward * lineDiff;
        var currentToFloorDirect = (Quaternion.Euler(0, directAngle, 0) * Vector3.forward);
        var currentCenterPos = floorEdgePos + currentToFloorDirect * laneLength * 0.5f;
        // Half a road width toward the left of the previous floor, scaled by cos|angle|. It shifts
        // the centre by this amount and the end point by twice it.
        var toLeftLine = -PrevFloor.Forward * Mathf.Sin((90 - Mathf.Abs(directAngle)) * Mathf.Deg2Rad) * roadWidth * 0.5f;

        this.MyWorldPos = currentCenterPos + toLeftLine + Vector3.up * 0.02f;
        // The end point is a full lane length from the edge, one full scaled width to the left,
        // and another lineDiff along the previous forward.
        EndPos = floorEdgePos + currentToFloorDirect * laneLength + toLeftLine * 2 + PrevFloor.Forward * lineDiff;

        this.Rotate(Vector3.up * directAngle, Space.World);

        // 回転地点
        startTurnaroundPoint.transform.position = MyWorldPos - currentToFloorDirect * (laneLength * 0.5f);
        // The turnaround points sit half a lane before and after the centre along the road
        // direction; only the start point is given an exit direction.
        startTurnaroundPoint.Activate(this, true);
        startTurnaroundPoint.SetExit(currentToFloorDirect);
        endTurnaroundPoint.transform.position = MyWorldPos + currentToFloorDirect * (laneLength * 0.5f);
        endTurnaroundPoint.Activate(this, false);

        PutSideFloor(currentToFloorDirect, startTurnaroundPoint.transform.position, startTurnaroundPoint.transform.position);

        PutSideFloor(currentToFloorDirect, EndPos);

        // ClearObstacle runs as a coroutine, so obstacle removal can finish after MakeRoad
        // returns.
        StartCoroutine(ClearObstacle(roadWidth, directAngle));
        PutFiller(PrevFloor.MyWorldPos, PrevFloor.Forward, currentToFloorDirect, isRightStraight);
    }

    protected override void PutFiller(Vector3 prevFloorPos, Vector3 prevFloorForward, Vector3 forward, bool isClockwise) {
        // Equals 1.2 - |angle|/90, capped at 1: it stays 1 up to 18 degrees, 45 degrees gives 0.7,
        // and 90 degrees gives 0.2.
        var backJointSize = Mathf.Min((1.2f - Mathf.Clamp01(Mathf.Abs(directAngle)/90.0f)), 1);
        var filterLineSize = new Vector3(0.1f, 1.0f, 0.1f);

        // Unlike lineDiff, this uses the signed angle.
        var fillterL = roadWidth/Mathf.Cos((90-directAngle) * Mathf.Deg2Rad);

        int deg = Mathf.Min(Mathf.Abs(directAngle), 45);

        // 後始末
        var controlObj = ObjectPutter.Instance.PutObject(SpawnerType.FanMaker);
        var fanMaker = controlObj.GetComponent<FanMaker>();
        controlObj.transform.position = Vector3.zero;
        fanMaker.UpdateDirect(isClockwise);

        // Bezier control points: a start offset fillterL along the road (negated when clockwise),
        // a point one width further along the previous forward, and a point one width to the side
        // of the road direction.
        var center2Begin = forward * fillterL * (isClockwise ? -1 : 1);
        var turnPointPos = Quaternion.Euler(0, 90 * (isClockwise ? -1 : 1), 0 ) * forward * roadWidth;
        var fromForward = PrevFloor.transform.forward;
        var toForward = transform.forward;
        var list = new List<Vector3>
        {
            center2Begin, center2Begin + prevFloorForward * roadWidth, turnPointPos
        };

        var prevCenter = Vector3.zero;
        var splitNum = 20;
        var targetInfoList = new List<MeshInfo>();
        // Samples 21 points (i = 0 to 20) on the curve. prevCenter stays at the origin, so every
        // slice spans from the fan's local origin to a curve point, with the width order flipped
        // by winding.
        for(int i = 0; i <= splitNum; i++) {
            var t = Mathf.Clamp01((float)i/splitNum);
            var posOnBezier = DralavelMath.CalcBezierPos(list, t);
            var center = Vector3.Lerp(posOnBezier, prevCenter, 0.5f);

            var info = new MeshInfo(center);
            if(isClockwise) {
                info.SetMeshWidth(prevCenter, posOnBezier);
            } else {
                info.SetMeshWidth(posOnBezier, prevCenter);
            }

            // Each entry's direction is set once the next sample is known, pointing toward that
            // sample; the last entry takes this road's forward.
            if(i == splitNum) {
                info.SetDirect(toForward);
            } else if(0 < i) {
                targetInfoList[targetInfoList.Count - 1].SetDirect((posOnBezier - targetInfoList[targetInfoList.Count - 1].Pos).normalized);
            }

            targetInfoList.Add( info );
        }

        fanMaker.MakeMesh(
            targetInfoList,
            EnvironmentManager.Instance.AdditionalLineMat,
            false,
            0.02f
        );

        // The fan origin lies half a width forward and half a width sideways, toward the turn,
        // from the previous floor's centre. It is pulled back by 0.3 × backJointSize, pushed
        // forward by lineDiff and lifted 0.03.
        var fanEdgePos = prevFloorPos + Quaternion.Euler(0, 45 * (isClockwise ? +1 : -1),0) * prevFloorForward * (roadWidth * 0.5f) * Mathf.Sqrt(2) 
            - prevFloorForward * 0.3f * backJointSize + (prevFloorForward * lineDiff);
        controlObj.transform.position = fanEdgePos + Vector3.up * 0.03f;
        meshMakerList.Add(fanMaker);

        var trailerControlObj = ObjectPutter.Instance.PutObject(SpawnerType.MeshMaker);
        var meshMaker = trailerControlObj.GetComponent<MeshMaker>();
        trailerControlObj.transform.position = Vector3.zero;
        // The trailer is a two-slice strip from the origin to the curve's start, extended by
        // lineDiff along the previous forward. It is placed lineDiff behind the fan origin, so its
        // far edge lines up with the fan's local origin.
        var begin = prevCenter;
        var end = center2Begin;
        var beginOffsetF = begin + prevFloorForward * lineDiff;
        var endOffsetF = end + prevFloorForward * lineDiff;

        targetInfoList.Clear();
        targetInfoList.Add( new MeshInfo(Vector3.Lerp(begin, end, 0.5f), prevFloorForward) );
        targetInfoList[targetInfoList.Count - 1].SetMeshWidth(begin, end);
        targetInfoList.Add( new MeshInfo(Vector3.Lerp(beginOffsetF, endOffsetF, 0.5f), prevFloorForward) );
        targetInfoList[targetInfoList.Count - 1].SetMeshWidth(beginOffsetF, endOffsetF);

        meshMaker.MakeMesh(
            targetInfoList,
            EnvironmentManager.Instance.AdditionalLineMat,
            false,
            0.02f
        );

        trailerControlObj.transform.position = fanEdgePos + Vector3.up * 0.03f - prevFloorForward * lineDiff;
        meshMakerList.Add(meshMaker);
    }

    protected override MapObject[] GetObstaclesOnRoad() {
        var center = MyWorldPos;
        var defaultX = roadWidth * 0.5f;
        var endZ = endTurnaroundPoint.transform.position.z;
        var beginZ = startTurnaroundPoint.transform.position.z;
        // The box is roadLength along x and 3 high. Along z it spans half a width, plus half the z
        // gap between the turnaround points, plus lineDiff. Hits are mapped through their MapModel
        // to the owning MapObj.
        var offsetX = defaultX + Mathf.Abs(endZ - beginZ)*0.5f + lineDiff;
        var size = new Vector3(roadLength, 3.0f, offsetX);

        var mask = LayerMask.GetMask("Obstacle");

        return 
            ObjectSearcher.GetObject(
                ObjectSearcher.Form.Box, center, size, mask
            ).Select(n => n.GetComponent<MapModel>().MapObj).ToArray();
    }
}
