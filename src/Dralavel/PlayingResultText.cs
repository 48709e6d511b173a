/*
 * A floating "+value" label placed over the player that rises 70 units and fades out over 0.5
 * seconds, then deactivates its GameObject. Display drives the animation through the base
 * DoCoroutine, with PlayEffect as the per-frame step, and stops any earlier run first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
    public class PlayingResultText : TextParts
    {
        /// <summary>
        /// Found by the Player tag in OnActivate; SetPos reads it, so OnActivate must run before
        /// Display.
        /// </summary>
        Transform player;
        [SerializeField] AnimationCurve colorCurve;

        Coroutine cor;
        Color eColor;
        Vector3 sPos;
        Vector3 ePos;

        public void Display(int value)
        {
            string additional = "+" + value;
            SetPos();
            Show();
            UpdateText(additional);
            if (cor != null)
            {
                StopCoroutine(cor);
            }
            eColor = InitColor;
            eColor.a = 0.0f;
            sPos = MyPos;
            ePos = MyPos + Vector3.up * 70.0f;
            cor = StartCoroutine(DoCoroutine(0.5f, movementCurve, PlayEffect, () => {
                gameObject.SetActive(false);
            }));
        }

        void SetPos()
        {
            // Anchors the label 0.7 world units above the player's position, projected by the main
            // camera.
            Vector2 pos = RectTransformUtility.WorldToScreenPoint(Camera.main, player.position + Vector3.up * 0.7f);
            rectTrans.position = pos;
        }

        void PlayEffect(AnimationCurve animationCurve, float currentRate)
        {
            float motionRate = animationCurve.Evaluate(currentRate);
            float colorRate = colorCurve.Evaluate(currentRate);
            text.color = Color.Lerp(InitColor, eColor, colorRate);
            rectTrans.localPosition = Vector3.Lerp(sPos, ePos, motionRate);
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            rectTrans.localScale = Vector3.one;
            if(player == null)
            {
                player = GameObject.FindWithTag("Player").transform;
            }
        }
    }
}
