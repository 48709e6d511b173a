/*
 * Drives a Light's intensity either instantly or as a timed tween, optionally shaped by an
 * AnimationCurve. Every tweened overload ends in the curve overload, which records start and end
 * values, replaces any running tween and lets DoCoroutine call the private per-frame
 * UpdateIntensity with the progress rate. A Light has to sit on the same GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class DirectionalLight : MonoBehaviour
{
    private Light myLight;
    private float startValue;
    private float endValue;

    private Coroutine intensityCor;

    private void Awake()
    {
        myLight = GetComponent<Light>();
    }

    /// <summary>
    /// Maps the rate through the curve when one is given, then lerps; e.g. start 0, end 2, rate
    /// 0.25 with no curve gives 0.5.
    /// </summary>
    private void UpdateIntensity(AnimationCurve animationCurve, float currentRate)
    {
        if (animationCurve != null)
        {
            currentRate = animationCurve.Evaluate(currentRate);
        }

        myLight.intensity = Mathf.Lerp(startValue, endValue, currentRate);
    }

    public void UpdateIntensity(float idealValue)
    {
        myLight.intensity = idealValue;
    }

    public void UpdateIntensity(float idealValue, float duration)
    {
        UpdateIntensity(null, idealValue, duration);
    }

    /// <summary>
    /// Snaps to startValue first, so the tween begins there rather than at the light's current
    /// intensity.
    /// </summary>
    public void UpdateIntensity(float startValue, float idealValue, float duration, Action onFinish = null)
    {
        UpdateIntensity(startValue);

        UpdateIntensity(null, idealValue, duration, onFinish);
    }

    public void UpdateIntensity(AnimationCurve animationCurve, float idealValue, float duration, Action onFinish = null)
    {
        startValue = myLight.intensity;
        endValue = idealValue;

        // A zero or negative duration becomes 1 ms, so the division in DoCoroutine stays defined
        // and the tween completes on its first frame.
        if (duration <= 0f)
        {
            duration = 0.001f;
        }

        // Stopping the old coroutine keeps two tweens from fighting over intensity; the stopped
        // tween's onFinish never runs.
        if (intensityCor != null)
        {
            StopCoroutine(intensityCor);
        }

        intensityCor = StartCoroutine(DoCoroutine(duration, animationCurve, UpdateIntensity, onFinish));
    }

    protected IEnumerator DoCoroutine(float duration, AnimationCurve animationCurve, Action<AnimationCurve, float> action, Action onFinish)
    {
        var timer = 0f;
        var rate = 0f;

        // Unscaled delta time keeps the tween moving when timeScale is 0; the last call always
        // receives rate 1 before onFinish fires.
        while (rate < 1f)
        {
            timer += Time.unscaledDeltaTime;
            rate = Mathf.Clamp01(timer / duration);

            action(animationCurve, rate);

            yield return null;
        }

        onFinish?.Invoke();
    }
}
