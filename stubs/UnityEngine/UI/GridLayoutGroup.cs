// Stand-in for the Unity engine's RectOffset, LayoutGroup and GridLayoutGroup: children are placed in cells, row by row from the upper left.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] private RectOffset m_Padding = new RectOffset();
        [NonSerialized] private List<RectTransform> m_RectChildren;

        public RectOffset padding { get => m_Padding; set => m_Padding = value; }
        protected List<RectTransform> rectChildren => m_RectChildren ??= new List<RectTransform>();
        protected RectTransform rectTransform => (RectTransform)transform;

        // Collects the active children to lay out.
        public virtual void CalculateLayoutInputHorizontal()
        {
            rectChildren.Clear();
            for (var i = 0; i < transform.childCount; i++)
            {
                // A child whose ILayoutIgnorer asks to be ignored is still collected here; Unity's
                // LayoutGroup leaves it out.
                if (transform.GetChild(i) is RectTransform child && child.gameObject.activeInHierarchy)
                    rectChildren.Add(child);
            }
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        // The engine lays a group out before drawing it; here that is done when it is enabled.
        protected override void OnEnable()
        {
            base.OnEnable();
            CalculateLayoutInputHorizontal();
            SetLayoutHorizontal();
            CalculateLayoutInputVertical();
            SetLayoutVertical();
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        [SerializeField] private Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] private Vector2 m_Spacing = Vector2.zero;
        [SerializeField] private Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] private int m_ConstraintCount = 2;

        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
        public Constraint constraint { get => m_Constraint; set => m_Constraint = value; }
        public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = Mathf.Max(1, value); }

        // No layout element reads a group's preferred height here.
        public override void CalculateLayoutInputVertical() { }

        public override void SetLayoutHorizontal() => SetCellsAlongAxis(0);
        public override void SetLayoutVertical() => SetCellsAlongAxis(1);

        private int ColumnCount()
        {
            var count = rectChildren.Count;
            switch (m_Constraint)
            {
                case Constraint.FixedColumnCount:
                    return m_ConstraintCount;
                case Constraint.FixedRowCount:
                    return Mathf.Max(1, Mathf.CeilToInt(count / (float)m_ConstraintCount));
                default:
                    var step = m_CellSize.x + m_Spacing.x;
                    if (step <= 0) return Mathf.Max(1, count);
                    var width = rectTransform.rect.width - padding.left - padding.right;
                    return Mathf.Max(1, Mathf.FloorToInt((width + m_Spacing.x + 0.001f) / step));
            }
        }

        // Child i sits in column i % columns, row i / columns; anchored at the upper left corner.
        private void SetCellsAlongAxis(int axis)
        {
            var columns = ColumnCount();
            for (var i = 0; i < rectChildren.Count; i++)
            {
                var child = rectChildren[i];
                child.anchorMin = Vector2.up;
                child.anchorMax = Vector2.up;
                var size = child.sizeDelta;
                var position = child.anchoredPosition;
                if (axis == 0)
                {
                    // Cells start at the padding corner. Unity's GridLayoutGroup also shifts the
                    // whole grid by childAlignment when the grid is smaller than the rect, and it
                    // honours startCorner and startAxis.
                    var x = padding.left + (m_CellSize.x + m_Spacing.x) * (i % columns);
                    size.x = m_CellSize.x;
                    position.x = x + m_CellSize.x * child.pivot.x;
                }
                else
                {
                    var y = padding.top + (m_CellSize.y + m_Spacing.y) * (i / columns);
                    size.y = m_CellSize.y;
                    position.y = -y - m_CellSize.y * (1f - child.pivot.y);
                }
                child.sizeDelta = size;
                child.anchoredPosition = position;
            }
        }
    }
}
