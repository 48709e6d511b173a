/*
 * Text part for a legacy uGUI Text component, with the same show, hide, color and text hooks as
 * the TextMeshPro variant, plus localisation. After the base Awake, it applies the environment's
 * font for the current language. When a language key is set, it replaces the text with that key's
 * translation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
    [RequireComponent(typeof(Text))]
    public class TextParts : BaseTextParts
    {
        protected Text text;

        protected override void Awake()
        {
            text = GetComponent<Text>();
            InitColor = text.color;

            base.Awake();

            UpdateFont();
        }

        private void UpdateFont()
        {
            Environment env = SingletonMonoBehaviour<EnvironmentManager>.Instance.myEnvironment;
            // The font changes only when an environment exists and has a font. UpdateFont(Font)
            // also ignores a null font, so the component keeps its own.
            if (env != null && env.HasFont)
            {
                UpdateFont(env.GetFont(LanguageTranslater.CurrentLanguage));
            }

            // Without a language key the authored text stays; otherwise the key's translation
            // replaces it.
            if (LanguageKey != string.Empty)
            {
                UpdateText(LanguageTranslater.Loc(LanguageKey));
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();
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
                text = GetComponent<Text>();
            }
            text.enabled = false;
        }

        protected override void ChangeTextColor(AnimationCurve animationCurve, float currentRate)
        {
            float rate = animationCurve.Evaluate(currentRate);

            // Blends startColor toward endColor by the curve's value at the tween's progress.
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
            // UpdateText can likewise be reached before Awake, so it fetches the component itself
            // when needed.
            if (text == null)
            {
                text = GetComponent<Text>();
            }
            text.text = newText;
        }

        public void UpdateFont(Font newFont)
        {
            if (newFont == null)
            {
                return;
            }

            text.font = newFont;
        }
    }
}
