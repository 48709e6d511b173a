/*
 * Camera shake. PlayAction arms a shake with a size and a duration. Update then, each frame, swaps
 * last frame's random offset for a new one whose size fades linearly to zero by the end time.
 */
using System;
using UnityEngine;

namespace Dralavel
{
    public class Shake : CameraFunction
    {
        private Vector3 prevShake = Vector3.zero;

        private float shakeSize;

        private bool isShaking; //Shake中か

        private float shakeFinishTime; //Shake期間の終了時間
        private float shakeDuration; //Shake期間

        protected override void Awake()
        {
            base.Awake();

            functionType = CameraFunctionType.SHAKE;
        }

        private void Update()
        {
            PlayShake();
        }

        /// <summary>
        /// Shakeの実行
        /// </summary>
        private void PlayShake()
        {

            if (isShaking && shakeFinishTime < Time.time)
            {
                //Shake時間が過ぎていたらShakeを終了する
                //ただし、シェイク時間が終わてもシェイク前の座標に戻す計算は行う
                isShaking = false;
            }

            // Removing the previous offset before adding the new one keeps the camera from
            // drifting and leaves in place any movement other scripts gave it. Once the shake
            // ends, the zero offset returns the camera exactly to its position.
            transform.position -= prevShake;
            prevShake = GetShake();
            transform.position += prevShake;
        }

        /// <summary>
        /// Shake計算した結果を返す
        /// </summary>
        private Vector3 GetShake()
        {
            if (isShaking)
            {
                // With size 0.5 and duration 1, a quarter second in easing is 0.25, so the offset
                // has length 0.375 in a random direction.
                var easing = 1f - Mathf.Clamp01((shakeFinishTime - Time.time) / shakeDuration);

                return shakeSize * UnityEngine.Random.onUnitSphere * (1 - easing);
            }
            return Vector3.zero;
        }

        /// <summary>
        /// シェイクを実行する
        /// 第一引数にシェイクの大きさ、第二引数にシェイクを持続させる時間をセットする
        /// </summary>
        /// <param name="conditions"></param>
        public override void PlayAction(float[] conditions)
        {

            if (conditions.Length != 2)
            {
                Debug.Log("error. wrong the amount of this parameter");
                return;
            }

            // A new call restarts the timer and overwrites the size, even in the middle of a
            // shake.
            isShaking = true;
            shakeSize = conditions[0];

            shakeDuration = conditions[1];
            shakeFinishTime = Time.time + shakeDuration;
        }
    }
}
