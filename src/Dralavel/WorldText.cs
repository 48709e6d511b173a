/*
 * Shows text in the world through a TextMesh, with instant and tweened color changes. A tweened
 * change stores the start and end colors and stops any running color tween. It then passes the
 * private curve overload, the duration and the callback to an inherited DoCoroutine.
 */
using UnityEngine;

namespace Dralavel
{
    [RequireComponent(typeof(TextMesh))]
    public class WorldText : MapObject
    {
        private TextMesh textMesh;
        [SerializeField] private AnimationCurve colorCurve;
        private Color startColor;
        private Color endColor;
        private Coroutine colorCor;

        protected override void Awake()
        {
            base.Awake();
            textMesh = GetComponent<TextMesh>();
        }

        public void UpdateText(string text)
        {
            textMesh.text = text;
        }

        public void UpdateFontSize(int size)
        {
            textMesh.fontSize = size;
        }

        public Color MyColor { get { return textMesh.color; } }

        private void ChangeColor(AnimationCurve animationCurve, float currentRate)
        {
            float rate = animationCurve.Evaluate(currentRate);

            // Blends startColor toward endColor by the curve's value at the tween's progress.
            textMesh.color = Color.Lerp(startColor, endColor, rate);
        }

        public void ChangeColor(Color idealColor)
        {
            textMesh.color = idealColor;
        }

        public void ChangeColor(Color idealColor, float duration, System.Action onFinish = null)
        {
            ChangeColor(textMesh.color, idealColor, duration, onFinish);
        }

        public void ChangeColor(Color _startColor, Color idealColor, float duration, System.Action onFinish = null)
        {
            // Snaps to the given start color first, because the curve overload reads its start
            // from the color shown now.
            ChangeColor(_startColor);
            ChangeColor(colorCurve, idealColor, duration, onFinish);
        }

        public void ChangeColor(AnimationCurve animationCurve, Color idealColor, float duration, System.Action onFinish = null)
        {
            // The tween starts from whatever color is shown now.
            startColor = textMesh.color;
            endColor = idealColor;

            if (duration <= 0) // 0だったり負数だったらバグるので強制的に0.001を代入しています
            {
                duration = 0.001f;
            }

            // A new tween stops the previous one, so two tweens never write the color at once.
            if (colorCor != null)
            {
                StopCoroutine(colorCor);
            }

            colorCor = StartCoroutine(DoCoroutine(duration, animationCurve, ChangeColor, onFinish));
        }
    }
}
