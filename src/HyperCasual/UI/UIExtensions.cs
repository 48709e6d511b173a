/*
 * RectTransform helpers. GetSize/GetWidth/GetHeight read the laid-out rect. The pivot getters
 * tell which edge a rect grows away from: a pivot at 0 on x is the left edge, at 1 the right
 * edge, anything between is the center (on y: 0 bottom, 1 top). SetDeltaWidth/SetDeltaHeight set
 * one axis of sizeDelta, which is the width/height itself when the anchors on that axis meet.
 */
using UnityEngine;

namespace HyperCasual.UI
{
    public static class UIExtensions
    {
        public enum HorizontalEdge
        {
            Left,
            Center,
            Right,
        }

        public enum VerticalEdge
        {
            Bottom,
            Center,
            Top,
        }

        public static Vector2 GetSize(this RectTransform rectTransform)
        {
            return rectTransform.rect.size;
        }

        public static float GetWidth(this RectTransform rectTransform)
        {
            return rectTransform.rect.width;
        }

        public static float GetHeight(this RectTransform rectTransform)
        {
            return rectTransform.rect.height;
        }

        public static HorizontalEdge GetHorizontalPivot(this RectTransform rectTransform)
        {
            var x = rectTransform.pivot.x;
            if (x <= 0f) return HorizontalEdge.Left;
            if (x >= 1f) return HorizontalEdge.Right;
            return HorizontalEdge.Center;
        }

        public static VerticalEdge GetVerticalPivot(this RectTransform rectTransform)
        {
            var y = rectTransform.pivot.y;
            if (y <= 0f) return VerticalEdge.Bottom;
            if (y >= 1f) return VerticalEdge.Top;
            return VerticalEdge.Center;
        }

        public static void SetDeltaWidth(this RectTransform rectTransform, float width)
        {
            rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
        }

        public static void SetDeltaHeight(this RectTransform rectTransform, float height)
        {
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
        }
    }
}
