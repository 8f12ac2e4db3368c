/*
 * Confidence limits of the mean of the per-cycle efficiencies, for the running efficiency chart's
 * 90/95/99 % bands: mean -/+ t * s / sqrt(n), with the two-sided Student t quantile for n - 1
 * degrees of freedom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.Distributions;

namespace SimManager.Model
{
  public class ConfidenceCalculator
  {
    public enum ConfidenceInterval
    {
      e90,
      e95,
      e99
    }

    protected int m_nCount = 0;
    protected double m_dMean = 0.0;
    protected double m_dStandardError = 0.0;

    public ConfidenceCalculator(ref List<double> listValues)
    {
      PerformBasicCalcs(ref listValues);
    }

    /// <summary>
    /// Takes the count, mean and standard error of the mean from the values.
    /// </summary>
    public void PerformBasicCalcs(ref List<double> listValues)
    {
      m_nCount = listValues == null ? 0 : listValues.Count;
      m_dMean = m_nCount > 0 ? listValues.Average() : 0.0;
      double dMean = m_dMean;
      m_dStandardError = m_nCount > 1 ? Math.Sqrt(listValues.Sum(d => (d - dMean) * (d - dMean)) / (m_nCount - 1) / m_nCount) : 0.0;
    }

    /// <summary>
    /// The lower limit: the true mean is at or above it with the interval's confidence.
    /// </summary>
    public double CalcLessThanEqualToConfidenceValue(ConfidenceInterval interval)
    {
      return m_dMean - GetHalfWidth(interval);
    }

    /// <summary>
    /// The upper limit: the true mean is at or below it with the interval's confidence.
    /// </summary>
    public double CalcGreaterThanEqualToConfidenceValue(ConfidenceInterval interval)
    {
      return m_dMean + GetHalfWidth(interval);
    }

    protected double GetHalfWidth(ConfidenceInterval interval)
    {
      if (m_nCount < 2)
        return 0.0;
      double dTwoSided = interval == ConfidenceInterval.e90 ? 0.90 : (interval == ConfidenceInterval.e95 ? 0.95 : 0.99);
      return StudentT.InvCDF(0.0, 1.0, m_nCount - 1, 1.0 - (1.0 - dTwoSided) / 2.0) * m_dStandardError;
    }
  }
}
