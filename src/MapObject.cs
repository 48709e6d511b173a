/*
 * Base behaviour for objects placed on the map. It gives them cached-transform accessors,
 * curve-driven tweens of position, scale and rotation, activation hooks and collision forwarding.
 * Each tween stores its start and end in fields shared by its world and local variants, stops any
 * earlier coroutine of its kind and runs DoCoroutine, which passes a 0 to 1 rate to a step that
 * evaluates the curve and lerps. World and local position share one coroutine slot and both
 * rotation spaces share another, so starting one cancels the other. Awake must run before any
 * accessor, because MyTrans is set there.
 */
using System;
using UnityEngine;
using Dralavel;
using System.Collections;

public class MapObject : MonoBehaviour {
    [SerializeField]
    protected MapObjType mapObjType;
    [SerializeField, ReadOnly]
	protected SpawnerType mySpawnerType;
    
	[SerializeField] protected AnimationCurve movementCurve;
	private Vector3 startPos;
	private Vector3 endPos;
	private Coroutine movementCor;
	
	[SerializeField] protected AnimationCurve scaleCurve;
	private Vector3 startScale;
	private Vector3 endScale;
	private Coroutine scaleCor;
	
	[SerializeField] protected AnimationCurve rotationCurve;
	private Vector3 startRotation;
	private Vector3 endRotation;
	private Coroutine rotationCor;

	/// <summary>
	/// When true, Awake calls Hide, which does nothing in this class unless a subclass overrides
	/// it.
	/// </summary>
	[SerializeField] protected bool hideOnAwake = false;

	public MapObjType MyMapObjType {
		get {
			return mapObjType;
		}
	}
	public SpawnerType MySpawnerType {
		get {
			return mySpawnerType;
		}
		set {
			mySpawnerType = value;
		}
	}
	public Transform MyTrans { get; private set; }
	public Vector3 Forward {
		get {
			return MyTrans.forward;
		}
	}
#region Position & Scale & Rotation
	public Vector3 MyWorldPos {
		get {
			return MyTrans.position;
		}
		protected set {
			MyTrans.position = value;
		}
	}
	public Vector3 MyLocalPos {
		get {
			return MyTrans.localPosition;
		}
		protected set {
			MyTrans.localPosition = value;
		}
	}
	public Vector3 MyScale {
		get {
			return MyTrans.localScale;
		}
		protected set {
			MyTrans.localScale = value;
		}
	}
	/// <summary>
	/// Setting goes through Quaternion.Euler, so reading back can return equivalent angles, for
	/// example -90 read back as 270.
	/// </summary>
	public Vector3 MyWorldRotation {
		get {
			return MyTrans.eulerAngles;
		}
		protected set {
			MyTrans.rotation = Quaternion.Euler(value);
		}
	}
	public Vector3 MyLocalRotation {
		get {
			return MyTrans.localEulerAngles;
		}
		protected set {
			MyTrans.localRotation = Quaternion.Euler(value);
		}
	}
#endregion
	protected virtual void Awake() {
		MyTrans = transform;
		if(hideOnAwake) {
			Hide();
		}
	}
#region Set Position
	// World
	private void MoveWorldPos(AnimationCurve animationCurve, float currentRate) {
		// The curve must not be null here. The overloads that take no curve pass movementCurve.
		float evaluateRate = animationCurve.Evaluate(currentRate);
		MyWorldPos = Vector3.Lerp(startPos, endPos, evaluateRate);
	}
	public void MoveWorldPos(Vector3 idealPos) {
		MyWorldPos = idealPos;
	}
	/// <summary>
	/// Starts from the current position, so the snap in the next overload leaves the object where
	/// it is.
	/// </summary>
	public void MoveWorldPos(Vector3 idealPos, float duration, Action onFinish = null) {
		MoveWorldPos(MyWorldPos, idealPos, duration, onFinish);
	}
	/// <summary>
	/// Snaps to startPos first, so the tween begins there wherever the object was.
	/// </summary>
	public void MoveWorldPos(Vector3 startPos, Vector3 idealPos, float duration, Action onFinish = null) {
		MoveWorldPos(startPos);
		MoveWorldPos(movementCurve, idealPos, duration, onFinish);
	}
	public void MoveWorldPos(AnimationCurve animationCurve, Vector3 idealPos, float duration, Action onFinish = null) {
		startPos = MyWorldPos;
		endPos = idealPos;
		// A duration of zero or less becomes 0.001 seconds, so the first frame's rate clamps to 1
		// and the object lands on idealPos at once, with onFinish running one frame later.
		if(duration <= 0) {
			duration = 0.001f;
		}
		// A stopped tween never reaches its onFinish, and the new tween starts from wherever the
		// old one left the object.
		if(movementCor != null) {
			StopCoroutine(movementCor);
		}
		movementCor = StartCoroutine(DoCoroutine(duration, animationCurve, MoveWorldPos, onFinish));
	}
	public void Rotate(Vector3 angle, Space space) {
		MyTrans.Rotate(angle, space);
	}
//	 Local
	private void MoveLocalPos(AnimationCurve animationCurve, float currentRate) {
		float evaluateRate = animationCurve.Evaluate(currentRate);
		MyLocalPos = Vector3.Lerp(startPos, endPos, evaluateRate);
	}
	public void MoveLocalPos(Vector3 idealPos) {
		MyLocalPos = idealPos;
	}
	public void MoveLocalPos(Vector3 startPos, Vector3 idealPos, float duration, Action onFinish = null) {
		MoveLocalPos(startPos);
		MoveLocalPos(movementCurve, idealPos, duration, onFinish);
	}
	public void MoveLocalPos(AnimationCurve animationCurve, Vector3 idealPos, float duration, Action onFinish = null) {
		startPos = MyLocalPos;
		endPos = idealPos;
		if(duration <= 0) {
			duration = 0.001f;
		}
		if(movementCor != null) {
			StopCoroutine(movementCor);
		}
		movementCor = StartCoroutine(DoCoroutine(duration, animationCurve, MoveLocalPos, onFinish));
	}

