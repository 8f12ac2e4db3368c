/*
 * Plain data holders filled and read by the merge streams: each class wraps protected fields in
 * get/set properties with no checks or logic, so callers do all parsing and averaging. Strings
 * start empty and lists start as empty lists rather than null, so a new item can be read or
 * appended to at once.
 */
using System;
using System.Collections.Generic;

namespace SimResultsMerge
{
    /// <summary>
    /// One row of stream 308: the row name and its numeric columns.
    /// </summary>
    public class ResultsInstallationMaintItem
    {
        #region Data Members
        protected string m_strName = "";
        protected List<double> m_listEntries = new List<double>();
        #endregion

        public string Name { get { return m_strName; } set { m_strName = value; } }
        /// <summary>
        /// The setter stores the caller's list reference rather than copying it, so later changes
        /// through either reference show in both; assigning null makes a later Entries.Add throw.
        /// </summary>
        public List<double> Entries { get { return m_listEntries; } set { m_listEntries = value; } }
    }

    /// <summary>
    /// One time/date row of stream 353. ValidEntry is set once a later file has merged into it.
    /// </summary>
    public class ResultsSubnetworkTransientThroughputSummaryItem
    {
        #region Data Members
        protected double m_dTime = 0;
        protected string m_strDate = "";
        protected double m_dFeedSupplyMaxCap = 0;
        protected double m_dFeedSupplyAmountUtilized = 0;
        protected double m_dSalesCapacityMaxCap = 0;
        protected double m_dSalesCapacityAmountUtilized = 0;
        /// <summary>
        /// Starts false while every number starts at zero, so an untouched item reads as all-zero
        /// figures.
        /// </summary>
        protected bool m_bValidEntry = false;
        #endregion

        public double Time { get { return m_dTime; } set { m_dTime = value; } }
        public string Date { get { return m_strDate; } set { m_strDate = value; } }
        public double FeedSupplyMaxCap { get { return m_dFeedSupplyMaxCap; } set { m_dFeedSupplyMaxCap = value; } }
        public double FeedSupplyAmountUtilized { get { return m_dFeedSupplyAmountUtilized; } set { m_dFeedSupplyAmountUtilized = value; } }
        public double SalesCapacityMaxCap { get { return m_dSalesCapacityMaxCap; } set { m_dSalesCapacityMaxCap = value; } }
        public double SalesCapacityAmountUtilized { get { return m_dSalesCapacityAmountUtilized; } set { m_dSalesCapacityAmountUtilized = value; } }
        public bool ValidEntry { get { return m_bValidEntry; } set { m_bValidEntry = value; } }
    }

    /// <summary>
    /// Mean, standard deviation and loss of one interval of a stream 41 column.
    /// </summary>
    public class ResultsStreamFlowAnalysisItem
    {
        #region Data Members
        /// <summary>
        /// No initializers, so all three start at 0.0 by the language defaults until a caller sets
        /// them.
        /// </summary>
        protected double m_dMeanValue;
        protected double m_dStandardDeviation;
        protected double m_dLoss;
        #endregion

        public double dMeanValue { get { return m_dMeanValue; } set { m_dMeanValue = value; } }
        public double dStandardDeviation { get { return m_dStandardDeviation; } set { m_dStandardDeviation = value; } }
        public double dLoss { get { return m_dLoss; } set { m_dLoss = value; } }
    }

    /// <summary>
    /// One stream 41 column (subnet, product, stream reference and units) with its intervals.
    /// </summary>
    public class ResultsStreamFlowAnalysisSubnet
    {
        #region Data Members
        protected string m_strSubnetName = "";
        protected string m_strProduct = "";
        protected string m_strStreamRef = "";
        protected string m_strProductUnits = "";
        /// <summary>
        /// A public field rather than a property, so callers add intervals to it directly;
        /// intervals stay in the order they were added.
        /// </summary>
        public List<ResultsStreamFlowAnalysisItem> m_iListFlowAnalysis = new List<ResultsStreamFlowAnalysisItem>();
        #endregion

        public string SubnetName { get { return m_strSubnetName; } set { m_strSubnetName = value; } }
        public string Product { get { return m_strProduct; } set { m_strProduct = value; } }
        public string StreamRef { get { return m_strStreamRef; } set { m_strStreamRef = value; } }
        public string ProductUnits { get { return m_strProductUnits; } set { m_strProductUnits = value; } }
    }
}
