/*
 * Splits a subnet availability and utilisation log into one temporary file per simulation and
 * joins the files again, renumbered. Each 'AVAILABILITY for Iteration' line starts a block keyed
 * by its iteration number plus Global_nThisINITSCNumber − 1, and it and the lines after it go to
 * that key's temp file. Export reads the files back in ascending key order, writes the renumbered
 * text, then closes and deletes each file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;

namespace SimResultsMerge
{
  /// <summary>
  /// SimResultsMerge for SubnetAvailability_Utilization_log.out_00001 (491)
  /// </summary>
  class ResultsSubnetAvailabilityAndUtilization : BaseStream
  {
    protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eTaroResSubnetAvailabilityUtilizationLog;

    /// <summary>
    /// Sorted so that Export writes the blocks in key order whatever order they were read in; the
    /// path dictionary lets the files be deleted afterwards.
    /// </summary>
    protected SortedDictionary<int, FileStream> m_dictCycleStreams;
    protected Dictionary<int, string> m_dictTempFilePath;

    /// <summary>
    /// Key of the block now being copied; it is kept between calls, so the lines after a marker
    /// line go to the same file.
    /// </summary>
    protected int m_nIndexSimNumberPlusINITSC;
    /// <summary>
    /// Set once for the object's lifetime, so only the lines before the very first marker line are
    /// dropped.
    /// </summary>
    protected bool m_bDataStarted;

    public ResultsSubnetAvailabilityAndUtilization()
      : base()
    {
      m_dictCycleStreams = new SortedDictionary<int, FileStream>();
      m_dictTempFilePath = new Dictionary<int, string>();
    }
    public override void Dispose()
    {
      ReleaseTempFiles(m_dictCycleStreams, m_dictTempFilePath);
      base.Dispose();
    }
    public override bool ProcessLine(string strLine, BaseStream.Mode mode)
    {
      bool bRetCode = true;
      string strSimNum = "";
      int nSimNum = 0;
      string strTempFileName = "";
      byte[] dataLine = null;
      try
      {
        if (strLine.Contains("AVAILABILITY for Iteration"))
        {
          if (!Utils.ExtractData(strLine, "AVAILABILITY for Iteration", " ", false, ref strSimNum))
          {
            throw new Exception("Failed to obtain simulation number for Subnet Availability and Utilization log line=" + strLine);
          }

          // A missing or non-numeric number throws, so the line is reported as failed and not
          // copied; e.g. iteration 3 with Global_nThisINITSCNumber 61 gives key 63.
          nSimNum = Int32.Parse(strSimNum);
          // Get or generate a new filestream for this simulation run
          m_nIndexSimNumberPlusINITSC = nSimNum + (ResultsSpreadSheet.Global_nThisINITSCNumber - 1);

          // Only the first marker line gets ten ' 491:' line prefixes, which leave a gap before
          // the merged data.
          if (!m_bDataStarted)
          {
            // This is the start of the the part of the file we are about to merge - add some blank lines
            // for formatting reasons
            for (int index = 0; index < 10; index++)
            {
              strLine = " 491:\r\n" + strLine;
            }
            m_bDataStarted = true;
          }

          // A key seen again reuses its open temp file, so both blocks end up in the same file.
          if (!m_dictCycleStreams.ContainsKey(m_nIndexSimNumberPlusINITSC))
          {
            strTempFileName = Utils.CreateTempFileWithExtension(".tmp");
            m_dictCycleStreams.Add(m_nIndexSimNumberPlusINITSC, new FileStream(strTempFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite));
            m_dictTempFilePath.Add(m_nIndexSimNumberPlusINITSC, strTempFileName);
          }
        }

        if (m_bDataStarted)
        {
          // write the current line, plus CRLF to the corresponding stream
          dataLine = Utils.StrToByteArray(strLine + "\r\n");
          if (m_dictCycleStreams[m_nIndexSimNumberPlusINITSC] != null)
          {
            m_dictCycleStreams[m_nIndexSimNumberPlusINITSC].Write(dataLine, 0, dataLine.GetLength(0));
          }
        }
      }
      catch (Exception e)
      {
        MainForm.WriteBatchManagerLogMessage(e);
        if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
        bRetCode = false;
      }
      return (bRetCode);
    }

    public override void Export(StreamWriter swOutfile)
    {
      int nSimNum = 0;
      string strFullText = "";
      List<string> strRelatedLines = new List<string>();
      try
      {
        if (swOutfile != null)
        {
          // Write out summary text from temporary streams but first insert the simulation number in the correct place to complete 
          // the 'Availability Summary for Iteration' and utilization strings

          foreach (int keySimNum in m_dictCycleStreams.Keys)
          {
            m_dictCycleStreams[keySimNum].Seek(0, SeekOrigin.Begin);
            byte[] abData = new byte[m_dictCycleStreams[keySimNum].Length];
            m_dictCycleStreams[keySimNum].Read(abData, 0, (int)(m_dictCycleStreams[keySimNum].Length));
            strFullText = System.Text.Encoding.ASCII.GetString(abData);

            int nAvailLinePos = strFullText.IndexOf("AVAILABILITY for Iteration");
            if (-1 != nAvailLinePos)
            {
              // The 33 characters from the marker are replaced by the marker, two spaces and the
              // key right-aligned in five places, e.g. 'AVAILABILITY for Iteration     64'; only
              // the first such line in each file is changed.
              strFullText = strFullText.Substring(0, nAvailLinePos) + 
                string.Format("AVAILABILITY for Iteration  {0,5}", keySimNum) +
                strFullText.Substring(nAvailLinePos + 33);
            }

            // The utilisation heading is renumbered in the same way, again only at its first
            // occurrence.
            int nUtilLinePos = strFullText.IndexOf("UTILISATION for Iteration");
            if (-1 != nUtilLinePos)
            {
              strFullText = strFullText.Substring(0, nUtilLinePos) + 
                string.Format("UTILISATION for Iteration  {0,5}", keySimNum) +
                strFullText.Substring(nUtilLinePos + 33);
            }

            swOutfile.Write(strFullText);

            // Close the file stream BEFORE attempting to delete the file
            m_dictCycleStreams[keySimNum].Close();
            m_dictCycleStreams[keySimNum].Dispose();

            // Delete the temporary file
            if (m_dictTempFilePath.ContainsKey(keySimNum))
            {
              Utils.DeleteFile(m_dictTempFilePath[keySimNum]);
            }
            ++nSimNum;
          }

        }
      }
      catch (Exception e)
      {
        MainForm.WriteBatchManagerLogMessage(e);
        if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
      }
    }
  }
}
