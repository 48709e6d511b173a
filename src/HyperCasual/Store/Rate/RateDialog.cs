/*
 * Star-rating popup. Pressing a star starts a selection, dragging across stars updates the score,
 * and releasing submits the current score to RateManager and destroys the dialog. All input is
 * ignored until waitTapDuration seconds after Show. The postpone path also reports to RateManager
 * before hiding. The canvas reference resolution is set from the screen orientation once, at
 * Awake.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using HyperCasual;

namespace HyperCasual.Store.Rate
{
    public class RateDialog : MonoBehaviour
    {
        #region Configurations
        [SerializeField] private Sprite activeSprite;
        [SerializeField] private Sprite inactiveSprite;

        [SerializeField] private Color activeColor = Color.white;
        [SerializeField] private Color inactiveColor = Color.black;
        
        [Space]
        [SerializeField] private CanvasScaler canvas;        
        
        [SerializeField] private Button background;        
        [SerializeField] private Text titleLabel;
        [SerializeField] private List<RateStar> stars;

        /// <summary>
        /// Delay, in seconds after Show, before taps are accepted, so that a touch still in
        /// progress when the dialog opens is not read as a rating.
        /// </summary>
        [SerializeField] private float waitTapDuration = 0.5f;

        /// <summary>
        /// Gate checked by every input handler; it is set only by the delayed callback in Show and
        /// cleared in Hide.
        /// </summary>
        protected bool isAvailable = false;
        /// <summary>
        /// True between pointer down and pointer up; while set, hovering over another star changes
        /// the score.
        /// </summary>
        private bool isSelecting = false;

        private const int MinRateScore = 1;
        private const int MaxRateScore = 5;

        #endregion

        #region Utilities
        public int RateScore { get; private set; }

        /// <summary>
        /// The score is clamped to the range 1 to 5, and star i lights when i + 1 is at most the
        /// score. For example, a score of 3 lights stars 0, 1 and 2 and dims stars 3 and 4.
        /// </summary>
        private void SetRateScore(int rate, bool animate = true)
        {
            RateScore = Mathf.Clamp(rate, MinRateScore, MaxRateScore);
            
            for (var i = 0; i < stars.Count; i++)
            {
                var star = stars[i];
                
                if (i + 1 <= RateScore)
                {
                    star.Activate(activeSprite, activeColor, animate);
                }
                else
                {
                    star.Deactivate(inactiveSprite, inactiveColor);
                }
            }
        }

        #endregion

        #region Events
        private void Awake()
        {
            // Starts with one star lit, without animation.
            SetRateScore(MinRateScore, false);
            UpdateCanvasScaler();
            InputUtility.CreateEventSystem();
        }

        #endregion

        #region Public Methods
        public virtual void Show(string title)
        {
            gameObject.SetActive(true);

            titleLabel.text = title;

            this.DoAfterSeconds(waitTapDuration, () => isAvailable = true);
        }

        public virtual void Hide()
        {
            isAvailable = false;
			
            // Destroys the dialog rather than deactivating it, so RateManager instantiates a fresh
            // one the next time it shows the dialog.
            Destroy(gameObject);
        }

        private void UpdateCanvasScaler()
        {
            // Portrait
            if (Screen.width < Screen.height)
            {
                canvas.referenceResolution = new Vector2(900, 1600);
            }
            // Landscape
            else
            {
                canvas.referenceResolution = new Vector2(1600, 900);
            }
        }
        #endregion

        #region EventHandlers
        public void PostponeToRate()
        {
            if (!isAvailable) return;

            RateManager.Instance.Postpone();
            Hide();
        }

        /// <summary>
        /// Stars pass a zero-based index, so index + 1 is the score.
        /// </summary>
        public void OnPointerEnterAtStar(int index)
        {
            if (!isAvailable) return;
            
            if (isSelecting)
            {
                SetRateScore(index + 1);
            }
        }

        public void OnPointerDownAtStar(int index)
        {
            if (!isAvailable) return;       
            
            isSelecting = true;
            SetRateScore(index + 1);
        }

        /// <summary>
        /// Submits the score reached by the drag, not necessarily the index of the star released
        /// over.
        /// </summary>
        public void OnPointerUpAtStar(int index)
        {
            if (!isAvailable) return;       
            
            isSelecting = false;
            RateManager.Instance.Rate(RateScore);
            Hide();
        }

        public void OnPointerExitAtStar(int index)
        {
        }

        #endregion
    }
}
