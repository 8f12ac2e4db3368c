/*
 * Holds one row of a distribution material balance check: a subnet name and stream reference as
 * text, and the volume produced, the sum distributed and their delta as doubles. It only stores
 * values. Nothing here derives dDelta from the other two numbers, so dDelta keeps whatever is
 * assigned to it.
 */
using System.Windows.Forms;

namespace SimResultsMerge
{
    public class ResultsDistributionMaterialBalanceCheckItem
    {
        // destination members

        public string strSubnetName
        {
            get { return m_strSubnetName; }
            set { m_strSubnetName = value; }
        }
        public string strStreamReference
        {
            get { return m_strStreamReference; }
            set { m_strStreamReference = value; }
        }

        protected double m_dVolProduced;
        public double dVolProduced
        {
            get { return m_dVolProduced; }
            set { m_dVolProduced = value; }
        }

        protected double m_dSumDistributed;
        public double dSumDistributed
        {
            get { return m_dSumDistributed; }
            set { m_dSumDistributed = value; }
        }

        protected double m_dDelta;
        public double dDelta
        {
            get { return m_dDelta; }
            set { m_dDelta = value; }
        }

        /// <summary>
        /// Both strings start empty rather than null, so reading a name or reference before it is
        /// set gives an empty string.
        /// </summary>
        protected string m_strSubnetName = "";
        protected string m_strStreamReference = "";
    }
}
