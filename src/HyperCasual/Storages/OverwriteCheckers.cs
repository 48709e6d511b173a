/*
 * Shared comparison objects that decide whether a stored value should be replaced by a passed one.
 * Each lambda receives the stored value first and the passed value second.
 */
using System;
namespace HyperCasual.Storages
{
    public class OverwriteCheckers
    {
        static double EPSILON = 1e-8;
        
        static float EPSILONf = 1e-8f;


        /// <summary>
        /// True when the passed value is larger. For example, stored 10 and passed 12 gives true.
        /// The Less variants test the reverse.
        /// </summary>
        public static OverwriteChecker<int> IntGreater = new WithFuncOverwriteChcker<int>((a, b) => a < b);
        
        public static OverwriteChecker<int> IntLess = new WithFuncOverwriteChcker<int>((a, b) => a > b);
        
        public static OverwriteChecker<int> IntNotSame = new WithFuncOverwriteChcker<int>((a, b) => a != b);

        public static OverwriteChecker<long> LongGreater = new WithFuncOverwriteChcker<long>((a, b) => a < b);
        
        public static OverwriteChecker<long> LongLess = new WithFuncOverwriteChcker<long>((a, b) => a > b);
        
        public static OverwriteChecker<long> LongNotSame = new WithFuncOverwriteChcker<long>((a, b) => a != b);

        
        public static OverwriteChecker<float> FloatGreater = new WithFuncOverwriteChcker<float>((a, b) => a < b);
        
        public static OverwriteChecker<float> FloatLess = new WithFuncOverwriteChcker<float>((a, b) => a > b);
        
        /// <summary>
        /// Differences up to 1e-8 count as equal. Near 1.0, adjacent floats are about 1.2e-7 apart,
        /// so this is effectively an exact comparison except close to zero.
        /// </summary>
        public static OverwriteChecker<float> FloatNotSame = new WithFuncOverwriteChcker<float>((a, b) => Math.Abs(a-b) > EPSILONf);
        
        
        public static OverwriteChecker<double> DoubleGreater = new WithFuncOverwriteChcker<double>((a, b) => a < b);
        
        public static OverwriteChecker<double> DoubleLess = new WithFuncOverwriteChcker<double>((a, b) => a > b);
        
        public static OverwriteChecker<double> DoubleNotSame = new WithFuncOverwriteChcker<double>((a, b) => Math.Abs(a-b) > EPSILON);

        public static OverwriteChecker<string> StringNotSame = new WithFuncOverwriteChcker<string>((a, b) => a != b);
    }
}
