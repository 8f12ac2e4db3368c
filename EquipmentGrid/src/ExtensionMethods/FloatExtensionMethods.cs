/*
 * Tests floats for near-equality within an absolute tolerance of 10^-precision, using 7 digits for
 * the zero check.
 */
using System;

namespace ExtensionMethods
{
    public static class FloatExtensionMethods
    {
        public static bool IsEqualToZero(this float fValThis)
        {
            return fValThis.EquivalentTo(0.0f, 7);
        }

        public static bool EquivalentTo(this float fValThis, float fValCompare, int nPrecision)
        {
            float fScale;              // scale of 10
            float fEpsilon;

            // Math.Pow works in double, so the scale is computed there and narrowed to float;
            // precision 7 gives an epsilon of about 1e-7.
            fScale = (float)Math.Pow(10.0, (double)nPrecision);
            fEpsilon = 1.0f / fScale;

            return Math.Abs(fValThis - fValCompare) < fEpsilon;
        }
    }
}
