/*
 * Collects per-stream processing times and line counts in memory, then writes them to one table.
 * StoreStreamInfo keeps at most one entry per stream number in a dictionary. SaveToDatabase runs
 * one prepared insert per entry, using the results manager's connection and transaction, so it
 * writes only what was stored before it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syvenor.Jemnet;

namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// Holds one stream's figures. StoreStreamInfo creates and updates it, and SaveToDatabase reads
    /// it.
    /// </summary>
    public class DiagnosticPerformanceStorageStream
    {
        public int StreamNum { get; set; }
        public float ProcessingTime { get; set; }
        public int NumLines { get; set; }
    }

    public class DiagnosticPerformanceStorage
    {
        protected ResultsManager m_Manager;
        /// <summary>
        /// Keyed by stream number. Entries are only created in StoreStreamInfo, so each value's
        /// StreamNum equals its key.
        /// </summary>
        protected Dictionary<int, DiagnosticPerformanceStorageStream> m_dictStreams = new Dictionary<int, DiagnosticPerformanceStorageStream>();

        /// <summary>
        /// The manager's connection and transaction are read when SaveToDatabase runs, not here.
        /// </summary>
        public DiagnosticPerformanceStorage(ResultsManager manager)
        {
            m_Manager = manager;
        }

        public void StoreStreamInfo(int nStreamNum, float fProcessingTime, int nNumLines)
        {
            DiagnosticPerformanceStorageStream stream = null;

            // There is one entry per stream number. Calling this again for the same stream
            // overwrites both its time and its line count, rather than adding to them.
            if (m_dictStreams.ContainsKey(nStreamNum))
            {
                stream = m_dictStreams[nStreamNum];
            }

            // A new entry is created only when the stream number is not yet in the dictionary.
            if (stream == null)
            {
                stream = new DiagnosticPerformanceStorageStream();
                stream.StreamNum = nStreamNum;
                m_dictStreams[nStreamNum] = stream;
            }

            stream.ProcessingTime = fProcessingTime;
            stream.NumLines = nNumLines;
        }

        public void SaveToDatabase()
        {
            System.Data.OleDb.OleDbCommand dbCommand = null;

            try
            {
                dbCommand = new System.Data.OleDb.OleDbCommand();
                dbCommand.Connection = m_Manager.DBConnection;
                // The command joins the manager's current transaction, so these rows share that
                // transaction's outcome.
                dbCommand.Transaction = m_Manager.DBTransaction;

                dbCommand.CommandText = "INSERT INTO DiagnosticPerformanceStorage ([StreamNum], [ProcessingTime], [NumLines]) VALUES (@StreamNum, @ProcessingTime, @NumLines)";

                // OleDb binds parameters by position, so this order must match the VALUES list and
                // the indexes set in the loop.
                dbCommand.Parameters.Add("@StreamNum", System.Data.OleDb.OleDbType.Integer);
                dbCommand.Parameters.Add("@ProcessingTime", System.Data.OleDb.OleDbType.Single);
                dbCommand.Parameters.Add("@NumLines", System.Data.OleDb.OleDbType.Integer);

                // Prepared once; after that only the parameter values change for each row.
                dbCommand.Prepare();


                // Rows are written in ascending stream number. Any exception stops the remaining
                // inserts and is only traced, so the caller is not told.
                foreach (DiagnosticPerformanceStorageStream stream in m_dictStreams.Values.ToList().OrderBy(s => s.StreamNum))
                {
                    dbCommand.Parameters[0].Value = stream.StreamNum;
                    dbCommand.Parameters[1].Value = stream.ProcessingTime;
                    dbCommand.Parameters[2].Value = stream.NumLines;
                    dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
            finally
            {
                // The command is disposed whether or not an insert failed. The connection belongs
                // to the manager and is left open.
                if (dbCommand != null)
                {
                    dbCommand.Dispose();
                }
            }
        }
    }
}
