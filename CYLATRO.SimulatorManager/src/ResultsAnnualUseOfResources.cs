/*
 * Reads the annual use of resources report, builds one record per listed resource with per-year
 * utilization, mobilization, repair and failure values, and stores them in two tables.
 * InterpretSimulatorDataLine handles one line at a time. A type label line such as "CREW       :"
 * opens a new group, and the first block after it defines that group's resources and inserts a
 * ResultsAnnualUseOfResources row for each. After a dashed delimiter, later blocks re-list the
 * same resources in the same order and append further values to them. Both commands are prepared
 * on the first line, and SimulatorFinishedCleanUp writes one ResultsAnnualUseOfResourcesData row
 * per resource and year from the collected lists.
 */
using System;
using System.Data.OleDb;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager {
    //-----------------------------------------
    public class ResultsAnnualUseOfResourcesResource: ResultsBase
    {
        /// <summary>
        /// Tag and Description are set when the resource's label line is read, and Type comes from
        /// the current type label.
        /// </summary>
        protected int m_tag;
        protected string m_strDescription = "";
        protected string m_strType = "";
        /// <summary>
        /// Per-year series: index 0 holds year 1, and each later block of the report appends
        /// further years; SimulatorFinishedCleanUp writes -1 for years a list does not reach.
        /// </summary>
        protected List<float> m_fUtilizationArray = new List<float>();
        protected List<float> m_fMobilizationsArray = new List<float>();
        protected List<float> m_fRepairsArray = new List<float>();
        protected List<float> m_fFailuresArray = new List<float>();

        public int Tag 
        { 
            get { return m_tag; }
            set { m_tag = value; }
        }

        public string Description 
        { 
            get { return m_strDescription; }
            set { m_strDescription = value; }
        }

        public string Type 
        { 
            get { return m_strType; }
            set { m_strType = value; }
        }          

        public List<float> UtilizationArray 
        { 
            get { return m_fUtilizationArray; }
            set { m_fUtilizationArray = value; }
        }
        
        public List<float> MobilizationsArray 
        { 
            get { return m_fMobilizationsArray; }
            set { m_fMobilizationsArray = value; }
        }
        
        public List<float> RepairsArray 
        {             
            get { return m_fRepairsArray; }
            set { m_fRepairsArray = value; }
        }
        
        public List<float> FailuresArray 
        { 
            get { return m_fFailuresArray; }
            set { m_fFailuresArray = value; }
        }
    }


    //---------------------------------------
    public class ResultsAnnualUseOfResources : ResultsBase
    {
        /// <summary>
        /// The four series in the column order used by the data table and by the data command's
        /// parameters 2 to 5.
        /// </summary>
        public enum DataType 
        {
            eUtilization = 0,
            eMobilizations = 1, 
            eRepairs = 2, 
            eFailures = 3
        };
        
        /// <summary>
        /// True while the current block defines new resources; false after a delimiter, when blocks
        /// only add values to resources already defined.
        /// </summary>
        protected bool m_bStoringResources;
        /// <summary>
        /// Position in m_partResourceArray of the next resource a labelled line refers to in a
        /// repeated block.
        /// </summary>
        protected int m_nResourceIndexWithinPart;
        /// <summary>
        /// Resources of the current type group in report order; each type label line replaces it
        /// with a new list.
        /// </summary>
        protected ArrayList m_partResourceArray;
        /// <summary>
        /// Resource that value lines feed; lines with an empty label add to it.
        /// </summary>
        protected ResultsAnnualUseOfResourcesResource m_resource;
        protected string m_strType = "";
        /// <summary>
        /// Every resource of all groups; a resource's 1-based position here is the ResourceID
        /// written to both tables.
        /// </summary>
        protected ArrayList m_fullResourceArray = new ArrayList();
        protected OleDbCommand m_dbDataCommand;
        /// <summary>
        /// Hierarchy types accepted when a resource label is matched to a model item.
        /// </summary>
        protected ArrayList m_seekTypes = new ArrayList();

        //----------------------------
        public ResultsAnnualUseOfResources ()
        {
            m_nStreamNum = SimStreams.Nums.eAnnualUseOfResources;

            m_seekTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_TAROSPREADSHEETUTILITY);
            m_seekTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_RESOURCEPROF);
            m_seekTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_TARORESSKILL);
            m_seekTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_TARORESCREW);
            m_seekTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_TARORESSPARE);
            m_seekTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_TARORESSAFETY);
            m_seekTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_TARORESTRANSPORT);
            m_seekTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_TARORESACCESSORY);
            m_seekTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_TAROINSTALLATIONDATA);
            m_seekTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_MAROSRESOURCEPROF);
            m_seekTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_MAROSRESVESSEL);
            m_seekTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_MAROSRESMANPOWER);
            m_seekTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_MAROSRESTOOL);
            m_seekTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_MAROSRESSPARE);
            m_seekTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_MAROSRESGROUP);
            m_seekTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_MAROSRESMISC);
            m_seekTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_MAROSWORKZONE);
        }

        //----------------------------
        public override void Dispose()
        {
            // The base disposes the resource command; the per-year data command is disposed here.
            base.Dispose();

            if (m_dbDataCommand != null)
            {
                m_dbDataCommand.Dispose ();
                m_dbDataCommand = null;
            }
        }

        //----------------------------
        protected override void PrepareDBCommand()
        {
            // The base call sets up m_dbCommand, which then becomes the resource insert; its
            // parameters are set by index, so their order must stay as listed.
            base.PrepareDBCommand ();

            m_dbCommand.CommandText = "INSERT INTO ResultsAnnualUseOfResources ([ResourceID], [Tag], " + 
                "[Description], [Type]) VALUES (@ResourceID, @Tag, @Description, @Type)";
            m_dbCommand.Parameters.Add("@ResourceID", OleDbType.SmallInt );
            m_dbCommand.Parameters.Add("@Tag", OleDbType.Integer );
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR );
            m_dbCommand.Parameters.Add("@Type", OleDbType.BSTR );
            m_dbCommand.Prepare();

            // Same information about all resources
            m_dbDataCommand = new OleDbCommand();
            // The data command uses the manager's connection and transaction, the same ones given
            // to the resource command.
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;

            m_dbDataCommand.CommandText = "INSERT INTO ResultsAnnualUseOfResourcesData ([ResourceID], [Year], [Utilization], [Mobilizations], [Repairs], [Failures]) VALUES (@ResourceID, @Year, @Utilization, @Mobilizations, @Repairs, @Failures)";
            m_dbDataCommand.Parameters.Add("@ResourceID", OleDbType.SmallInt );
            m_dbDataCommand.Parameters.Add("@Year", OleDbType.SmallInt );
            m_dbDataCommand.Parameters.Add("@Utilization", OleDbType.Single );
            m_dbDataCommand.Parameters.Add("@Mobilizations", OleDbType.Single );
            m_dbDataCommand.Parameters.Add("@Repairs", OleDbType.Single );
            m_dbDataCommand.Parameters.Add("@Failures", OleDbType.Single );
            m_dbDataCommand.Prepare();
        }

        // ----------------------------------------------------------
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null )
        {
            bool bResult = true;
            StringArrayList fieldValueList = null;
            int nItemTag = 0;
            string strLabel = "";
            string strDescription = "";
            string strSubString = "";
            string strValueContainer = "";
            float fValue = 0;
            string strReferenceNumber = "";
            bool bSeekSucceeded = false;
            int nIndexOf = -1;

            try
            {
                // Prepare the database command, if required
                if ( null == m_dbCommand ) {
                    // Both commands are prepared on the first line of the stream, so
                    // SimulatorFinishedCleanUp writes data only after at least one line was
                    // received.
                    PrepareDBCommand();
                }

                // See if this is the delimiter line between data sections
                if ( strLine.IndexOf("------------" ) != -1 ) {
                    // Ignore the empty sections before the first resource
                    if ( null != m_partResourceArray && m_partResourceArray.Count > 0 ) {
                        // Later blocks walk the same resources again from the first one. A
                        // delimiter before any resource leaves storing on, so the first block
                        // after a label still defines resources.
                        m_nResourceIndexWithinPart = 0;
                        m_bStoringResources = false;
                    }
                }
                else {
                    // Don't build a description from the header line
                    if ( strLine.IndexOf("description       |") == -1 && strLine.IndexOf("For CREW type") == -1 ) {
                        // Check to see if this is a crew data label line
                        if ( strLine.IndexOf("ACCESSORIES:") != -1 ) {
                            // Type label lines only pick the group name here; the group is
                            // switched after the if chain, and such lines carry no values.
                            strValueContainer = "Accessories";
                        }
                        else if ( strLine.IndexOf("CREW       :") != -1 ) {
                            strValueContainer = "Crew";
                        }
                        else if ( strLine.IndexOf("SPARE      :") != -1 ) {
                            strValueContainer = "Spare";
                        }
                        else if ( strLine.IndexOf("SAFETY     :") != -1 ) {
                            strValueContainer = "Safety";
                        }
                        else if ( strLine.IndexOf("TRANSPORT  :") != -1 ) {
                            strValueContainer = "Transport";
                        }
                        else if ( strLine.IndexOf("MISC.      :") != -1 ) {
                            strValueContainer = "Misc";
                        }
                        else if ( strLine.IndexOf("VESSEL     :") != -1 ) {
                            strValueContainer = "Vessel";
                        }
                        else if ( strLine.IndexOf("PARTS      :") != -1 ) {
                            strValueContainer = "Parts";
                        }
                        else { 
                            // A data line has three '|' fields: label, series code and the
                            // space-separated values, e.g. "12: Pump | U | 0.5 0.7".
                            fieldValueList = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                            if ( 3 != fieldValueList.Count && 3 != fieldValueList.Count ) {
                                CustomExceptions.ThrowInvalidNumberOfFieldsException(3, (int)m_nStreamNum, strLine);
                            }

                            strLabel = fieldValueList[0];
                            strDescription = fieldValueList[1];
                            strSubString = fieldValueList[2];

                            // A non-empty label starts a new resource while storing, or otherwise
                            // moves to the next existing one; an empty label keeps the current
                            // resource.
                            if ( strLabel.Length > 0 ) {
                                if ( m_bStoringResources ) {
                                    m_resource = new ResultsAnnualUseOfResourcesResource();
                                    m_resource.Type = m_strType;
                                    bSeekSucceeded = false;
                                    nIndexOf = strLabel.IndexOf(":");
                                    if ( -1 != nIndexOf ) {
                                        // For "12: Pump", the reference "12" is looked up among
                                        // m_seekTypes and, on a match, the label is replaced with
                                        // the item's description; otherwise the whole label is
                                        // matched by description.
                                        strReferenceNumber = strLabel.Substring(0, nIndexOf).Trim();
                                        if ( this.RetrieveTagFromReference(strReferenceNumber, m_seekTypes, ref nItemTag, false) ) {
                                            bSeekSucceeded = true;
                                            GetItemDescription(nItemTag, ref strLabel);
                                        }
                                    }
                                    if ( !bSeekSucceeded ) {
                                        RetrieveTagFromDescription(m_seekTypes, strLabel, ref nItemTag);
                                    }
                                    
                                    m_resource.Tag = nItemTag;
                                    m_resource.Description = strLabel;
                                    m_partResourceArray.Add(m_resource);
                                    m_fullResourceArray.Add(m_resource);

                                    // ResourceID is the count after adding, i.e. the resource's
                                    // 1-based position, which SimulatorFinishedCleanUp reproduces
                                    // as i + 1.
                                    m_dbCommand.Parameters[0].Value = m_fullResourceArray.Count;
                                    m_dbCommand.Parameters[1].Value = m_resource.Tag;
                                    m_dbCommand.Parameters[2].Value = m_resource.Description;
                                    m_dbCommand.Parameters[3].Value = m_resource.Type;
                                    m_dbCommand.ExecuteNonQuery();
                                }
                                else {
                                    // Relies on repeated blocks listing the same number of
                                    // resources in the same order; an extra labelled line indexes
                                    // past the list, and the resulting exception makes the line
                                    // return false.
                                    m_resource = (ResultsAnnualUseOfResourcesResource)m_partResourceArray[m_nResourceIndexWithinPart];
                                    ++m_nResourceIndexWithinPart;
                                }
                            }

                            if ( null != m_resource ) {
                                // Each value is appended to the series named by the code U, M, R
                                // or F, and other codes drop the values; with "U" and "0.5 0.7",
                                // utilization gains two years.
                                foreach ( string strValue in Utils.ExtractDelimitedStrings(strSubString, ' ', true, false) ) {
                                    fValue = Utils.FastParseFloat(strValue);
                                    if ( strDescription == "U" ) {
                                        m_resource.UtilizationArray.Add(fValue);
                                    }
                                    else if ( strDescription == "M" ) {
                                        m_resource.MobilizationsArray.Add(fValue);
                                    }
                                    else if ( strDescription == "R" ) {
                                        m_resource.RepairsArray.Add(fValue);
                                    }
                                    else if ( strDescription == "F" ) {
                                        m_resource.FailuresArray.Add(fValue);
                                    }
                                }
                            }
                        }

                        // This is a sub-set data line, changing the type of resource that is being described
                        if ( strValueContainer.Length > 0 ) {
                            // Starting a group turns storing on and gives the group a fresh
                            // resource list, so the next block defines new resources.
                            m_strType = strValueContainer;
                            m_bStoringResources = true;
                            m_partResourceArray = new ArrayList();
                        }
                    }
                 }
            }
            catch ( Exception ex ) {
                if ( MainForm.GetTraceSwitch().TraceError ) {
                    Trace.WriteLine( ex.Message + ex.StackTrace );
                }
                // Any failure on a line is traced and reported as false, and entries added before
                // the failure stay.
                bResult = false;
            }

            return( bResult );
        }

        // ----------------------------------------------------------
        public override void SimulatorFinishedCleanUp()
        {            
            ResultsAnnualUseOfResourcesResource resource = null;
            int nBoundedUpperYearIndex = 0;
            float fUtilization = 0;
            float fMobilizations = 0;
            float fRepairs = 0;
            float fFailures = 0;

            try {

                // Write the values -- check for data integrity
                if ( null != m_dbDataCommand ) {
                    // Rows are written for years 1 to the system life rounded up, so a life of
                    // 10.5 gives 11 years per resource.
                    nBoundedUpperYearIndex = (int)Math.Ceiling(m_Manager.ModelDetails.SystemLife);

                    for ( int i = 0; i < m_fullResourceArray.Count; ++i ) {
                        resource = (ResultsAnnualUseOfResourcesResource)m_fullResourceArray[i];
                        if ( null != resource ) {
                            for ( int j = 1; j <= nBoundedUpperYearIndex; ++j ) {
                                // Years past the end of a series are written as -1, and values
                                // beyond the last year are not written.
                                fUtilization = j <= resource.UtilizationArray.Count ? resource.UtilizationArray[j-1] : -1;
                                fMobilizations = j <= resource.MobilizationsArray.Count ? resource.MobilizationsArray[j-1] : -1;
                                fRepairs = j <= resource.RepairsArray.Count ? resource.RepairsArray[j-1] : -1;
                                fFailures = j <= resource.FailuresArray.Count ? resource.FailuresArray[j-1] : -1;

                                // i + 1 matches the ResourceID the resource row received when it
                                // was first read.
                                m_dbDataCommand.Parameters[0].Value = i + 1;
                                m_dbDataCommand.Parameters[1].Value = j;
                                m_dbDataCommand.Parameters[2].Value = fUtilization;
                                m_dbDataCommand.Parameters[3].Value = fMobilizations;
                                m_dbDataCommand.Parameters[4].Value = fRepairs;
                                m_dbDataCommand.Parameters[5].Value = fFailures;

                                m_dbDataCommand.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                if ( MainForm.GetTraceSwitch().TraceError ) {
                    Trace.WriteLine( ex.Message + ex.StackTrace );
                }
                // Unlike line parsing, a write failure is rethrown after tracing.
                throw;
            }
        }
    }
}
