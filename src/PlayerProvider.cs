/*
 * Hub of the player car. It caches its sibling components, calls their Prepare and Init in a fixed
 * order, and re-publishes lifecycle, jump, land, brake and crash events that those components
 * subscribe to. Update detects floor contact with two downward sphere casts and turns changes into
 * a jump, raised after 0.2 s, or an immediate landing. Obstacle hits crash the car in Normal mode
 * but only drop PowerUp back to Normal. Wall, water and frame-out failures store a failure key on
 * the continue panel and deactivate the car; walls and water also call GameOver 0.5 s later.
 */
using System;
using System.Collections;
using System.Linq;
using Dralavel;
using UnityEngine;

[RequireComponent(typeof(PlayerState))]
[RequireComponent(typeof(PlayerModel))]
[RequireComponent(typeof(PlayerMover))]
[RequireComponent(typeof(PlayerEffect))]
[RequireComponent(typeof(PlayerTail))]
[RequireComponent(typeof(PlayerOperationObserver))]
public class PlayerProvider : ActorProvider
{
    PlayerState playerState;
    PlayerModel playerModel;
    PlayerMover playerMover;
    PlayerEffect playerEffect;
    PlayerTail playerTail;
    /// <summary>
    /// Not listed in RequireComponent, yet Prepare and Init call it, so the object must carry a
    /// PlayerCollider.
    /// </summary>
    PlayerCollider playerCollider;

    /// <summary>
    /// Last values seen by Update, so it reacts only to changes.
    /// </summary>
    bool prevIsFloor;
    bool prevIsAir;

    Coroutine jumpCor;
    Coroutine afterActionCor;

    public event Action onBlowUpAction;
    public event Action onActivateAction;
    public event Action<Obstacle, float> onDeactivateAction;
    public event Action onReactivateAction;
    public event Action onGoalAction;
    public event Action onJumpAction;
    public event Action onLandAction;

    public event Action onPowerUpAction;
    public event Action onBecomeNormalAction;

    public event Action<float> onBrakeAction;
    public event Action<bool> onEndBrakeAction;

    public event Action onCrashedWallAction;
    public event Action onCrashedObstacleAction;
    public event Action onSubmergedAction;

    public ActorState.State MyState => playerState.MyState;
    public PlayerState.Mode MyMode => playerState.MyMode;
    public CarSkin MyCarSkin => playerModel.MyCarSkin;

    public Vector3 MyWorldPos => transform.position;
    public float CurrentSpeedRate => playerMover.CurrentSpeedRate;
    public BaseFloor CurrentFloor => playerMover.CurrentFloor;
    /// <summary>
    /// Set true only by OnJump; Land and Activate clear it.
    /// </summary>
    public bool IsAir { get; private set; }

    void Awake() {

        playerState = GetComponent<PlayerState>();
        playerModel = GetComponent<PlayerModel>();
        playerMover = GetComponent<PlayerMover>();
        playerEffect = GetComponent<PlayerEffect>();
        playerTail = GetComponent<PlayerTail>();
        playerCollider = GetComponent<PlayerCollider>();
    }

    /// <summary>
    /// PlayerState subscribes before PlayerMover, and multicast delegates run in subscription
    /// order, so on a shared event the state changes before the movement handlers run.
    /// </summary>
    public void Prepare() {

        GetComponent<PlayerOperationObserver>().Init(this, AdaptRatio.Width);

        playerState.Prepare();
        playerModel.Prepare();
        playerMover.Prepare();
        playerEffect.Prepare();
        playerTail.Prepare();
        playerCollider.Prepare();

        var manager = SingletonMonoBehaviour<GameManager>.Instance;
        manager.OnGoal += OnGoal;
    }
    
    public override void Init() {

        base.Init();

        playerState.Init();
        playerModel.Init();
        playerMover.Init();
        playerEffect.Init();
        playerTail.Init();
        playerCollider.Init();

    }
    

    public override void Activate() {

        if (onActivateAction.IsNullOrEmpty() == false)
            onActivateAction();

        IsAir = false;
    }

