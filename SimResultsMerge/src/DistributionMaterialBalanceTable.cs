/*
 * Data holders for a distribution material balance table: one item per source network and stream
 * branch, each with a string-keyed dictionary of per-destination-subnetwork volume figures.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using SimStreams;

namespace SimResultsMerge
{
    public class ResultsDistributionMaterialBalanceTableItem
    {
        protected string m_strSourceNetwork = "";
        protected string m_strSourceNetworkId = "";
        protected string m_strStreamBranchName = "";
        protected int m_iStreamNumber = 0;

        /// <summary>
        /// The dictionary is public and created empty by the constructor, so callers can add
        /// destination entries without a null check.
        /// </summary>
        public Dictionary<string, ResultsDestinationSubnetworkItem> dictDistributionInformation;

        public string strSourceNetwork { get { return m_strSourceNetwork; } set { m_strSourceNetwork = value; } }
        public string strSourceNetworkId { get { return m_strSourceNetworkId; } set { m_strSourceNetworkId = value; } }
        public string strStreamBranchName { get { return m_strStreamBranchName; } set { m_strStreamBranchName = value; } }
        public int iStreamNumber { get { return m_iStreamNumber; } set { m_iStreamNumber = value; } }

        /// <summary>
        /// Every new item starts with an empty dictionary, while its string fields start empty and
        /// the stream number starts at 0.
        /// </summary>
        public ResultsDistributionMaterialBalanceTableItem()
        {
            dictDistributionInformation = new Dictionary<string, ResultsDestinationSubnetworkItem>();
        }
    }


    /// <summary>
    /// Holds the volume and production figures for one destination subnetwork, with the units kept
    /// as text beside them; numbers default to 0 and strings to empty.
    /// </summary>
    public class ResultsDestinationSubnetworkItem
    {
        protected string m_strDestinationSubnetwork = "";
        protected string m_strProductionUnits = "";
        protected double m_dVolumeProduced = 0;
        protected double m_dAnnualVolume = 0;
        protected double m_dDailyVolume = 0;
        protected double m_dDailyNormalProduction = 0;

        public string strDestinationSubnetwork { get { return m_strDestinationSubnetwork; } set { m_strDestinationSubnetwork = value; } }
        public string strProductionUnits { get { return m_strProductionUnits; } set { m_strProductionUnits = value; } }
        public double dVolumeProduced { get { return m_dVolumeProduced; } set { m_dVolumeProduced = value; } }
        public double dAnnualVolume { get { return m_dAnnualVolume; } set { m_dAnnualVolume = value; } }
        public double dDailyVolume { get { return m_dDailyVolume; } set { m_dDailyVolume = value; } }
        public double dDailyNormalProduction { get { return m_dDailyNormalProduction; } set { m_dDailyNormalProduction = value; } }
    }
}
