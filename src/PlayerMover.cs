/*
 * Drives the player car's Rigidbody on each physics step from touch input. Holding the screen
 * accelerates along the push curve toward baseMaxSpeed, and releasing brakes along the stop curve
 * toward zero. The car moves either along the current floor's forward direction or along
 * WayPointMover points, with its pitch clamped and eased toward the floor after jumps.
 * PlayerProvider events drive its lifecycle: Prepare subscribes the handlers, and the Activate
 * handler sets currentFloor, which FixedUpdate then reads. As floors are reached it advances the
 * floor chain, adds score every addScoreDistance units of Z and asks StageManager for the next
 * floor.
 */
using System;
using System.Collections;
using Dralavel;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PlayerMover : ActorMover
{
    PlayerProvider provider;
    /// <summary>
    /// Top speed and the divisor of CurrentSpeedRate; the Range attribute keeps it at 5 or more in
    /// the Inspector.
    /// </summary>
    [SerializeField, Range(5, 100)]
    private int baseMaxSpeed;
    /// <summary>
    /// Speed in units per second, recomputed by UpdateSpeed on every non-ignored step.
    /// </summary>
    float currentSpeed = 0;
    [SerializeField]
    private int addScoreDistance = 2;
    /// <summary>
    /// Latched with hysteresis: it is set above a 0.9 speed rate and cleared below 0.8, and it
    /// changes only in PowerUp mode.
    /// </summary>
    bool isMaxSpeed;
    
    BaseFloor currentFloor;
    Rigidbody rb;

    [SerializeField]
    private MovementInfo pushInfo;
    [SerializeField]
    private MovementInfo stopInfo;

    /// <summary>
    /// Whole-unit Z at the last score award; Reset does not clear it.
    /// </summary>
    int oldPositionZ = 0;

    /// <summary>
    /// True from touch release until the car stops or reaches the goal, so that OnEndBrake fires
    /// once per brake.
    /// </summary>
    bool isBraking;
    TouchInfo currentTouchInfo;
    /// <summary>
    /// Seconds since the last touch start or release, used as progress along the push or stop
    /// curve.
    /// </summary>
    float timer;
    
    /// <summary>
    /// Speed captured at the last touch change and used as the start of both curves, e.g. releasing
    /// at 30 makes the stop curve run from 30 down to 0.
    /// </summary>
    float currentMaxSpeed;

    int addScoreValue;

    [HideInInspector]
    public WayPointMover WayPointMover = new WayPointMover();
    /// <summary>
    /// True moves along the floor with MovePosition; false follows WayPointMover points.
    /// </summary>
    public bool IsKinematic = true;

    public BaseFloor CurrentFloor => currentFloor;
    /// <summary>
    /// For example a speed of 25 with baseMaxSpeed 50 gives 0.5; the result is clamped to 0..1.
    /// </summary>
    public float CurrentSpeedRate => Mathf.Clamp01(currentSpeed / baseMaxSpeed);

    /// <summary>
    /// The gap between 0.8 and 0.9 keeps the camera from switching between zoom in and zoom out
    /// while the speed hovers near one threshold.
    /// </summary>
    private void UpdateIsMaxSpeed() {
        if (provider.MyMode != PlayerState.Mode.PowerUp)
            return;

        var current = CurrentSpeedRate;

        if(isMaxSpeed == false && 0.9f < current) {
            isMaxSpeed = true;
            SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.ZOOM_IN, 0.3f,50f); 
            
        }else if(isMaxSpeed == true && current < 0.8f) {
            isMaxSpeed = false;
            SingletonMonoBehaviour<CameraProvider>.Instance.StopAction(CameraFunctionType.ZOOM_IN);
            SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.ZOOM_OUT, 0.3f, 45f);
        }
    }

    void Awake() {
        rb = GetComponent<Rigidbody>();
        provider = GetComponent<PlayerProvider>();
    }

    /// <summary>
    /// Each call adds the handlers again, so it runs once per object.
    /// </summary>
    public void Prepare() {
        provider.onDeactivateAction += Deactivate;
        provider.onBlowUpAction += OnBlowUp;
        provider.onReactivateAction += Reactivate;
        provider.onLandAction += Land;
        provider.onJumpAction += Jump;
        provider.onActivateAction += Activate;
        provider.onGoalAction += OnGoal; 

        rb.useGravity = true;
        rb.isKinematic = false;
    }

    public override void Init() {
        Reset();
    }

    /// <summary>
    /// Order per step: score and floor check, pitch clamp, speed update, then movement.
    /// Time.deltaTime read inside FixedUpdate is the fixed time step.
    /// </summary>
    void FixedUpdate() {

        if (provider.MyState == ActorState.State.Ignore)
            return;

        CheckReachPoint();

        var timeInterval = Time.deltaTime;
        

        Rotate();

        UpdateSpeed(timeInterval);

        if (IsPushing()) {

            if (IsKinematic)
                Move(timeInterval);
            else
                NonKinematicMove(timeInterval);

        } else {

            Stop(timeInterval);
        }
    }

    void UpdateSpeed(float interval) {

        timer += interval;

        UpdateIsMaxSpeed();

        if (IsPushing()) {
            // For example, with duration 2 and timer 1 the curve is sampled at 0.5; if it returns
            // 0.5, a start of 10 and a base of 50 give 30.
            var rate = pushInfo.animeCurve.Evaluate(Mathf.Clamp01(timer / pushInfo.duration));
            currentSpeed = Mathf.Lerp(currentMaxSpeed , baseMaxSpeed, rate);

        } else {

            var duration = stopInfo.duration;
            // While airborne the stop curve is stretched by one second, so the car coasts longer
            // in the air.
            if (provider.IsAir) {
                duration = duration + 1;
            }
            var rate = stopInfo.animeCurve.Evaluate(Mathf.Clamp01(timer / duration));
            currentSpeed = Mathf.Lerp(currentMaxSpeed, 0, rate);
        }
    }
    
    /// <summary>
    /// Unity reports pitch in 0..360. Values above 180 are mapped to negatives, e.g. 320 becomes
    /// -40. The rotation is written back only when the ±40 clamp changed the value.
    /// </summary>
    void Rotate() {
        var angle = transform.eulerAngles;
        if(180f < angle.x) {
            angle.x = (angle.x % 360) - 360f;
        }

        var prevX = angle.x;
        angle.x = Mathf.Clamp(angle.x, -40, 40);

        if(prevX != angle.x) {
            transform.rotation = Quaternion.Euler(angle);
        }
    }

    void Move(float interval) {
        
        // Limits pitch spin to ±2 rad/s, so physics cannot flip the car forward or backward.
        var angularVelocity = rb.angularVelocity;
        angularVelocity.x = Mathf.Clamp(angularVelocity.x, -2f, 2f);
        rb.angularVelocity = angularVelocity;

        if (!provider.IsAir && 0 < currentSpeed)
            UpdateForward(Time.deltaTime);

        if (IsPushing()) {
            if (isMaxSpeed)
                PushMax(interval);
            else
                Push(interval);
        }
        else
            Stop(interval);
    }
    void NonKinematicMove(float interval) {

        if (WayPointMover != null && currentSpeed != 0) {

            // Keeps the car's own height and moves only part of the way to the waypoint each step:
            // interval * 15 is 0.3 at a 0.02 s step. Yaw turns toward the movement direction by
            // the same factor.
            var nextPos = WayPointMover.GetNextPoint(currentSpeed);
            nextPos.y = transform.position.y;
            nextPos = Vector3.Lerp(transform.position, nextPos, interval * 15);

            var forward = nextPos - transform.position;
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(Vector3.up * GetAngleXZ(forward)), interval * 15);
            rb.MovePosition(nextPos);

        }
    }

    /// <summary>
    /// The Goal state counts as pushing, so the car keeps accelerating past the goal whatever the
    /// touch.
    /// </summary>
    bool IsPushing() {
        return currentTouchInfo == TouchInfo.Began ||
            currentTouchInfo == TouchInfo.Moved ||
            currentTouchInfo == TouchInfo.Stationary
            || provider.MyState == ActorState.State.Goal;
    }
    
    /// <summary>
    /// Closes an open brake as a moving end.
    /// </summary>
    void OnGoal() {

        if (isBraking) {
            isBraking = false;
            provider.OnEndBrake(true);
        }

    }

    void OnBlowUp() {
        Reset();
    }

    void Activate() {

        // Looks for floor colliders in a small sphere at the car, and takes the BaseFloor on the
        // parent of the first hit; this expects at least one hit.
        var floor = ObjectSearcher.GetObject(
            ObjectSearcher.Form.Sphere, 
            provider.MyWorldPos,
            Vector3.one * 0.5f,
            LayerMask.GetMask("Floor", "PlayerRoad"))[0].transform.parent;

        currentFloor = floor.GetComponent<BaseFloor>();

        SetUpRigidbody();

        addScoreValue = SingletonMonoBehaviour<LevelManager>.Instance.CurrentAddScore;
    }

    /// <summary>
    /// Frees all constraints, then knocks the car away. The push direction blends the obstacle's
    /// forward with the car's own forward by speedRate: at 0 the push follows the obstacle, at 1
    /// the car. The car spins about that direction turned 90° around Y. Train obstacles also turn
    /// physics back on.
    /// </summary>
    void Deactivate(Obstacle opp, float speedRate) {
        Reset();
        currentTouchInfo = TouchInfo.Ended;
        rb.constraints = RigidbodyConstraints.None;

        if (airCor != null)
            StopCoroutine(airCor);

        if (opp != null) {

            var vec = opp.MyWorldPos - transform.position;
            var oppAngle = Mathf.Atan2(vec.z, vec.x) * Mathf.Rad2Deg;

            if(opp.MySpawnerType == SpawnerType.Train) {
                rb.useGravity = true;
                rb.isKinematic = false;
            }

            var dirVec = Vector3.Lerp(opp.transform.forward, transform.forward, speedRate);
            var rotVec = Quaternion.Euler(0, 90, 0) * dirVec;
            rb.AddForce(dirVec * 5, ForceMode.Impulse);
            rb.AddTorque(rotVec * 10 * Mathf.PI, ForceMode.Impulse);
        }
    }

    void SetUpRigidbody() {
        // Only pitch stays free, so the car can tilt with slopes without yawing or rolling from
        // collisions.
        rb.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
    }

	public override void Reactivate () {
        rb.useGravity = true;
        rb.isKinematic = false;
        // Velocities are cleared before the constraints return, so no momentum from the crash
        // carries over.
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        currentSpeed = 0;
        SetUpRigidbody();
    }

    /// <summary>
    /// The floor, touch phase and oldPositionZ are left untouched.
    /// </summary>
    void Reset() {

        currentSpeed = 0;
        currentMaxSpeed = 0;
        timer = 0;
        isBraking = false;
        isMaxSpeed = false;
    }


    void UpdateForward(float interval) {
        transform.forward = currentFloor.UpdateForward(interval, transform);
    }

    /// <summary>
    /// This runs only when a floor lies within 1.5 units below. Both pitches are mapped to
    /// -180..180 before the lerp, so 350 (now -10) eases toward 10 through 0 and not the long way
    /// round.
    /// </summary>
    void UpdateAngle() {
        
        // 地面の角度に追従する
        if (ObjectSearcher.HasObject(rb.position, Vector3.down, 1.5f, LayerMask.GetMask("Floor"))) {

            var floorAngle = currentFloor.transform.eulerAngles;
            var nextAngle = transform.eulerAngles;
            nextAngle.x = floorAngle.x;

            if(180f < nextAngle.x) {
                nextAngle.x = (nextAngle.x % 360) - 360f;
            }

            var currentAngle = transform.eulerAngles;
            if (180f < currentAngle.x) {
                currentAngle.x = (currentAngle.x % 360) - 360f;
            }

            transform.rotation = Quaternion.Euler(Vector3.Lerp(currentAngle, nextAngle, Time.deltaTime * 5));
        }
    }

    void Push(float interval) {
        var moveVec = transform.forward;
        
        // In the air, falling blends in world forward and rising blends in world up; the step
        // length stays currentSpeed * interval because the vector is normalized.
        if (provider.IsAir) {
            if(rb.velocity.y < 0) {
                moveVec = (transform.forward + Vector3.forward).normalized;
            } else if(0 < rb.velocity.y) {
                moveVec = (transform.forward + Vector3.up).normalized;
            }
        } 

        rb.MovePosition(rb.position + moveVec * currentSpeed * interval);
    }
    /// <summary>
    /// Same as Push, but at baseMaxSpeed whatever the curve gives.
    /// </summary>
    void PushMax(float interval) {
        var moveVec = transform.forward;

        if (provider.IsAir) {
            if (rb.velocity.y < 0) {
                moveVec = (transform.forward + Vector3.forward).normalized;
            } else if (0 < rb.velocity.y) {
                moveVec = (transform.forward + Vector3.up).normalized;
            }
        }

        rb.MovePosition(rb.position + moveVec * baseMaxSpeed * interval);
    }
    void Stop(float interval) {

        // When speed has reached exactly 0 during a brake, the brake end is reported once and the
        // car does not move that step; otherwise it coasts at the decaying speed.
        if(currentSpeed == 0 && isBraking) {
            isBraking = false;
            provider.OnEndBrake(false);

        } else {

            if (IsKinematic) {
                if (0 < currentSpeed)
                    UpdateForward(interval);

                var moveVec = transform.forward;
                rb.MovePosition(rb.position + moveVec * currentSpeed * interval);
            }else {

                NonKinematicMove(interval);
            }
            
        }
    }

    void CheckReachPoint() {

        if(provider.MyState != ActorState.State.Goal) {

            // Positions are truncated to whole units. For example, with distance 2 and
            // oldPositionZ 10, z 11.9 gives nothing, while z 12.2 adds score once and stores 12.
            // At most one award happens per step.
            var movedZ = (int)transform.position.z - oldPositionZ;

            if (movedZ >= addScoreDistance) {
                oldPositionZ = (int)transform.position.z;

                SingletonMonoBehaviour<ScoreManager>.Instance.Increase(addScoreValue);

            }
        }

        if (currentFloor.IsReached(transform))
            ReachedCurrentFloor();

    }

    /// <summary>
    /// Requires currentFloor.NextFloor to be set. In the Goal state the car is snapped 0.2 above a
    /// floor near the end of the chain, or above the current floor when the next ID is higher, and
    /// the provider is re-initialized.
    /// </summary>
    void ReachedCurrentFloor() {

        currentFloor.Passed();
        currentFloor = currentFloor.NextFloor;
        currentFloor.Reached(transform);

        // ゴールフロア修正
        if (provider.MyState == ActorState.State.Goal) {

            if (currentFloor.NextFloor == null) {
                transform.position = currentFloor.MyWorldPos + Vector3.up * 0.2f;
                provider.Init();
                return;

            } else if (currentFloor.NextFloor.NextFloor == null) {
                transform.position = currentFloor.NextFloor.MyWorldPos + Vector3.up * 0.2f;
                provider.Init();

            }else if(currentFloor.FloorId < currentFloor.NextFloor.FloorId) {
                transform.position = currentFloor.MyWorldPos + Vector3.up * 0.2f;
                provider.Init();
                return;
            }
            
        } 

        SingletonMonoBehaviour<StageManager>.Instance.CreateNextFloor();

        // !! プレイヤーのみProgress更新
        if (provider.MyState == ActorState.State.Operational) {
            SingletonMonoBehaviour<StageManager>.Instance.UpdateCurrentProgress(currentFloor.FloorId);
        }

    }
    
    /// <summary>
    /// Marks only the floor being left as passed; the floors in between are not passed here, and no
    /// new floor is created.
    /// </summary>
    public void SkipFloor(BaseFloor targetFloor) {
        if (targetFloor.IsPassed)
            return;

        currentFloor.Passed();
        currentFloor = targetFloor;
        currentFloor.Reached(transform);

        // !! プレイヤーのみProgress更新
        if (provider.MyState == ActorState.State.Operational) {
            SingletonMonoBehaviour<StageManager>.Instance.UpdateCurrentProgress(currentFloor.FloorId);
        }
    }

    public override void UpdateOperationState(TouchInfo touchInfo, Vector2 normalizedDistanceToDrag, Vector2 normalizedDistanceToPrevTapPos, float touchTime) {
        currentTouchInfo = touchInfo;

        // Began and Ended both restart the timer from the current speed, so the new curve
        // continues without a jump in speed. Moved and Stationary only store the phase.
        switch (touchInfo) {
            case TouchInfo.Began:
                currentMaxSpeed = currentSpeed;
                timer = 0;
                isBraking = false;
                provider.OnEndBrake(true);
                break;
            case TouchInfo.Ended:
                isBraking = true;
                currentMaxSpeed = currentSpeed;
                timer = 0;
                provider.OnBrake(CurrentSpeedRate);
                break;
        }
    }

    Coroutine airCor;
    /// <summary>
    /// While airborne, X position and all rotation are frozen; OnAir eases the pitch directly.
    /// </summary>
    void Jump() {
        rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
        if (airCor != null)
            StopCoroutine(airCor);
        airCor = StartCoroutine(OnAir());
    }
    /// <summary>
    /// Clears velocities, restores the Y/Z rotation lock and snaps pitch to the floor's pitch.
    /// </summary>
    void Land() {
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        SetUpRigidbody();

        if (airCor != null)
            StopCoroutine(airCor);

        var floorAngle = currentFloor.transform.eulerAngles;
        var nextAngle = transform.eulerAngles;
        nextAngle.x = floorAngle.x;

        if (180f < nextAngle.x) {
            nextAngle.x = (nextAngle.x % 360) - 360f;
        }

        transform.rotation = Quaternion.Euler(nextAngle);
    }

    /// <summary>
    /// After 0.4 s, the pitch eases toward the floor on each frame while the car is not rising.
    /// </summary>
    IEnumerator OnAir() {
        yield return new WaitForSeconds(0.4f);
        while (true) {
            yield return null;

            if (rb.velocity.y <= 0)
                UpdateAngle();
        }
    }

    /// <summary>
    /// Yaw measured from +Z toward +X, e.g. (1,0,0) gives 90.
    /// </summary>
    public float GetAngleXZ(Vector3 vec) {
        return Mathf.Atan2(vec.x, vec.z) * Mathf.Rad2Deg;
    }

    [Serializable]
    public class MovementInfo
    {
        /// <summary>
        /// Length in seconds of the curve; the curve maps progress 0..1 to a blend factor.
        /// </summary>
        [SerializeField, Range(0.1f, 5f)]
        public float duration;
        [SerializeField]
        public AnimationCurve animeCurve;
    }
}