    /// <summary>
    /// The speed rate is read before the event is raised, so the handlers get the pre-crash rate
    /// before PlayerMover's handler zeroes the speed.
    /// </summary>
    void Deactivate(Obstacle oppObstacle) {

        playerModel.Deactivate(oppObstacle, CurrentSpeedRate);

        if (onDeactivateAction.IsNullOrEmpty() == false)
            onDeactivateAction(oppObstacle, CurrentSpeedRate);
    }

    protected override void Deactivate() {
        Deactivate(null);
    }
    
	public override void Reactivate () {
        
        // Deactivates obstacles around the car's previous position so that it does not respawn
        // into them; each hit needs a MapModel.
        var targets = ObjectSearcher.GetObject(ObjectSearcher.Form.Sphere, playerModel.PrevPos, Vector3.one * 5, LayerMask.GetMask("Obstacle"))
            .Select(n => n.GetComponent<MapModel>().MapObj).ToArray();

        for (int i = 0; i < targets.Length; i++)
            targets[i].Deactivate();

        if (MyMode == PlayerState.Mode.PowerUp)
            BecomeNormal();

        if (onReactivateAction.IsNullOrEmpty() == false) {
            onReactivateAction();
            playerState.Reactivate();
        }
    }

    void OnGoal() {

        if(onGoalAction.IsNullOrEmpty() == false) {
            onGoalAction();
        }
    }

    public override void OnCollideEnter(Transform coll)
    {
        if (MyState == ActorState.State.Ignore)
            return;

        if (coll.CompareTag("Obstacle"))
            OnCollide(coll.GetComponent<Obstacle>());
    }


    void OnCollide(Obstacle oppObstacle)
    {
        // A PowerUp hit only raises onBlowUpAction, which zeroes the mover's speed, and drops back
        // to Normal, so the next hit crashes.
        if (MyMode == PlayerState.Mode.Normal) {

            CrashedObstacle();
            Deactivate(oppObstacle);
            oppObstacle.OnCrashToPlayer(transform);

        } else if (MyMode == PlayerState.Mode.PowerUp) {
            
            if (onBlowUpAction.IsNullOrEmpty() == false)
                onBlowUpAction();

            BecomeNormal();
        }
    }
    
    public override void UpdateOperationState(
        TouchInfo touchInfo,
        Vector2 normalizedDistanceToDrag,
        Vector2 normalizedDistanceToPrevTapPos,
        float touchTime) {

        playerMover.UpdateOperationState(
            touchInfo,
            normalizedDistanceToDrag,
            normalizedDistanceToPrevTapPos,
            touchTime);
    }

    void Update() {

        if (MyState == ActorState.State.Ignore) return;

        var pos = MyWorldPos + Vector3.up;
        var size = Vector3.one * 0.5f;

        // Two casts start one unit up, 0.37 behind and 0.37 ahead, and reach 0.72 down; the car
        // counts as on the floor if either hits.
        var isFloor = ObjectSearcher.RaycastHit(ObjectSearcher.Form.Sphere, pos + Vector3.back * 0.37f, size, Vector3.down, 0.72f, LayerMask.GetMask("Floor")) != null ||
            ObjectSearcher.RaycastHit(ObjectSearcher.Form.Sphere, pos + Vector3.forward * 0.37f, size, Vector3.down, 0.72f, LayerMask.GetMask("Floor")) != null;

        if (prevIsFloor != isFloor || prevIsAir != IsAir) {

            prevIsFloor = isFloor;
            prevIsAir = IsAir;

            // For example, driving off an edge gives no floor while not airborne, so Jump starts.
            // If the floor returns within 0.2 s the coroutine still sets IsAir, and the next
            // Update lands at once.
            if(IsAir == true && isFloor == true) {
                Land();

            }else if(IsAir == false && isFloor == false) {
                Jump();

            }
        }
    }

    void Jump() {
        if (jumpCor != null) StopCoroutine(jumpCor);
        jumpCor = StartCoroutine(OnJump());
    }
    /// <summary>
    /// The frame time is summed until 0.2 s have passed, and IsAir is set only if the car has not
    /// been ignored meanwhile.
    /// </summary>
    IEnumerator OnJump() {

        var timer = 0f;
        var duration = 0.2f;
        var rate = 0f;

        while (rate < 1) {
            yield return null;
            timer += Time.deltaTime;
            rate = Mathf.Clamp01(timer / duration);
        }

        if (MyState != ActorState.State.Ignore) {
            IsAir = true;
            if (onJumpAction.IsNullOrEmpty() == false)
                onJumpAction();
        }
    }
    void Land() {
        IsAir = false;
        if (jumpCor != null) StopCoroutine(jumpCor);
        if (onLandAction.IsNullOrEmpty() == false)
            onLandAction();
    }

