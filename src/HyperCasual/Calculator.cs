/*
 * Integer comparisons chosen by a serializable enum, with a short symbol for each (used in keys).
 * Calculate(a, op, b) reads as "a op b", e.g. Calculate(12, GreaterThanOrEqualTo, 10) is true.
 */
using System;

namespace HyperCasual
{
    public static class Calculator
    {
        /// <summary>
        /// Members take their underlying values from their order, 0 to 5, and the engine stores a
        /// serialized enum by that value, so reordering or inserting members changes which
        /// comparison existing saved data selects.
        /// </summary>
        public enum CompareOperation
        {
            EqualTo,
            NotEqualTo,
            GreaterThan,
            GreaterThanOrEqualTo,
            LessThan,
            LessThanOrEqualTo,
        }

        /// <summary>
        /// Each symbol is the C# operator for the same comparison, so a key built from it reads
        /// like the expression itself; a value cast from an int outside 0 to 5 reaches the default
        /// branch and throws ArgumentOutOfRangeException.
        /// </summary>
        public static string ToShortString(CompareOperation operation)
        {
            switch (operation)
            {
                case CompareOperation.EqualTo: return "==";
                case CompareOperation.NotEqualTo: return "!=";
                case CompareOperation.GreaterThan: return ">";
                case CompareOperation.GreaterThanOrEqualTo: return ">=";
                case CompareOperation.LessThan: return "<";
                case CompareOperation.LessThanOrEqualTo: return "<=";
                default: throw new ArgumentOutOfRangeException("operation");
            }
        }

        /// <summary>
        /// The order of the operands matters: Calculate(3, LessThan, 5) evaluates 3 &lt; 5 and
        /// returns true, while Calculate(5, LessThan, 3) returns false.
        /// </summary>
        public static bool Calculate(int left, CompareOperation operation, int right)
        {
            switch (operation)
            {
                case CompareOperation.EqualTo: return left == right;
                case CompareOperation.NotEqualTo: return left != right;
                case CompareOperation.GreaterThan: return left > right;
                case CompareOperation.GreaterThanOrEqualTo: return left >= right;
                case CompareOperation.LessThan: return left < right;
                case CompareOperation.LessThanOrEqualTo: return left <= right;
                default: throw new ArgumentOutOfRangeException("operation");
            }
        }
    }
}
