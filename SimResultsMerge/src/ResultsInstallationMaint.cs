/*
 * Averages the installation maintenance table of result files row by row, matching rows by
 * position rather than by key. In Load mode each line becomes a queued item whose first field is
 * its name and whose remaining fields are parsed as doubles. In Merge mode each line dequeues the
 * oldest item, merges its values in and enqueues it again, so a merged file with the same row
 * count leaves the queue in its original order. Export drains the queue, so the table can be
 * written only once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace SimResultsMerge
{
    class ResultsInstallationMaint: BaseStream
    {
        /// <summary>
        /// Rows in file order; the queue also serves as the cursor that pairs merged lines with
        /// stored rows.
        /// </summary>
        protected Queue<ResultsInstallationMaintItem> m_queueEntries = new Queue<ResultsInstallationMaintItem>();

        override public bool ProcessLine(string strLine, BaseStream.Mode mode)
        {
            int preMergeSims = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            // The same split of the simulation count as the other report classes: the total merged
            // minus this file's runs, and this file's runs.
            int postMergeSims = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {
                List<string> tokens = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                // Every field after the name is parsed as a number; the loaded row fixes how many
                // values an item holds.
                List<double> listDoubles = tokens.Skip(1).Select(x => Utils.FastParseDouble(x)).ToList();

                // There is no header filtering: every line passed in becomes a row.
                if (mode == Mode.Load)
                {
                    m_queueEntries.Enqueue(new ResultsInstallationMaintItem
                    {
                        Name = tokens[0],
                        Entries = listDoubles,
                    });
                }
                else
                {
                    // The line is paired with whichever row is at the head, so merged files must
                    // list rows in the same order and count. An empty queue, or a merged row with
                    // more values than the stored one, throws and returns false.
                    ResultsInstallationMaintItem itemQueued = m_queueEntries.Dequeue();
                    for (int i = 0; i < listDoubles.Count; i++)
                        itemQueued.Entries[i] = MergeMethods.MeanCalculation(itemQueued.Entries[i], listDoubles[i], preMergeSims, postMergeSims);

                    m_queueEntries.Enqueue( itemQueued);
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(e.Message + e.StackTrace);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Export the values to a file
        /// </summary>
        /// <param name="swOutfile">The output stream</param>
        /// 
        /// Line 308 of Rawstuff
        override public void Export(System.IO.StreamWriter swOutfile)
        {
            try
            {
                while ( m_queueEntries.Count > 0 )
                {
                    ResultsInstallationMaintItem item = m_queueEntries.Dequeue();
                    // The "Total" row is right-aligned in 39 characters plus a space; every other
                    // name is left-aligned in 40.
                    swOutfile.Write(string.Format(" 308: {0, " + (item.Name == "Total" ? "39} " : "-40}"), item.Name));
                    for (int i = 0; i < item.Entries.Count; i++)
                    {
                        // The fifth value prints with two decimals; all others print as whole
                        // numbers followed by a literal ".".
                        if (i == 4)
                            swOutfile.Write(string.Format("|   {0}", Utils.SafeString(item.Entries[i], 8, "F2")));
                        else
                            swOutfile.Write(string.Format("| {0, 7}. ", Utils.SafeString(item.Entries[i], 8, "F0")));
                    }
                    // Ends the row once all its values are written, so each item takes one output
                    // line.
                    swOutfile.WriteLine();
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(e.Message + e.StackTrace);
            }
        }
    }
}
