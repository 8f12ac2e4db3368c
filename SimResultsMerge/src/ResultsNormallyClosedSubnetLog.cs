using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;

namespace SimResultsMerge
{
	/// <summary>
	/// SimResultsMerge for NormallyClosedSubnetLog.out (489)
	/// </summary>
  class ResultsNormallyClosedSubnetLog : BaseStream
  {
    protected List<string> strListStreamContent;
    protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eTaroNormallyClosedSubnetLog;

    public ResultsNormallyClosedSubnetLog() : base()
		{
      strListStreamContent = new List<string>();			// Initialise the array generic list in which to store our strings
		}
		public override void Dispose()
		{
			base.Dispose();
		}
		/// <summary>
		/// Every line, header or data, is stored unchanged from every file, so nothing is
		/// renumbered and headers repeat per file.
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
		/// Lines are written back in the order they were received.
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
