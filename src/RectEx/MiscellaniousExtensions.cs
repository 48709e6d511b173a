/*
 * Geometry helpers for GUI rectangles. They normalise negative sizes, swap axes, bound several
 * rectangles, shrink or grow by a border, and take a fixed-height top strip. Intend, Extend and
 * FirstLine call Abs first, so a rectangle given with negative width or height covers the same
 * area as its normalised form.
 */
using System;
using System.Linq;
using UnityEngine;

namespace RectEx
{
    public static class MiscellaniousExtensions
    {
        public static Rect Abs(this Rect rect)
        {
            // A negative width means the rect extends left from x. Shifting x by the width and
            // flipping the sign keeps the same area: x 10, width -4 becomes x 6, width 4.
            if (rect.width < 0)
            {
                rect.x += rect.width;
                rect.width *= -1;
            }
            if (rect.height < 0)
            {
                rect.y += rect.height;
                rect.height *= -1;
            }

            return rect;
        }

        public static Rect Invert(this Rect rect)
        {
            // Swaps x with y and width with height; applying it twice returns the original.
            return new Rect(rect.y, rect.x, rect.height, rect.width);
        }

        /// <summary>
        /// Determine 2 rectangles bounds
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="other"></param>
        public static Rect Union(this Rect rect, params Rect[] other)
        {
            if (other == null || other.Length == 0)
            {
                return rect;
            }

            // A single argument equal to rect returns it unchanged. Otherwise each bound is the
            // minimum or maximum over rect and all others.
            if (other.Length == 1 && other[0] == rect)
            {
                return rect;
            }
            var xMin = Math.Min(rect.xMin, other.Select(x => x.xMin).Aggregate(Math.Min));
            var yMin = Math.Min(rect.yMin, other.Select(x => x.yMin).Aggregate(Math.Min));
            var xMax = Math.Max(rect.xMax, other.Select(x => x.xMax).Aggregate(Math.Max));
            var yMax = Math.Max(rect.yMax, other.Select(x => x.yMax).Aggregate(Math.Max));
            return Rect.MinMaxRect(xMin, yMin, xMax, yMax);
        }

        /// <summary>
        /// Intends a rectangle by border value
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="border">big values will shrink a rectangle</param>
        public static Rect Intend(this Rect rect, float border)
        {
            rect = rect.Abs();
            // Moves every side inward by border; a negative border grows the rect instead.
            var newRect = new Rect(rect.x + border, rect.y + border, rect.width - (2 * border), rect.height - (2 * border));
            // A border larger than half the size collapses that axis to zero at the centre. Width
            // 10, border 8 gives width -6 at x+8, then x moves back 3 to x+5 with width 0.
            if (newRect.width < 0)
            {
                newRect.x += newRect.width / 2;
                newRect.width = 0;
            }
            if (newRect.height < 0)
            {
                newRect.y += newRect.height / 2;
                newRect.height = 0;
            }
            return newRect;
        }

        public static Rect Extend(this Rect rect, float border)
        {
            rect = rect.Abs();
            return new Rect(rect.x - border, rect.y - border, rect.width + (2 * border), rect.height + (2 * border));
        }

        public static Rect FirstLine(this Rect rect, float height = 18f)
        {
            rect = rect.Abs();
            // x, y and width are kept. The second Abs turns a negative height argument into a
            // strip that ends at y instead of starting there.
            rect.height = height;
            return rect.Abs();
        }
    }
}
