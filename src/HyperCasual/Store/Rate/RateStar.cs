/*
 * One clickable rating star. It forwards pointer down, enter, exit and up to Inspector-wired
 * events with its own index, which RateDialog's handlers turn into a score. It swaps its sprite
 * and colour on Activate and Deactivate. Activate plays a short shrinking pop only when the star
 * changes from unlit to lit, so dragging across stars that are already lit does not replay it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace HyperCasual.Store.Rate
{
    public class RateStar : MonoBehaviour,
        IPointerDownHandler,
        IPointerEnterHandler,
        IPointerUpHandler,
        IPointerExitHandler
    {
        #region Configurations
        [System.Serializable]
        public class RateStarEvent : UnityEvent<int> { }
        #endregion

        #region Assets
        [SerializeField] private Image sprite;
        #endregion

        #region Register
        /// <summary>
        /// Zero-based position of this star, sent with every pointer event.
        /// </summary>
        [SerializeField] private int index;

        [SerializeField] RateStarEvent onPointerDown = new RateStarEvent();
        [SerializeField] RateStarEvent onPointerEnter = new RateStarEvent();
        [SerializeField] RateStarEvent onPointerExit = new RateStarEvent();
        [SerializeField] RateStarEvent onPointerUp = new RateStarEvent();
        #endregion

        #region Functions
        /// <summary>
        /// Hides the inherited transform; Awake fills it once with base.transform.
        /// </summary>
        private new Transform transform;
        private bool isActive = false;
        #endregion

        private void Awake()
        {
            transform = base.transform;
        }

        public void Activate(Sprite sprite, Color color, bool animate = true)
        {
            SetSprite(sprite, color);

            if (animate && !isActive)
            {
                // Over 0.5 seconds, the scale follows 1 + 0.1 * (1 - rate)^2, easing from 1.1 down
                // to 1.0. For example, rate 0.5 gives 1.025. The completion callback then sets the
                // scale to exactly 1.
                this.DoOnEveryUpdate(0.5f, t =>
                {
                    var rate = t / 0.5f;
                    transform.localScale = Vector3.one * (1f + (1.1f - 1f) * (1f - rate) * (1f - rate));
                }, () =>
                {
                    transform.localScale = Vector3.one;
                });
            }

            isActive = true;
        }

        public void Deactivate(Sprite sprite, Color color)
        {
            SetSprite(sprite, color);
            isActive = false;
        }

        private void SetSprite(Sprite sprite, Color color)
        {
            this.sprite.sprite = sprite;
            this.sprite.color = color;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            onPointerDown.Invoke(index);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            onPointerEnter.Invoke(index);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            onPointerExit.Invoke(index);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            onPointerUp.Invoke(index);
        }

    }
}
