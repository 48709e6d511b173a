/*
 * A singleton that places side pieces beside floors. It picks a spawner by SideType, moves the
 * piece to the start position and, for most types, copies the floor's pitch. Ground pieces
 * alternate between two materials and two sink depths through one shared flag. MapObjGround also
 * starts a coroutine that scatters trees along both sides one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class GroundManager : SingletonMonoBehaviour<GroundManager> {
    /// <summary>
    /// Flips after every Ground or MapObjGround piece, across all floors. Stripes therefore
    /// alternate in placement order, not per floor.
    /// </summary>
    private bool stripedPattern;

    protected override void Awake() {
        base.Awake();
        SetParent(GameStructure.Type.Manager);
    }

    /// <summary>
    /// Returns null when sideType matches no case. River and Highway pieces keep the rotation they
    /// spawn with.
    /// </summary>
    public BaseSide PutGround(BaseFloor baseFloor, Vector3 startPos, SideType sideType, bool putTrafficSignal = false) {
        Vector3 forward = baseFloor.Forward;
        Vector3 eulerAngles = baseFloor.transform.eulerAngles;
        // Holds the floor's X Euler angle in degrees. Only this pitch is copied; yaw and roll stay
        // zero.
        float pitch = eulerAngles.x;
        // The offset is read before the flag flips, so each stripe colour always pairs with the
        // same depth.
        float downVal = stripedPattern ? -1.95f : -1.9f; // 謎法則

        BaseSide retSide = null;
        switch (sideType) {
            case SideType.Ground:
                retSide = ObjectPutter.Instance.PutObject(SpawnerType.Ground).GetComponent<BaseSide>();
                retSide.transform.position = startPos;
                retSide.transform.localRotation = Quaternion.Euler(Vector3.right * pitch);
                // Translate defaults to the piece's own space. With an unrotated manager, this
                // sinks the piece along its own tilted up axis.
                retSide.transform.Translate(transform.up * downVal);
                UpdateColor(retSide.transform);
                stripedPattern = !stripedPattern;
                break;
            case SideType.MapObjGround:
                retSide = ObjectPutter.Instance.PutObject(SpawnerType.Ground).GetComponent<BaseSide>();
                retSide.transform.position = startPos;
                retSide.transform.localRotation = Quaternion.Euler(Vector3.right * pitch);
                retSide.transform.Translate(transform.up * downVal);
                UpdateColor(retSide.transform);
                stripedPattern = !stripedPattern;
                // The coroutine runs on the manager, not on the spawned piece.
                StartCoroutine(SpawnMapObj(baseFloor, startPos, putTrafficSignal));
                break;
            case SideType.River:
                retSide = ObjectPutter.Instance.PutObject(SpawnerType.Waterway).GetComponent<BaseSide>();
                retSide.transform.position = startPos;
                break;
            case SideType.Road:
                retSide = ObjectPutter.Instance.PutObject(SpawnerType.SideRoad).GetComponent<BaseSide>();
                retSide.transform.position = startPos;
                retSide.transform.localRotation = Quaternion.Euler(Vector3.right * pitch);
                break;
            case SideType.Train:
                retSide = ObjectPutter.Instance.PutObject(SpawnerType.RailRoad).GetComponent<BaseSide>();
                retSide.transform.position = startPos;
                retSide.transform.localRotation = Quaternion.Euler(Vector3.right * pitch);
                break;
            case SideType.Highway:
                retSide = ObjectPutter.Instance.PutObject(SpawnerType.HighwayRoad).GetComponent<BaseSide>();
                retSide.transform.position = startPos;
                break;
        }

        return retSide;
    }

    /// <summary>
    /// A true flag gives GroundColorMat and a false flag gives GroundColorMat2. Callers read the
    /// flag before flipping it.
    /// </summary>
    protected void UpdateColor(Transform groundTrans) {
        if (stripedPattern) {
            groundTrans.GetComponent<Renderer>().sharedMaterial =
                EnvironmentManager.Instance.GroundColorMat;
        } else {
            groundTrans.GetComponent<Renderer>().sharedMaterial =
                EnvironmentManager.Instance.GroundColorMat2;
        }
    }

    /// <summary>
    /// Waits one frame, then picks a density. The integer Range excludes its max, and Put skips
    /// values outside 0–5. 10%: 13 slots of 0–2, all trees. 25%: 13 slots of -3–2, half skipped.
    /// 25%: 10 slots of 3–8, half skipped. 40%: 10 slots of -2–7, six in ten are trees.
    /// </summary>
    protected IEnumerator SpawnMapObj(BaseFloor targetFloor, Vector3 cPos, bool putTrafficSignal) {
        yield return null;
        float rnd = UnityEngine.Random.value;
        if (rnd < 0.1f) {
            Put(targetFloor, cPos, 13, putTrafficSignal, () => {
                return Random.Range(0, 3);
            });
        } else if (rnd < 0.35f) {
            Put(targetFloor, cPos, 13, putTrafficSignal, () => {
                return Random.Range(-3, 3);
            });
        } else if (rnd < 0.6f) {
            Put(targetFloor, cPos, 10, putTrafficSignal, () => {
                return Random.Range(3, 9);
            });
        } else {
            Put(targetFloor, cPos, 10, putTrafficSignal, () => {
                return Random.Range(-2, 8);
            });
        }
    }

    /// <summary>
    /// Spawns a pooled object at a world position; a Tree also gets a random variant from 0 to 2.
    /// </summary>
    private void PutMapObj(SpawnerType type, Vector3 spawnPos, float halfWidth) {
        var next = ObjectPutter.Instance.PutObject(type).GetComponent<MapObject>();
        next.MoveWorldPos(spawnPos);
        if(type == SpawnerType.Tree){
            next.GetComponent<Tree>().ShowTree(Random.Range(0, 3));
        }
    }

    private void Put(BaseFloor targetFloor, Vector3 centerPos, int count, bool putTrafficSignal,
        System.Func<int> randomAct) {
        // Trees start just past the road edge; for example, a RoadWidth of 6 gives ±3.3 from the
        // centre.
        float halfWidth = targetFloor.RoadWidth * 0.5f + 0.3f;
        float depth = 0.21f;

        Vector3 objPosOffset = Vector3.up * -depth;
        Vector3 objPos = centerPos + objPosOffset;
        // With a signal, the signal sits at RoadWidth - 0.6 (5.4 for width 6) on the right, and
        // the right-side trees start there. The left side always starts at -halfWidth.
        if (putTrafficSignal) {
            PutMapObj(SpawnerType.TrafficSignal, objPos + Vector3.right * (targetFloor.RoadWidth - 0.6f), 0);
            objPos.x += targetFloor.RoadWidth - 0.6f;
        } else {
            objPos.x += halfWidth;
        }

        // Spacing runs along world X whatever the floor's heading.
        for (int i = 0; i < count; ++i) {
            int rnd = randomAct();
            // A skipped slot still moves the cursor 1 unit right, or 1.25 units on the left side,
            // leaving a gap.
            if (rnd < 0 || 6 <= rnd) {
                // 木を作らない(スキップ)
                objPos.x += 1;
            } else {
                // Casts a 0.1 box from 2 units above down 8 units against the Floor layer. If a
                // floor is hit, nothing is placed and the cursor stays put, so the next slot
                // probes the same spot.
                if (!ObjectSearcher.HasObjectInBox(objPos + Vector3.up * 2, Vector3.one * 0.1f, Vector3.down, 8,
                        LayerMask.GetMask("Floor"))) {
                    var tree = ObjectPutter.Instance.PutObject(SpawnerType.Tree).GetComponent<Tree>();
                    tree.ShowTree(rnd);
                    // Moves half the tree's width before placing and half after, so trees touch.
                    // For example, a 1.2-wide tree is centred 0.6 from the cursor, and the cursor
                    // ends 1.2 further on.
                    objPos.x += tree.CurrentSize.x / 2;
                    tree.MoveWorldPos(objPos);
                    objPos.x += tree.CurrentSize.x / 2;
                }
            }
        }

        // Mirrors the right-side pass from the centre towards -X.
        objPos = centerPos + objPosOffset;
        objPos.x -= halfWidth;
        for (int i = 0; i < count; ++i) {
            int rnd = randomAct();
            if (rnd < 0 || 6 <= rnd) {
                // 木を作らない(スキップ)
                objPos.x -= 1.25f;
            } else {
                if (!ObjectSearcher.HasObjectInBox(objPos + Vector3.up * 2, Vector3.one * 0.1f, Vector3.down, 8,
                        LayerMask.GetMask("Floor"))) {
                    var tree = ObjectPutter.Instance.PutObject(SpawnerType.Tree).GetComponent<Tree>();
                    tree.ShowTree(rnd);
                    objPos.x -= tree.CurrentSize.x / 2;
                    tree.MoveWorldPos(objPos);
                    objPos.x -= tree.CurrentSize.x / 2;
                }
            }
        }
    }
}
