using System;

namespace ExtensionMethods
{
    /// <summary>
    /// Note that this implementation's do not handle precision around numbers with exponents
    /// Note that this implementation can not be used to compare the fact that one number is > another number because we are readjusting/comparing equality after the precision has been trimmed
    /// </summary>
    public static class FloatExtensionMethods
    {
        public static Boolean IsEqualToZero(this float fValThis)
        {
            // Zero means a magnitude below 1e-7.
            return fValThis.EquivalentTo(0.0f, 7);            
        }

        public static Boolean EquivalentTo(this float fValThis, float fValCompare, int nPrecision)
        {
            // Precision 3 gives a factor of 1000 and a tolerance of 0.001, so 1.2344 and 1.2349
            // match.
            float rDivisionFactor = (float)Math.Pow(10.0, nPrecision);
            float rFarthestDifferenceTolerated = 1.0f / rDivisionFactor;

            // Strict less-than, so a difference of exactly the tolerance counts as unequal, and a
            // NaN operand never matches.
            return (Math.Abs(fValThis - fValCompare) < rFarthestDifferenceTolerated);
        }
    }
}
