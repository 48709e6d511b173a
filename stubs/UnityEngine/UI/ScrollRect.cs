// Stand-in for the Unity engine's ScrollRect (UnityEngine.UI): the normalized position is read from and written to the content's place in the view; a drag moves the content, clamped to its ends.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private RectTransform m_Viewport;
        [NonSerialized] private bool dragging;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }

        private RectTransform viewRect => m_Viewport != null ? m_Viewport : (RectTransform)transform;

        // 0 when the content's left (bottom) edge is at the view's, 1 when its right (top) edge is.
        public Vector2 normalizedPosition
        {
            get => new Vector2(GetNormalizedPosition(0), GetNormalizedPosition(1));
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        // The view's and the content's lower edge and length along an axis, in the view's space
        // (the content is a child of the view).
        private bool GetBounds(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            var view = viewRect.rect;
            viewMin = axis == 0 ? view.xMin : view.yMin;
            viewSize = axis == 0 ? view.width : view.height;
            contentMin = contentSize = 0f;
            if (m_Content == null) return false;
            var rect = m_Content.rect;
            var scale = m_Content.localScale[axis];
            contentMin = m_Content.localPosition[axis] + (axis == 0 ? rect.xMin : rect.yMin) * scale;
            contentSize = (axis == 0 ? rect.width : rect.height) * scale;
            return true;
        }

        private float GetNormalizedPosition(int axis)
        {
            if (!GetBounds(axis, out var viewMin, out var viewSize, out var contentMin, out var contentSize)) return 0f;
            if (contentSize <= viewSize) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (!GetBounds(axis, out var viewMin, out var viewSize, out var contentMin, out var contentSize)) return;
            var position = m_Content.localPosition;
            position[axis] += viewMin - value * (contentSize - viewSize) - contentMin;
            m_Content.localPosition = position;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive()) dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !IsActive() || m_Content == null) return;
            var position = m_Content.localPosition;
            if (m_Horizontal) position.x += eventData.delta.x;
            if (m_Vertical) position.y += eventData.delta.y;
            m_Content.localPosition = position;
            // The content is clamped on every drag step, like Unity's Clamped movement type.
            // Unity's default, Elastic, lets the content overshoot and spring back, and Unity
            // keeps inertia after the drag ends; this stub has neither.
            if (m_Horizontal) SetNormalizedPosition(Mathf.Clamp01(GetNormalizedPosition(0)), 0);
            if (m_Vertical) SetNormalizedPosition(Mathf.Clamp01(GetNormalizedPosition(1)), 1);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) dragging = false;
        }
    }
}
