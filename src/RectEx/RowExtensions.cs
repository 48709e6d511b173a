/*
 * Splits a rectangle into pieces side by side along its width, left to right, with space between
 * neighbours. Each piece gets its fixed width (widthes, none when null) plus a share of what is
 * left after the spaces and fixed widths, in proportion to its weight. Column is this on the
 * transposed rectangle.
 */
using System.Linq;
using RectEx.Internal;
using UnityEngine;

namespace RectEx
{
    public static class RowExtensions
    {
        private const float SPACE = 2f;

        public static Rect[] Row(this Rect rect, int count, float space = SPACE)
        {
            return rect.Row(Enumerable.Repeat(1f, count).ToArray(), null, space);
        }

        public static Rect[] Row(this Rect rect, float[] weights, float[] widthes, float space = SPACE)
        {
            rect = rect.Abs();
            if (widthes == null)
            {
                widthes = new float[weights.Length];
            }

            var count = weights.Length;
            if (count == 0)
            {
                return new Rect[0];
            }

            var totalWeight = weights.Sum();
            var free = rect.width - space * (count - 1) - widthes.Take(count).Sum();
            var widthPerWeight = totalWeight == 0f ? 0f : free / totalWeight;

            var x = rect.x;
            return weights.Merge(widthes, (weight, width) =>
            {
                var piece = new Rect(x, rect.y, width + weight * widthPerWeight, rect.height);
                x += piece.width + space;
                return piece;
            }).ToArray();
        }
    }
}
