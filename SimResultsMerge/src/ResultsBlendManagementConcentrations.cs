using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;

namespace SimResultsMerge
{
	/// <summary>
	/// SimResultsMerge for ResBlendManagementConcentrations.out (500)
	/// </summary>
    class ResultsBlendManagementConcentrations : BaseStream
    {
      protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eTaroBlendManagementConcentrations;

      protected List<string> strListOutput = new List<string>();        // This really doesn't need to be a Queue

      public ResultsBlendManagementConcentrations()
        : base()
		{
		}
		/// <summary>
		/// Only header lines from the first file are kept. Every data row gets iAdjustSimNumberBy
		/// added to its simulation column.
		/// </summary>
		public override bool ProcessLine(string strLine, BaseStream.Mode mode)
		{
			// This is the number of runs merged before this batch, so a batch's run 1 follows on
			// from the runs already merged; for example 64 merged so far and 32 in this batch
			// gives an offset of 32.
			int iAdjustSimNumberBy = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
			try
			{
        // strip off the header
        if (strLine.IndexOf("Blend Man") != -1 || strLine.IndexOf("---------") != -1 || strLine.IndexOf("| Cycle |") != -1)
				{
					if (mode == BaseStream.Mode.PROCESSFIRSTFILE)
						strListOutput.Add(strLine);
				}
				else
				{
          // We have data rows of the form '000037|     0|    57|  24875.8|        -|        -| 10481.5|       201*|'
          // We need to (a) parsed delimited strings from the row and (b) add iAdjustSimNumberBy to the originla sim number (column 2)
          List<string> strTokens = Utils.ExtractDelimitedStrings(strLine, '|', false, false);

          // Adjust the simulation numbers
          strTokens[2] = (string.Format("{0, 6} ", (Utils.FastParseInt(strTokens[2]) + iAdjustSimNumberBy)));

          // Rebuild the string (excl. 1st string i.e. row num)
          string strRebuilt = strTokens[0];
          // Rejoining with "|" keeps the other columns as they were parsed.
          for (int i = 1; i < strTokens.Count; i++)
          {
            strRebuilt += "|" + strTokens[i];
          }
          strListOutput.Add(strRebuilt);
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
              foreach (string strLine in strListOutput)
              {
                swOutfile.WriteLine(strLine);
			}
			}
			catch (Exception e)
			{
				if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
			}
		}
	};


	/// <summary>
	/// SimResultsMerge for ResBlendManagementExportRates.out (501)
	/// </summary>
    class ResultsBlendManagementExportRates : BaseStream
    {
      protected List<string> strListOutput = new List<string>();        // This really doesn't need to be a Queue

      public ResultsBlendManagementExportRates()
        : base()
		{
		}
		/// <summary>
		/// Same rules as the concentrations stream: headers from the first file only, and each data
		/// row's simulation column shifted by the runs already merged.
		/// </summary>
		public override bool ProcessLine(string strLine, BaseStream.Mode mode)
		{
			int iAdjustSimNumberBy = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
			try
			{
        // strip off the header
        if (strLine.IndexOf("Blend Man") != -1 || strLine.IndexOf("---------") != -1 || strLine.IndexOf("| Cycle |") != -1)
				{
					if (mode == BaseStream.Mode.PROCESSFIRSTFILE)
						strListOutput.Add(strLine);
				}
				else
				{
          // We have data rows of the form '000037|     0|    57|  24875.8|        -|        -| 10481.5|       201*|'
          // We need to (a) parsed delimited strings from the row and (b) add iAdjustSimNumberBy to the originla sim number (column 2)
          List<string> strTokens = Utils.ExtractDelimitedStrings(strLine, '|', false, false);

          // Adjust the simulation numbers
          strTokens[2] = (string.Format("{0, 6} ", (Utils.FastParseInt(strTokens[2]) + iAdjustSimNumberBy)));

          // Rebuild the string (excl. 1st string i.e. row num)
          string strRebuilt = strTokens[0];
          for (int i = 1; i < strTokens.Count; i++)
          {
            strRebuilt += "|" + strTokens[i];
          }
          strListOutput.Add(strRebuilt);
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
              foreach (string strLine in strListOutput)
              {
                swOutfile.WriteLine(strLine);
			}
			}
			catch (Exception e)
			{
				if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
			}
		}
	}

    /// <summary>
    /// SimResultsMerge for ResBlendManagementOperationsLog.out (502)
    /// </summary>
    class ResultsBlendManagementOperationsLog : BaseStream
    {
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eTaroResBMOOperationsLog;
        protected List<string> strListStreamContent;

        public ResultsBlendManagementOperationsLog()
            : base()
        {
            strListStreamContent = new List<string>();			// Initialise the generic list in which to store our strings
        }
        public override void Dispose()
        {
            base.Dispose();
        }
        /// <summary>
        /// Every line from every file is stored unchanged and written out in arrival order.
        /// </summary>
        public override bool ProcessLine(string strLine, BaseStream.Mode mode)
        {
            bool bRetCode = true;

            try
            {
                // Assume (for now) that this particular file type only comes out as a single simulation .. print it out
                strListStreamContent.Add(strLine);
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
                bRetCode = false;
            }
            return (bRetCode);
        }

        public override void Export(StreamWriter swOutfile)
        {
            try
            {
                if (swOutfile != null)
                {
                    foreach (string strLine in strListStreamContent)
                        swOutfile.WriteLine(strLine);
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
            }
        }

    }

}
