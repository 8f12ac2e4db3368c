/*
 * Holds one resource group's utilization figures as plain get/set properties with no validation or
 * logic; the constructor leaves the numbers at zero and the three strings empty.
 */
using System.Windows.Forms;

namespace SimResultsMerge
{
	public class ResultsResourceUtilizationItem
	{
		/// <summary>
		/// String fields start empty rather than null, so they can be read before any value is set.
		/// </summary>
		protected string	m_strGroup = "";
		/// <summary>
		/// Numeric fields are doubles, so counts such as the number in the group can hold
		/// fractional values.
		/// </summary>
		protected double	m_dNumInGroup;
		protected double	m_dMinMobRange;
		protected double	m_dMaxMobRange;
		protected string	m_strAvailabilityType = "";
		protected double	m_dUsageGroup;
		protected double	m_dNumMobilizations;
		protected double	m_dNumRepairs;
		protected string	m_strLocation = "";

		public string strGroup
		{
			get { return m_strGroup; }
			set { m_strGroup = value; }
		}

		public double dNumInGroup
		{
			get { return m_dNumInGroup; }
			set { m_dNumInGroup = value; }
		}

		public double dMinMobRange
		{
			get { return m_dMinMobRange; }
			set { m_dMinMobRange = value; }
		}

		public double dMaxMobRange
		{
			get { return m_dMaxMobRange; }
			set { m_dMaxMobRange = value; }
		}

		public string strAvailabilityType
		{
			get { return m_strAvailabilityType; }
			set { m_strAvailabilityType = value; }
		}

		public double dUsageGroup
		{
			get { return m_dUsageGroup; }
			set { m_dUsageGroup = value; }
		}

		public double dNumMobilizations
		{
			get { return m_dNumMobilizations; }
			set { m_dNumMobilizations = value; }
		}

		public double dNumRepairs
		{
			get { return m_dNumRepairs; }
			set { m_dNumRepairs = value; }
		}

		public string strLocation
		{
			get { return m_strLocation; }
			set { m_strLocation = value; }
		}

		public ResultsResourceUtilizationItem()
		{
		}
	}
}
