/*
 * TextMeshPro version of the text part. It wraps the TextMeshProUGUI on the same object and
 * implements the show, hide, color and text hooks of its base class on it. Awake caches the
 * component and records its starting color before the base Awake runs.
 */
using UnityEngine;
using TMPro;

namespace Dralavel
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TMProParts : BaseTextParts
    {
        protected TextMeshProUGUI text;

        protected override void Awake()
        {
            // Cached before base.Awake, so the component is already set if the base initialisation
            // calls a virtual Hide.
            text = GetComponent<TextMeshProUGUI>();
            InitColor = text.color;

            base.Awake();
        }

        public override void Show()
        {
            text.enabled = true;
        }

        public void Show(string text)
        {
            UpdateText(text);
            Show();
        }

        public override void Hide()
        {
            // Looks the component up if Hide is reached before Awake has cached it.
            if (text == null)
            {
                text = GetComponent<TextMeshProUGUI>();
            }
            text.enabled = false;
        }

        protected override void ChangeTextColor(AnimationCurve animationCurve, float currentRate)
        {
            // Evaluates the curve at the tween's progress and blends startColor toward endColor by
            // the result; a curve value of 0.5 gives the midpoint color.
            float rate = animationCurve.Evaluate(currentRate);

            text.color = Color.Lerp(startColor, endColor, rate);
        }

        public override Coroutine ChangeTextColor(Color idealColor, float duration)
        {
            // The tween starts from the color the text shows now.
            return ChangeTextColor(text.color, idealColor, duration);
        }

        public override void ChangeTextColor(Color color)
        {
            text.color = color;
        }

        public override void ResetText()
        {
            text.text = string.Empty;
        }

        public override void UpdateText(string newText)
        {
            text.text = newText;
        }
    }
}
