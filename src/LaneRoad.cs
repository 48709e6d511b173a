/*
 * A road that keeps feeding pooled vehicles onto its lane while it is active. OnActivate starts a
 * timed spawn loop and a one-off first batch, both of which place obstacles through PutObstacle,
 * which picks a vehicle type at random and hands it to SpawnObstacle. The loop runs until isCrash
 * is set or the road deactivates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class LaneRoad : BaseFloor {

	private int laneLength;
	private bool isRightStraight;
	protected bool isCrash ;
	private int currentLevel;
	private Coroutine obstacleCor;




	protected override Vector3 GetMaxPos(bool isRight, bool isShift = true){
		// Both arguments are ignored. The spawn point is 0.02 above the road and 1.5 lane lengths
		// back along Forward, for example 15 units back when laneLength is 10.
		return MyWorldPos + Vector3.up * 0.02f - Forward * laneLength * 3 * 0.5f;
	}


	protected override void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRight, float distance, float speedRate = 1){

		var obstacle = Dralavel.SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type).GetComponent<Obstacle> ();
		obstacle.MoveWorldPos (spawnPos);
		obstacle.transform.forward = Forward;
		obstacle.Init (this, distance, speedRate);
	}






	public void RemoveObstacle(int angle){
		StartCoroutine(ClearObstacle(roadWidth, angle));
	}




	public void SetRoadLength(int length){
		laneLength = length;
	}







	protected override void OnActivate(){
		base.OnActivate ();
		currentLevel = Dralavel.SingletonMonoBehaviour<LevelManager>.Instance.ShownCurrentLevel;
		obstacleCor = StartCoroutine (SpawnObstacle ());
		StartCoroutine(PutFirstObstacle());
	}


	protected override void OnDeactivate(){
		if (obstacleCor != null) {
			StopCoroutine (obstacleCor);
		}
		base.OnDeactivate ();
	}


	IEnumerator SpawnObstacle(){
		// The first spawn waits 0.3–2 s; later ones come 1.5–4 s apart.
		yield return new WaitForSeconds (Random.Range (0.3f, 2f));
		while (!isCrash) {
			Vector3 pos = GetMaxPos (isRightStraight, false);
			PutObstacle (pos, isRightStraight);
			yield return new WaitForSeconds (Random.Range (1.5f, 4f));
		}
	}



	IEnumerator PutFirstObstacle(){
		yield return null;
		yield return null;
		yield return null;

		// Random.Range with ints excludes 4, so this places 1–3 vehicles, each 8–20 units further
		// along Forward than the last, one per frame.
		int max = Random.Range (1, 4);
		Vector3 pos = GetMaxPos (isRightStraight, false);
		for (int i = 0; i < max; i++) {
			pos += Forward * Random.Range (8, 20f);
			PutObstacle (pos, isRightStraight);
			yield return null;
		}
	}

	private void PutObstacle(Vector3 spawnPos, bool isRight){
		float rand = Random.value;
		float speedRate = 1;
		// Below level 30: taxi 30%, car 45%, bus 25%. From level 30 up: taxi 25%, car 40%, bus
		// 35%. Each vehicle gets 3.3 lane lengths as its distance, which is 33 for laneLength 10.
		if (currentLevel < 30) {
			if (rand < 0.3f) {
				SpawnObstacle (SpawnerType.Taxi, spawnPos, isRight, laneLength * 3.3f, speedRate);
			} else if (rand < 0.75f) {
				SpawnObstacle (SpawnerType.Car, spawnPos, isRight, laneLength * 3.3f, speedRate);
			} else {
				SpawnObstacle (SpawnerType.Bus, spawnPos, isRight, laneLength * 3.3f, speedRate);
			}

		} else {
			if (rand < 0.25f) {
				SpawnObstacle (SpawnerType.Taxi, spawnPos, isRight, laneLength * 3.3f, speedRate);
			} else if (rand < 0.65f) {
				SpawnObstacle (SpawnerType.Car, spawnPos, isRight, laneLength * 3.3f, speedRate);
			} else {
				SpawnObstacle (SpawnerType.Bus, spawnPos, isRight, laneLength * 3.3f, speedRate);
			}
		}
	}
}
