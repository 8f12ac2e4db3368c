/*
 * Merges operations cost rows from several result files, keyed by each row's first field, with the
 * row's remaining numbers held in a queue. The first file's rows create the entries, and each
 * later row is folded in value by value through MergeMethods.MeanCalculation. Export writes each
 * key followed by its values.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Linq;

using System.Diagnostics;
using System.Collections.Generic;

namespace SimResultsMerge
{
  /// <summary>
  /// SimResultsMerge for EstAvgOperationsCostSummary.out (505)
  /// </summary>
  class ResultsOpCostEstimates : BaseStream
  {
    protected Dictionary<string, Queue<double>> m_dictOpCost = new Dictionary<string, Queue<double>>();

    public ResultsOpCostEstimates()
      : base()
    {
    }
    public override bool ProcessLine(string strLine, BaseStream.Mode mode)
    {
      int iAdjustSimNumberBy = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
      int NumberOfSimulationRuns = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

      // We have data rows of the form 'Sink (OP)|       3103.|        849.|          0.|          0.|        333.|       4286.|'
      try
      {
        List<string> strTokens = Utils.ExtractDelimitedStrings(strLine, '|', false, false);
        string strKey = strTokens[0];
        // The parse is lazy and runs again on each foreach over it; e.g. 'Sink (OP)|  3103.|
        // 849.' gives the key 'Sink (OP)' and the values 3103 and 849.
        IEnumerable<double> enumerThis = strTokens.Skip(1).Select(x => Utils.FastParseDouble(x));

        // Use our dictionary instead
        if (mode == BaseStream.Mode.PROCESSFIRSTFILE)
        {
          m_dictOpCost.Add(strKey, new Queue<double>());
          foreach (double dThis in enumerThis)
          {
            m_dictOpCost[strKey].Enqueue(dThis);
          }
        }
        else
        {
          // Dequeue, adjust, requeue
          foreach (double dThis in enumerThis)
          {
            // Each new value takes the stored front value, merges with it and goes to the back, so
            // a row with as many values as the queue leaves it in its first order; an unknown key
            // throws and fails the line.
            m_dictOpCost[strKey].Enqueue(MergeMethods.MeanCalculation(m_dictOpCost[strKey].Dequeue(), dThis, iAdjustSimNumberBy, NumberOfSimulationRuns));
          }
        }
      }
      catch (Exception e)
      {
        if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
        return (false);
      }
      return (true);
    }

    public override void Export(StreamWriter swOutfile)
    {
      try
      {
        // Retrieve the dictionary items
        foreach (string strKey in m_dictOpCost.Keys)
        {
          // Get the next item
          swOutfile.Write(strKey);
          while (m_dictOpCost[strKey].Count > 0)
          {
            // The loop drains the queue, so the values are written only once.
            swOutfile.Write("|{0, 9}", Utils.SafeString(m_dictOpCost[strKey].Dequeue(), 9, "F0"));
          }
          swOutfile.WriteLine();
        }
      }
      catch (Exception e)
      {
        if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
      }
    }
  }
}
