/*
 * Moves this object toward a target from a per-frame coroutine. Each frame it covers a share of
 * the remaining gap, optionally offset by basePos, clamped in height and turned toward the
 * target's facing. StartTrack records the MapObject to deactivate when tracking ends. The loop
 * ends when playTracking is cleared or the target's GameObject becomes inactive. StopTrack stops
 * the coroutine directly, so that path never deactivates the user.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class TargetTrackerCorutine : MonoBehaviour
{
    [SerializeField] [Range(1, 20)] private int speed = 10;
    [SerializeField] private bool isSyncDirection = true;

    [SerializeField] protected bool playTracking = false;
    [SerializeField] private Transform target;
    [SerializeField] private TrackType trackType;
    [SerializeField] private TrackMethod trackMethod;
    /// <summary>
    /// Starts as this object's own position at Awake. In DiffSync mode it is added to the target's
    /// position as an offset.
    /// </summary>
    protected Vector3 basePos;

    [SerializeField] private bool hasLimitHeight;
    [SerializeField] private Vector2 heightRange;
    private MapObject user;
    private Coroutine trackCor = null;

    protected Transform Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
        }
    }

    protected TrackType MyTrackType
    {
        get
        {
            return trackType;
        }
    }

    protected virtual void Awake()
    {
        this.basePos = transform.position;
    }

    /// <summary>
    /// Any running loop is stopped first, so a restart never leaves two running.
    /// </summary>
    public void StartTrack(MapObject _user)
    {
        this.user = _user;
        this.playTracking = true;
        if (this.trackCor != null)
        {
            this.StopCoroutine(this.trackCor);
        }
        this.trackCor = StartCoroutine(Track());
    }

    public void StopTrack()
    {
        this.playTracking = false;
        if (this.trackCor != null)
        {
            this.StopCoroutine(this.trackCor);
        }
    }

    /// <summary>
    /// Ends by deactivating user once playTracking is cleared, for example through
    /// UpdateIsTrack(false), or once the target goes inactive. StartTrack must have set user first.
    /// </summary>
    private IEnumerator Track()
    {
        while (this.playTracking && this.target.gameObject.activeSelf)
        {
            this.SyncPos();
            yield return null;
        }
        this.user.Deactivate();
    }

    public void UpdateBasePos(Vector3 pos)
    {
        this.basePos = pos;
    }

    /// <summary>
    /// Each call covers the share Time.deltaTime × speed of the gap. At 60 fps and speed 10 that is
    /// about 0.17. Lerp and Slerp clamp the share at 1, so a frame of 0.1 s or longer at speed 10
    /// snaps straight onto the target.
    /// </summary>
    protected void SyncPos()
    {
        Vector3 newPos = target.transform.position;
        if (this.trackType == TrackType.DiffSync)
        {
            newPos += this.basePos;
        }

        Vector3 lerpedPos = Vector3.zero;
        if (this.trackMethod == TrackMethod.Lerp)
        {
            lerpedPos = Vector3.Lerp(transform.position, newPos, Time.deltaTime * speed);
        }
        if (this.trackMethod == TrackMethod.Slerp)
        {
            lerpedPos = Vector3.Slerp(transform.position, newPos, Time.deltaTime * speed);
        }
        if (this.hasLimitHeight)
        {
            // heightRange.x is the lower bound and heightRange.y the upper bound, applied after
            // easing.
            lerpedPos.y = Mathf.Clamp(lerpedPos.y, this.heightRange.x, this.heightRange.y);
        }
        transform.position = lerpedPos;
        if (this.isSyncDirection)
        {
            // Direction eases at 0.8 of the position rate, so turning trails movement slightly.
            transform.forward = Vector3.Lerp(transform.forward, target.forward, Time.deltaTime * speed * 0.8f);
        }
    }

    public float CurrentDistance()
    {
        return (transform.position - target.transform.position).magnitude;
    }

    public enum TrackType
    {
        Sync,
        DiffSync
    }

    public enum TrackMethod
    {
        Lerp,
        Slerp
    }

    public void UpdateIsTrack(bool isTrack)
    {
        this.playTracking = isTrack;
    }

    /// <summary>
    /// Jumps straight onto the new target, whereas UpdateTarget lets the easing carry the object
    /// over.
    /// </summary>
    public void UpdateTargetInTheMoment(Transform newTarget)
    {
        this.target = newTarget;
        this.transform.position = this.target.position;
    }

    public void UpdateIsSyncDirection(bool isSync)
    {
        this.isSyncDirection = isSync;
    }

    public void UpdateTarget(Transform newTarget)
    {
        this.target = newTarget;
    }

    public void UpdateTrackType(TrackType newType)
    {
        this.trackType = newType;
    }

    /// <summary>
    /// Keeps speed within the same 1 to 20 range as the inspector slider.
    /// </summary>
    public void UpdateSpeed(int newSpeed)
    {
        this.speed = Mathf.Clamp(newSpeed, 1, 20);
    }
}
