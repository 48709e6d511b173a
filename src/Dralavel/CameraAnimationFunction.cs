using System;
using System.Collections;
using UnityEngine;

namespace Dralavel
{
    public abstract class CameraAnimationFunction : CameraFunction
    {
        /// <summary>
        /// Calls onRate once a frame with the elapsed share of duration, from above 0 up to 1.
        /// </summary>
        protected IEnumerator Play(float duration, Action<float> onRate)
        {
            float timer = 0;
            float rate = 0;
            while (rate < 1)
            {
                timer = timer + Time.deltaTime;
                rate = Mathf.Clamp01(timer / duration);
                onRate(rate);

                yield return null;
            }

            cor = null;
        }
    }
}
