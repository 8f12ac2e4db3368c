/*
 * Parses a simulator's material balance log one text line at a time and writes it to three tables
 * through prepared OLE DB insert commands. Header lines come first and build a dictionary of
 * source/destination columns keyed by column number, filling source, branch, destination and node
 * in turn. The mapping row for a column is inserted when its SubNet ID is read. A line containing
 * "Rec Nr" switches the parser into data mode, after which each pipe-delimited line yields one
 * detail row plus node volume rows. The commands are prepared lazily on the first line, and the
 * record counter, data flag and dictionary persist across calls.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
  public class ResultsMaterialBalanceLog:ResultsBase
  {
    /// <summary>
    /// Stays false while header lines are read; the "Rec Nr" line sets it and nothing resets it, so
    /// every later line is treated as data.
    /// </summary>
    protected bool m_bDataStarted = false;
    /// <summary>
    /// Record number shared by the detail row and the node rows of one data line, starting at 1.
    /// </summary>
    protected int m_nRecId = 1;

    /// <summary>
    /// Next id handed out per STREAM ORIGIN column; with the counter at 1, fields 1, 2 and 3 get
    /// ids 1, 2 and 3, which is why later header lines can look items up by field index.
    /// </summary>
    protected int m_nSrcDestId = 1;
    protected OleDbCommand m_dbLogDetailsCommand;
    protected OleDbCommand m_dbLogNodeDataCommand;

    /// <summary>
    /// Items are changed in place through this map, and each item's LastRecordedFlow remembers the
    /// last volume written for it.
    /// </summary>
    private Dictionary<int,ResultsMaterialBalanceLogItem> m_dictSrcDest = new Dictionary<int, ResultsMaterialBalanceLogItem>();
    
    public ResultsMaterialBalanceLog()
    {
      // Sets the stream number this results reader handles.
      m_nStreamNum = SimStreams.Nums.eMaterialBalanceLog;
    }

    /// <summary>
    /// Releases the two commands created here before calling the base Dispose.
    /// </summary>
    public override void Dispose()
    {
      if (m_dbLogDetailsCommand != null)
      {
        m_dbLogDetailsCommand.Dispose();
      }
      if (m_dbLogNodeDataCommand != null)
      {
        m_dbLogNodeDataCommand.Dispose();
      }
      base.Dispose();
    }
    protected override void PrepareDBCommand()
    {
      // The base call provides m_dbCommand; its parameters are later filled by index, so the Add
      // order must match the column list.
      base.PrepareDBCommand();
      m_dbCommand.CommandText = "INSERT INTO ResultsMaterialBalanceLog  " + "([SourceDestId],[BranchId],[NodeId],[Source],[Destination])" +
                                "VALUES (@SourceDestId, @BranchId, @NodeId, @Source, @Destination);";
      m_dbCommand.Parameters.Add("@SourceDestId", OleDbType.Integer);
      m_dbCommand.Parameters.Add("@BranchId", OleDbType.Integer);
      m_dbCommand.Parameters.Add("@NodeId", OleDbType.Integer);
      m_dbCommand.Parameters.Add("@Source", OleDbType.BSTR);
      m_dbCommand.Parameters.Add("@Destination", OleDbType.BSTR);
      m_dbCommand.Prepare();

      // The extra commands use the manager's connection and transaction, so all three inserts
      // belong to the same transaction.
      m_dbLogDetailsCommand = new OleDbCommand();
      m_dbLogDetailsCommand.Connection = m_Manager.DBConnection;
      m_dbLogDetailsCommand.Transaction = m_Manager.DBTransaction;
      m_dbLogDetailsCommand.CommandText = "INSERT INTO ResultsMaterialBalanceLogDetail  (" +
                                          "[RecordNum],[Time],[EventId],[Status],[Description]) " +
                                          "VALUES (@RecordNum, @Time, @EventId, @Status, @Description);";
      m_dbLogDetailsCommand.Parameters.Add("@RecordNum", OleDbType.Integer);
      m_dbLogDetailsCommand.Parameters.Add("@Time", OleDbType.Single);
      m_dbLogDetailsCommand.Parameters.Add("@EventId", OleDbType.Integer);
      m_dbLogDetailsCommand.Parameters.Add("@Status", OleDbType.SmallInt);
      m_dbLogDetailsCommand.Parameters.Add("@Description", OleDbType.BSTR);
      m_dbLogDetailsCommand.Prepare();

      m_dbLogNodeDataCommand = new OleDbCommand();
      m_dbLogNodeDataCommand.Connection = m_Manager.DBConnection;
      m_dbLogNodeDataCommand.Transaction = m_Manager.DBTransaction;
      m_dbLogNodeDataCommand.CommandText = "INSERT INTO ResultsMaterialBalanceLogNodeData " +
                                           "([SourceDestID], [RecordNum], [Volume]) " +
                                           "VALUES (@SourceDestID, @RecordNum, @Volume);";
      m_dbLogNodeDataCommand.Parameters.Add("@SourceDestID", OleDbType.Integer);
      m_dbLogNodeDataCommand.Parameters.Add("@RecordNum", OleDbType.Integer);
      m_dbLogNodeDataCommand.Parameters.Add("@Volume", OleDbType.Single);
      m_dbLogNodeDataCommand.Prepare();

    }

    public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
    {
      bool bRet = true;
      StringArrayList rgFields = null;
      string strField = "";
      ResultsMaterialBalanceLogItem item = new ResultsMaterialBalanceLogItem();
      float fTime = 0;
      int nEventId = 0;
      int nLocId = 0;
      byte nStatus = 0;
      string strDescription = "";
      float fValue = 0;

      try
      {
        // Commands are built when the first line arrives, so the manager's connection and
        // transaction must already exist by then.
        if (m_dbCommand == null)
        {
          PrepareDBCommand();
        }
        if (!string.IsNullOrWhiteSpace(strLine))
        {

          if (false == m_bDataStarted)
          {
            if (strLine.Contains("STREAM ORIGIN"))
            {
              rgFields = Utils.ExtractDelimitedStrings(strLine, '|');
              // Starts at index 1, skipping the first field; an id already in the map is left
              // unchanged, but the counter still advances.
              for (int i = 1; i < rgFields.Count; i++)
              {
                item = new ResultsMaterialBalanceLogItem();
                if(m_dictSrcDest.ContainsKey(m_nSrcDestId) == false)
                {
                  item.SrcDestId = m_nSrcDestId;
                  item.Source = rgFields[i];
                  m_dictSrcDest.Add(m_nSrcDestId,item);
                }
                m_nSrcDestId++;
              }
            }

            else if (strLine.Contains("Branch ID"))
            {
              int BranchId = 0;
              rgFields = Utils.ExtractDelimitedStrings(strLine, '|');
              for (int i = 1; i < rgFields.Count; i++)
              {
                if(m_dictSrcDest.ContainsKey(i))
                {
                  item = m_dictSrcDest[i];
                  // BranchId is stored only when ExtractData reports success for the "Branch ID"
                  // label.
                  if (Utils.ExtractData(rgFields[i], "Branch ID", "", ref BranchId) == true)
                  {
                    item.BranchId = BranchId;
                    m_dictSrcDest[i] = item;
                  }
                }
              }
            }

            else if (strLine.Contains("STREAM DESTIN"))
            {
              rgFields = Utils.ExtractDelimitedStrings(strLine, '|');

              for (int i = 1; i < rgFields.Count; i++)
              {

                if (m_dictSrcDest.ContainsKey(i))
                {
                  item = m_dictSrcDest[i];
                  item.Destination = rgFields[i];
                  m_dictSrcDest[i] = item;
                }
              }
            }

            else if (strLine.Contains("SubNet ID"))
            {
              int nSubnetId = 0;
              rgFields = Utils.ExtractDelimitedStrings(strLine, '|');
              for (int i = 1; i < rgFields.Count; i++)
              {
                if (m_dictSrcDest.ContainsKey(i))
                {
                  item = m_dictSrcDest[i];
                  // The SubNet ID line completes a column's header data: once the node id is set,
                  // the mapping row is inserted here with whatever Source, BranchId and
                  // Destination the item holds at that moment.
                  if (Utils.ExtractData(rgFields[i], "SubNet ID", "", ref nSubnetId) == true)
                  {
                    item.NodeId = nSubnetId;
                    m_dictSrcDest[i] = item;

                    m_dbCommand.Parameters[0].Value = m_dictSrcDest[i].SrcDestId;
                    m_dbCommand.Parameters[1].Value = m_dictSrcDest[i].BranchId;
                    m_dbCommand.Parameters[2].Value = m_dictSrcDest[i].NodeId;
                    m_dbCommand.Parameters[3].Value = m_dictSrcDest[i].Source;
                    m_dbCommand.Parameters[4].Value = m_dictSrcDest[i].Destination;
                    m_dbCommand.ExecuteNonQuery();
                  }
                }
              }
            }

            else if (strLine.Contains("Rec Nr"))
            {
              // Only the mode changes; the "Rec Nr" line itself writes nothing.
              m_bDataStarted = true;
            }
          }
          else if (-1 != strLine.IndexOf('|'))
          {
            // In data mode, lines without a pipe are ignored and do not advance the record number.
            rgFields = Utils.ExtractDelimitedStrings(strLine, '|');

            // Fields 2 to 5 hold time, event id, status and description in that order; the detail
            // row is inserted on field 5, so the earlier cases must have run first.
            for (int nFieldIdx = 2; nFieldIdx < 6; nFieldIdx++)
            {
              strField = rgFields[nFieldIdx];
              switch (nFieldIdx)
              {
                case 1:
                  continue;
                case 2:
                  fTime = Utils.FastParseFloat(strField);
                  continue;
                case 3:
                  nEventId = Utils.FastParseInt(strField);
                  continue;
                case 4:
                  // A blank status leaves nStatus at 0; otherwise the number read for the "S"
                  // label is cast to byte, keeping only its low 8 bits (300 becomes 44).
                  if (!string.IsNullOrWhiteSpace(strField))
                  {
                    if (Utils.ExtractData(strField, "S", "", ref nLocId) == true)
                    {
                      nStatus = (byte) nLocId;
                    }
                  }
                  continue;
                case 5:
                  strDescription = strField;
                  m_dbLogDetailsCommand.Parameters[0].Value = m_nRecId;
                  m_dbLogDetailsCommand.Parameters[1].Value = fTime;
                  m_dbLogDetailsCommand.Parameters[2].Value = nEventId;
                  m_dbLogDetailsCommand.Parameters[3].Value = nStatus;
                  m_dbLogDetailsCommand.Parameters[4].Value = strDescription;
                  m_dbLogDetailsCommand.ExecuteNonQuery();
                  continue;
              }
            }

            // Fields from index 6 on carry one volume per mapping, with nSrcDestId = i - 5: field
            // 6 maps to id 1 and field 8 to id 3.
            for (int i = 6; i < rgFields.Count; i++)
            {
              int nSrcDestId = i - 5;
              strField = rgFields[i];
              if (m_dictSrcDest.ContainsKey(nSrcDestId))
              {
                fValue = Utils.FastParseFloat(strField);
                ResultsMaterialBalanceLogItem itemData = m_dictSrcDest[nSrcDestId];
                if(itemData == null)
                {
                  continue;
                }
                // A volume equal to the last one written for that mapping is skipped, so only
                // changes are stored; the value is written when LastRecordedFlow has no value yet.
                if (itemData.LastRecordedFlow.HasValue && (itemData.LastRecordedFlow == fValue))
                {
                  continue;
                }

                m_dbLogNodeDataCommand.Parameters[0].Value = m_dictSrcDest[nSrcDestId].SrcDestId;
                m_dbLogNodeDataCommand.Parameters[1].Value = m_nRecId;
                m_dbLogNodeDataCommand.Parameters[2].Value = fValue;
                m_dbLogNodeDataCommand.ExecuteNonQuery();
                // Set only after the insert returns, so a failed insert leaves the previous value
                // in place.
                itemData.LastRecordedFlow = fValue;
              }
            }
            // Advanced even when every volume was skipped, so record numbers stay one per data
            // line.
            m_nRecId++;
          }
        }
      }
      catch (Exception ex)
      {
        // Any exception stops processing of the rest of the line, is traced when error tracing is
        // on, and shows to the caller only through the false return; rows already inserted for
        // this line are not undone here.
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
