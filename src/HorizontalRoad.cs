/*
 * Road piece that stretches its centre floor to the lane length. It fills a turn with a generated
 * mesh. The mesh is a strip between two three-point Bézier curves, built near the origin around
 * the previous and new headings. It is sampled at 21 waypoints and built by a pooled MeshMaker,
 * then moved to the previous floor's forward corner.
 */
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class HorizontalRoad : BilliardsRoad {
    protected override void Place(LevelTable.Floor floorInfo) {
        base.Place(floorInfo);
        // Only Z changes; the X and Y scale keep their prefab values.
        Vector3 scale = centerFloor.transform.localScale;
        scale.z = laneLength;
        centerFloor.transform.localScale = scale;
    }

    protected override void PutFiller(Vector3 prevFloorPos, Vector3 prevFloorForward, Vector3 forward, bool isClockwise) {
        // MEMO: 回転角度が大きくなるほど度存在が大きくなる
        // MEMO: 視認性が最悪になるので、小さくされるように

        float new_k = Mathf.Min(1.1f - Mathf.Clamp01(Mathf.Abs(directAngle) / 90f), 1);

        Vector3 BoardScale = new Vector3(0.1f, 1f, 0.1f);
        float cosValue = Mathf.Cos((90 - directAngle) * Mathf.Deg2Rad);

        // ブラックボード☆mk2
        var meshMakerObj = ObjectPutter.Instance.PutObject(SpawnerType.MeshMaker);
        MeshMaker meshMaker = meshMakerObj.GetComponent<MeshMaker>();

        // Starting at the origin keeps the curve points relative until the mesh is moved at the
        // end.
        meshMakerObj.transform.position = Vector3.zero;

        meshMaker.UpdateDirect(isClockwise);

        // 前詰め床との距離を元に前詰め床までの平面長を計算してそれを使う
        // 本来であれば直線と円弧の長さを計算して同じ長さだけの前詰めにすればいいのだが，計算が面倒なので省略
        // 前詰め床とのZ軸の角度に応じて長さを決定する

        Vector3 normal = Quaternion.Euler(0, 90 * (isClockwise ? -1 : 1), 0) * forward;
        float normalLength = roadWidth * 0.5f;


        // 前詰め床の時点では左右方向にはみ出してはいけない
        //--ここから--
        // 前詰め床の始点から見た終点の相対位置(横幅は除いている)
        float add_k = 2.4f;

        // The outer curve runs from one road width sideways of the previous heading, 2.4 back, to
        // one width sideways of the new heading, 2.4 ahead. The inner curve runs from 2.4 back
        // through the origin to 2.4 ahead. Going straight ahead with clockwise true and width w,
        // this gives outer (-w,0,-2.4)→(-w,0,2.4) and inner (0,0,-2.4)→(0,0,2.4).
        Vector3 bezier_P0 = Quaternion.Euler(0, 90 * (isClockwise ? -1 : 1), 0) * prevFloorForward * roadWidth - prevFloorForward * add_k;
        Vector3 bezier_P1 = Quaternion.Euler(0, 90 * (isClockwise ? -1 : 1), 0) * forward * roadWidth + forward * add_k;
        Vector3 bezier_P2 = -prevFloorForward * add_k;
        Vector3 bezier_P3 = forward * add_k;
        // 角S字を作るためにベジエ曲線を引くのだが，ベジエの起始となる制御点も入れ替える必要がある
        Vector3 bezier_P4 = Vector3.zero;
        Vector3 bezier_P5 = Vector3.Lerp(bezier_P0, bezier_P2, 0.5f);
        Vector3 bezier_P6 = Vector3.Lerp(bezier_P1, bezier_P3, 0.5f);
        // The averaged heading, mirrored in X, pushes the outer curve's middle point out. Lerp
        // clamps, so the push stays between 1 and 2 road widths.
        Vector3 temp_forward = (forward + prevFloorForward).normalized;
        temp_forward.x *= -1;
        // P0→P2，P1→P3で引きたいが，角S字になるということはどこかで回転の向きが変わるため
        // 回転の向きが変わった際の交点を作ってあげて，そこを経由する形のものを引く．
        List<Vector3> bezier_PosList_A = new List<Vector3>() { bezier_P0, Vector3.Lerp(bezier_P0, bezier_P1, 0.4f) + temp_forward * roadWidth * Mathf.Lerp(1, 2, Mathf.Sin(Mathf.Abs(directAngle) * Mathf.Deg2Rad)), bezier_P1 };
        List<Vector3> bezier_PosList_B = new List<Vector3>() { bezier_P2, bezier_P4, bezier_P3 };
        //--ここまで--
        Vector3 answer_Dir = Forward;
        //途中のウェイポイントを作る
        int wayPointNum = 20;
        List<MeshInfo> meshInfoList = new List<MeshInfo>();
        for (int w_i = 0; w_i <= wayPointNum; ++w_i) {
            //真っ直ぐでも何でもベジエ曲線が引かれ，ベジエ曲線から道を作る
            float wayPointProg = Mathf.Clamp01((float)w_i / wayPointNum);
            Vector3 outSide = DralavelMath.CalcBezierPos(bezier_PosList_A, wayPointProg);
            Vector3 innerSide = DralavelMath.CalcBezierPos(bezier_PosList_B, wayPointProg);
            Vector3 center = Vector3.Lerp(innerSide, outSide, 0.5f);

            // The centre is the midpoint of the two curves. Which curve is passed first swaps with
            // isClockwise.
            MeshInfo meshInfo = new MeshInfo(center, isClockwise ? innerSide : outSide, isClockwise ? outSide : innerSide);
            // The last waypoint takes the road's Forward.
            if (w_i == wayPointNum) {
                meshInfo.SetDirect(answer_Dir);
            }

            // Each new waypoint sets the direction of the one before it to the normalized step to
            // its centre. All 21 entries end with a direction.
            if (0 < w_i) {
                meshInfoList[meshInfoList.Count - 1].SetDirect(((center - meshInfoList[meshInfoList.Count - 1].Pos)).normalized);
            }

            
            meshInfoList.Add(meshInfo);
        }
        meshMaker.MakeMesh(meshInfoList, EnvironmentManager.Instance.PlayerRoadMat, false);
        
        //ミラー床が見えないようにちゃんと作らんとね
        var next_transform_pos = prevFloorPos + Quaternion.Euler(0, 45 * (isClockwise ? 1.0f : -1.0f), 0) *
                           prevFloorForward * (roadWidth * 0.5f) * Mathf.Sqrt(2) + -prevFloorForward * 0.2f * new_k;
        meshMakerObj.transform.position = next_transform_pos + Vector3.up * 0.03f;// Y座標+0.03で見た目クリア
        // The mesh is recorded in the inherited list of filler meshes.
        meshMakerList.Add(meshMaker);
    }
}
