/*
 * Merges flaring summary rows from several result files into one table. Header lines (those
 * holding "Sim Nr |" or "-------|") and data rows are both kept unchanged while the first file is
 * read; later files give data rows only, with their simulation number shifted by an offset taken
 * from two shared globals. Export writes every header and then every row, in the order they
 * arrived.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;

namespace SimResultsMerge
{
  /// <summary>
  /// SimResultsMerge for ResSummaryofFaringAcrosstheRunning.txt (509)
  /// </summary>
  class ResultsFlaringSummary : BaseStream
  {
    protected List<string> m_strLines = new List<string>();
    protected List<string> m_strListHeaders = new List<string>();
    protected int m_iCurrentSim;

    public ResultsFlaringSummary()
      : base()
    {
    }
    public override bool ProcessLine(string strLine, BaseStream.Mode mode)
    {
      // The offset is the merged-simulation count minus this file's run count, e.g. 100 − 36 = 64;
      // it is worked out again on every call.
      int iAdjustSimNumberBy = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

      // We have data rows of the form 
      // 'Sim Nr |Currently Installed Global Flaring              Maximum Global Flaring'
      //          000001 1453.49 Mscf/day (14:30:00) 17/03/11      1479.62 Mscf/day (13:00:00) 18/03/11
      //          000064 1453.49 Mscf/day (14:30:00) 17/03/11      1479.62 Mscf/day (13:00:00) 18/03/11
      try
      {
        if (strLine.IndexOf("Sim Nr |") != -1 || strLine.IndexOf("-------|") != -1)
        {
          if (mode == BaseStream.Mode.PROCESSFIRSTFILE)
            m_strListHeaders.Add(strLine);
        }
        else
        {
          if (mode == BaseStream.Mode.PROCESSFIRSTFILE)
          {
            m_strLines.Add(strLine);
          }
          else
          {
            // Characters 5 to 11 hold the original simulation number, and everything from index 12
            // on is kept as it is; e.g. a parsed 1 plus offset 64 is written as 65, right-aligned
            // in six places. A line shorter than 12 characters throws and is reported as failed.
            int nSimNum = Utils.FastParseInt(strLine.Substring(5, 7)) + iAdjustSimNumberBy;
            // Substring(12) to remove sim nr field
					  m_strLines.Add(string.Format(" 508:{0,6} {1}", nSimNum, strLine.Substring(12)));
          }
        }
      }
      catch (Exception e)
      {
          MainForm.WriteBatchManagerLogMessage(e);
          if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
        return (false);
      }
      return (true);
    }

    public override void Export(StreamWriter swOutfile)
    {
      try
      {
        foreach (string strHeaders in m_strListHeaders)
          swOutfile.WriteLine(strHeaders);

        foreach (string strData in m_strLines)
          swOutfile.WriteLine(strData);
      }
      catch (Exception e)
      {
        MainForm.WriteBatchManagerLogMessage(e);
        if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
      }
    }
  }
}