	#endregion

	#region Set Scale
	private void ChangeScale(AnimationCurve animationCurve, float currentRate) {
		float evaluateRate = animationCurve.Evaluate(currentRate); 
		MyScale = Vector3.Lerp(startScale, endScale, evaluateRate);
	}
	public void ChangeScale(Vector3 idealScale) {
		MyScale = idealScale;
	}
	public void ChangeScale(Vector3 idealScale, float duration, Action onFinish = null) {
		// Animates from the current scale using scaleCurve.
		ChangeScale(scaleCurve, idealScale, duration, onFinish);
	}
	public void ChangeScale(Vector3 startScale, Vector3 idealScale, float duration, Action onFinish = null) {
		ChangeScale(startScale);
		ChangeScale(scaleCurve, idealScale, duration, onFinish);
	}
	public void ChangeScale(AnimationCurve animationCurve, Vector3 idealScale, float duration, Action onFinish = null) {
		startScale = MyScale;
		endScale = idealScale;
		if(duration <= 0) {
			duration = 0.001f;
		}
		if(scaleCor != null) {
			StopCoroutine(scaleCor);
		}
		scaleCor = StartCoroutine(DoCoroutine(duration, animationCurve, ChangeScale, onFinish));
	}
	#endregion

	#region Rotation
	// World
	private void UpdateWorldRotation(AnimationCurve animationCurve, float currentRate) {
		float evaluateRate = animationCurve.Evaluate(currentRate);
		MyWorldRotation = Vector3.Lerp(startRotation, endRotation, evaluateRate);
	}
	public void UpdateWorldRotation(Vector3 idealRotation) {
		MyWorldRotation = idealRotation;
	}
	public void UpdateWorldRotation(Vector3 startRotation, Vector3 idealRotation, float duration, Action onFinish = null) {
		UpdateWorldRotation(startRotation);
		UpdateWorldRotation(rotationCurve, idealRotation, duration, onFinish);
	}
	public void UpdateWorldRotation(AnimationCurve animationCurve, Vector3 idealRotation, float duration, Action onFinish = null) {
		// The start is read back from eulerAngles and each component is lerped on its own, so a
		// turn can take the long way. For example, y going from 350 to 10 degrees sweeps 340
		// degrees instead of 20.
		startRotation = MyWorldRotation;
		endRotation = idealRotation;
		if(duration <= 0) {
			duration = 0.001f;
		}
		if(rotationCor != null) {
			StopCoroutine(rotationCor);
		}
		rotationCor = StartCoroutine(DoCoroutine(duration, animationCurve, UpdateWorldRotation, onFinish));
	}
	// Local
	private void UpdateLocalRotation(AnimationCurve animationCurve, float currentRate) {
		float evaluateRate = animationCurve.Evaluate(currentRate);
		MyLocalRotation = Vector3.Lerp(startRotation, endRotation, evaluateRate);
	}
	public void UpdateLocalRotation(Vector3 idealRotation) {
		MyLocalRotation = idealRotation;
	}
	public void UpdateLocalRotation(Vector3 startRotation, Vector3 idealRotation, float duration, Action onFinish = null) {
		UpdateLocalRotation(startRotation);
		UpdateLocalRotation(rotationCurve, idealRotation, duration, onFinish);
	}
	public void UpdateLocalRotation(AnimationCurve animationCurve, Vector3 idealRotation, float duration, Action onFinish = null) {
		startRotation = MyLocalRotation;
		endRotation = idealRotation;
		if(duration <= 0) {
			duration = 0.001f;
		}
		if(rotationCor != null) {
			StopCoroutine(rotationCor);
		}
		rotationCor = StartCoroutine(DoCoroutine(duration, animationCurve, UpdateLocalRotation, onFinish));
	}
	#endregion

