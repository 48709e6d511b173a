/*
 * Runs the finish floor: it sizes its model to the road width when placed. When the player arrives
 * while still Operational, it records progress, clears the level, turns the model's collision off
 * and runs a confetti coroutine. Awake must find the child MapModel and Spawner before Place or a
 * hit uses them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class Goal : BaseFloor {
    private MapModel mapModel;
    private Spawner paperSpawner;

    protected override void Awake() {
        base.Awake();
        mapModel = GetComponentInChildren<MapModel>();
        paperSpawner = GetComponentInChildren<Spawner>();
    }

    protected override void Place(LevelTable.Floor floorInfo) {
        base.Place(floorInfo);
        Vector3 scale = Vector3.one;
        // Sizes follow road width; for example, a width of 10 gives an X scale of 1 and a Z scale
        // of 0.75.
        scale.x = roadWidth * 0.1f;
        scale.z = roadWidth * 0.075f;
        mapModel.UpdateScale(scale);
        MoveWorldPos(MyWorldPos + Vector3.up * 0.03f); // 裏面見えてるの解消用
    }

    protected override void OnHittedEnter(Transform coll) {
        var gameManager = (ThisGameManager)GameManager.Instance;
        if (gameManager.Player.MyState != ActorState.State.Operational) { return; }
        // Progress is recorded with this floor's id before LevelClear is called.
        StageManager.Instance.UpdateCurrentProgress(FloorId);
        GameManager.Instance.LevelClear();

        mapModel.UpdateCollisionEnable(false); // ゴールに着いたらコリジョンオフ
        StartCoroutine(ShowPaper());
    }

    // ゴールに到達したらconfettiを流す
    private IEnumerator ShowPaper() {
        // Makes three rows 0, 6 and 12 units ahead. Each row fires a burst at the left edge
        // (-halfWidth), waits 0.1 s, then fires one at the right edge (+halfWidth). That gives six
        // bursts over 0.6 s.
        float halfWidth = roadWidth / 2;
        for (int i = 0; i < 3; ++i) {
            Vector3 pos = MyWorldPos;
            pos += Vector3.forward * i * 6;
            pos += Vector3.left * halfWidth;

            var effect = paperSpawner.Spawn().GetComponent<BaseEffect>();
            effect.PlayEffect(pos, 15);

            yield return new WaitForSeconds(0.1f);

            pos += Vector3.right * roadWidth;
            effect = paperSpawner.Spawn().GetComponent<BaseEffect>();
            effect.PlayEffect(pos, 15);
            yield return new WaitForSeconds(0.1f);
        }
    }
}
