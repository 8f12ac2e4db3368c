/*
 * Reads the blend and impurity concentration stream line by line and writes it into four tables:
 * tanks, blend/impurity definitions, per-row tank data, and per-row values linked to that tank
 * data. Lines are ignored until one contains a run of sixteen dashes. After that, each
 * pipe-delimited line is walked field by field, and values from earlier fields (row type, tank id,
 * sim number, time) are used by later ones. Counters and name-to-id dictionaries persist across
 * calls, so lines must arrive in stream order. Any exception is traced and the line reports false.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using Syvenor;

namespace CYLATRO.SimulatorManager
{
  /// <summary>
  /// Parses the blend and impurity concentration stream into tanks, blend/impurity definitions,
  /// per-row tank data and per-row values linked to that tank data.
  /// </summary>
  public class ResultsBlendConcentrations : ResultsBase
  {
    /// <summary>
    /// Set by the first line that contains the dashed separator; that line itself and every line
    /// before it are never parsed as data.
    /// </summary>
    protected bool m_bDataStarted = false;

  
    /// <summary>
    /// Next sequential tank id, starting at 1. Every new tank gets this value instead of any
    /// reference parsed from the tank field.
    /// </summary>
    protected int m_nNextTankID = 1;
    /// <summary>
    /// Next definition id, shared by all tanks, so ids run 1, 2, 3… across tanks rather than
    /// restarting for each tank.
    /// </summary>
    protected short m_nNextBlendID = 1;

    /// <summary>
    /// These three commands are built in PrepareDBCommand alongside the base m_dbCommand and are
    /// released in Dispose.
    /// </summary>
    protected OleDbCommand m_dbTankDataCommand;
    protected OleDbCommand m_dbBlendImpCommand;
    protected OleDbCommand m_dbBlendImpDataCommand;

    /// <summary>
    /// Id of the latest tank data row; blend/impurity values are stored against it as ParentID.
    /// </summary>
    protected int m_nRecID;

    /// <summary>
    /// Keyed on the exact tank field text from the line, so only an identical string reuses a
    /// cached id.
    /// </summary>
    private Dictionary<string, int>    m_dictTankNameToTankID = new Dictionary<string, int>();
    /// <summary>
    /// Keyed by tank id text plus name, so the same blend name in two tanks gets two ids; e.g. tank
    /// 3 and "Oil" gives key "3|Oil".
    /// </summary>
    private Dictionary<string, short>  m_dictBlendNameToBlendID = new Dictionary<string, short>();

    public ResultsBlendConcentrations()
    {
      m_nStreamNum = SimStreams.Nums.eBlendConcentrations;
    }
    
    /// <summary>
    /// The null checks cover an instance that never received a line, because the extra commands are
    /// only created on the first call.
    /// </summary>
    public override void Dispose()
    {
      if (m_dbTankDataCommand != null) m_dbTankDataCommand.Dispose();
      if (m_dbBlendImpCommand != null) m_dbBlendImpCommand.Dispose();
      if (m_dbBlendImpDataCommand != null) m_dbBlendImpDataCommand.Dispose();
      base.Dispose();
    }
    /// <summary>
    /// Parameters bind by position in the order they are added, and InterpretSimulatorDataLine sets
    /// them by index (Parameters[0], [1], …). Reordering an Add call here therefore shifts values
    /// into the wrong columns. The three extra commands take the manager's connection and
    /// transaction once, here.
    /// </summary>
    protected override void PrepareDBCommand()
    {
      base.PrepareDBCommand();
      m_dbCommand.CommandText = "INSERT INTO ResultsBlendConcentrations " +
                                "([TankID],[TankName],[TankTag]) " +
                                "VALUES (@TankID, @TankName, @TankTag);";
      m_dbCommand.Parameters.Add("@TankID", OleDbType.SmallInt);
      m_dbCommand.Parameters.Add("@TankName", OleDbType.BSTR);
      m_dbCommand.Parameters.Add("@TankTag", OleDbType.Integer);
      m_dbCommand.Prepare();

      m_dbBlendImpCommand = new OleDbCommand();
      m_dbBlendImpCommand.Connection  = m_Manager.DBConnection;
      m_dbBlendImpCommand.Transaction = m_Manager.DBTransaction;
      m_dbBlendImpCommand.CommandText = "INSERT INTO ResultsBlendConcentrationsBlendImpurityDefs " +
                                        "([BlendID],[Description],[IsBlend], [TankID]) " +
                                        "VALUES (@BlendID, @Description, @IsBlend, @TankID);";
      m_dbBlendImpCommand.Parameters.Add("@BlendID", OleDbType.SmallInt);
      m_dbBlendImpCommand.Parameters.Add("@Description", OleDbType.BSTR);
      m_dbBlendImpCommand.Parameters.Add("@IsBlend", OleDbType.SmallInt);
      m_dbBlendImpCommand.Parameters.Add("@TankID", OleDbType.SmallInt);
      m_dbBlendImpCommand.Prepare();

      m_dbTankDataCommand = new OleDbCommand();
      m_dbTankDataCommand.Connection  = m_Manager.DBConnection;
      m_dbTankDataCommand.Transaction = m_Manager.DBTransaction;
      m_dbTankDataCommand.CommandText = "INSERT INTO ResultsBlendConcentrationsData " +
                                        "([ID], [TankID], [SimNum], [Time], [BufferLevel]) " +
                                        "VALUES (@ID, @TankID, @SimNum, @Time, @BufferLevel);";
      m_dbTankDataCommand.Parameters.Add("@ID", OleDbType.Integer);
      m_dbTankDataCommand.Parameters.Add("@TankID", OleDbType.SmallInt);
      m_dbTankDataCommand.Parameters.Add("@SimNum", OleDbType.SmallInt);
      m_dbTankDataCommand.Parameters.Add("@Time", OleDbType.Single);
      m_dbTankDataCommand.Parameters.Add("@BufferLevel", OleDbType.Single);
      m_dbTankDataCommand.Prepare();

      m_dbBlendImpDataCommand = new OleDbCommand();
      m_dbBlendImpDataCommand.Connection  = m_Manager.DBConnection;
      m_dbBlendImpDataCommand.Transaction = m_Manager.DBTransaction;
      m_dbBlendImpDataCommand.CommandText = "INSERT INTO ResultsBlendConcentrationsBlendData " +
                                            "([ParentID],[BlendID],[Volume]) " +
                                            "VALUES (@ParentID, @BlendID, @Volume);";
      m_dbBlendImpDataCommand.Parameters.Add("@ParentID", OleDbType.Integer);
      m_dbBlendImpDataCommand.Parameters.Add("@BlendID", OleDbType.SmallInt);
      m_dbBlendImpDataCommand.Parameters.Add("@Volume", OleDbType.Single);
      m_dbBlendImpDataCommand.Prepare();
    }

    /// <summary>
    /// Handles one line of the stream and returns true for lines that are skipped or fully stored.
    /// An "Impurities" row stores values against the m_nRecID left by the preceding "Blends" row,
    /// so the two must stay in sequence.
    /// </summary>
    public override bool InterpretSimulatorDataLine( string strLine, int? nStreamNum = null)
    {

      bool bRet = true;
      List<string> fields = null;
      string strField = "";
      short nBlendID = 0;
      // Defaults to 0, so a first field that is neither "Blends" nor "Impurities" is treated like
      // an impurity row.
      byte nType = 0;
      int nTankID = 0;
      int nTankTag = 0;
      string strTankName = "";
      short nSimNum = 0;
      float fTime = 0;
      float fBufferLevel = 0;
      float fValue = 0;
      string strName = "";
      
      try
      {

        // The commands are prepared lazily, on the first line received.
        if (m_dbCommand == null)
        {
          PrepareDBCommand();
        }
        // Blank or whitespace-only lines are ignored both before and after the separator.
        if (!string.IsNullOrWhiteSpace(strLine))
        {
          if (!m_bDataStarted)
          {
            // The line that contains the separator only switches on parsing. Data starts with the
            // next line that contains a '|'.
            m_bDataStarted = !(-1 == strLine.IndexOf("----------------"));
          }
          else if (-1 != strLine.IndexOf('|') && m_bDataStarted)
          {
            fields = Utils.ExtractDelimitedStringsList(strLine, '|');

            for (int i = 0; i < fields.Count; i++)
            {
              strField = fields[i];
              if (i == 0)
              {
                if (strField.Equals("Blends"))
                {
                  // Only "Blends" rows write a tank data row; "Impurities" rows leave m_nRecID
                  // unchanged, so their values attach to the last blend row's id.
                  nType = 1;
                }
                else if (strField.Equals("Impurities"))
                {
                  nType = 0;
                }
              }
              else if (i == 1)
              {

                if (m_dictTankNameToTankID.ContainsKey(strField))
                {
                  nTankID = m_dictTankNameToTankID[strField];
                }
                else
                {
                  // Reset before the lookup so that a tank whose tag is not found leaves the tag
                  // at 0 and skips the insert below.
                  nTankTag = 0;
                  if (strField.Contains("("))
                  {
                    // The reference returned here is replaced below by a sequential id; only the
                    // tag is kept.
                    ExtractBracketedNodeTagAndRef(strField, out nTankTag, out nTankID);
                  }
                  else if(RetrieveTagFromDescription(HierTypeConstants.kHIERTYPE_SUBNET, strField, ref nTankTag))
                  {
                    GetReferenceFromTag(nTankTag, HierTypeConstants.kHIERTYPE_SUBNET, ref nTankID);

                  }
                  // A tank whose tag cannot be found is not stored or cached, so its name is
                  // looked up again on every row and nTankID keeps its earlier value.
                  if(nTankTag != 0)
                  {
                    // The tank row stores the description looked up from the tag, not the raw
                    // field text that is used as the cache key.
                    GetItemDescription(nTankTag, ref strTankName);
                    nTankID = m_nNextTankID;
                    // Tank ids are cast to short for the SmallInt columns; more than 32767 tanks
                    // would wrap.
                    m_dbCommand.Parameters[0].Value = (short) nTankID;
                    m_dbCommand.Parameters[1].Value = strTankName;
                    m_dbCommand.Parameters[2].Value = nTankTag;
                    m_dbCommand.ExecuteNonQuery();

                    // ContainsKey was checked above, so Add cannot see a duplicate key here.
                    m_dictTankNameToTankID.Add(strField, nTankID);
                    m_nNextTankID++;
                  }
                  
                }
              }
              else if (i == 2)
              {
                // The sim number is cast to short to match the SmallInt SimNum column.
                nSimNum = (short)Utils.FastParseInt(strField);
              }
              else if (i == 3)
              {
                fTime = Utils.FastParseFloat(strField);
              }
              else if (i == 4)
              {
                // Impurity rows skip this block, so their field 4 is not parsed at all.
                if (nType == 1)
                {
                  // Incremented before the insert, so the first tank data row gets ID 1, because
                  // the field starts at its default of 0.
                  m_nRecID++;
                  fBufferLevel = Utils.FastParseFloat(strField);
                  m_dbTankDataCommand.Parameters[0].Value = m_nRecID; 
                  m_dbTankDataCommand.Parameters[1].Value = (short)nTankID; 
                  m_dbTankDataCommand.Parameters[2].Value = nSimNum;
                  m_dbTankDataCommand.Parameters[3].Value = fTime;
                  m_dbTankDataCommand.Parameters[4].Value = fBufferLevel;
                  m_dbTankDataCommand.ExecuteNonQuery();
                }
              }
              else if (i > 4)
              {
                // Each trailing field is "value,name"; a field without a comma throws and the rest
                // of the row is lost.
                List<string> impFields = Utils.ExtractDelimitedStringsList(strField, ',');
                fValue = Utils.FastParseFloat(impFields[0]);
                strName = impFields[1];
                string strTempN = string.Format("{0}|{1}", nTankID.ToString(), strName);
                // A tank and name pair already seen reuses its id, and no new definition row is
                // written.
                if (m_dictBlendNameToBlendID.ContainsKey(strTempN))
                {
                  nBlendID = m_dictBlendNameToBlendID[strTempN];
                }
                else
                {
                  // New definitions are inserted once, the first time a tank/name pair is met,
                  // with the row's blend flag from field 0.
                  nBlendID = m_nNextBlendID;
                  // The IsBlend column receives nType, which is 1 for blend rows and 0 for
                  // impurity rows. The flag is fixed by the row type on which the pair first
                  // appears.
                  m_dictBlendNameToBlendID[strTempN] = nBlendID;
                  m_nNextBlendID++;
                  m_dbBlendImpCommand.Parameters[0].Value = nBlendID;
                  m_dbBlendImpCommand.Parameters[1].Value = strName;
                  m_dbBlendImpCommand.Parameters[2].Value = nType;
                  m_dbBlendImpCommand.Parameters[3].Value = (short) nTankID;
                  m_dbBlendImpCommand.ExecuteNonQuery();
                }
                {
                  // A value row is written for every trailing field, including repeated names,
                  // each under the current m_nRecID.
                  m_dbBlendImpDataCommand.Parameters[0].Value = m_nRecID;
                  m_dbBlendImpDataCommand.Parameters[1].Value = nBlendID;
                  m_dbBlendImpDataCommand.Parameters[2].Value = fValue;
                  m_dbBlendImpDataCommand.ExecuteNonQuery();
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Inserts already executed for this line are not undone here; the method only traces the
        // error and reports false.
        if (MainForm.GetTraceSwitch().TraceError)
        {
          System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
        }

        bRet = false;
      }

      return bRet;
    }

  }
}
