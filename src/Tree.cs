/*
 * Map object holding several tree models; ShowTree shows exactly one of them and remembers it in
 * currentNum for CurrentSize. Each activation turns the tree to one of five yaw angles from 0 to
 * 100 in steps of 25. It deactivates itself when its trigger touches a Floor or PlayerRoad
 * collider.
 */
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class Tree : MapObject {
    [SerializeField]
    Vector3 initScale;

    [SerializeField]
    List<MapModel> treeList;

    public Vector3 CurrentSize {
        get {
            return treeList[currentNum].ModelSize;
        }
    }

    int currentNum;

    protected override void Awake() {
        base.Awake();
    }

    protected override void OnActivate() {
        float randomAngle = 0;

        switch(Random.Range(0, 5)) {
            case 0: randomAngle = 0; break;
            case 1: randomAngle = 25; break;
            case 2: randomAngle = 50; break;
            case 3: randomAngle = 75; break;
            case 4: randomAngle = 100; break;
        }

        UpdateWorldRotation(Vector3.up * randomAngle);
    }

    public void ShowTree(int num) {
        // Out-of-range indices clamp to the first or last model, so CurrentSize reads the model
        // that was actually shown.
        num = Mathf.Clamp(num, 0, treeList.Count - 1);

        currentNum = num;

        for(int i = 0; i < treeList.Count; i++) {
            if(i == num) {
                treeList[i].Show();
            } else {
                treeList[i].Hide();
			}
        }
    }

    void OnTriggerEnter (Collider coll) {
        if(coll.CompareTag("Floor") || coll.CompareTag("PlayerRoad")) {
            Deactivate();
        }
    }
}
