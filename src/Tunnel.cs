/*
 * On Awake, gives its renderer the environment's tree material, and it deactivates the MapObj of
 * any Obstacle-tagged collider that enters its trigger.
 */
using UnityEngine;
using Dralavel;

public class Tunnel : MonoBehaviour {
    void Awake() {
        UpdateState();
    }

    void UpdateState() {
        var mat = GetComponent<Renderer>().sharedMaterial;

        mat = EnvironmentManager.Instance.TreeMat;

        GetComponent<Renderer>().sharedMaterial = mat;
    }

    void OnTriggerEnter (Collider coll) {
        if(coll.CompareTag("Obstacle")) {
            coll.GetComponent<MapModel>().MapObj.Deactivate();
        }
    }
}
