/*
 * Sole point that writes Unity's global Time.timeScale; every change goes through currentTimeScale
 * and SyncTimeScale. Direct setting, relative slow-down and speed-up steps, and reset to the
 * inspector base value all funnel into UpdateTimeScale, which also cancels any running fade. Fades
 * run as a coroutine on unscaled time. It lerps between the stored start and end scales through
 * fadeCurve and then calls an optional callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// ゲーム時間を制御します。ゲーム中にタイム関連の制御が必要になったらここで実装してください。
    /// </summary>
    public class TimeController : SingletonMonoBehaviour<TimeController>
    {
        [SerializeField] private AnimationCurve fadeCurve;
        [SerializeField, Range(0.1f, 3)] private float baseTimeScale = 1;
        private float currentTimeScale;
        private Coroutine cor;

        protected override void Awake()
        {
            base.Awake();

            SetParent(GameStructure.Type.Common);
            // Applies baseTimeScale to Time.timeScale at startup.
            ResetTimeScale();
        }

        /// <summary>
        /// timeScaleを更新します
        /// </summary>
        public void UpdateTimeScale(float timeScale)
        {
            currentTimeScale = timeScale;

            // A direct setting cancels a running fade, so the fade cannot overwrite the new value
            // on its next frame.
            if (cor != null)
            {
                StopCoroutine(cor);
            }

            SyncTimeScale();
        }

        /// <summary>
        /// ゲーム開始時のtimeSCaleに戻します
        /// </summary>
        public void ResetTimeScale()
        {
            currentTimeScale = baseTimeScale;

            UpdateTimeScale(currentTimeScale);
        }

        private void SyncTimeScale()
        {
            Time.timeScale = currentTimeScale;
        }

        /// <summary>
        /// time scaleの値を減らします
        /// </summary>
        /// <param name="decrement"></param>
        public void SlowTimeScale(float decrement)
        {
            currentTimeScale = currentTimeScale - decrement;

            // Example: 1 minus 2 gives -1, which is raised to the 0.01 floor.
            if (currentTimeScale < 0.01f)
            {
                currentTimeScale = 0.01f;
            }

            UpdateTimeScale(currentTimeScale);
        }

        /// <summary>
        /// time scaleの値を増やします
        /// </summary>
        /// <param name="increment"></param>
        public void RapidTimeScale(float increment)
        {
            // No upper limit is applied to the increase.
            currentTimeScale = currentTimeScale + increment;

            UpdateTimeScale(currentTimeScale);
        }

        private void UpdateTimeScale(AnimationCurve animationCurve, float currentRate)
        {
            if (animationCurve != null)
            {
                // Without a curve, the rate is used linearly.
                currentRate = animationCurve.Evaluate(currentRate);
            }

            // Example: start 1, end 0.2 and rate 0.5 give 0.6.
            currentTimeScale = Mathf.Lerp(startScale, endScale, currentRate);
            SyncTimeScale();
        }

        /// <summary>
        /// Endpoints of the current fade, written by FadeTimer before its coroutine starts.
        /// </summary>
        private float startScale;
        private float endScale;

        /// <summary>
        /// 現在のtimeScaleからフェードさせて指定したtimeScaleに変更します
        /// UnityのtimeScaleは 1 以上にすると大変なので普通は使えないです。注意してください。
        /// </summary>
        public void FadeTimer(float endTimeScale, float duration, System.Action onFinish = null)
        {
            FadeTimer(currentTimeScale, endTimeScale, duration, onFinish);
        }

        /// <summary>
        /// 指定したtimeScaleからフェードさせて指定したtimeScaleに変更します
        /// UnityのtimeScaleは 1 以上にすると大変なので普通は使えないです。注意してください。
        /// </summary>
        public void FadeTimer(float startTimeScale, float endTimeScale, float duration, System.Action onFinish = null)
        {
            startScale = startTimeScale;
            endScale = endTimeScale;

            if (cor != null)
            {
                StopCoroutine(cor);
            }

            // Only one fade is tracked at a time; a new one stops the old before starting.
            cor = StartCoroutine(FadeTimer(duration, onFinish));
        }

        public IEnumerator FadeTimer(float duration, System.Action onFinish)
        {
            float rate = 0;
            float timer = 0;
            while (rate < 1)
            {
                // Uses unscaled time, so the fade keeps its real duration even as it lowers the
                // time scale it runs under.
                timer = timer + Time.unscaledDeltaTime;
                rate = Mathf.Clamp01(timer / duration);
                UpdateTimeScale(fadeCurve, rate);

                yield return null;
            }

            // The callback runs once, after the frame that applied rate 1.
            onFinish?.Invoke();
        }
    }
}
