/*
 * Holds one node's availability and utilization at a point in time as four read-write properties
 * over private fields.
 */
using System.Windows.Forms;


namespace CYLATRO.SimulatorManager
{
    public class ResultsNodeAvailabilityAndUtilizationNode
    {
        private int m_nNodeTag;
        public int NodeTag { get { return m_nNodeTag; } set { m_nNodeTag = value; } }

        private float m_fTime;
        public float Time { get { return m_fTime; } set { m_fTime = value; } }

        private float m_fAvailability;
        /// <summary>
        /// Setters store any value as given, since no range is enforced here.
        /// </summary>
        public float Availability { get { return m_fAvailability; } set { m_fAvailability = value; } }

        private float m_fUtilization;
        public float Utilization { get { return m_fUtilization; } set { m_fUtilization = value; } }
    };
}
