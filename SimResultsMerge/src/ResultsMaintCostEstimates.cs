/*
 * Combines cost summary tables from several result files into one. ResultsMaintCostEstimates keeps
 * name/value rows in a queue in the first file's order. ResultsGroupMaintCost keeps two numeric
 * columns per row in a dictionary keyed by the row's first field. In both, the first file's rows
 * set the stored values, and each row of a later file is folded into its stored value by
 * MergeMethods.MeanCalculation with the simulation offset and this file's run count. Export writes
 * the merged values as integers.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;

namespace SimResultsMerge
{
	/// <summary>
	/// SimResultsMerge for EstAvgMaintenanceCostSummary.out (504)
	/// </summary>

	class ResultsmaintCostEstimatesItem
	{
        public string Name { get { return m_strName; } set { m_strName = value; } }
        public double Value { get { return m_dValue; } set { m_dValue = value; } }

        protected string m_strName = "";
        protected double m_dValue = 0;
	}

    class ResultsMaintCostEstimates : BaseStream
    {
      /// <summary>
      /// Rows are matched by position, not by name, so every later file must give its data rows in
      /// the same order and number as the first file.
      /// </summary>
      protected Queue<ResultsmaintCostEstimatesItem> m_queueMaintCostEstimates = new Queue<ResultsmaintCostEstimatesItem>();
      protected List<string> m_strListHeaders = new List<string>();

      public ResultsMaintCostEstimates()
        : base()
		{
		}
		public override bool ProcessLine(string strLine, BaseStream.Mode mode)
		{
			int iAdjustSimNumberBy = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
      int NumberOfSimulationRuns = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

			try
			{
        // Either we have a header or some delimited data
        if (strLine.IndexOf('|') == -1)
				{
					// Lines with no '|' count as headers, and only the first file's copies are
					// kept, so the headers are written once.
					if (mode == BaseStream.Mode.PROCESSFIRSTFILE)
            m_strListHeaders.Add(strLine);
				}
				else
				{
          // We have data rows of the form 'Oil group maintenance planning summary       |    400146'
          // (No actual sim number so we don't need to do any adjusting here)

          List<string> strTokens = Utils.ExtractDelimitedStrings(strLine, '|', false, false);
          ResultsmaintCostEstimatesItem maintCostEstimatesItem = new ResultsmaintCostEstimatesItem();
          maintCostEstimatesItem.Name = strTokens[0];
          maintCostEstimatesItem.Value = Utils.FastParseDouble(strTokens[1]);

          if (mode == BaseStream.Mode.PROCESSFIRSTFILE)
          {
            m_queueMaintCostEstimates.Enqueue(maintCostEstimatesItem);
          }
          else
          {
            // Dequeue, adjust, requeue
            ResultsmaintCostEstimatesItem rItem = m_queueMaintCostEstimates.Dequeue();
            // The front item is taken off, merged with the later row's value and put back at the
            // end, so after a whole file the queue is in its first order again. The later row's
            // name is not used. If a later file has more data rows than the first, Dequeue on the
            // empty queue throws and the line is reported as failed.
            rItem.Value = MergeMethods.MeanCalculation(rItem.Value, maintCostEstimatesItem.Value, iAdjustSimNumberBy, NumberOfSimulationRuns);
            m_queueMaintCostEstimates.Enqueue(rItem);
          }
          
				}
			}
			catch (Exception e)
			{
        MainForm.WriteBatchManagerLogMessage(e);
				if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
				return(false);
			}
			return(true);
		}

		public override void Export(StreamWriter swOutfile)
		{
			try
			{
              // Export drains the queue, so a second call writes only the headers. Each value is
              // cast to int, which drops the fraction (400146.7 becomes 400146), and is
              // right-aligned in eleven places after the name.
              foreach (string strLine in m_strListHeaders)
                swOutfile.WriteLine(strLine);

                // Retrieve the aggregated data from the queue !
                while (m_queueMaintCostEstimates.Count > 0)
                {
                  // Get the next item
                  ResultsmaintCostEstimatesItem itm = m_queueMaintCostEstimates.Dequeue();
                  // and write it out :-
                  swOutfile.WriteLine(itm.Name + string.Format("|{0, 11}", (int)itm.Value) );
                }
			}
			catch (Exception e)
			{
                MainForm.WriteBatchManagerLogMessage(e);
				if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
			}
		}
	}

	/// <summary>
	/// SimResultsMerge for GroupMaintenancePlanningSummary.out
	/// </summary>

        class ResultsGroupMaintCostItem
        {
            /// <summary>
            /// The second and third fields of a row; both are merged, but only Col1 is written by
            /// Export.
            /// </summary>
            private double m_dCol1;
            private double m_dCol2;

            public double Col1 { get { return m_dCol1; } set { m_dCol1 = value; } }
            public double Col2 { get { return m_dCol2; } set { m_dCol2 = value; } }
        }

        class ResultsGroupMaintCost : BaseStream
        {
            /// <summary>
            /// Keyed by the row's first field. There is no header filter, so every line is parsed
            /// as a data row.
            /// </summary>
            protected Dictionary<string, ResultsGroupMaintCostItem> m_dictGroupMaintCost = null;

        public ResultsGroupMaintCost()
        {		
            try
            {
                m_dictGroupMaintCost = new Dictionary<string, ResultsGroupMaintCostItem>();
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
            }
		}
		public override bool ProcessLine(string strLine, BaseStream.Mode mode)
		{
			int iAdjustSimNumberBy = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int NumberOfSimulationRuns = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
      
			try
			{
                // We have data rows of the form '00001|       5.4

                List<string> strTokens = Utils.ExtractDelimitedStrings(strLine, '|', false, false);

                // First column is our string 'key'
                string strKey = strTokens[0];
                // Second and third is the value
                ResultsGroupMaintCostItem groupCostItem = new ResultsGroupMaintCostItem();
                groupCostItem.Col1 = Utils.FastParseDouble(strTokens[1]);
                groupCostItem.Col2 = Utils.FastParseDouble(strTokens[2]);

                if (mode == BaseStream.Mode.PROCESSFIRSTFILE)
                {
                    // A key seen twice in the first file makes Add throw, and that line is
                    // reported as failed; in later files, a key not in the first file throws
                    // KeyNotFoundException in the same way.
                    m_dictGroupMaintCost.Add(strKey, groupCostItem);
                }
                else
                {
                    // Adjust the stored values
                    m_dictGroupMaintCost[strKey].Col1 = MergeMethods.MeanCalculation(m_dictGroupMaintCost[strKey].Col1, groupCostItem.Col1, iAdjustSimNumberBy, NumberOfSimulationRuns);
                    m_dictGroupMaintCost[strKey].Col2 = MergeMethods.MeanCalculation(m_dictGroupMaintCost[strKey].Col2, groupCostItem.Col2, iAdjustSimNumberBy, NumberOfSimulationRuns);
                }
			}
			catch (Exception e)
			{
				if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
				return(false);
			}
			return(true);
		}

        public override void Export(StreamWriter swOutfile)
        {
            try
            {
                foreach (string strKey in m_dictGroupMaintCost.Keys)
                {
                    ResultsGroupMaintCostItem groupCostItem = m_dictGroupMaintCost[strKey];
                    // Col1 is rounded by adding 0.5 and truncating (5.4 gives 5, 5.5 gives 6) and
                    // is printed before a literal '.'; the third column is padded blanks.
                    swOutfile.WriteLine(string.Format("{0, 35}|{1, 14}.       |{2, 12}", 
                        strKey, ((int)(groupCostItem.Col1 + 0.5)), " ")); //Some integer values had a floating point 0 added giving the impression of a floating point number.
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
            }
        }

    };
}
