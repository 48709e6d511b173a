/*
 * Airspace floor whose side is a RailRoad: placing it resets the crash flag and activates the rail
 * with this floor, and OnCrash passes on to the side only on the first crash after each placement.
 */
using UnityEngine;

public class TrainRoad : AirSpace, ITrainRoad {
    bool isCrash;

    protected override void Place(LevelTable.Floor floorInfo) {
        base.Place(floorInfo);

        isCrash = false;

        ((RailRoad)mySide).Activate(this);
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();
    }

    public void SpawnTrain() {
    }

    public override void OnCrash() {
        if(isCrash == false) {
            isCrash = true;
            mySide.OnCrash();
        }
    }
}
