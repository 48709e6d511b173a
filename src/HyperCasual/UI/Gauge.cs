/*
 * Sizes a bar to a fraction of its parent's size, and optionally shows a text label. It also runs
 * in edit mode, so it works in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.UI
{
    [ExecuteInEditMode]
    public class Gauge : MonoBehaviour
    {
        #region Assets
        [SerializeField] private RectTransform bar;
        [SerializeField] private Text label;
        #endregion

        #region Functions
        /// <summary>
        /// Stored clamped to the range 0 to 1 by SetRatio; the Range attribute bounds it in the
        /// Inspector.
        /// </summary>
        [SerializeField, Range(0f, 1f)] private float ratio = 1f;

        private RectTransform _parent;
        /// <summary>
        /// The bar's parent is cached on first use; call UpdateParent after reparenting the bar so
        /// the cache is rebuilt.
        /// </summary>
        private RectTransform parent
        {
            get
            {
                if (_parent == null && bar != null && bar.parent != null)
                {
                    _parent = bar.parent as RectTransform;
                }
                return _parent;
            }
        }
        #endregion

        public void UpdateParent()
        {
            _parent = null;
        }

        public float GetRatio()
        {
            return ratio;
        }

        /// <summary>
        /// A bar pivoted at its left or right edge gets a width of parent width × ratio; for
        /// example, 200 × 0.25 = 50. Otherwise, a bar pivoted at its top or bottom edge gets the
        /// height scaled the same way. A bar centred on both axes is not resized.
        /// </summary>
        public void SetRatio(float ratio)
        {
            this.ratio = Mathf.Clamp01(ratio);

            if (bar == null) return;

            var baseSize = parent.GetSize();
            var pivot = bar.GetHorizontalPivot();

            switch (pivot)
            {
                case UIExtensions.HorizontalEdge.Left:
                case UIExtensions.HorizontalEdge.Right:
                    bar.SetDeltaWidth(baseSize.x * this.ratio);
                    break;
                default:
                    {
                        var pivotV = bar.GetVerticalPivot();

                        switch (pivotV)
                        {
                            case UIExtensions.VerticalEdge.Top:
                            case UIExtensions.VerticalEdge.Bottom:
                                bar.SetDeltaHeight(baseSize.y * this.ratio);
                                break;
                            default:
                                break;
                        }
                    }
                    break;


            }
        }

        public void SetLabel(string text)
        {
            if (label == null) return;

            label.text = text;
        }
    }
}
