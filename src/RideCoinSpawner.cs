/*
 * Places a line of coins stepping backward from a floor, dropping each one onto the Floor layer by
 * raycast.
 */
using UnityEngine;
using SpawnerType = Dralavel.SpawnerType;

public class RideCoinSpawner : CoinSpawner
{
	protected override void PutCoin (BaseFloor myFloor)
	{
		Vector3 startRaycastPos = myFloor.MyWorldPos + Vector3.up;
		Vector3 moveDir         = myFloor.Forward;
		float   moveDist        = 2f;
		Vector3 nextPos         = startRaycastPos;

		for (int i = 0; i < maxPutCount; i++) {
			// Casts from 10 units above the step, 30 units down. The run stops at the first step
			// with no floor below.
			Ray       raycastRay = new Ray (nextPos + (Vector3.up * 10f), Vector3.down);
			LayerMask raycastLayerMask = LayerMask.GetMask("Floor");
			int       raycastDist      = 30;

			if (!Physics.Raycast (raycastRay, out RaycastHit hit, raycastDist, raycastLayerMask)) {
				break;
			}

			Vector3 putPos = hit.point;
			Vector3 up     = hit.transform.up;
			putPos += up * 0.5f;

			Coin.Type type = Coin.Type.Normal;
			// The first coin sits furthest along Forward, since later steps move back by 2 units
			// each.
			if (i == 0 && putBigCoinOnLast) {
				type = Coin.Type.Big;
			}

			Coin coin = Dralavel.SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject (SpawnerType.Coin).GetComponent<Coin> ();
			// A big coin is lifted one more unit along the surface normal.
			coin.transform.position = putPos + (type == Coin.Type.Big ? hit.transform.up : Vector3.zero);
			coin.Activate (this, type);

			nextPos -= moveDir * moveDist;
		}
	}
}
