/*
 * Shows a short-lived text that rises from 150 units below its starting spot while fading toward
 * transparent, then hides. Display restarts the animation from scratch each time, stopping any
 * animation still running.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
    public class Message : TextParts
    {
        [SerializeField] AnimationCurve colorCurve;

        Coroutine cor;
        Vector3 initPos;

        protected override void Awake()
        {
            base.Awake();
            // The resting position is captured once, after base setup, and each animation moves
            // toward it.
            initPos = MyPos;
        }

        public void Display(string text, float duration = 0.5f)
        {
            SetPos();
            Show();
            UpdateText(text);
            if (cor != null)
            {
                StopCoroutine(cor);
            }
            cor = StartCoroutine(Do(duration));
        }

        void SetPos()
        {
            MovePosition(initPos);
        }

        protected System.Collections.IEnumerator Do(float duration)
        {
            float timer = 0.0f;
            float rate = 0.0f;
            Color endColor = InitColor;
            endColor.a = 0.0f;
            Vector3 startPos = initPos - Vector3.up * 150.0f;
            Vector3 endPos = initPos;

            while (rate < 1.0f)
            {
                timer += Time.deltaTime;
                // Clamping ends the loop once timer reaches duration; a duration of 0 finishes in
                // one frame.
                rate = Mathf.Clamp01(timer / duration);
                // Separate curves shape progress for the fade and for the motion.
                float colorRate = colorCurve.Evaluate(rate);
                text.color = Color.Lerp(InitColor, endColor, colorRate);
                float motionRate = movementCurve.Evaluate(rate);
                rectTrans.localPosition = Vector3.Lerp(startPos, endPos, motionRate);
                yield return null;
            }
            Hide();
        }
    }
}
