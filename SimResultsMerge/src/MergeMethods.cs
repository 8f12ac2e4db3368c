using System;

namespace SimResultsMerge
{
    /// <summary>
    /// Combines the statistics of results already merged (n1 runs) with those of the file being
    /// merged (n2 runs).
    /// </summary>
    public static class MergeMethods
    {
        /// <summary>
        /// Run-weighted mean: 95.5 over 10 runs and 97.5 over 15 runs give 96.7.
        /// </summary>
        public static double MeanCalculation(double dMean1, double dMean2, double n1, double n2)
        {
            return (dMean1 * n1 + dMean2 * n2) / (n1 + n2);
        }

        /// <summary>
        /// Standard deviation of the two sets taken together, from their means and deviations.
        /// </summary>
        public static double SigmaCalculation(double dMean1, double dMean2, double dSigma1, double dSigma2, double n1, double n2)
        {
            double dMean = MeanCalculation(dMean1, dMean2, n1, n2);
            double dVariance = (n1 * (dSigma1 * dSigma1 + dMean1 * dMean1) + n2 * (dSigma2 * dSigma2 + dMean2 * dMean2)) / (n1 + n2) - dMean * dMean;
            return Math.Sqrt(Math.Max(0, dVariance));
        }

        /// <summary>
        /// As SigmaCalculation for deviations given as a percentage of their means; the result is
        /// a percentage of the merged mean.
        /// </summary>
        public static double StandardDevPercentageCalculation(double dMean1, double dMean2, double dMergedMean, double dPercent1, double dPercent2, double n1, double n2)
        {
            if (0 == dMergedMean)
            {
                return 0;
            }
            double dSigma = SigmaCalculation(dMean1, dMean2, Math.Abs(dMean1) * dPercent1 / 100, Math.Abs(dMean2) * dPercent2 / 100, n1, n2);
            return 100 * dSigma / Math.Abs(dMergedMean);
        }

        /// <summary>
        /// Mean time (to failure, to repair) weighted by the number of events behind each value,
        /// i.e. the mean count per run times the runs; run-weighted when neither side has events.
        /// </summary>
        public static double MTCalculation(double dMT1, double dMT2, double dCount1, double dCount2, double n1, double n2)
        {
            double dEvents = dCount1 * n1 + dCount2 * n2;
            if (0 == dEvents)
            {
                return MeanCalculation(dMT1, dMT2, n1, n2);
            }
            return (dMT1 * dCount1 * n1 + dMT2 * dCount2 * n2) / dEvents;
        }

        /// <summary>
        /// Mean time between failures, weighted by the previous and the new mean failure counts.
        /// </summary>
        public static double MTBFCalculation(double dMTBF1, double dMTBF2, double dMeanFailures1, double dMeanFailures2, double n1, double n2)
        {
            return MTCalculation(dMTBF1, dMTBF2, dMeanFailures1, dMeanFailures2, n1, n2);
        }
    }
}
