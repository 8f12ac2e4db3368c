using System.Collections.Generic;

namespace SimResultsMerge
{
	/// <summary>
	/// Encapsulates one record of the Bulk Transport Group Utilization Statistics.
	/// </summary>
	public class ResultsBulkTransportGroupUtilizationStatisticsItem
	{

		/// <summary>
		/// An integer representing the number of Bulk Transport in this group.
		/// </summary>
		public int NrInGroup
		{
			set
			{
				m_nNrInGroup = value;
			}
			get
			{
				return m_nNrInGroup;
			}
		}

		/// <summary>
		/// A float representing the number of loads in this group.
		/// </summary>
		public double NrLoads
		{
			set
			{
				m_dNrLoads = value;
			}
			get
			{
				return m_dNrLoads;
			}
		}

		/// <summary>
		/// A float representing the total amount carried in this group.
		/// </summary>
		public double TotalCarried
		{
			set
			{
				m_fTotalCarried = value;
			}
			get
			{
				return m_fTotalCarried;
			}
		}

		/// <summary>
		/// A string representing the units of quantity for total amount carried in this group.
		/// </summary>
		public string Units
		{
			set
			{
				m_strUnits = value;
			}
			get
			{
				return m_strUnits;
			}
		}


		/// <summary>
		/// A float representing the total percentage spent loading/unloading in this group.
		/// </summary>
		public double Utilization
		{
			set
			{
				m_fUtilization = value;
			}
			get
			{
				return m_fUtilization;
			}
		}

		/// <summary>
		/// A float representing the total percentage spent queuing for loading in this group.
		/// </summary>
		public double Queueing
		{
			set
			{
				m_fQueueing = value;
			}
			get
			{
				return m_fQueueing;
			}
		}

		/// <summary>
		/// A float representing the total percentage spent idle in this group.
		/// </summary>
		public double Idle
		{
			set
			{
				m_fIdle = value;
			}
			get
			{
				return m_fIdle;
			}
		}

		/// <summary>
		/// A float representing the total percentage spent out of service in this group.
		/// </summary>
		public double OutOfService
		{
			set
			{
				m_fOutOfService = value;
			}
			get
			{
				return m_fOutOfService;
			}
		}

		/// <summary>
		/// An integer representing the number of Bulk Transport in this group.
		/// </summary>
		protected int m_nNrInGroup;

		/// <summary>
		/// A float representing the number of loads in this group.
		/// </summary>
		protected double m_dNrLoads;

		/// <summary>
		/// A float representing the total amount carried in this group.
		/// </summary>
		protected double m_fTotalCarried;

		/// <summary>
		/// A string representing the units of quantity for total amount carried in this group.
		/// </summary>
		protected string m_strUnits = "";

		/// <summary>
		/// A float representing the total percentage spent loading/unloading in this group.
		/// </summary>
		protected double m_fUtilization;

		/// <summary>
		/// A float representing the total percentage spent queuing in this group.
		/// </summary>
		protected double m_fQueueing;

		/// <summary>
		/// A float representing the total percentage spent idle in this group.
		/// </summary>
		protected double m_fIdle;

		/// <summary>
		/// A float representing the total percentage spent out of service in this group.
		/// </summary>
		protected double m_fOutOfService;
	}

	/// <summary>
	/// Groups the utilization rows for one Bulk Transport reference and subnetwork, together with a
	/// summary row.
	/// </summary>
	public class ResultsBulkTransportGroupUtilizationStatisticsGroup
	{
		/// <summary>
		/// A string containing the Bulk Transport type being accounted for.
		/// </summary>
		public string BTRef
		{
			set
			{
				m_strBTRef = value;
			}
			get
			{
				return m_strBTRef;
			}
		}

		/// <summary>
		/// An integer representing the subnetwork number in this group.
		/// </summary>
		public int SubnetNumber
		{
			set
			{
				m_nSubnetNumber = value;
			}
			get
			{
				return m_nSubnetNumber;
			}
		}

		/// <summary>
		/// A list containing the Fleet Statistics for this group.
		/// </summary>
		public List<ResultsBulkTransportGroupUtilizationStatisticsItem> Records
		{
			// Records and Summary start as empty objects rather than null, but assigning null
			// through these setters is allowed.
			set
			{
				m_listData = value;
			}
			get
			{
				return m_listData;
			}
		}

		/// <summary>
		/// A summary of the cumulative results for this group.
		/// </summary>
		public ResultsBulkTransportGroupUtilizationStatisticsItem Summary
		{
			set
			{
				m_itemSummary = value;
			}
			get
			{
				return m_itemSummary;
			}
		}

		/// <summary>
		/// A string containing the Bulk Transport type being accounted for.
		/// </summary>
		protected string m_strBTRef = "";

		/// <summary>
		/// An integer representing the subnetwork number in this group.
		/// </summary>
		protected int m_nSubnetNumber;



		/// <summary>
		/// A list containing the Fleet Statistics for this group.
		/// </summary>
		protected List<ResultsBulkTransportGroupUtilizationStatisticsItem> m_listData = new List<ResultsBulkTransportGroupUtilizationStatisticsItem>();

		/// <summary>
		/// A summary of the cumulative results for this group.
		/// </summary>
		protected ResultsBulkTransportGroupUtilizationStatisticsItem m_itemSummary = new ResultsBulkTransportGroupUtilizationStatisticsItem();
	}
}
