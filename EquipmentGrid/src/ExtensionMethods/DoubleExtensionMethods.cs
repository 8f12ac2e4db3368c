/*
 * Tests doubles for near-equality against an absolute tolerance of 10^-precision; the zero check
 * uses 14 digits.
 */
using System;

namespace ExtensionMethods
{
    public static class DoubleExtensionMethods
    {
        public static bool IsEqualToZero(this double fValThis)
        {
            return fValThis.EquivalentTo(0.0, 14);
        }

        public static bool EquivalentTo(this double fValThis, double fValCompare, int nPrecision)
        {
            double fScale;             // scale of 10
            double fEpsilon;

            fScale = Math.Pow(10.0, (double)nPrecision);
            fEpsilon = 1.0 / fScale;

            // The comparison is strict, so with precision 2 a difference of 0.009 counts as equal
            // and 0.02 does not.
            return Math.Abs(fValThis - fValCompare) < fEpsilon;
        }
    }
}
