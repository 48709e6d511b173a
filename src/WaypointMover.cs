/*
 * Walks a position through a list of waypoints one segment at a time. Init queues the points and
 * opens the first segment. Each GetNextPoint call then advances a 0 to 1 ratio along the current
 * segment and moves on to the next segment once the ratio reaches 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WayPointMover
{
    private Queue<Vector3> wayPointQueue = new Queue<Vector3>();

    private Vector3 currentPoint;   //ベジエ開始点
    private Vector3 nextPoint;  //ベジエ終了点
    private float currentLength;    //ベジエ点間の距離
    private float currentRatio; //ベジエ開始点から終了点で何割移動したか

    public void Init(Vector3[] wayPoints)
    {
        wayPointQueue.Clear();
        foreach (var point in wayPoints)
        {
            wayPointQueue.Enqueue(point);
        }

        // An empty array makes Dequeue throw; with a single point, no segment is opened.
        currentPoint = wayPointQueue.Dequeue();
        nextPoint = currentPoint;
        UpdateBezier();
    }

    private void UpdateBezier()
    {
        if (wayPointQueue.Count >= 1)
        {
            currentRatio = 0f;
            currentPoint = nextPoint;
            nextPoint = wayPointQueue.Dequeue();
            currentLength = Vector3.Distance(currentPoint, nextPoint);
        }
    }

    /// <summary>
    /// 次の移動先のpositionを取得
    /// </summary>
    public Vector3 GetNextPoint(float moveSpeed)
    {
        if (currentLength <= 0f)
        {
            UpdateBezier();

            return currentPoint;
        }

        // For example, speed 5, length 10 and deltaTime 0.02 add 0.01 per call, so a segment takes
        // about 100 frames. After the last segment the ratio keeps growing, and Lerp clamps it,
        // so the result stays at the final point.
        currentRatio += (moveSpeed / currentLength) * Time.deltaTime;
        var result = Vector3.Lerp(currentPoint, nextPoint, currentRatio);
        if (currentRatio >= 1f)
        {
            UpdateBezier();
        }

        return result;
    }
}
