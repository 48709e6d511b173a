/*
 * Lays out a roundabout along +z: a straight lead-in, a circle around centerFloor, and a lead-out,
 * with turnaround points at both ends. Place precomputes the player's waypoints around the circle.
 * It also spawns an obstacle spawner and an obstacle route between two angles from the level
 * table. Reached gives the waypoints to the player's WayPointMover and clears IsKinematic; Passed
 * sets it again, so Reached must come first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class Roundabout : BilliardsRoad
{
	[SerializeField]
	private float radius               = 25;
	private float sideRoadLength       = 7;
	private int   startAngle           = 0;
	private int   endAngle             = 0;
	[SerializeField]
	private Transform startObstacleTrans;
	[SerializeField]
	private Transform endObstacleTrans;
	[SerializeField]
	private Transform roundPart;
	[SerializeField]
	private bool  isDebugView;

	//set in editor
	[SerializeField]
	private ObstacleTurnaroundPoint startObstacleTurnaroundPoint;
	[SerializeField]
	private ObstacleTurnaroundPoint endObstacleTurnaroundPoint;

	private Vector3[]       wayPoints;
	private PlayerMover     playerMover;
	private ObstacleSpawner obstacleSpawner;
	[SerializeField]
	private Transform       obstaclePosTrans;

	/// <summary>
	/// With radius 25, side road 7, road width 10 and a previous EndPos at z 100, the start
	/// turnaround is at z 112. The center is at 137, the end turnaround at 162, and EndPos at
	/// 167.5.
	/// </summary>
	protected override void  Place (LevelTable.Floor floorInfo)
	{
		startAngle = floorInfo.freeParam1;
		endAngle = floorInfo.freeParam2;
		float obstacleSpeedRate = floorInfo.freeParam3;

		float harfRoad = roadWidth / 2f;

		Vector3 nextStartTurnPos = Vector3.zero;
		if (PrevFloor == null) {
			// With no previous floor, the layout starts three road widths behind the origin.
			nextStartTurnPos = Vector3.back * roadWidth * 3f;
		} else {
			nextStartTurnPos = PrevFloor.EndPos + (Vector3.forward * harfRoad);
		}

		nextStartTurnPos.z += sideRoadLength;

		MoveWorldPos (nextStartTurnPos);
		startTurnaroundPoint.transform.position = nextStartTurnPos;
		startTurnaroundPoint.Activate (this, true);

		nextStartTurnPos.z += radius;
		centerFloor.transform.position = nextStartTurnPos;

		roundPart.position = nextStartTurnPos;
		UpdateLocalRotation (Vector3.right * slopeAngle);

		nextStartTurnPos.z += radius;
		endTurnaroundPoint.transform.position = nextStartTurnPos;
		endTurnaroundPoint.Activate (this, false);

		nextStartTurnPos.z += sideRoadLength;

		nextStartTurnPos = EndPos = nextStartTurnPos + (Vector3.back * 1.5f);

		// Player route: from just before the start, half a circle from angle 0 to 180, 0.1 inside
		// the radius.
		wayPoints = GetWayPoints (MyWorldPos + Vector3.back * (harfRoad + 1), 0f, 180, -0.1f);

		startObstacleTrans.transform.localRotation = Quaternion.Euler (Vector3.up * startAngle);
		endObstacleTrans.transform.localRotation = Quaternion.Euler (Vector3.up * endAngle);

		var obstacleSpawnerTrans = Dralavel.SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject (Dralavel.SpawnerType.ObstacleSpawner);
		obstacleSpawnerTrans.SetPositionAndRotation (obstaclePosTrans.position, obstaclePosTrans.rotation);
		this.obstacleSpawner = obstacleSpawnerTrans.GetComponent<ObstacleSpawner> ();
		this.obstacleSpawner.Activate (this, obstacleSpeedRate, () => UnityEngine.Random.Range (1f, 3f), false);

		startObstacleTurnaroundPoint.transform.position = GetRoundPoint (startAngle + 180, radius + 2);
		// Obstacle route between the level's two angles, offset by 180 degrees and 0.5 outside the
		// radius.
		var turnPoints = GetWayPoints (GetRoundPoint(startAngle+180, radius +2), startAngle + 180, endAngle + 180, 0.5f);
        
		startObstacleTurnaroundPoint.Init (turnPoints);

		endObstacleTurnaroundPoint.transform.position = GetRoundPoint (endAngle + 180, radius + 7);


		PutSideFloor (this.Forward, this.startTurnaroundPoint.transform.position - (Vector3.forward*sideRoadLength) , this.EndPos);
	}
	
	protected override void  OnActivate ()
	{
		base.OnActivate ();
	}

	protected override void  OnDeactivate ()
	{
		// The spawner created in Place is deactivated with this floor.
		this.obstacleSpawner.Deactivate ();
		base.OnDeactivate ();
	}


	/// <summary>
	/// Builds a path in this order. The start point, a blended point, and a point at from+15 on the
	/// radius come first. Next come points every 15 degrees at radius+radiusDiff. Last come a
	/// blended point and three points at the to angle, at radius +2, +5 and +10. If to is below
	/// from, 360 is added. From 0 to 180, the resolution is 11 and 17 points result.
	/// </summary>
	private Vector3[] GetWayPoints (Vector3 startPos, float from, float to, float radiusDiff)
	{
		List<Vector3> wayPoints  = new List<Vector3> ();
		Vector3       centerPos = this.centerFloor.transform.position;

		if (to < from) {
			to += 360;
		}
		int resolution = (int)(Mathf.Abs (from - to) / 15f) - 1;
		wayPoints.Add (startPos);
		Vector3 roundPoint = GetRoundPoint (from + 15, radius);
		wayPoints.Add (Vector3.Slerp (startPos, roundPoint, 0.5f));
		wayPoints.Add (roundPoint);
        
		for (int i = 1; i < resolution; i++) {
			float nextAngle = from + ((i + 1) * 15f);
			roundPoint = GetRoundPoint (nextAngle, radius + radiusDiff);
			wayPoints.Add (roundPoint);
		}

		Vector3 lastPoint = GetRoundPoint (to, radius + 2);
		wayPoints.Add (Vector3.Slerp (roundPoint, lastPoint, 0.5f));
		wayPoints.Add (lastPoint);
		wayPoints.Add (GetRoundPoint (to, radius + 5));
		wayPoints.Add (GetRoundPoint (to, radius + 10));

		return wayPoints.ToArray ();
	}

	/// <summary>
	/// Angle 0 lies behind the center on −z, 90 on −x, and 180 ahead on +z.
	/// </summary>
	private Vector3 GetRoundPoint (float angle, float radius)
	{
		angle = (-angle - 90) * Mathf.Deg2Rad;
		return centerFloor.transform.position + (radius * new Vector3 (Mathf.Cos (angle),0, Mathf.Sin (angle)));
	}

	/// <summary>
	/// Always world forward, whatever the player's position.
	/// </summary>
	public override Vector3 UpdateForward (float interval, Transform playerTrans)
	{
		return Vector3.forward;
	}

	/// <summary>
	/// Left empty, so no filler piece is placed.
	/// </summary>
	protected override void PutFiller (Vector3 prevFloorPos, Vector3 prevFloorForward, Vector3 forward, bool isClockwise)
	{
		
	}

	public override void Reached (Transform cTrans)
	{
		this.playerMover = ((ThisGameManager)SingletonMonoBehaviour<Dralavel.GameManager>.Instance).Player.GetComponent<PlayerMover> ();
		this.playerMover.IsKinematic = false;
		this.playerMover.WayPointMover.Init (this.wayPoints);
		base.Reached (cTrans);
	}

	public override void Passed ()
	{
		this.playerMover.IsKinematic = true;
		base.Passed ();
	}

	public override void OnCrash ()
	{
		// Only the first crash is forwarded to the obstacle spawner.
		if(!this.isCrash){
			this.isCrash = true;
			this.obstacleSpawner.OnCrash ();
		}
	}
}
