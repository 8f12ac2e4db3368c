/*
 * Holds one criticality record as plain values: each public property reads and writes its
 * protected backing field directly, with no validation or conversion, so the item is filled and
 * read field by field.
 */
namespace SimResultsMerge
{
    using System;


    /// <summary>
    /// FIG-13/14-Complex Criticality Item
    /// </summary>
    public class ResultsComplexCriticalityItem
    {
        #region "Properties"

        /// <summary>
        /// Int16 limits IDs to -32768..32767; a wider integer must be cast by the caller, and an
        /// unchecked cast wraps instead of failing.
        /// </summary>
        protected Int16 m_shortID;
        /// <summary>
        /// Starts as an empty string, so reading strDescription before any assignment gives ""
        /// rather than null; the setter still accepts null.
        /// </summary>
        protected string m_strDescription = ""; //Causes no end of problems overall.
        protected double m_dRelativeLosses;
        /// <summary>
        /// The double fields start at 0, so an item that was never filled reads as zero rather than
        /// as missing.
        /// </summary>
        protected double m_dMeanFailures;
        protected double m_dSigmaFailures;
        protected double m_dMTTF;
        protected double m_dMTTR;
        protected double m_dAbsoluteLossMean;
        protected double m_dAbsoluteLossSigma;

        public Int16 shortID
        {
            get { return m_shortID; }
            set { m_shortID = value; }
        }

        public string strDescription
        {
            get { return m_strDescription; }
            set { m_strDescription = value; }
        }

        public double dRelativeLosses
        {
            get { return m_dRelativeLosses; }
            set { m_dRelativeLosses = value; }
        }

        public double dMeanFailures
        {
            get { return m_dMeanFailures; }
            set { m_dMeanFailures = value; }
        }

        public double dSigmaFailures
        {
            get { return m_dSigmaFailures; }
            set { m_dSigmaFailures = value; }
        }

        public double dMTTF
        {
            get { return m_dMTTF; }
            set { m_dMTTF = value; }
        }

        public double dMTTR
        {
            get { return m_dMTTR; }
            set { m_dMTTR = value; }
        }

        public double dAbsoluteLossMean
        {
            get { return m_dAbsoluteLossMean; }
            set { m_dAbsoluteLossMean = value; }
        }

        public double dAbsoluteLossSigma
        {
            get { return m_dAbsoluteLossSigma; }
            set { m_dAbsoluteLossSigma = value; }
        }

        #endregion
    }
}
