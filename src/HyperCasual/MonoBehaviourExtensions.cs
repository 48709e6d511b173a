/*
 * Timed callbacks run as coroutines on the given behaviour, so they stop with it.
 * DoAfterSeconds calls the action once the (scaled) seconds have passed; DoOnEveryUpdate calls
 * onUpdate every frame with the time elapsed so far, from 0 up to below the duration, then
 * onComplete once.
 */
using System;
using System.Collections;
using UnityEngine;

namespace HyperCasual
{
    public static class MonoBehaviourExtensions
    {
        public static Coroutine DoAfterSeconds(this MonoBehaviour behaviour, float seconds, Action action)
        {
            return behaviour.StartCoroutine(AfterSeconds(seconds, action));
        }

        public static Coroutine DoOnEveryUpdate(this MonoBehaviour behaviour, float duration, Action<float> onUpdate, Action onComplete)
        {
            return behaviour.StartCoroutine(EveryUpdate(duration, onUpdate, onComplete));
        }

        private static IEnumerator AfterSeconds(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        private static IEnumerator EveryUpdate(float duration, Action<float> onUpdate, Action onComplete)
        {
            for (var elapsed = 0f; elapsed < duration; elapsed += Time.deltaTime)
            {
                onUpdate(elapsed);
                yield return null;
            }

            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
