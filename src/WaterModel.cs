/*
 * Forwards trigger entries from colliders tagged Player to MapObj's OnHittedEnter and ignores all
 * others.
 */
using UnityEngine;
using Dralavel;

/// <summary>
/// 湿地モデル
/// </summary>
public class WaterModel : MapModel
{
    void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag("Player")) {
            MapObj.OnHittedEnter(coll);
        }
    }
}
