/*
 * Holds one node's tag and reference together with the average and standard deviation of its
 * availability and utilization, as plain get/set properties with no validation or computation.
 */
using System.Data.OleDb;



namespace CYLATRO.SimulatorManager
{
    public class ResultsSubnetLifecycleLogNode
    {
        protected int m_tagNode;
        protected int m_nNodeRef;

        protected float m_fAverageAvail;
        protected float m_fAverageUtil;
        protected float m_fStdDevAvail;
        protected float m_fStdDevUtil;


        /// <summary>
        /// Setters store values exactly as given; nothing here checks that the tag and the
        /// reference refer to the same node.
        /// </summary>
        public int NodeTag { get { return m_tagNode; } set { m_tagNode = value; } }
        public int NodeRef { get { return m_nNodeRef; } set { m_nNodeRef = value; } }

        public float AverageAvail { get { return m_fAverageAvail; } set { m_fAverageAvail = value; } }
        public float AverageUtil { get { return m_fAverageUtil; } set { m_fAverageUtil = value; } }

        public float StdDevAvail { get { return m_fStdDevAvail; } set { m_fStdDevAvail = value; } }
        public float StdDevUtil { get { return m_fStdDevUtil; } set { m_fStdDevUtil = value; } }

        public ResultsSubnetLifecycleLogNode()
        {

        }


    } // ResultsSubnetLifecycleLogNode
}
