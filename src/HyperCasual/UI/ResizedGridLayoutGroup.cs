/*
 * Grid layout that recomputes its cell size before every layout pass so that cells fill the
 * container. With a fixed column count, the available width is split into equal columns. With a
 * fixed row count, the available height is split into equal rows. In both cases, the other
 * dimension keeps the width-to-height ratio of the previous cell size. Flexible grids keep their
 * cell size unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.UI
{
    public class ResizedGridLayoutGroup : GridLayoutGroup
    {
        private RectTransform _transform;
        private new RectTransform transform
        {
            get
            {
                if (_transform == null)
                {
                    _transform = base.transform as RectTransform;
                }
                return _transform;
            }
        }

        /// <summary>
        /// Resize runs before each base calculation, so the base layout always sees the updated
        /// cellSize.
        /// </summary>
        public override void CalculateLayoutInputHorizontal()
        {
            Resize();
            base.CalculateLayoutInputHorizontal();
        }

        public override void CalculateLayoutInputVertical()
        {
            Resize();
            base.CalculateLayoutInputVertical();
        }

        public override void SetLayoutHorizontal()
        {
            Resize();
            base.SetLayoutHorizontal();
        }

        public override void SetLayoutVertical()
        {
            Resize();
            base.SetLayoutVertical();
        }

        public void Resize()
        {
            switch (constraint)
            {
                case Constraint.FixedColumnCount:
                    {
                        // Example: width 1000, padding 20 + 20, 3 columns and spacing 10 give (960
                        // - 20) / 3 ≈ 313.3. A previous cell of 100 × 150 then gives a height of
                        // 470.
                        var width = transform.GetWidth() - (padding.left + padding.right);
                        if (constraintCount > 0)
                        {
                            width = (width - ((constraintCount - 1) * spacing.x)) / constraintCount;
                        }
                        var height = 0f;
                        // A zero width produces a height of 0, and a cell collapsed that way stays
                        // at zero on later passes, because its ratio is gone.
                        if (cellSize.x != 0f)
                        {
                            height = (cellSize.y / cellSize.x) * width;
                        }
                        cellSize = new Vector2(width, height);
                    }
                    break;
                case Constraint.FixedRowCount:
                    {
                        var height = transform.GetHeight() - (padding.top + padding.bottom);
                        if (constraintCount > 0)
                        {
                            height = (height - ((constraintCount - 1) * spacing.y)) / constraintCount;
                        }
                        var width = 0f;
                        if (cellSize.y != 0f)
                        {
                            width = (cellSize.x / cellSize.y) * height;
                        }
                        cellSize = new Vector2(width, height);
                    }
                    break;
            }
        }
    }
}
