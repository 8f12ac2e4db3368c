using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// Stores Flow Analysis Log info.
    /// </summary>
    public class ResultsStreamFlowAnalysisHeader
    {
        /// <summary>
        /// Product Class ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Node SimId
        /// </summary>
        public int NodeTag { get; set; }

        /// <summary>
        /// Product Number
        /// </summary>
        public short ProductNumber { get; set; }

        /// <summary>
        /// Product Name
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// pClass Alt Branch Map Pos
        /// </summary>
        public int BranchNum { get; set; }

        /// <summary>
        /// Branch ID
        /// </summary>
        public int BranchTag { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Has Daily Data
        /// </summary>
        public bool HasDailyData { get; set; }

        /// <summary>
        /// TaroProduct units to be used in the table headers
        /// </summary>
        public string TaroProductUnits { get; set; }


        /// <summary>
        /// Default Constructor
        /// </summary>
        public ResultsStreamFlowAnalysisHeader()
        {
            // Strings start empty rather than null, so callers can use them without null checks.
            ID = 0;
            NodeTag = 0;
            ProductNumber = 0;
            ProductName = "";
            BranchNum = 0;
            BranchTag = 0;
            Description = "";
            HasDailyData = false;
            TaroProductUnits = "";
        }
    }
}
