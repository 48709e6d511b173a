/*
 * Splits a rectangle into stacked pieces along its height. It transposes the rectangle with
 * Invert, divides it with Row and transposes each piece back. Column therefore applies Row's
 * count, weight and spacing rules to the height.
 */
using System.Linq;
using UnityEngine;

namespace RectEx
{
    public static class ColumnExtensions
    {
        private const float SPACE = 2f;

        public static Rect[] Column(this Rect rect, int count, float space = SPACE)
        {
            rect = rect.Invert();
            return rect.Row(count, space).Select(MiscellaniousExtensions.Invert).ToArray();
        }

        public static Rect[] Column(this Rect rect, float[] weights, float space = SPACE)
        {
            return rect.Column(weights, null, space);
        }

        public static Rect[] Column(this Rect rect, float[] weights, float[] widthes, float space = SPACE)
        {
            rect = rect.Invert();
            return rect.Row(weights, widthes, space).Select(MiscellaniousExtensions.Invert).ToArray();
        }
    }
}
