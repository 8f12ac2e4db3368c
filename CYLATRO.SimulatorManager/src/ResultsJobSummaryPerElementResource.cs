/*
 * Holds one resource's summary values in fields that are read and written through matching
 * properties, with no checks.
 */
namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Summary description for ResultsJobSummaryPerElementResource.
	/// </summary>
	public class ResultsJobSummaryPerElementResource
	{
		protected short					m_nResourceID;
		protected int					m_tagResource;
		/// <summary>
		/// Description and Location start as empty strings, so readers get "" rather than null
		/// until they are set.
		/// </summary>
		protected string				m_strDescription = "";	
		protected Syvenor.HierTypeConstants m_nTypeID;
		protected string				m_strLocation = "";	

		public short ResourceID
		{
			set { m_nResourceID = value; }
			get { return m_nResourceID; }
		}
		public int Tag
		{
			set { m_tagResource = value; }
			get { return m_tagResource; }
		}
		public Syvenor.HierTypeConstants TypeID
		{
			set { m_nTypeID = value;}
			get { return m_nTypeID;}
		}
		public string Description
		{
			set { m_strDescription = value;}
			get { return m_strDescription;}
		}
		public string Location
		{
			set { m_strLocation = value;}
			get { return m_strLocation;}
		}

		/// <summary>
		/// The constructor sets nothing, so ResourceID, Tag and TypeID keep their type defaults
		/// until assigned.
		/// </summary>
		public ResultsJobSummaryPerElementResource()
		{
		}
	}
}
