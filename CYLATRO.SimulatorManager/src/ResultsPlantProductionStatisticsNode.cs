/*
 * Holds production statistics for one node: its tag and reference, capacity, a units label, and
 * mass-balance figures in Per and Vol pairs for feeds, tank change, disposal, exports and
 * unallocated, plus an overall Delta. The class only stores values and computes nothing.
 */
namespace CYLATRO.SimulatorManager
{
    public class ResultsPlantProductionStatisticsNode
    {

        private string m_strUnits = "";
        private int m_nNodeTag;
        private int m_nNodeRef;
        private float m_fCapacity;
        /// <summary>
        /// A separate flag that is not derived from the nullable figures; setting figures does not
        /// change it, so callers set it themselves.
        /// </summary>
        private bool m_bHaveMassBalanceData = false;
        /// <summary>
        /// Each mass-balance figure is nullable and starts null, so an unset value can be told
        /// apart from a real 0. Capacity and the two node ids, by contrast, default to 0.
        /// </summary>
        private float? m_fSumOfFeedsPer = null;
        private float? m_fSumOfFeedsVol = null;
        private float? m_fDeltaTankPer = null;
        private float? m_fDeltaTankVol = null;
        private float? m_fSumOfDisposalPer = null;
        private float? m_fSumOfDisposalVol = null;
        private float? m_fSumOfExportsPer = null;
        private float? m_fSumOfExportsVol = null;
        private float? m_fSumOfUnallocatedPer = null;
        private float? m_fSumOfUnallocatedVol = null;
        private float? m_fDelta = null;

        /// <summary>
        /// Every property is a plain get/set over its field, with no validation or cross-checking
        /// between the Per and Vol values.
        /// </summary>
        public int NodeTag { get { return m_nNodeTag; } set { m_nNodeTag = value; } }
        public int NodeRef { get { return m_nNodeRef; } set { m_nNodeRef = value; } }
        public float Capacity { get { return m_fCapacity; } set { m_fCapacity = value; } }
        public string Units { get { return m_strUnits; } set { m_strUnits = value; } }
        public bool HaveMassBalanceData { get { return m_bHaveMassBalanceData; } set { m_bHaveMassBalanceData = value; } }
        public float? SumOfFeedsPer { get { return m_fSumOfFeedsPer; } set { m_fSumOfFeedsPer = value; } }
        public float? SumOfFeedsVol { get { return m_fSumOfFeedsVol; } set { m_fSumOfFeedsVol = value; } }
        public float? DeltaTankPer { get { return m_fDeltaTankPer; } set { m_fDeltaTankPer = value; } }
        public float? DeltaTankVol { get { return m_fDeltaTankVol; } set { m_fDeltaTankVol = value; } }
        public float? SumOfDisposalPer { get { return m_fSumOfDisposalPer; } set { m_fSumOfDisposalPer = value; } }
        public float? SumOfDisposalVol { get { return m_fSumOfDisposalVol; } set { m_fSumOfDisposalVol = value; } }
        public float? SumOfExportsPer { get { return m_fSumOfExportsPer; } set { m_fSumOfExportsPer = value; } }
        public float? SumOfExportsVol { get { return m_fSumOfExportsVol; } set { m_fSumOfExportsVol = value; } }
        public float? SumOfUnallocatedPer { get { return m_fSumOfUnallocatedPer; } set { m_fSumOfUnallocatedPer = value; } }
        public float? SumOfUnallocatedVol { get { return m_fSumOfUnallocatedVol; } set { m_fSumOfUnallocatedVol = value; } }
        public float? Delta { get { return m_fDelta; } set { m_fDelta = value; } }
    }
}
