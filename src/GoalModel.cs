/*
 * Forwards every trigger entry and every trigger stay frame from a Player-tagged collider to the
 * map object's OnHittedEnter.
 */
using UnityEngine;
using Dralavel;

public class GoalModel : MapModel {
    private void OnTriggerEnter(Collider coll) {
        if (coll.CompareTag("Player")) {
            MapObj.OnHittedEnter(coll);
        }
    }

    private void OnTriggerStay(Collider coll) {
        if (coll.CompareTag("Player")) {
            MapObj.OnHittedEnter(coll);
        }
    }
}
