using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;

namespace SimResultsMerge
{
	/// <summary>
	/// SimResultsMerge for RateManagementOperationsLog.out (490)
	/// </summary>
  class ResultsRateManagementOperationsLog : BaseStream
  {
    protected List<string> strListStreamContent;
    protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eTaroRateManagementOperationsLog;

    public ResultsRateManagementOperationsLog()
      : base()
		{
      strListStreamContent = new List<string>();			// Initialise the generic list in which to store our strings
		}
		public override void Dispose()
		{
			base.Dispose();
		}
		/// <summary>
		/// Every line from every file is stored as it is, with no header filtering or renumbering.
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

		/// <summary>
		/// Lines are written in arrival order, so the output is the plain concatenation of the
		/// input files.
		/// </summary>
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
