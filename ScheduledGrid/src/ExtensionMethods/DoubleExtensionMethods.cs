using System;

namespace ExtensionMethods
{
    /// <summary>
    /// Note that this implementation's do not handle precision around numbers with exponents
    /// Note that this implementation can not be used to compare the fact that one number is > another number because we are readjusting/comparing equality after the precision has been trimmed
    /// </summary>
    public static class DoubleExtensionMethods
    {
        public static Boolean IsEqualToZero(this double fValThis)
        {
            // Zero means a magnitude below 1e-14.
            return fValThis.EquivalentTo(0.0, 14);            
        }

        public static Boolean EquivalentTo(this double fValThis, double fValCompare, int nPrecision)
        {
            // Precision 2 gives a factor of 100 and a tolerance of 0.01; a negative precision
            // widens the tolerance above 1.
            double rDivisionFactor = Math.Pow(10.0, nPrecision);
            double rFarthestDifferenceTolerated = 1.0 / rDivisionFactor;

            // Strict less-than, so a difference of exactly the tolerance is unequal, and a NaN
            // operand never matches.
            return (Math.Abs(fValThis - fValCompare) < rFarthestDifferenceTolerated);
        }
    }
}
