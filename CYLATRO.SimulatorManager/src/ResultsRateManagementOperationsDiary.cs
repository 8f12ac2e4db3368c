/*
 * Reads the rate-management operations diary and stores each data line as one database row. Lines
 * are ignored until one contains the dashed separator. After that, any line with a '|' is split
 * and must have exactly nine fields. The fields are parsed in column order, and one insert is made
 * with a sequential record id. Lines without a '|' are ignored, and any exception is traced and
 * makes the call return false.
 */
using System;
using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
  /// <summary>
  /// Parses the rate-management operations diary: lines before a dashed separator are skipped, then
  /// each pipe-delimited row of exactly nine fields becomes one record.
  /// </summary>
  public class ResultsRateManagementOperationsDiary : ResultsBase
  {
    /// <summary>
    /// Switched on by the separator line, which is itself not parsed.
    /// </summary>
    protected bool m_bDataStarted = false;
    /// <summary>
    /// Incremented before each insert, so the first stored RecId is 1.
    /// </summary>
    protected int  m_nRecId = 0;

    public ResultsRateManagementOperationsDiary()
    {
      m_nStreamNum = SimStreams.Nums.eRateManagementOperationsDiary;
    }
    
    public override void Dispose()
    {
      base.Dispose();
    }

    /// <summary>
    /// Values are set by index in InterpretSimulatorDataLine, so the Add order here must match the
    /// column order in the INSERT text.
    /// </summary>
    protected override void PrepareDBCommand(  )
    {
      base.PrepareDBCommand();
      m_dbCommand.CommandText = "INSERT INTO ResultsRateManagementOperationsDiary " + 
                                "([RecId],[CycleNo],[Time],[NodeTag], [NodeRef],[OpsType],[RateMin], [RateMax], [MinDuration],[StartOps],[EndOps],[ActualRate])"+
                                "VALUES (@RecId, @CycleNo,@Time,@NodeTag,@NodeRef, @OpsType, @RateMin, @RateMax, @MinDuration, @StartOps, @EndOps, @ActualRate)";
                                
      m_dbCommand.Parameters.Add("@RecId", OleDbType.Integer);
      m_dbCommand.Parameters.Add("@CycleNo", OleDbType.Integer);
      m_dbCommand.Parameters.Add("@Time", OleDbType.Single);
      m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
      m_dbCommand.Parameters.Add("@NodeRef", OleDbType.Integer);
      m_dbCommand.Parameters.Add("@OpsType", OleDbType.BSTR);
      m_dbCommand.Parameters.Add("@RateMin", OleDbType.Single);
      m_dbCommand.Parameters.Add("@RateMax", OleDbType.Single);
      m_dbCommand.Parameters.Add("@MinDuration", OleDbType.Single);
      m_dbCommand.Parameters.Add("@StartOps", OleDbType.BSTR);
      m_dbCommand.Parameters.Add("@EndOps", OleDbType.BSTR);
      m_dbCommand.Parameters.Add("@ActualRate", OleDbType.Single);
      m_dbCommand.Prepare();

    }
    /// <summary>
    /// Returns true for ignored lines, for skipped rows and for stored rows. Returns false only
    /// when an exception is caught.
    /// </summary>
    public override bool InterpretSimulatorDataLine( string strLine, int? nStreamNum = null)
    {
      bool bRet = true;
      string strField = "";
      StringArrayList rgFields = null;
      int nCycle = 0;
      float fTime = 0;
      int nTag = 0;
      int nRef = 0;
      string strType = "";
      float fRateMin = 0;
      float fRateMax = 0;
      float fMinDuration = 0;
      string strStartOps = "";
      string strEndOps = "";
      float fActualRate = 0;

      try
      {
        // The command is prepared lazily, on the first line received.
        if (m_dbCommand == null)
        {
          PrepareDBCommand();
        }

        // Unlike the blend parser, blank lines are not filtered explicitly. They simply contain
        // neither the separator nor a '|' and so are ignored.
        if(false == m_bDataStarted)
        {
          m_bDataStarted = (-1 != strLine.IndexOf("----------------"));
        }
        else if (-1 != strLine.IndexOf('|'))
        {
          // For example, a row such as "3|12.5|Node (…)|Type|10-20|5|A|B|15" yields nine fields,
          // which are mapped to the cycle, time, node, type, rates, duration, start, end and
          // actual rate.
          rgFields = Utils.ExtractDelimitedStrings(strLine, '|');
          if (rgFields.Count != 9)
          {
            // A wrong field count throws here, and the catch returns false without inserting the
            // row.
            CustomExceptions.ThrowInvalidNumberOfFieldsException(9, (int)m_nStreamNum, strLine);
          }

          for (int nFieldIdx = 0; nFieldIdx < rgFields.Count; nFieldIdx++)
          {
            strField = rgFields[nFieldIdx];
            if (nFieldIdx == 0)
            {
              // The cycle number is stored as an Integer, unlike the SmallInt ids in the blend
              // tables.
              nCycle = Utils.FastParseInt(strField);
            }
            else if (nFieldIdx == 1)
            {
              fTime = Utils.FastParseFloat(strField);
            }
            else if (nFieldIdx == 2)
            {
              // A row whose node field holds no bracketed reference is skipped; a reference
              // whose tag is not found is stored with tag 0.
              if(ExtractBracketedNodeTagAndRef(strField, out nTag, out nRef) == false && nRef == 0)
                return bRet;
            }
            else if (nFieldIdx == 3)
            {
              strType = strField;
            }
            else if (nFieldIdx == 4)
            {
              // The rate field is split on '-' into min and max; fewer than two parts throws and
              // the row is dropped.
              StringArrayList strRates = Utils.ExtractDelimitedStrings(strField, '-');
              // For example, "10-20" splits into "10" and "20", which give RateMin 10 and RateMax
              // 20.
              fRateMin = Utils.FastParseFloat(strRates[0]);
              fRateMax = Utils.FastParseFloat(strRates[1]);
            }
            else if (nFieldIdx == 5)
            {
              fMinDuration = Utils.FastParseFloat(strField);
            }
            else if (nFieldIdx == 6)
            {
              strStartOps = strField;
            }
            else if (nFieldIdx == 7)
            {
              strEndOps = strField;
            }
            else if (nFieldIdx == 8)
            {
              fActualRate = Utils.FastParseFloat(strField);
            }
          }
          // Incremented only after every field has parsed, so skipped rows and rows that fail
          // while parsing do not use an id.
          m_nRecId++;
          m_dbCommand.Parameters[0].Value = m_nRecId;
          m_dbCommand.Parameters[1].Value = nCycle; 
          m_dbCommand.Parameters[2].Value = fTime; 
          m_dbCommand.Parameters[3].Value = nTag; 
          m_dbCommand.Parameters[4].Value = nRef; 
          m_dbCommand.Parameters[5].Value = strType;
          m_dbCommand.Parameters[6].Value = fRateMin;   
          m_dbCommand.Parameters[7].Value = fRateMax; 
          m_dbCommand.Parameters[8].Value = fMinDuration; 
          m_dbCommand.Parameters[9].Value = strStartOps; 
          m_dbCommand.Parameters[10].Value = strEndOps; 
          m_dbCommand.Parameters[11].Value = fActualRate; 
          // Each accepted line produces exactly one row.
          m_dbCommand.ExecuteNonQuery();
        }
      }
      catch (Exception ex)
      {
        // The error is traced only when the trace switch enables error output; the false return
        // happens either way.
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