	public void Look(Vector3 vec) {
		transform.forward = vec;
	}
	public void Look(Transform target) {
		transform.LookAt(target);
	}

	public virtual void Show() {}
	public virtual void Hide() {}

// Activate
	public void Activate() {
		// CanActivate lets subclasses block activation. When it returns false nothing changes,
		// including the spawner type in the overload below.
		if(CanActivate()) {
			gameObject.SetActive(true);
			OnActivate();
		}
	}
	public void Activate(SpawnerType type) {
		if(CanActivate()) {
			mySpawnerType = type;
			gameObject.SetActive(true);
			OnActivate();
		}
	}
	protected virtual bool CanActivate() {
		return true;
	}
	protected virtual void OnActivate() {
	}
	public virtual void Deactivate() {
		// OnDeactivate runs while the object is still active, before SetActive(false).
		OnDeactivate();
		gameObject.SetActive(false);
	}
	protected virtual void OnDeactivate() {
	}
// Function On
	public void OnCollidedEnter(Collision coll) {
		// Both the 3D and 2D overloads reduce to the other object's transform, so subclasses
		// override one virtual for each kind of event.
		OnCollidedEnter(coll.transform);
	}
	public void OnCollidedEnter(Collision2D coll) {
		OnCollidedEnter(coll.transform);
	}
	protected virtual void OnCollidedEnter(Transform coll) {
	}
	public void OnHittedEnter(Collider coll) {
		OnHittedEnter(coll.transform);
	}
	public void OnHittedEnter(Collider2D coll) {
		OnHittedEnter(coll.transform);
	}
	protected virtual void OnHittedEnter(Transform coll) {
	}
	/// <summary>
	/// The rate is elapsed scaled time over duration, clamped to 1. For example, duration 0.5 with
	/// 0.2 seconds elapsed gives 0.4. The last step always runs at rate 1, and onFinish runs on the
	/// frame after it. With a time scale of zero, Time.deltaTime stays zero and the tween waits
	/// until time resumes.
	/// </summary>
	protected System.Collections.IEnumerator DoCoroutine(float duration, AnimationCurve animationCurve, Action<AnimationCurve, float> action, Action onFinish) {
		float timer = 0.0f;
		float rate = 0f;
		while (rate < 1f) {
			timer += Time.deltaTime;
			rate = Mathf.Clamp01(timer / duration);
			action(animationCurve, rate);
			yield return null;
		}
		if(onFinish != null) {
			onFinish();
		}
	}

	public virtual void Lanch() {
	}
	protected bool IsNearPlayer() {
		// This is the player's z minus the object's z. With the object at z 100, the player counts
		// as near for z between 50 and 103, both ends excluded.
		float disPlayerMap = ((ThisGameManager)SingletonMonoBehaviour<GameManager>.Instance).Player.transform.position.z - transform.position.z;
		return -50f < disPlayerMap && disPlayerMap < 3f;
	}
}
