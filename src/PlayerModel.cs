/*
 * Builds the selected car model as a child of this object, answers provider events for braking,
 * crashes and revival, and animates the model's local position and rotation. Prepare subscribes to
 * the provider and spawns the model, so it must run before any event fires. Crash and fall
 * handlers store prevPos and prevForward, which Reactivate later uses to set the car back down.
 * Position and rotation tweens both run through the shared DoCoroutine helper, and starting a new
 * one stops the previous one of the same kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

public class PlayerModel : ActorModel
{
    [SerializeField] private SkinShop skinShop;
    [SerializeField] private PlayerTrace[] traceList;
    [SerializeField] private TailLight tailLight;
    [SerializeField] private Transform rotationPoint;
    [SerializeField] private BaseEffect landEffect;
    [SerializeField] private PhysicMaterial physicMat;
    
    private const string Key = "PlayerModel";
    private GameObject model;
    private CarSkin currentCarSkin;
    /// <summary>
    /// Recovery point and heading, written by Deactivate, OnSubmerged and OnFrameOut and read by
    /// Reactivate; OnFrameOut sets only the position.
    /// </summary>
    private Vector3 prevPos;
    private Vector3 prevForward;
    private BoxCollider boxCollider;
    /// <summary>
    /// Both ends of the position tween are captured when it starts, so the lerp runs between fixed
    /// points even while the model moves.
    /// </summary>
    private Vector3 startPos;
    private Vector3 endPos;
    private Coroutine movementCor;
    /// <summary>
    /// State of the rotation tween; prevRate lets each frame apply only the part of the angle
    /// gained since the last frame.
    /// </summary>
    private float idealAngle;
    private Transform targetTrans;
    private float prevRate;
    private Coroutine rotationCor;
    [SerializeField] private AnimationCurve upCurve;
    [SerializeField] private AnimationCurve downCurve;

    public CarSkin MyCarSkin
    {
        // Looks the component up on every call, while currentCarSkin caches the one found when the
        // model was built.
        get { return model.GetComponent<CarSkin>();}
    }

    public Transform MyModelTrans
    {
        get { return model.transform; }
    }

    public Vector3 PrevPos
    {
        get { return prevPos;}
    }

    public Vector3 MyLocalPos
    {
        get { return MyModelTrans.localPosition; }
        protected set { MyModelTrans.localPosition = value;}
    }

    public PlayerModel() { }

    public void Prepare()
    {
        PlayerProvider provider = GetComponent<PlayerProvider>();
        provider.onActivateAction += Activate;
        provider.onBrakeAction += OnBrake;
        provider.onEndBrakeAction += OnEndBrake;
        provider.onReactivateAction += Reactivate;
        provider.onSubmergedAction += OnSubmerged;
        // A wall crash goes to the same handler as sinking, so both set the recovery point to the
        // next cliff floor.
        provider.onCrashedWallAction += OnSubmerged;

        UpdateModel(SingletonMonoBehaviour<SkinDataManager>.Instance.GetCurrentSkin());
    }

    public override void Init()
    {

    }

    private void Activate()
    {
        // Activation counts as moving again, so the tail light is switched off when the skin has
        // one.
        OnEndBrake(true);
        MyCarSkin.Activate();
    }

    private void Reactivate()
    {
        // Removes the crash box added in Deactivate before the car is placed back.
        if (boxCollider != null)
        {
            Destroy(boxCollider);
        }

        // Lifts the respawn point 0.1 units so the car starts just above the stored position.
        prevPos.y += 0.1f;

        transform.position = prevPos;
        // Rotation is cleared before forward is set, so the car faces the stored heading without
        // any leftover tilt.
        transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        transform.forward = prevForward;
        
        // Recentres the child model and clears its rotation, undoing any offset or spin left from
        // the crash.
        MyLocalPos = Vector3.zero;
        MyModelTrans.localRotation = Quaternion.Euler(0f, 0f, 0f);

        ((TargetTrackingCamera)SingletonMonoBehaviour<CameraProvider>.Instance.Tracker).Reactivate();
    }

    /// <summary>
    /// Stops the skin and adds a crash box on the model; the recovery point is recorded and the
    /// model's yaw nudged only when an obstacle is passed in.
    /// </summary>
    public void Deactivate(Obstacle opp, float speedRate)
    {
        currentCarSkin.Deactivate();

        // ここで後ろの障害物にぶつかった時用のBoxColliderも用意しておく
        if (boxCollider != null)
        {
            Destroy(boxCollider);
        }
        boxCollider = model.AddComponent<BoxCollider>();
        // A 1 x 0.5 x 1 box raised 0.4 units on the model.
        boxCollider.size = new Vector3(1.0f, 0.5f, 1.0f);
        boxCollider.center = new Vector3(0f, 0.4f, 0f);

        if (opp == null)
        {
            return;
        }

        // The recovery point is taken from the Rigidbody's position, with the current heading.
        prevPos = GetComponent<Rigidbody>().position;
        prevForward = transform.forward;

        // 溝に溜まってしまうことを防ぐためにちょっと回ってどいてもらう
        Vector3 toOpp = opp.MyWorldPos - transform.position;
        // Angle of the obstacle in the x-z plane, in degrees from +x within -180 to 180; an
        // obstacle straight ahead along +z gives 90.
        float angle = Mathf.Atan2(toOpp.z, toOpp.x) * Mathf.Rad2Deg;
        // dir is +1 when the obstacle lies at a lower z than the car, otherwise -1.
        float dir = (toOpp.z < 0) ? 1.0f : -1.0f;

        // Example: speedRate 0.5, obstacle forward x 1, obstacle at 30 degrees with higher z so
        // dir is -1, gives Vector3.down * 1 * 10 * 0.5 * -1, a 5 degree turn about the model's up
        // axis; at speedRate 1 the turn is zero.
        if ((-60.0f < angle) && (angle < 60.0f))
        {
            MyModelTrans.Rotate(Vector3.down * opp.transform.forward.x * 10.0f * (1.0f - speedRate) * dir);
        }
        else if ((120.0f < angle) || (angle < -120.0f))
        {
            MyModelTrans.Rotate(Vector3.up * opp.transform.forward.x * 10.0f * (1.0f - speedRate) * dir);
        }
    }

    /// <summary>
    /// Walks forward from the current floor, starting with the current floor itself, to the first
    /// floor whose spawner type is Cliff and stores its position and forward as the recovery point.
    /// </summary>
    private void OnSubmerged()
    {
        BaseFloor floor = GetComponent<PlayerMover>().CurrentFloor;
        while (floor.MySpawnerType != SpawnerType.Cliff)
        {
            floor = floor.NextFloor;
            if (floor == null)
            {
                break;
            }
        }

        // When the chain ends without a cliff floor, revival is turned off on the continue panel
        // and the old recovery point is kept.
        if (floor == null)
        {
            SingletonMonoBehaviour<PanelSwitcher>.Instance.GetPanel<ContinuePanel>(PanelType.Continue).CanRevive = false;
            return;
        }

        prevPos = floor.MyWorldPos;
        prevForward = floor.Forward;
    }

    /// <summary>
    /// Records only the position and keeps the earlier heading.
    /// </summary>
    public void OnFrameOut()
    {
        prevPos = transform.position;
    }

    /// <summary>
    /// Destroys any previous model, spawns the prefab under this object at unit scale and zero
    /// offset, adds the main collider, then passes the skin's settings to the trails and the tail
    /// light.
    /// </summary>
    private void UpdateModel(GameObject modelPrefab)
    {
        if (model != null)
        {
            Destroy(model.gameObject);
        }

        model = GameObject.Instantiate(modelPrefab);
        model.name = Key;
        // Tag and layer are set on the root of the instance only.
        model.tag = "Player";
        model.layer = LayerMask.NameToLayer("Player");
        model.transform.SetParent(transform);
        model.transform.localScale = Vector3.one;
        model.transform.localPosition = Vector3.zero;

        CapsuleCollider mainCollider = model.AddComponent<CapsuleCollider>();
        // Direction 2 lays the capsule along the model's z axis, 1.75 long and raised 0.5 units.
        mainCollider.direction = 2;
        mainCollider.height = 1.75f;
        mainCollider.center = Vector3.up * 0.5f;
        mainCollider.material = physicMat;

        currentCarSkin = model.GetComponent<CarSkin>();
        // Each trace takes the new skin's trail width and tire distance, so switching skins
        // updates the existing traces.
        for (int i = 0; i < traceList.Length; i++)
        {
            traceList[i].UpdateLineWidth(currentCarSkin.TraceTrailWidth);
            traceList[i].UpdateDistance(currentCarSkin.DistanceOfTire);
        }

        // With a tail lamp only its position is moved and its on or off state is left as it was;
        // skins without one get the light switched off.
        if (currentCarSkin.IsShowTailLump)
        {
            tailLight.UpdatePosition(currentCarSkin.TailLumpPos);
        }
        else
        {
            tailLight.UpdateState(false);
        }
    }

    /// <summary>
    /// Rebuilds the model for the currently selected skin, as Prepare does but without subscribing
    /// to the provider again.
    /// </summary>
    public void ChangeModel()
    {
        UpdateModel(SingletonMonoBehaviour<SkinDataManager>.Instance.GetCurrentSkin());
    }

    private void OnBrake(float speedRate)
    {
        if (currentCarSkin.IsShowTailLump)
        {
            tailLight.UpdateState(true);
        }
    }

    private void OnEndBrake(bool isMove)
    {
        // The light stays on after braking unless the car is moving again.
        if (isMove && currentCarSkin.IsShowTailLump)
        {
            tailLight.UpdateState(false);
        }
    }

    /// <summary>
    /// Callback for each step of the position tween; rate 0.25 from (0,0,0) to (0,2,0) gives
    /// (0,0.5,0).
    /// </summary>
    private void MoveLocalPos(float currentRate)
    {
        MyLocalPos = Vector3.Lerp(startPos, endPos, currentRate);
    }

    public void MoveLocalPos(Vector3 idealPos)
    {
        MyLocalPos = idealPos;
    }

    public void MoveLocalPos(Vector3 startPos, Vector3 idealPos, float duration, Action onFinish = null)
    {
        // Snaps to startPos first so the tween then runs from there; the null is cast to pick the
        // curve overload.
        MoveLocalPos(startPos);

        MoveLocalPos((AnimationCurve)null, idealPos, duration, onFinish);
    }

    public void MoveLocalPos(AnimationCurve animationCurve, Vector3 idealPos, float duration, Action onFinish = null)
    {
        if (movementCor != null)
        {
            StopCoroutine(movementCor);
        }

        // The start comes from the current local position, so a tween stopped partway continues
        // from where the model is.
        startPos = MyLocalPos;
        endPos = idealPos;

        // A duration of zero or less becomes 0.001 s, so timer / duration never divides by zero
        // and the move ends on its first step.
        if (duration <= 0f)
        {
            duration = 0.001f;
        }

        movementCor = StartCoroutine(DoCoroutine(duration, animationCurve, MoveLocalPos, onFinish));
    }

    /// <summary>
    /// Applies only the change in rate since the last step, so the steps add up to idealAngle; with
    /// 90 degrees, rates 0.2 then 0.5 turn 18 then 27 degrees about the target's negative right
    /// axis through its position.
    /// </summary>
    private void RotateAround(float currentRate)
    {
        float rate = currentRate - prevRate;
        float angle = idealAngle * rate;
        MyModelTrans.RotateAround(targetTrans.position, -targetTrans.right, angle);
        prevRate = currentRate;
    }

    protected void RotateAround(Transform target, float angle, float duration, Action onFinish = null)
    {
        targetTrans = target;
        idealAngle = angle;
        // prevRate is reset before the new run, otherwise the first step would be measured from
        // the old tween's rate; a stopped tween leaves the model at whatever partial angle it
        // reached.
        prevRate = 0f;

        if (rotationCor != null)
        {
            StopCoroutine(rotationCor);
        }

        rotationCor = StartCoroutine(DoCoroutine(duration, null, RotateAround, onFinish));
    }

    protected void RotateAround(Transform target, float angle, float duration, AnimationCurve moveCurve, Action onFinish = null)
    {
        targetTrans = target;
        idealAngle = angle;
        // The same reset as the overload without a curve, for the same reason.
        prevRate = 0f;

        if (rotationCor != null)
        {
            StopCoroutine(rotationCor);
        }

        rotationCor = StartCoroutine(DoCoroutine(duration, moveCurve, RotateAround, onFinish));
    }

    /// <summary>
    /// Adds frame time to a timer and passes progress clamped to 0..1, through the curve when one is
    /// given, to action on each step, so the last call gets the value at 1; onFinish runs only
    /// after that, and a coroutine stopped early never calls it.
    /// </summary>
    protected IEnumerator DoCoroutine(float duration, AnimationCurve animationCurve, Action<float> action, Action onFinish)
    {
        float timer = 0f;
        float rate = 0f;

        while (rate < 1f)
        {
            // The first step runs right away inside StartCoroutine, using the current frame's
            // deltaTime.
            timer += Time.deltaTime;
            rate = Mathf.Clamp01(timer / duration);
            action?.Invoke(animationCurve != null ? animationCurve.Evaluate(rate) : rate);
            yield return null;
        }

        onFinish?.Invoke();
    }
}
