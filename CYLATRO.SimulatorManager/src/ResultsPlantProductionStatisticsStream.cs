/*
 * Plain record for one stream's production statistics, linking a stream tag and reference to its
 * node's tag, with an on-stream factor, a type label, a volume and disposal figures.
 */
namespace CYLATRO.SimulatorManager
{
    public class ResultsPlantProductionStatisticsStream
    {
        protected int m_tagNode;
        protected int m_tagStream;
        protected int m_nStreamRef;
        protected float m_fOnStreamFactor;
        protected string m_strType = "";
        protected float m_fVolume;
        /// <summary>
        /// Unlike the node's nullable figures, DisposedBy and Disposed are plain floats that
        /// default to 0, so this flag is the only sign that they were set. The fields are
        /// protected, so a subclass can reach them without the properties.
        /// </summary>
        protected bool m_bHaveDisposedData = false;
        protected float m_fDisposedBy;
        protected float m_fDisposed;

        public int NodeTag { get { return m_tagNode; } set { m_tagNode = value; } }
        public int StreamTag { get { return m_tagStream; } set { m_tagStream = value; } }
        public int StreamRef { get { return m_nStreamRef; } set { m_nStreamRef = value; } }
        public float OnStreamFactor { get { return m_fOnStreamFactor; } set { m_fOnStreamFactor = value; } }
        public string Type { get { return m_strType; } set { m_strType = value; } }
        public float Volume { get { return m_fVolume; } set { m_fVolume = value; } }
        public bool HaveDisposedData { get { return m_bHaveDisposedData; } set { m_bHaveDisposedData = value; } }
        public float DisposedBy { get { return m_fDisposedBy; } set { m_fDisposedBy = value; } }
        public float Disposed { get { return m_fDisposed; } set { m_fDisposed = value; } }
    }
}
