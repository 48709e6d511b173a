/*
 * Camera that follows the player. While approach mode is on, it instead creeps slowly toward the
 * player. If the player drops below the bottom of the view during that mode, the camera shakes,
 * notifies the player, drifts toward it for one second and then ends the game. Start registers the
 * camera with CameraProvider, stops tracking on goal and stops it shortly after the player
 * deactivates. Above level zero, it also re-arms approach when the player activates. Reactivate
 * restores tracking for a retry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    public class TargetTrackingCamera : TargetTracker
    {
        [SerializeField] private bool canUseApproach = true;
        private Vector3 diffPos;

        public void UpdateUseApproach(bool canUse)
        {
            canUseApproach = canUse;
        }

        protected override void Awake()
        {
            base.Awake();
            // The camera's offset from the target at scene start; IsFar compares against its z
            // part.
            diffPos = transform.position - Target.position;
        }

        private PlayerProvider playerProvider;

        private void Start()
        {
            SingletonMonoBehaviour<CameraProvider>.Instance.UpdateTracker(this);

            GameManager gameManager = SingletonMonoBehaviour<GameManager>.Instance;
            gameManager.OnGoal += () =>
            {
                UpdateIsTrack(false);
                canUseApproach = false;
            };

            playerProvider = ((ThisGameManager)SingletonMonoBehaviour<GameManager>.Instance).Player;
            playerProvider.onDeactivateAction += (obstacle, speedRate) =>
            {
                // Tracking stops 0.05 s later through LateAction, while approach stops at once.
                StartCoroutine(LateAction());
                isApproach = false;
            };

            // Approach is re-armed on player activation only for levels above zero.
            if (0 < SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel)
            {
                playerProvider.onActivateAction += () =>
                {
                    isApproach = true;
                    canUseApproach = true;
                };
            }
        }

        /// <summary>
        /// 再度カメラを有効にします。リトライ時などに使用。
        /// </summary>
        public void Reactivate()
        {
            Vector3 pos = Target.position;
            if (MyTrackType == TrackType.DiffSync)
            {
                pos = pos + basePos;
            }
            // Puts the camera 3 units behind the computed point along z.
            pos.z -= 3;
            transform.position = pos;

            isApproach = true;
            isGameOver = false;
            UpdateIsTrack(true);
        }

        private bool isGameOver = false;

        protected override void Update()
        {
            if (!playTracking || isGameOver)
            {
                return;
            }

            // Approach replaces normal following only while the camera is not too far behind. Once
            // IsFar is true, the ordinary SyncPos catch-up runs instead.
            if (canUseApproach && isApproach)
            {
                if (!IsFar())
                {
                    // In approach mode with a player that is not operational, the camera holds
                    // still for this frame.
                    if (playerProvider.MyState == ActorState.State.Operational)
                    {
                        UpdateApproach();
                        if (IsFrameOut())
                        {
                            GameOver();
                        }
                    }
                    return;
                }
            }

            SyncPos();
        }

        private IEnumerator LateAction()
        {
            yield return new WaitForSeconds(0.05f);
            UpdateIsTrack(false);
        }

        private bool isApproach;

        private float GetDistance()
        {
            return transform.position.z - Target.position.z;
        }

        private bool IsFar()
        {
            float dis = transform.position.z - Target.position.z - diffPos.z;

            // True when the camera's z gap to the target has shrunk by more than 0.2 from the
            // starting gap. For example, a start gap of -10 and a current gap of -10.3 give -0.3,
            // so the camera counts as far.
            return dis <= -0.2f ? true : false;
        }

        private bool IsFrameOut()
        {
            Vector3 viewPos = SingletonMonoBehaviour<CameraProvider>.Instance.GetViewportPos(Target.position);
            // A viewport y below 0.1 means the target is in the bottom tenth of the screen or
            // below it.
            return viewPos.y < 0.1f ? true : false;
        }

        private void UpdateApproach()
        {
            Vector3 pos = Target.position;
            pos.y = pos.y + basePos.y;
            // deltaTime / 16 is about 0.001 per frame at 60 fps, a very slow drift. Only y is
            // offset by basePos; x and z aim at the target itself.
            transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime / 16f);
        }

        private void GameOver()
        {
            // Setting isGameOver first stops Update from moving the camera while the coroutine
            // runs.
            isGameOver = true;
            SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.SHAKE, 0.7f, 0.5f);
            playerProvider.OnFrameOut();
            StartCoroutine(Approach());
        }

        private IEnumerator Approach()
        {
            float timer = 0;
            // Runs for one second of scaled time, then ends the game through GameManager.
            while (timer < 1)
            {
                timer += Time.deltaTime;
                Vector3 idealPos = Target.position;
                idealPos.y = idealPos.y + basePos.y;

                transform.position = Vector3.Lerp(transform.position, idealPos, Time.deltaTime);

                yield return null;
            }

            SingletonMonoBehaviour<GameManager>.Instance.GameOver();
        }
    }
}
