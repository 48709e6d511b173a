/*
 * A full-screen Image over the UI. FadeIn covers the screen with a colour and clears it over the
 * given seconds of unscaled time; the image is off whenever no fade runs, so it blocks no taps.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
    [RequireComponent(typeof(Image))]
    public class FadeManager : SingletonMonoBehaviour<FadeManager>
    {
        private Image fadeImage;
        private Coroutine fadeCor;

        protected override void Awake()
        {
            base.Awake();

            fadeImage = GetComponent<Image>();
            fadeImage.enabled = false;
        }

        public void FadeIn(Color color, float duration)
        {
            if (fadeCor != null)
            {
                StopCoroutine(fadeCor);
            }
            fadeCor = StartCoroutine(Fade(color, duration));
        }

        private IEnumerator Fade(Color color, float duration)
        {
            var clearColor = color;
            clearColor.a = 0;

            fadeImage.color = color;
            fadeImage.enabled = true;

            float timer = 0;
            while (timer < duration)
            {
                yield return null;

                timer = timer + Time.unscaledDeltaTime;
                fadeImage.color = Color.Lerp(color, clearColor, timer / duration);
            }

            fadeImage.enabled = false;
            fadeCor = null;
        }
    }
}
