/*
 * Steers the player through a turn. SetEnter and SetExit fix the entry and exit poses from this
 * object's position and x scale. The trigger callbacks note when the player is inside, and
 * GetForward blends the heading toward the exit. A start point also tells the PlayerMover to skip
 * its floor. ExitPlayer is true from entry until an Operational player leaves, which also sets
 * IsPassed.
 */
using UnityEngine;

public class TurnaroundPoint : MonoBehaviour
{
    Collider myColl;
    BaseFloor myFloor;

    Transform playerTrans;

    // 登場した瞬間にセットされ続ける
    Vector3 startPos;
    Vector3 startDirect;

    Vector3 exitPoint;
    Vector3 exitDirect;
    float maxDistance;

    bool isStart;

    // 値が (0～1) (プレイヤー ～ 出口方向)
    float rate;
    public bool IsPassed { get; private set; }
    public bool ExitPlayer { get; private set; }
    void Awake()
    {
        myColl = GetComponent<Collider>();
        myColl.isTrigger = true;
    }

    public void Activate(BaseFloor myFloor, bool isStart)
    {
        this.myFloor = myFloor;

        myColl.enabled = true;
        ExitPlayer = false;

        this.isStart = isStart;

        rate = 0f;
        IsPassed = false;
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag("Player"))
        {
            ExitPlayer = true;

            var player = ((ThisGameManager)Dralavel.SingletonMonoBehaviour<Dralavel.GameManager>.Instance).Player;

            if (isStart)
            {
                player.GetComponent<PlayerMover>().SkipFloor(myFloor);
            }

            playerTrans = coll.transform;

            // A player that is not Operational has its actual entry pose recorded; an Operational
            // one keeps the pose that SetEnter set.
            if (player.MyState != Dralavel.ActorState.State.Operational)
            {
                startPos = playerTrans.position;
                startDirect = playerTrans.forward;
            }

            maxDistance = (exitPoint - startPos).magnitude;
        }
    }

    void OnTriggerExit(Collider coll)
    {
        // アクティブな時
        if (coll.CompareTag("Player") && ((ThisGameManager)Dralavel.SingletonMonoBehaviour<Dralavel.GameManager>.Instance).Player.MyState == Dralavel.ActorState.State.Operational)
        {
            ExitPlayer = false;
            IsPassed = true;
        }
    }

    public void SetEnter(Vector3 direct)
    {
        var point = transform.position;
        var scale = transform.localScale;

        startPos = point + scale.x * direct;

        direct.y = 0;
        startDirect = direct;
    }

    public void SetExit(Vector3 direct)
    {
        var point = transform.position;
        var scale = transform.localScale;

        exitPoint = point + 0.7f * scale.x * direct;

        direct.y = 0;
        exitDirect = direct;
    }

    public Vector3 GetForward()
    {
        var playerPos = playerTrans.position;

        var dist = (exitPoint - playerPos).magnitude;

        // 進む度合い
        rate = 1 - Mathf.Clamp01(dist / maxDistance);

        var sumDirect = (exitPoint - playerPos).normalized;
        var directByPlayer = Vector3.Lerp(playerTrans.forward, sumDirect, 0.6f);// 割と曲がる
        var directByVar = Vector3.Lerp(startDirect, exitDirect, rate);

        // The result is 0.3 of the player-based heading and 0.7 of the scripted heading. The
        // player-based heading is itself 0.4 current forward plus 0.6 toward the exit.
        return Vector3.Lerp(directByPlayer, directByVar, 0.7f);// 大きく向きに逆らって曲がる
    }
}
