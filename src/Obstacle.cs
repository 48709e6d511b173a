/*
 * Moves a traffic car straight along its lane, or along waypoints between turnaround points, and
 * deactivates it after a set distance. A collision with the player or another car stops it once,
 * tells its floor, shakes the camera and knocks it rolling. A crash with the player also ends the
 * run. Lanch and OnCrashBarrier instead lift the car with collisions off and blow it up. Init must
 * follow each activation to set the floor, distance and speed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Obstacle : MapObject
{
    /// <summary>
    /// Base speed in units per second; Init multiplies it by the speed rate, and Roll divides by
    /// it.
    /// </summary>
    [SerializeField, Range(0,100)]
    private int speed;
    private float currentSpeed;

    protected Rigidbody rb;
    /// <summary>
    /// Travel counted only in straight mode and compared with maxDistance each physics step.
    /// </summary>
    private float movingDistance;
    private float maxDistance;
    private BaseFloor myFloor;

    [SerializeField,ReadOnly]
    protected bool canMove;
    private BaseEffect explosionEffect;
    public int MyTotalFloorId
    {
        get
        {
            return myFloor.TotalFloorId;
        }
    }
    public bool IsCrash
    {
        get;private set;
    }
    protected MapModel mapModel;
    /// <summary>
    /// Chooses the script's movement mode (straight or waypoints), not the Rigidbody's isKinematic
    /// flag.
    /// </summary>
    [HideInInspector]
    public bool IsKinematic = true;

    [HideInInspector]
    public WayPointMover WayPointMover = new WayPointMover();

    protected override void Awake()
    {
        base.Awake();
        rb = GetComponentInChildren<Rigidbody>();
        explosionEffect = GetComponentInChildren<BaseEffect>();
        mapModel = GetComponentInChildren<MapModel>();
    }
    /// <summary>
    /// Clears velocities left over from a previous roll and turns gravity and movement back on.
    /// </summary>
    protected override void OnActivate()
    {
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.useGravity = true;
        this.canMove = true;

        if (mapModel != null)
        {
            mapModel.Show();
        }
    }

    protected override void OnDeactivate()
    {
        this.canMove = false;
    }
    /// <summary>
    /// speedRate scales the base speed: speed 20 with rate 1.5 gives 30. The floor's local x angle
    /// is added about the car's local right axis, which tilts the car to the floor slope.
    /// </summary>
    public void Init(BaseFloor floor, float distance, float speedRate)
    {
        this.myFloor = floor;
        this.movingDistance = 0f;
        this.maxDistance = distance;
        IsCrash = false;
        this.IsKinematic = true;
        this.currentSpeed = this.speed * speedRate;

        var floorAngles = floor.transform.localEulerAngles;
        UpdateWorldRotation(this.transform.eulerAngles + this.transform.InverseTransformDirection(Vector3.right) * floorAngles.x);
    }
    /// <summary>
    /// At 30 units per second and a 0.02 s step, the car moves 0.6 per step, so the 33-unit limit
    /// from ObstacleSpawner deactivates it after about 56 steps.
    /// </summary>
    void FixedUpdate()
    {
        if (canMove)
        {
            if (IsKinematic)
            {
                Move();
            }
            else
            {
                NonKinematicMove();
            }


            if (maxDistance < movingDistance)
            {
                Deactivate();
            }
        }
    }
    private void Move()
    {
        var value = currentSpeed * Time.deltaTime;
        rb.MovePosition(transform.position + transform.forward * value);

        movingDistance += value;
    }
    /// <summary>
    /// Eases toward the next waypoint at 3×deltaTime per step, keeping the car's height, and turns
    /// its yaw toward the motion at 15×deltaTime. movingDistance does not grow in this mode.
    /// </summary>
    private void NonKinematicMove()
    {
        var point = WayPointMover.GetNextPoint(currentSpeed);
        point.y = transform.position.y;
        point = Vector3.Lerp(transform.position, point, Time.deltaTime*3f);

        var direct = point - transform.position;
        transform.rotation = Quaternion.Lerp(transform.rotation,Quaternion.Euler(Vector3.up *  GetAngleXZ(direct)),Time.deltaTime*15f);

        rb.MovePosition(point);
    }

    private void OnCollisionEnter(Collision coll)
    {
        if (coll.gameObject.CompareTag("Player") || coll.gameObject.CompareTag("Obstacle"))
        {
            Crash(coll.transform);
        }
    }

    /// <summary>
    /// IsCrash lets only the first collision count; Init clears it for the next use.
    /// </summary>
    private void Crash(Transform opp)
    {
        if (!IsCrash)
        {
            IsCrash = true;
            this.Stop(opp);
            this.myFloor.OnCrash();
            SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.SHAKE, 0.2f, 0.1f);
            Roll(opp);
        }
    }

    /// <summary>
    /// Freezes the body so that Roll or the lift animation starts from rest; Roll switches physics
    /// back on.
    /// </summary>
    protected virtual void Stop(Transform oppTrans)
    {
        canMove = false;
        rb.isKinematic = true;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.useGravity = false;
    }
    public virtual void OnCrashToPlayer(Transform playerTrans)
    {
        SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.SHAKE, 1f, 0.2f);
        SingletonMonoBehaviour<GameManager>.Instance.GameOver();
        Roll(playerTrans);
    }

    /// <summary>
    /// Pushes along the average of both forward directions, with torque about that direction turned
    /// 90 degrees around y. The push strength is 4 × currentSpeed / speed, which equals 4 ×
    /// speedRate, for example 6 at rate 1.5.
    /// </summary>
    public virtual void Roll(Transform playerTrans)
    {
        rb.isKinematic = false;
        rb.useGravity = true;
        var power = (playerTrans.forward + transform.forward).normalized;
        var rot = Quaternion.Euler(0, 90, 0) * power;

        rb.AddForce(power * 4f*(currentSpeed/speed), ForceMode.Impulse);
        rb.AddTorque(rot * 10f * Mathf.PI, ForceMode.Impulse);
    }

	/// <summary>
	/// Rises 5 units forward and 4 up over 0.3 s, tilted 40 degrees with collisions off. It then
	/// awards ShownCurrentLevel × 10 points (50 at level 5) and explodes.
	/// </summary>
	public override void Lanch()
	{
		Stop(null);

		LevelManager manager = Dralavel.SingletonMonoBehaviour<LevelManager>.Instance; 
		var topWorldPos = transform.position + Vector3.forward * 5f + Vector3.up * 4f;

		transform.Rotate(Vector3.right * 40f);
		mapModel.UpdateCollisionEnable(false);

		// 上昇
		MoveWorldPos (topWorldPos, 0.3f, ()=>{			
			Dralavel.SingletonMonoBehaviour<Dralavel.ScoreManager>.Instance.Increase(manager.ShownCurrentLevel*10,this.MyWorldPos);
			StartCoroutine (Explode ());
		});
	}

	/// <summary>
	/// Same lift over 0.2 s, aimed 2 units away from centerPos, and awards no points.
	/// </summary>
	public virtual void OnCrashBarrier(Vector3 centerPos)
	{
		Stop(null);

		var dir = (transform.position - centerPos).normalized;
		var topWorldPos = transform.position + dir*2f + Vector3.up * 4f;
		transform.up = (topWorldPos - transform.position).normalized;



		mapModel.UpdateCollisionEnable(false);

		// 上昇
		MoveWorldPos(topWorldPos, 0.2f, ()=>{			
			StartCoroutine(Explode());
		});
	}

	/// <summary>
	/// Hides the model and emits 60 particles, then waits one second so the effect plays before the
	/// car deactivates.
	/// </summary>
	private IEnumerator Explode()
	{
		mapModel.Hide();
		explosionEffect.Emit (60);
		yield return new WaitForSeconds (1f);

		Deactivate ();
	}


    /// <summary>
    /// Heading in degrees around y: (1,0,0) gives 90 and (0,0,1) gives 0.
    /// </summary>
    public float GetAngleXZ(Vector3 vec)
    {
        return Mathf.Atan2(vec.x, vec.z) * Mathf.Rad2Deg;
    }
}