    /// <summary>
    /// The event is raised only on a real mode change.
    /// </summary>
    public void PowerUp() {
        if (playerState.MyMode != PlayerState.Mode.PowerUp && onPowerUpAction.IsNullOrEmpty() == false)
            onPowerUpAction();
    }

    public void BecomeNormal() {
        if (playerState.MyMode != PlayerState.Mode.Normal && onBecomeNormalAction.IsNullOrEmpty() == false)
            onBecomeNormalAction();
    }

    /// <summary>
    /// Only one pending action exists; a new call cancels the previous one.
    /// </summary>
    public void DoAfterAction(float duration, Action onAction) {
        if (afterActionCor != null) StopCoroutine(afterActionCor);
        afterActionCor = StartCoroutine(AfterAction(duration, onAction));
    }

    IEnumerator AfterAction(float duration, Action onAction) {
        yield return new WaitForSeconds(duration);
        onAction();
    }

    public void OnBrake(float speedRate) {
        if (onBrakeAction.IsNullOrEmpty() == false)
            onBrakeAction(speedRate);
    }

    public void OnEndBrake(bool isMove) {
        if (onEndBrakeAction.IsNullOrEmpty() == false)
            onEndBrakeAction(isMove);
    }
    //! 車が壁に当たるとゲームオーバー処理
    public void OnCrashedWall()
    {

        // Once the car is ignored, further hits do nothing, so game over is scheduled once.
        if (MyState == ActorState.State.Ignore)
            return;

        if (onCrashedWallAction.IsNullOrEmpty() == false)
            onCrashedWallAction();

        if (MyMode == PlayerState.Mode.PowerUp)
            BecomeNormal();

        Deactivate();

        DoAfterAction(0.5f, ()=> {
            SingletonMonoBehaviour<PanelSwitcher>.Instance.GetPanel<ContinuePanel>(PanelType.Continue).FailureType = SingletonMonoBehaviour<DralavelAdManager>.Instance.GetSubmergedKey;
            SingletonMonoBehaviour<GameManager>.Instance.GameOver();
        });
    }

    void CrashedObstacle()
    {
        // The failure key is stored only when the event has subscribers.
        if (onCrashedObstacleAction.IsNullOrEmpty() == false)
        {
            onCrashedObstacleAction();
            SingletonMonoBehaviour<PanelSwitcher>.Instance.GetPanel<ContinuePanel>(PanelType.Continue).FailureType = SingletonMonoBehaviour<DralavelAdManager>.Instance.GetCrashKey;
        }
        

    }

    /// <summary>
    /// Same sequence as a wall hit, but starting from onSubmergedAction.
    /// </summary>
    public void OnSubmerged() {

        if (MyState == ActorState.State.Ignore)
            return;

        if (onSubmergedAction.IsNullOrEmpty() == false)
            onSubmergedAction();

        if (MyMode == PlayerState.Mode.PowerUp)
            BecomeNormal();

        Deactivate();

        DoAfterAction(0.5f, ()=> {
            SingletonMonoBehaviour<PanelSwitcher>.Instance.GetPanel<ContinuePanel>(PanelType.Continue).FailureType = SingletonMonoBehaviour<DralavelAdManager>.Instance.GetSubmergedKey;
            SingletonMonoBehaviour<GameManager>.Instance.GameOver();
        });
        
    }

    public void OnFrameOut() {
        
        if (MyState == ActorState.State.Ignore)
            return;
        
        if (MyMode == PlayerState.Mode.PowerUp)
            BecomeNormal();

        // Unlike walls and water, no GameOver is scheduled here.
        playerModel.OnFrameOut();
        SingletonMonoBehaviour<PanelSwitcher>.Instance.GetPanel<ContinuePanel>(PanelType.Continue).FailureType = SingletonMonoBehaviour<DralavelAdManager>.Instance.GetFrameOutKey;
        Deactivate();
    }
}
