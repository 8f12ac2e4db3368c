/*
 * Holds one material balance log entry: source and destination names, a source/destination ID,
 * branch and node IDs, and the last recorded flow, each behind a plain get/set property.
 */
using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
	public class ResultsMaterialBalanceLogItem
	{
		/// <summary>
		/// Starts at 1, while the branch and node IDs start at 0.
		/// </summary>
		protected int m_nSrcDestId = 1;
		protected int m_nBranchId = 0;
		protected int m_nNodeId = 0;

		protected string m_strSource = "";
		protected string m_strDestination = "";

		/// <summary>
		/// Null until a flow is assigned.
		/// </summary>
		protected float? m_fLastRecordedFlow = null;

		public int SrcDestId
		{
			get { return m_nSrcDestId; }
			set { m_nSrcDestId = value; }
		}

		public int BranchId
		{
			get { return m_nBranchId; }
			set { m_nBranchId = value; }
		}

		public int NodeId
		{
			get { return m_nNodeId; }
			set { m_nNodeId = value; }
		}

		public string Source
		{
			get { return this.m_strSource; }
			set { this.m_strSource = value; }
		}

		public string Destination
		{
			get { return this.m_strDestination; }
			set { this.m_strDestination = value; }
		}

		public float? LastRecordedFlow
		{
			get { return m_fLastRecordedFlow; }
			set { m_fLastRecordedFlow = value; }
		}
	}


}
