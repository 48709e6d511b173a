/*
 * Moves this object toward a target Transform every frame while tracking is on, optionally offset
 * by a stored base position. It can also clamp the height and turn toward the target's forward
 * direction. Each frame covers a fraction of the remaining distance, set by frame time and speed,
 * so the motion eases in rather than snapping. Public Update methods switch the target, type,
 * speed and tracking at runtime, and subclasses reuse SyncPos from their own Update.
 */
using UnityEngine;

namespace Dralavel
{
    public class TargetTracker : MonoBehaviour
    {
        [SerializeField] protected bool playTracking;
        [SerializeField] private Transform target;
        protected Transform Target { get { return target; } set { target = value; } }
        [SerializeField] private TrackType trackType;
        protected TrackType MyTrackType { get { return trackType; } }
        [SerializeField] private TrackMethod trackMethod;
        /// <summary>
        /// Starts as this object's own position at Awake; in DiffSync mode it is added to the
        /// target position as an offset.
        /// </summary>
        protected Vector3 basePos;
        [SerializeField] private bool hasLimitHeight;
        [SerializeField] private Vector2 heightRange;
        /// <summary>
        /// UpdateSpeed clamps new values to the same 1..20 range.
        /// </summary>
        [SerializeField, Range(1, 20)] private int speed = 10;
        [SerializeField] private bool isSyncDirection = true;

        public enum TrackMethod
        {
            Lerp,
            Slerp
        }

        public enum TrackType
        {
            Sync,
            DiffSync
        }

        protected virtual void Awake()
        {
            basePos = transform.position;
        }

        protected virtual void Update()
        {
            if (playTracking)
            {
                SyncPos();
            }
        }

        /// <summary>
        /// 基準とする位置を更新
        /// </summary>
        public void UpdateBasePos(Vector3 pos)
        {
            basePos = pos;
        }

        protected void SyncPos()
        {
            Vector3 idealPos = target.transform.position;
            if (trackType == TrackType.DiffSync)
            {
                // DiffSync example: a target at (0,0,10) with basePos (0,5,-8) aims at (0,5,2),
                // while Sync aims straight at the target position.
                idealPos = idealPos + basePos;
            }

            Vector3 pos = Vector3.zero;
            if (trackMethod == TrackMethod.Lerp)
            {
                // The factor is deltaTime times speed. At 60 fps and speed 10 it is about 0.17, so
                // each frame covers roughly a sixth of the remaining gap. Lerp and Slerp clamp
                // factors above 1, so the object then lands on the target.
                pos = Vector3.Lerp(transform.position, idealPos, Time.deltaTime * speed);
            }
            if (trackMethod == TrackMethod.Slerp)
            {
                pos = Vector3.Slerp(transform.position, idealPos, Time.deltaTime * speed);
            }

            if (hasLimitHeight)
            {
                // heightRange.x is the lowest allowed height and heightRange.y the highest.
                pos.y = Mathf.Clamp(pos.y, heightRange.x, heightRange.y);
            }

            transform.position = pos;

            if (isSyncDirection)
            {
                // Direction blends at 0.8 of the position rate, so turning trails slightly behind
                // movement.
                transform.forward = Vector3.Lerp(transform.forward, target.forward, Time.deltaTime * speed * 0.8f);
            }
        }

        public float CurrentDistance()
        {
            return (transform.position - target.transform.position).magnitude;
        }

        public void UpdateIsTrack(bool isTrack)
        {
            playTracking = isTrack;
        }

        /// <summary>
        /// 即時に指定のオブジェクトに更新する
        /// </summary>
        public void UpdateTargetInTheMoment(Transform newTarget)
        {
            target = newTarget;
            // Snaps onto the new target's position with no basePos offset, unlike SyncPos.
            transform.position = target.position;
        }

        public void UpdateIsSyncDirection(bool isSync)
        {
            isSyncDirection = isSync;
        }

        public void UpdateTarget(Transform newTarget)
        {
            target = newTarget;
        }

        public void UpdateTrackType(TrackType newType)
        {
            trackType = newType;
        }

        public void UpdateSpeed(int newSpeed)
        {
            speed = Mathf.Clamp(newSpeed, 1, 20);
        }
    }
}
