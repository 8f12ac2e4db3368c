/*
 * Reads the rate-management summary and stores each data line as one row. Lines are skipped until
 * one contains the dashed separator. After that, any line with a '|' must split into exactly five
 * fields: the node, the action, the trigger, the number of occurrences and the duration. No record
 * id is generated, and any exception is traced and makes the call return false.
 */
using System;
using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
  /// <summary>
  /// Parses the rate-management summary: after the dashed separator, each pipe-delimited row of
  /// exactly five fields becomes one record.
  /// </summary>
  public class ResultsRateManagementSummary : ResultsBase
  {
    /// <summary>
    /// Switched on by the separator line, which is itself not stored.
    /// </summary>
    protected bool m_bDataStarted = false;

    public ResultsRateManagementSummary()
    {
      m_nStreamNum = SimStreams.Nums.eRateManagementSummary;
    }
    
    public override void Dispose()
    {
      base.Dispose();
    }

    /// <summary>
    /// The seven parameters are bound by position, matching the indices 0 to 6 used when the row is
    /// written.
    /// </summary>
    protected override void PrepareDBCommand(  )
    {
      base.PrepareDBCommand();
      m_dbCommand.CommandText = "INSERT INTO ResultsRateManagementSummary "+
                                " ([NodeTag],[NodeRef],[Action], [TriggerOp], [TriggerVal], [NrOccs], [Duration])"+
                                "VALUES (@NodeTag,@NodeRef,@Action,@TriggerOp, @TriggerVal, @NrOccs, @Duration)";
                                
      m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
      m_dbCommand.Parameters.Add("@NodeRef", OleDbType.Integer);
      m_dbCommand.Parameters.Add("@Action", OleDbType.BSTR);
      m_dbCommand.Parameters.Add("@TriggerOp", OleDbType.BSTR);
      m_dbCommand.Parameters.Add("@TriggerVal", OleDbType.Single);
      m_dbCommand.Parameters.Add("@NrOccs", OleDbType.Single);
      m_dbCommand.Parameters.Add("@Duration", OleDbType.Single);
      m_dbCommand.Prepare();

    }
    /// <summary>
    /// Returns true for ignored lines, for rows skipped because they have no node reference, and
    /// for stored rows.
    /// </summary>
    public override bool InterpretSimulatorDataLine( string strLine, int? nStreamNum = null)
    {
      bool bRet = true;
      string strField = "";
      StringArrayList rgFields = null;
      int nTag = 0;
      int nRef = 0;
      string strAction = "";
      string strTriggerOp = "";
      float fTriggerVal = 0;
      float fNrOccs = 0;
      float fDuration = 0;

      try
      {
        // The command is prepared lazily, on the first call.
        if (m_dbCommand == null)
        {
          PrepareDBCommand();
        }
        if(false == m_bDataStarted)
        {
          m_bDataStarted = (-1 != strLine.IndexOf("----------------"));
        }
        else if (-1 != strLine.IndexOf('|'))
        {
          rgFields = Utils.ExtractDelimitedStrings(strLine, '|');
          // A wrong field count throws, and the catch below turns it into a false return with no
          // insert.
          if (rgFields.Count != 5)
          {
            CustomExceptions.ThrowInvalidNumberOfFieldsException(5, (int)m_nStreamNum, strLine);
          }

          for (int nFieldIdx = 0; nFieldIdx < rgFields.Count; nFieldIdx++)
          {
            strField = rgFields[nFieldIdx];
            if (nFieldIdx == 0)
            {
              // A node field without a bracketed reference ends the call early, returning true
              // without storing the row.
              if(ExtractBracketedNodeTagAndRef(strField, out nTag, out nRef) == false && nRef == 0)
                return bRet;
            }
            else if (nFieldIdx == 1)
            {
              strAction = strField;
            }
            else if (nFieldIdx == 2)
            {
              // The trigger field is an operator and a value separated by spaces, e.g. "> 80%"
              // gives op ">" and value 80 after the trailing '%' is trimmed.
              StringArrayList strOperLimit = Utils.ExtractDelimitedStrings(strField, ' ', true);
              // If the trigger field has no space, index 1 does not exist, so the row throws and
              // is dropped.
              strTriggerOp = strOperLimit[0];
              fTriggerVal = Utils.FastParseFloat(strOperLimit[1].TrimEnd('%'));
            }
            else if (nFieldIdx == 3)
            {
              // The occurrence count is parsed and stored as a float to match the Single NrOccs
              // parameter.
              fNrOccs = Utils.FastParseFloat(strField);
            }
            else if (nFieldIdx == 4)
            {
              fDuration = Utils.FastParseFloat(strField);
            }
          }

          // All seven values come from the current line only; nothing carries over from earlier
          // rows except the prepared command.
          m_dbCommand.Parameters[0].Value = nTag;
          m_dbCommand.Parameters[1].Value = nRef;
          m_dbCommand.Parameters[2].Value = strAction;
          m_dbCommand.Parameters[3].Value = strTriggerOp;
          m_dbCommand.Parameters[4].Value = fTriggerVal;
          m_dbCommand.Parameters[5].Value = fNrOccs;
          m_dbCommand.Parameters[6].Value = fDuration;
          m_dbCommand.ExecuteNonQuery();

        }
     }
      catch (Exception ex)
      {
        // The error is written only when error tracing is enabled; the false return happens either
        // way.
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
