using System;

namespace Telvelor.Utils
{
    public static class MathEx
    {
        public static double Min(double a, double b)
        {
            return Math.Min(a, b);
        }

        /// <summary>
        /// Unlike Math.Clamp this does not throw when min exceeds max: min wins, so Clamp(5, 10, 8)
        /// gives 10.
        /// </summary>
        public static double Clamp(double value, double min, double max)
        {
            return Math.Max(min, Math.Min(value, max));
        }
    }
}
