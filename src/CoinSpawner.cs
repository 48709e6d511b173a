/*
 * Prepare resets the collect count and places maxPutCount coins from the object putter along a
 * parabola that starts above the middle of the floor, with the last coin optionally big. Coins
 * report back through OnCollect, and collecting exactly all of them fires the player's praise when
 * hasPraise is set.
 */
using Dralavel;
using UnityEngine;
using Type = Coin.Type;

public class CoinSpawner : BaseGimmick
{
  // 称賛オブジェクトを出現させるか
  [SerializeField] protected bool hasPraise;
  
  // コインの最大出現数
  [SerializeField] protected int maxPutCount = 5;

  // 出現するコインの内、最後のコインが大きいか
  [SerializeField] protected bool putBigCoinOnLast;

  protected int collectCount = 0;
  protected float v0 = 20f; // 放物線の初速度
  protected float coinInterval = 2.5f; //コインごとの座標の間隔

  public override void Prepare(BaseFloor myFloor)
  {
    // Resetting here lets a reused spawner count its new coins from zero.
    collectCount = 0;
    PutCoin(myFloor);
  }

  //自分が出現した床から、放物線上に並ぶようにコインを出現させる
  protected virtual void PutCoin(BaseFloor myFloor)
  {
    //子オブジェクトとして置く時点で親の回転を受け継ぎ,回転方向が正しくなくなるため、ワールド座標で出す
    var spawnPos = myFloor.MyWorldPos + myFloor.Forward * myFloor.RoadWidth * 0.5f + myFloor.transform.up * 1.2f; // 床の少し上
    if (myFloor.MySpawnerType == SpawnerType.River)
    {
      spawnPos += Vector3.up * 0.5f;
    }

    var forward = myFloor.Forward;

    //放物線の初速度と、初速度のベクトルの角度
    var horizontalDist = 0f; // 次のコインまでの距離

    // トレーナーが車体よりも少し前、床から少し上にいるため、打ち出す方向と打ち出す際の座標を微調整
    var upForward = (forward + Vector3.forward).normalized;
    var deg = DralavelMath.VecToDeg(new Vector2(upForward.z, upForward.y));
    var originLocalForward = upForward; //放物線の始点
    originLocalForward.y = 0f;
    var originHorizontalDist = GetMaxHeightHorizontalPos(v0, deg); // コインを出す始点

    // コインの出力数分、座標を計算する処理
    for (var i = 0; i < maxPutCount; ++i)
    {
      // With the default five coins and 2.5 interval, coins sit at horizontal distances 0, 2.5, 5,
      // 7.5 and 10 along the arc.
      var relativeSpawnPos = Vector3.zero;

      if (horizontalDist < originHorizontalDist)
      {
        //放物線の始点からコインを出す
        relativeSpawnPos = DralavelMath.GetParabolaPos(v0, deg, horizontalDist, originLocalForward);
      }
      else
      {
        relativeSpawnPos = DralavelMath.GetParabolaPos(
          v0, deg, originHorizontalDist + horizontalDist - originHorizontalDist, originLocalForward);
      }

      //コインを出現させる
      var coin = Dralavel.SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.Coin).GetComponent<Coin>();
      coin.transform.position = spawnPos + relativeSpawnPos;

      //配置が最後のコインで、大きいコインにするならば
      var type = Type.Normal;
      // With five coins, only i = 4 passes, so just the last coin becomes big.
      if (i + 1 == maxPutCount && putBigCoinOnLast)
      {
        type = Type.Big;
      }
      coin.Activate(this, type);

      //コインごとの横座標
      horizontalDist += coinInterval;
    }
  }

  //放物線の頂点付近にきたときの横座標を算出
  protected float GetMaxHeightHorizontalPos(float v0, float deg)
  {
    // PI/90 times deg is twice the angle in radians, so dividing by |g| gives the flat-ground
    // range v0² sin 2θ / g, and halving it gives the apex distance, for example about 20.4 for v0
    // 20 at 45 degrees.
    var v0y = v0 * v0 * Mathf.Sin((Mathf.PI / 90f) * deg);
    float t = v0y / Mathf.Abs(Physics.gravity.y);

    return t * 0.5f;
  }

  public void OnCollect()
  {
    ++collectCount;

    // The equality check fires praise only once, since further calls push the count past
    // maxPutCount.
    if (collectCount == maxPutCount && hasPraise)
    {
      ((ThisGameManager)Dralavel.SingletonMonoBehaviour<GameManager>.Instance).Player.GetComponent<PlayerEffect>().OnPraise();
    }
  }
}
