/*
 * On Awake, spawns the current environment's traffic signal model as a child named "Model", puts
 * it on the Obstacle layer at the configured scale, and gives it a MapModel and a trigger
 * BoxCollider, so Obstacle-layer searches such as ThreeLineRoad.GetObstaclesOnRoad can find it.
 */
using UnityEngine;
using Dralavel;

public class TrafficSignal : MapObject {
    [SerializeField]
    Vector3 initScale;

    protected override void Awake() {
		base.Awake();

        UpdateModel();
    }

    void UpdateModel() {
        var signalModel = EnvironmentManager.Instance.myEnvironment.TrafficSignalModel;
        var currentModel = GameObject.Instantiate(signalModel);
        currentModel.name = "Model";
        currentModel.layer = LayerMask.NameToLayer("Obstacle");
        currentModel.transform.SetParent(transform);
        currentModel.transform.localScale = initScale;

        currentModel.AddComponent<MapModel>();
        var collider = currentModel.AddComponent<BoxCollider>();
        collider.isTrigger = true;
    }
}
