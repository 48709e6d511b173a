/*
 * An elevated side road whose pillars get the tree material when it wakes. On activation it swaps
 * the given interval for a random 1–4 s spawn interval and sets a random speed rate between 2 and
 * 2.5. It also puts decorated ground at the floor's end, handed back with the highway.
 */
using System;
using UnityEngine;
using Dralavel;

public class Highway : SideRoad {
    [SerializeField] private Transform pillerParent; // 橋脚の親要素
    private BaseSide ground;

    protected override void Awake() {
        base.Awake();
        UpdateState();
    }

    private void UpdateState() {
        foreach (Transform pillar in pillerParent) {
            pillar.GetComponent<Renderer>().sharedMaterial = EnvironmentManager.Instance.TreeMat;
        }
    }

    public override void Activate(BaseFloor floor, Func<float> spawnInterval) {
        // 生成間隔指定して発動
        base.Activate(floor, () => { return UnityEngine.Random.Range(1f, 4f); });
        // 速度ランダムで決定
        UpdateSpeedRate(UnityEngine.Random.Range(2f, 2.5f));
        // Uses SideType.MapObjGround, so trees are scattered around the floor's end point a frame
        // later.
        ground = GroundManager.Instance.PutGround(floor, floor.EndPos, SideType.MapObjGround);
    }

    protected override void OnDeactivate() {
        ground.Deactivate();
        base.OnDeactivate();
    }
}
