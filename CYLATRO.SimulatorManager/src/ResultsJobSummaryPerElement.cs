/*
 * Parses the simulator's job-summary-per-element text output one line at a time and writes it into
 * three database tables: one row per resource, one row per column category of that resource, and
 * one row per category per interval holding a job count and a duration. InterpretSimulatorDataLine
 * takes each line in turn, builds the three prepared insert commands on first use, and sends the
 * line down one of three paths: a "Resource :" line starts a new resource, a "Year" line registers
 * categories, and any other non-banner line is a data row. m_resource, m_nMinResourceCategoryID
 * and m_nCurrentInterval tie each data row to the latest resource and header. The ID counters are
 * never reset within an instance, so IDs keep rising across resources.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Diagnostics;
using Syvenor;

namespace CYLATRO.SimulatorManager
{
  public class ResultsJobSummaryPerElement : ResultsBase
  {
    /// <summary>
    /// Resource currently being parsed; it stays null until the first "Resource :" line, and
    /// category and data lines are ignored while it is null.
    /// </summary>
    protected ResultsJobSummaryPerElementResource  m_resource;
    /// <summary>
    /// Counter that supplies ResourceID; it is incremented before use, so the first resource gets
    /// 1.
    /// </summary>
    protected short                   m_nLastResourceID;
    /// <summary>
    /// Category ID counter shared by all resources and never reset, so category IDs stay unique
    /// within this instance.
    /// </summary>
    protected int											m_nLastResourceCategoryID;
    /// <summary>
    /// ID given to the first column of the latest "Year" header; data column n maps to this value
    /// plus n minus 1.
    /// </summary>
    protected int											m_nMinResourceCategoryID;
    protected int											m_nMaxResourceCategoryID;
    /// <summary>
    /// 1-based interval number of data rows since the last header or resource line, both of which
    /// reset it to 0.
    /// </summary>
    protected int											m_nCurrentInterval;
    protected OleDbCommand	          m_dbCategoryCommand;
    protected OleDbCommand            m_dbDataCommand;
		/// <summary>
		/// Category names already used under the current resource, used to make repeated names
		/// unique; a new table replaces it on each resource line.
		/// </summary>
		protected Hashtable				m_hashElementNames           = new Hashtable();


    public ResultsJobSummaryPerElement()
    {
      // Selects the simulator stream this results class handles.
      m_nStreamNum = SimStreams.Nums.eJobSummaryPerElement;
    }

    /// <summary>
    /// Releases the base resources first, then the two extra commands; nulling them means a second
    /// call skips them.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();

      if (m_dbCategoryCommand != null)
      {
        m_dbCategoryCommand.Dispose();
        m_dbCategoryCommand = null;
      }
      if (m_dbDataCommand != null)
      {
        m_dbDataCommand.Dispose();
        m_dbDataCommand = null;
      }
    }

    /// <summary>
    /// Builds the three prepared insert statements. InterpretSimulatorDataLine sets parameters by
    /// index, so the order they are added here must follow the VALUES list.
    /// </summary>
    protected override void PrepareDBCommand()
    {
      base.PrepareDBCommand();
      m_dbCommand.CommandText          = "INSERT INTO ResultsJobsPerElement ([ResourceID], [ResourceTag], [TypeID], [Description], [Location]) VALUES (@ResourceID, @ResourceTag, @TypeID, @Description, @Location)";
      m_dbCommand.Parameters.Add("@ResourceID", OleDbType.SmallInt);
      m_dbCommand.Parameters.Add("@TagResource", OleDbType.Integer);
      m_dbCommand.Parameters.Add("@TypeID", OleDbType.SmallInt);
      m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
      m_dbCommand.Parameters.Add("@Location", OleDbType.BSTR);
      m_dbCommand.Prepare();

      // The category and data commands use the manager's connection and transaction, so their
      // inserts join the same transaction as the resource rows.
      m_dbCategoryCommand              = new OleDbCommand();
      m_dbCategoryCommand.Connection   = m_Manager.DBConnection;
      m_dbCategoryCommand.Transaction  = m_Manager.DBTransaction;
      m_dbCategoryCommand.CommandText  = "INSERT INTO ResultsJobsPerElementCategory ([ResourceCategoryID], [ResourceID], [CategoryDescription]) VALUES (@ResourceCategoryID, @ResourceID, @CategoryDescription)";
      m_dbCategoryCommand.Parameters.Add("@ResourceCategoryID", OleDbType.SmallInt);
      m_dbCategoryCommand.Parameters.Add("@ResourceID", OleDbType.SmallInt);
      m_dbCategoryCommand.Parameters.Add("@CategoryDescription", OleDbType.BSTR);
      m_dbCategoryCommand.Prepare();

      m_dbDataCommand                  = new OleDbCommand();
      m_dbDataCommand.Connection       = m_Manager.DBConnection;
      m_dbDataCommand.Transaction      = m_Manager.DBTransaction;
      m_dbDataCommand.CommandText      = "INSERT INTO ResultsJobsPerElementCategoryData ([ResourceCategoryID], [Interval], [NumJobs], [Duration]) VALUES (@ResourceCategoryID, @Interval, @NumJobs, @Duration)";
      m_dbDataCommand.Parameters.Add("@ResourceCategoryID", OleDbType.SmallInt);
      m_dbDataCommand.Parameters.Add("@Interval", OleDbType.TinyInt);
      m_dbDataCommand.Parameters.Add("@NumJobs", OleDbType.Single);
      m_dbDataCommand.Parameters.Add("@Duration", OleDbType.Single);
      m_dbDataCommand.Prepare();
    }

    /// <summary>
    /// Fills a resource from a "Resource :" line by splitting the text after the first colon on
    /// commas: field 0 is the description, and when there are at least three fields, field 1 names
    /// the resource kind and field 2 the location. Exceptions are traced and swallowed, so the
    /// resource may be left partly filled.
    /// </summary>
    protected void ExtractResourceInformationFromLine(ResultsJobSummaryPerElementResource resource, string strLine)
    {
      StringArrayList      arrLineValues   = null;
      string               strKeyText      = "";
      int                  nIndex          = 0;
      ArrayList            arrSearchTypes  = new ArrayList();
      int                  nTag            = 0;

      try
      {
        // The ID is taken before any parsing, so a line without a colon still uses up an ID and
        // gets no description or tag.
        m_nLastResourceID++;
        resource.ResourceID = m_nLastResourceID;
        nIndex = strLine.IndexOf(":");
        if (nIndex != -1)
        {
          strLine = strLine.Substring(nIndex + 1);
          arrLineValues   = Utils.ExtractDelimitedStrings(strLine, ',', false, true);
          if (arrLineValues.Count > 0)
          {
            resource.Description = arrLineValues[0];
          }
          if (arrLineValues.Count > 2)
          {
            strKeyText = arrLineValues[1];
						// Kind names are compared case-insensitively, and "Transport" and "Vessel"
						// both map to the transport type; an unrecognised kind leaves TypeID
						// unchanged.
						if (String.Compare(strKeyText, "Accessory", true) == 0)
						{
							resource.TypeID = HierTypeConstants.kHIERTYPE_TARORESACCESSORY;
						}
						else if (String.Compare(strKeyText, "Crew", true) == 0)
						{
							resource.TypeID = HierTypeConstants.kHIERTYPE_TARORESCREW;
						}
						else if (String.Compare(strKeyText, "Spares", true) == 0)
						{
							resource.TypeID = HierTypeConstants.kHIERTYPE_TARORESSPARE;
						}
						else if (String.Compare(strKeyText, "Safety", true) == 0)
						{
							resource.TypeID = HierTypeConstants.kHIERTYPE_TARORESSAFETY;
						}
            else if (String.Compare(strKeyText, "Transport", true) == 0  || String.Compare(strKeyText, "Vessel", true) == 0)
						{
							resource.TypeID = HierTypeConstants.kHIERTYPE_TARORESTRANSPORT;
            }
            else if (String.Compare(strKeyText, "Consumables", true) == 0)
            {
              resource.TypeID = HierTypeConstants.kHIERTYPE_TARORESCONSUMABLE;
            }
            // A nonzero TypeID narrows the tag lookup to that single type.
            if (resource.TypeID != 0)
            {
              arrSearchTypes.Add(resource.TypeID);
            }
            resource.Location = arrLineValues[2];
          }
          // If the kind is not recognised or there are fewer than three fields, the tag is
          // searched across the full list of resource hierarchy types below.
          if (arrSearchTypes.Count == 0)
          {
            arrSearchTypes.Add(HierTypeConstants.kHIERTYPE_RESOURCEPROF);
            arrSearchTypes.Add(HierTypeConstants.kHIERTYPE_TARORESSKILL);
            arrSearchTypes.Add(HierTypeConstants.kHIERTYPE_TARORESCREW);
            arrSearchTypes.Add(HierTypeConstants.kHIERTYPE_TARORESSPARE);
            arrSearchTypes.Add(HierTypeConstants.kHIERTYPE_TARORESSAFETY);
            arrSearchTypes.Add(HierTypeConstants.kHIERTYPE_TARORESTRANSPORT);
            arrSearchTypes.Add(HierTypeConstants.kHIERTYPE_TARORESACCESSORY);
            arrSearchTypes.Add(HierTypeConstants.kHIERTYPE_TAROINSTALLATIONDATA);
            arrSearchTypes.Add(HierTypeConstants.kHIERTYPE_MAROSRESOURCEPROF);
            arrSearchTypes.Add(HierTypeConstants.kHIERTYPE_MAROSRESVESSEL);
            arrSearchTypes.Add(HierTypeConstants.kHIERTYPE_MAROSRESMANPOWER);
            arrSearchTypes.Add(HierTypeConstants.kHIERTYPE_MAROSRESTOOL);
            arrSearchTypes.Add(HierTypeConstants.kHIERTYPE_MAROSRESSPARE);
            arrSearchTypes.Add(HierTypeConstants.kHIERTYPE_MAROSRESGROUP);
            arrSearchTypes.Add(HierTypeConstants.kHIERTYPE_MAROSRESMISC);
            arrSearchTypes.Add(HierTypeConstants.kHIERTYPE_MAROSWORKZONE);
          }
          // The tag is looked up by description among the search types; resource.Tag gets whatever
          // the lookup leaves in nTag, which starts at 0.
          RetrieveTagFromDescription(arrSearchTypes, resource.Description, ref nTag);
          resource.Tag = nTag;
        }
      }
      catch (Exception ex)
      {
        if (MainForm.GetTraceSwitch().TraceError)
        {
          Trace.WriteLine(ex.Message+ex.StackTrace);
        }
      }
    }

    /// <summary>
    /// Handles one output line and returns false only when an exception was caught and traced;
    /// lines are trimmed before any matching.
    /// </summary>
    public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
    {
      bool						        bSuccess        = true;
      StringArrayList		      arrLineValues   = null;
      string					        strKeyText      = "";
			float                   fJobs           = 0;
      float                   fDuration       = 0;

			try
			{
        // Commands are built lazily on the first line, so the manager's connection and transaction
        // must already be available by then.
        if (m_dbCommand == null)
        {
          PrepareDBCommand();
        }

        strLine = strLine.Trim();
        // A resource line is written straight away and resets the per-resource state; the category
        // ID counter is not reset.
        if (strLine.IndexOf("Resource :") != -1)
        {
          m_resource = new ResultsJobSummaryPerElementResource();
          ExtractResourceInformationFromLine(m_resource, strLine);
          m_dbCommand.Parameters[0].Value = m_resource.ResourceID;
          m_dbCommand.Parameters[1].Value = m_resource.Tag;
          // TypeID is cast to short to fit the SmallInt parameter.
          m_dbCommand.Parameters[2].Value = (short)m_resource.TypeID;
          m_dbCommand.Parameters[3].Value = m_resource.Description;
          m_dbCommand.Parameters[4].Value = m_resource.Location;
          m_dbCommand.ExecuteNonQuery();

				  m_nCurrentInterval	= 0;
				  m_nMinResourceCategoryID	= 0;
				  m_nMaxResourceCategoryID	= 0;
				  m_hashElementNames			= new Hashtable();
        }
				else if (strLine.IndexOf("----") == -1   &&
					strLine.IndexOf("Nr.Jobs") == -1   &&
					strLine.IndexOf("Job Summary per") == -1   &&
					 strLine.IndexOf("============") == -1   &&
					 strLine.Length > 0	&&
					 m_resource != null)
				{
					// Separator, column-title and banner lines have already been filtered out;
					// what remains is split on '|', where column 0 is the row label and each later
					// column is one category.
					arrLineValues   = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
					// A line containing "Year" is a category header, and each column after the
					// first becomes a new category row under the current resource.
					if (strLine.IndexOf("Year") != -1)
					{
						m_nCurrentInterval			= 0;
						m_nMinResourceCategoryID	= 0;
						m_nMaxResourceCategoryID	= 0;
						for (int nIndex = 1; nIndex < arrLineValues.Count; nIndex++)
						{
							strKeyText	= arrLineValues[nIndex];
							// A repeated name takes the lowest free suffix from 2 upward: after
							// "Pump" and "Pump2", a third "Pump" becomes "Pump3". If suffixes 2
							// through 999 are all taken, the name is left as it is, Add throws,
							// and the method returns false.
							if (m_hashElementNames.ContainsKey(strKeyText))
							{
								for (int nUnique = 2; nUnique < 1000; nUnique++)
								{
									string		strUniqueKey	= String.Format("{0}{1}", strKeyText, nUnique.ToString());
									if (!m_hashElementNames.ContainsKey(strUniqueKey))
									{
										strKeyText	= strUniqueKey;
										break;
									}
								}
							}
							m_hashElementNames.Add(strKeyText, 1);
							
							m_nLastResourceCategoryID++;
							// The minimum ID anchors the data rows; with only one column, the
							// maximum stays 0.
							if (nIndex == 1)
							{
								m_nMinResourceCategoryID	= m_nLastResourceCategoryID;
							}
							else if (nIndex == arrLineValues.Count - 1)
							{
								m_nMaxResourceCategoryID	= m_nLastResourceCategoryID;
							}
							m_dbCategoryCommand.Parameters[0].Value = m_nLastResourceCategoryID;
							m_dbCategoryCommand.Parameters[1].Value = m_resource.ResourceID;
							m_dbCategoryCommand.Parameters[2].Value = strKeyText;
							m_dbCategoryCommand.ExecuteNonQuery();
						}
					}
					else
					{
						// Any other line is the data row for the next interval of the current
						// header.
						m_nCurrentInterval++;
						for (int nIndex = 1; nIndex < arrLineValues.Count; nIndex++)
						{
							strKeyText	= arrLineValues[nIndex];
							string	strJobs			= "";
							string	strDuration		= "";
							string	strOther		= "";
						  // Each cell is expected to hold a job count and a duration separated by
						  // a comma.
						  Utils.ExtractParametersFromData(strKeyText, "", "{0} , {1}", ref strJobs, ref strDuration, ref strOther);
							fJobs			= Utils.FastParseFloat(strJobs);
							fDuration		= Utils.FastParseFloat(strDuration);
							// Column n goes to the category made from column n of the last header:
							// if the minimum ID is 41, column 3 writes to category 43.
							m_dbDataCommand.Parameters[0].Value = m_nMinResourceCategoryID + nIndex - 1;
							m_dbDataCommand.Parameters[1].Value = m_nCurrentInterval;
							m_dbDataCommand.Parameters[2].Value = fJobs;
							m_dbDataCommand.Parameters[3].Value = fDuration;
							m_dbDataCommand.ExecuteNonQuery();
						}
					}
				}
			}
			catch (Exception ex)
			{
				if (MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(ex.Message+ex.StackTrace);
				}
				// The inserts already run for this line are not undone here.
				bSuccess	= false;
			}
			return bSuccess;
		}
	}
}
