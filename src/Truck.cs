/*
 * Car that takes the current environment's truck model, set before the base Awake runs.
 */
using UnityEngine;
using Dralavel;

public class Truck : BaseCar {
    protected override void Awake() {
        var carModel = EnvironmentManager.Instance.myEnvironment.TruckModel;
        UpdateModel(carModel);

        base.Awake();
    }
}
