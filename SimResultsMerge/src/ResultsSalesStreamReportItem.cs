/*
 * Holds one row of a sales stream report as get/set properties over protected fields, with strings
 * starting empty and numbers at zero; it does no parsing or validation of its own.
 */
namespace SimResultsMerge
{
    public class ResultsSalesStreamReportItem
    {
        protected string m_strSubnetName = "";
        public string strSubnetName
        {
            get { return m_strSubnetName; }
            set { m_strSubnetName = value; }
        }

        protected string m_strSalesStreamName = "";
        public string strSalesStreamName
        {
            get { return m_strSalesStreamName; }
            set { m_strSalesStreamName = value; }
        }

        protected string m_strSubnetId = "";
        public string strSubnetId
        {
            get { return m_strSubnetId; }
            set { m_strSubnetId = value; }
        }

        protected double m_dMaximumCapacity;
        public double dMaximumCapacity
        {
            get { return m_dMaximumCapacity; }
            set { m_dMaximumCapacity = value; }
        }

        protected double m_dSalesCapacity;
        public double dSalesCapacity
        {
            get { return m_dSalesCapacity; }
            set { m_dSalesCapacity = value; }
        }

        protected string m_strUnitsPerDay = "";
        public string strUnitsPerDay
        {
            get { return m_strUnitsPerDay; }
            set { m_strUnitsPerDay = value; }
        }

        /// <summary>
        /// Kept as a number, unlike the start-up report's utilization percentage, which is stored
        /// as text.
        /// </summary>
        protected double m_dPercentage;
        public double dPercentage
        {
            get { return m_dPercentage; }
            set { m_dPercentage = value; }
        }
    }
}
