/*
 * Data holders for production revenue results: a per-subnet record with its name, product and
 * product units owns a sorted table of revenue items keyed by an integer. Each item holds a mean
 * value, a standard deviation and a loss.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;

namespace SimResultsMerge
{
    public class ResultsProductionRevenueItem
    {
        protected double m_dMeanValue;
        protected double m_dStandardDeviation;
        protected double m_dLoss;

        public double dMeanValue
        {
            get { return m_dMeanValue; }
            set { m_dMeanValue = value; }
        }

        public double dStandardDeviation
        {
            get { return m_dStandardDeviation; }
            set { m_dStandardDeviation = value; }
        }

        public double dLoss
        {
            get { return m_dLoss; }
            set { m_dLoss = value; }
        }
    }

    public class ResultsProductionRevenueSubnet
    {
        protected string m_strSubnetName = "";
        protected string m_strProduct = "";
        protected string m_strProductUnits = "";

        public string strSubnetName
        {
            get { return m_strSubnetName; }
            set { m_strSubnetName = value; }
        }

        public string strProduct
        {
            get { return m_strProduct; }
            set { m_strProduct = value; }
        }

        public string strProductUnits
        {
            get { return m_strProductUnits; }
            set { m_strProductUnits = value; }
        }

        /// <summary>
        /// Revenue items keyed by integer; the sorted dictionary enumerates them in ascending key
        /// order.
        /// </summary>
        public SortedDictionary<int, ResultsProductionRevenueItem> m_sdRevenueAnalysis;

        /// <summary>
        /// Creates the empty table so callers can add items directly; a failure is only traced and
        /// leaves the field null.
        /// </summary>
        public ResultsProductionRevenueSubnet()
        {
            try
            {
                m_sdRevenueAnalysis = new SortedDictionary<int, ResultsProductionRevenueItem>();
            }
            catch (Exception oEx)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(oEx.Message + oEx.StackTrace);
                }
            }
        }
    }
}
