/*
 * Names the range of a value among group boundaries: with boundaries 10, 20, 30 the value 5 is in
 * "<10", 12 in "10-19" and 30 or more in "30+". The boundaries may be in any order.
 */
using System.Collections.Generic;

namespace HyperCasual.Utility
{
    public static class ListExtensions
    {
        public static string GetGroupName(this List<int> groups, int value)
        {
            int? lower = null;
            int? upper = null;
            foreach (var boundary in groups)
            {
                if (boundary <= value)
                {
                    if (lower == null || boundary > lower) lower = boundary;
                }
                else if (upper == null || boundary < upper)
                {
                    upper = boundary;
                }
            }

            if (lower == null)
            {
                return upper == null ? "" : "<" + upper;
            }
            if (upper == null)
            {
                return lower + "+";
            }
            return lower + "-" + (upper - 1);
        }
    }
}
