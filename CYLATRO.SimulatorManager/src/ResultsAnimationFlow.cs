/*
 * Turns the animation flow log of one simulation run into flow sections of an
 * AnimationCycleContainer, stores each section as a binary row, and reads those rows back for
 * playback. InterpretSimulatorDataLine is fed the log line by line and passes through four stages.
 * It ignores text until an "Animation Info" line, then reads cycle and time settings until "Branch
 * Header". It then maps each branch number in the header to a model tag until "Branch Data", and
 * from then on hands every line to InterpretFlowLine. Each flow line adds one flow point per
 * column to the section covering its time, creating yearSplit-wide sections as needed.
 * SimulatorFinishedCleanUp calls Write to archive each section into its own
 * ResultsAnimationFlowLog row, and LoadHeaderDataFromDatabase and LoadSection later rebuild the
 * section list and a section's content from those rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;

using CYLATRO.Animation;

namespace CYLATRO.SimulatorManager
{
    // ----------------------------------------------------------
    public class ResultsAnimationFlow : ResultsBase
    {        
        /// <summary>
        /// Separates a setting name from its value in info lines, as in "Simulation Cycle: 2"; the
        /// value is everything after the first colon.
        /// </summary>
        internal const char informationSeparator = ':';

        /// <summary>
        /// Column separator of flow lines; it is also appended when continued lines are joined, so
        /// both uses depend on this one character.
        /// </summary>
        internal char[] fieldSeparators = { '|' };
        /// <summary>
        /// Header lines must split on this into exactly two fields, the branch number and the
        /// branch name.
        /// </summary>
        internal char[] headerSeparators = { '|' };

        /// <summary>
        /// Stage flags of the line parser; they are set in the order info, header, data and are
        /// only cleared together by SimulatorFinishedCleanUp.
        /// </summary>
        private bool foundHeader = false;
        private bool foundData = false;
        private bool foundInfo = false;
        private float firstLogTime = 0;     // The phi log always starts at time 0
        private float lastLogTime = 1;      // The delayed log may start at a later time
        /// <summary>
        /// Width in log time of each flow section; with 1, a point at time 2.7 goes into the
        /// section from 2 to 3.
        /// </summary>
        private float yearSplit = 1;

        /// <summary>
        /// Cycle that parsed flow points are filed under, taken from the "Simulation Cycle:" info
        /// line; cleanup does not reset it.
        /// </summary>
        private int simulationCycle = 1;

        // These are used to build the flow data lines
        private List<float> flows = new List<float>();
        /// <summary>
        /// Holds the joined text of a flow line split over several log lines until a line without
        /// the trailing continuation character completes it.
        /// </summary>
        private StringBuilder lineBuffer = new StringBuilder(4096);
        /// <summary>
        /// A flow line ending in this character continues on the next log line.
        /// </summary>
        private char continuation = '_'; 

        // These are for feeding data to the simulation container
        private Hashtable branchNumberLookup = new Hashtable();
        /// <summary>
        /// Tag of each data column in the order the header lines list them; a "=" header line
        /// empties it, while branchNumberLookup keeps its entries.
        /// </summary>
        private ArrayList tagListForColumns = new ArrayList();
        /// <summary>
        /// Array copy of tagListForColumns taken when "Branch Data" is reached; AddFlowData maps
        /// column i of a flow line to the tag at index i.
        /// </summary>
        private int[] rawTagListForColumns;

        // This is the animation data container
        protected AnimationCycleContainer animationData;

        // ----------------------------------------------------------
        public ResultsAnimationFlow(AnimationCycleContainer animationData)
        {
            // Ties this reader to the animation flow log stream.
            m_nStreamNum = SimStreams.Nums.eSyvenorAnimationFlowLog;
            this.animationData = animationData;
        }

        /// <summary>
        /// Replacing the container redirects parsing, writing and loading alike, since every method
        /// works through animationData.
        /// </summary>
        public AnimationCycleContainer Data 
        {
            get { return animationData; }
            set { animationData = value; }
        }

        // ----------------------------------------------------------
        public override void Dispose()
        {
            // This will dispose of any common database command object
            base.Dispose();
        }

        // --------------------------------------------------------------------
        private OleDbCommand PrepareDBLogCommand(int streamSize)
        {
            // A new command is created for each section, with the BLOB parameter sized to that
            // section's stream length.
            m_dbCommand = new OleDbCommand();
            m_dbCommand.Connection = m_Manager.DBConnection;
            m_dbCommand.Transaction = m_Manager.DBTransaction;
            m_dbCommand.CommandText =
                "INSERT INTO ResultsAnimationFlowLog ([Cycle], [FirstTime], [LastTime], [FirstID], [LastID], [Binary]) VALUES (@Cycle, @Start, @End, @First, @Last, @Binary)";
            // Values are assigned by index 0 to 5 in Write, so the parameters must stay in this
            // order, which is also the column order of the INSERT.
            m_dbCommand.Parameters.Add("@Cycle", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@FirstTime", OleDbType.Single);
            m_dbCommand.Parameters.Add("@LastTime", OleDbType.Single);
            m_dbCommand.Parameters.Add("@FirstID", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@LastID", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@Binary", OleDbType.Binary, streamSize);
            m_dbCommand.Prepare();

            return m_dbCommand;
        }

        // ----------------------------------------------------------
        public void Write()
        {
            // Drops any command left from earlier use before the per-section commands are created.
            if (m_dbCommand != null)
            {
                m_dbCommand.Dispose();
                m_dbCommand = null;
            }
            // Generate and write the animation data
            AnimationBinaryArchive archive = new AnimationBinaryArchive(animationData);
            // Each non-null cycle contributes one row per flow section, and the archive serializes
            // one section at a time into its own MemoryStream.
            foreach (AnimationCycle cycle in animationData.Cycles.Values)
            {
                if (cycle != null)
                {
                    foreach (FlowSection section in cycle.Flows)
                    {
                        MemoryStream ms = new MemoryStream();
                        archive.WriteFlowSection(ms, section);
                        // Rewinds the stream after the archive has written it; its Length gives
                        // the BLOB size passed to the command.
                        ms.Position = 0;
                        
                        // Write the data into the database
                        PrepareDBLogCommand((int)ms.Length);
                        System.Diagnostics.Trace.WriteLine(String.Format("Writing Animation Flow Section: {0}", ms.Length.ToString()));

                        // Cycle, time range and id range go into plain columns so
                        // LoadHeaderDataFromDatabase and LoadSection can query them without
                        // opening the BLOB.
                        m_dbCommand.Parameters[0].Value = cycle.Cycle;
                        m_dbCommand.Parameters[1].Value = section.FirstTime;
                        m_dbCommand.Parameters[2].Value = section.LastTime;
                        m_dbCommand.Parameters[3].Value = section.FirstId;
                        m_dbCommand.Parameters[4].Value = section.LastId;

                        // Write the BLOB
                        m_dbCommand.Parameters[5].Value = ms.GetBuffer();
                        m_dbCommand.ExecuteNonQuery();
                    }
                }
            }
            // Disposes the last section's command once all rows are written.
            if (m_dbCommand != null)
            {
                m_dbCommand.Dispose();
                m_dbCommand = null;
            }
        }
        
        // ----------------------------------------------------------
        public bool LoadHeaderDataFromDatabase()
        {
            // Load the flow timeline from the database, just the information needed to setup the animation container */
            bool bResult = false;
            // Only the range columns are selected, so the sections registered here carry cycle,
            // times and ids but no flow points; LoadSection reads a section's content from its
            // BLOB.
            OleDbCommand oleDbCommand = null;
            OleDbDataReader oleDbDataReader = null;

            try
            {
                if ( MainForm.GetTraceSwitch().TraceVerbose ) {
                    Trace.WriteLine( "In ResultsAnimationFlow.LoadHeaderDataFromDatabase" );
                }
                
                // Create the command to retrieve the data
                oleDbCommand = new OleDbCommand(
                    "SELECT Cycle, FirstTime, LastTime, FirstID, LastID FROM ResultsAnimationFlowLog",
                    m_Manager.DBConnection,
                    m_Manager.DBTransaction
                );                

                // Execute the command and extract the flow sections
                oleDbDataReader = oleDbCommand.ExecuteReader();
                while ( oleDbDataReader.Read() )
                {
                    FlowSection section = new FlowSection();
                     
                    int DBIndex = 0;
                    // Columns are read by position, matching the order of the SELECT list.
                    section.Cycle = DataUtils.GetFieldValueInt(oleDbDataReader, DBIndex++);
                    section.FirstTime = DataUtils.GetFieldValueFloat(oleDbDataReader, DBIndex++);
                    section.LastTime = DataUtils.GetFieldValueFloat(oleDbDataReader, DBIndex++);
                    section.FirstId = DataUtils.GetFieldValueInt(oleDbDataReader, DBIndex++);
                    section.LastId = DataUtils.GetFieldValueInt(oleDbDataReader, DBIndex++);

                    // A cycle seen for the first time gets its own AnimationCycle before the
                    // section is added to it.
                    AnimationCycle cycle = animationData[section.Cycle];
                    if(cycle == null)
                    {
                        cycle = new AnimationCycle(section.Cycle);
                        animationData[section.Cycle] = cycle;
                    }
                    cycle.AddFlowSection(section);
                }                
                oleDbDataReader.Close();
                oleDbCommand.Dispose();

                // True only when every row was read; any exception is traced and gives false,
                // keeping the sections already added.
                bResult = true;
            }
            catch ( Exception ex ) {
                if ( MainForm.GetTraceSwitch().TraceError ) {
                    Trace.WriteLine( ex.Message + ex.StackTrace );
                }
                bResult = false;
            }
            finally
            {
                // Ensure that the reader is closed
                if ( oleDbDataReader != null ) {
                    // Closes the reader on the failure path too; on success it was already closed
                    // above.
                    oleDbDataReader.Close();
                }
            }

            return bResult;
        }

        // ----------------------------------------------------------
        public bool LoadSection(int simulationCycle, float time)
        {
            // Load the flow sections of a cycle from the database
            bool bResult = false;
            // Reads every stored section of the given cycle whose range includes time; for
            // example, time 2.5 matches a section from 2 to 3, and all matching rows are read.
            OleDbCommand oleDbCommand = null;
            OleDbDataReader oleDbDataReader = null;

            try
            {
                if (MainForm.GetTraceSwitch().TraceVerbose)
                {
                    Trace.WriteLine("In ResultsAnimationFlow.LoadHeaderDataFromDatabase");
                }

                // Create the command to retrieve the data
                oleDbCommand = new OleDbCommand(
                    "SELECT * FROM ResultsAnimationFlowLog " + 
                    "WHERE Cycle = ? AND FirstTime <= ? AND LastTime >= ?",
                    m_Manager.DBConnection,
                    m_Manager.DBTransaction
                );

                // Add the parameters
                oleDbCommand.Parameters.Add("@Cycle", OleDbType.Integer).Value = simulationCycle;
                // The same time is bound to both bounds, so a row matches when its section covers
                // the time.
                oleDbCommand.Parameters.Add("@Start", OleDbType.Single).Value = time;
                // OleDb binds the ? markers by position, so these three parameters must be added
                // in the order they appear in the WHERE clause.
                oleDbCommand.Parameters.Add("@End", OleDbType.Single).Value = time;
                
                // Execute the command and extract the flow sections
                oleDbDataReader = oleDbCommand.ExecuteReader();
                while (oleDbDataReader.Read())
                {
                    // The cycle is created if it is missing, before any section data is read.
                    AnimationCycle cycle = animationData[simulationCycle];
                    if (cycle == null)
                    {
                        cycle = new AnimationCycle(simulationCycle);
                        animationData[simulationCycle] = cycle;
                    }

                    // Create the flow section from the database entry
                    FlowSection section = new FlowSection();
                    
                    int DBIndex = 0;
                    // SELECT * is read by position, so this relies on the table's first six
                    // columns being Cycle, FirstTime, LastTime, FirstID, LastID and the BLOB.
                    section.Cycle = DataUtils.GetFieldValueInt(oleDbDataReader, DBIndex++);
                    section.FirstTime = DataUtils.GetFieldValueFloat(oleDbDataReader, DBIndex++);
                    section.LastTime = DataUtils.GetFieldValueFloat(oleDbDataReader, DBIndex++);
                    section.FirstId = DataUtils.GetFieldValueInt(oleDbDataReader, DBIndex++);
                    section.LastId = DataUtils.GetFieldValueInt(oleDbDataReader, DBIndex++);
                    
                    Stream stream = null;
                    DataUtils.ExtractBlobFromDatabaseToStream(oleDbDataReader, DBIndex++, out stream);
                    // The extracted BLOB stream is rewound before the archive reads it.
                    stream.Position = 0;

                    // Read the flow section from the binary data
                    AnimationBinaryArchive archive = new AnimationBinaryArchive(animationData);
                    // A new archive over animationData deserializes the section from the BLOB.
                    archive.ReadFlowSection(stream, false);
                }
                oleDbDataReader.Close();
                oleDbCommand.Dispose();

                // Returns true even when no row covered the time; it returns false only when an
                // exception was traced.
                bResult = true;
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
                bResult = false;
            }
            finally
            {
                // Ensure that the reader is closed
                if (oleDbDataReader != null)
                {
                    oleDbDataReader.Close();
                }
            }

            return bResult;
        }

        // ----------------------------------------------------------
        public bool InterpretFlowLine(string line)
        {
            int flowID = 0;         // negative means corrective event
            float flowTime = 0;     // phi log is from time zero, delayed log is from designated start time            

            // Empty lines, "=" lines and lines starting with "Ev" carry no flow values and are
            // accepted without any change.
            if (0 == line.Length) { return true; }
            if (line.StartsWith("=")) { return true; }
            if (line.StartsWith("Ev")) { return true; }

            try
            {
                int lastIndex = line.Length - 1;
                // For "3|0.5|1.2_" followed by "4.0", the buffer first holds "3|0.5|1.2| " and the
                // second line completes it as "3|0.5|1.2| 4.0", so the line break acts as a field
                // separator.
                if (continuation == line[lastIndex])
                {
                    lineBuffer.Append(line, 0, lastIndex);
                    lineBuffer.Append(fieldSeparators[0]);
                    lineBuffer.Append(' ');
                    return true;
                }
                else if (0 != lineBuffer.Length)
                {
                    lineBuffer.Append(line);
                    line = lineBuffer.ToString();
                    // Clearing the buffer here makes the next log line start a new flow line.
                    lineBuffer.Length = 0;
                }

                // A complete line holds the flow id, the time and one value per header column; two
                // branches give 4 fields.
                int flowSize = 2 + flows.Count;
                                
                // Split the line into its fields
                string[] stringArray = line.Split(fieldSeparators, flowSize+1);
                // Split is capped at flowSize+1, so surplus fields collect in the last element and
                // are ignored; too few fields are passed to ThrowInvalidNumberOfFieldsException
                // inside the try.
                if (stringArray.Length < flowSize)
                {
                    CustomExceptions.ThrowInvalidNumberOfFieldsException(flowSize, (int)m_nStreamNum, line);
                }

                int index = 0;
                flowID = Convert.ToInt32(stringArray[index++], CultureInfo.InvariantCulture);
                flowTime = Convert.ToSingle(stringArray[index++], CultureInfo.InvariantCulture);

                // flows keeps each column's last value between lines, so an empty field repeats
                // it. With two columns at 1.0 and 2.0, the line "5|2.5||7" yields 1.0 and 7.
                for (int i = 0; i < flows.Count; ++i)
                {
                    if (stringArray[index].Length > 0)
                    {
                        float value = Convert.ToSingle(stringArray[index], CultureInfo.InvariantCulture);
                        // A NaN read from the log is stored as 0.
                        if (Single.IsNaN(value)) { value = 0;  }
                        flows[i] = value;
                    }
                    index++;
                }

                this.AddFlowData(flowID, flowTime, flows.ToArray(), flows.Count);
            }
            catch (Exception ex)
            {
                // Any parse or lookup failure on a flow line is traced regardless of the trace
                // switch and reported as false.
                Trace.WriteLine(ex.Message + ex.StackTrace);
                return false;   // Critical error
            }

            return true;
        }

        // ----------------------------------------------------------
        public bool InterpretInformationLine(string line)
        {
            // Split the header into a string array of fields
            int split = line.IndexOf(informationSeparator);
            // A colon is required and cannot be the first character; lines with other names, or
            // without a colon, are ignored.
            if (split > 0)
            {
                if (line.StartsWith("Simulation Cycle:"))
                {
                    string param = line.Substring(split + 1);
                    // Sets the cycle that all following flow points are filed under; a value that
                    // fails to parse throws out of this method, since nothing here catches it.
                    simulationCycle = Convert.ToInt32(param, CultureInfo.InvariantCulture);
                }
                else if (line.StartsWith("First Time:"))
                {
                    string param = line.Substring(split + 1);
                    firstLogTime = Convert.ToSingle(param, CultureInfo.InvariantCulture);
                }
                else if (line.StartsWith("Last Time:"))
                {
                    string param = line.Substring(split + 1);
                    lastLogTime = Convert.ToSingle(param, CultureInfo.InvariantCulture);
                }
            }
            
            // Always true; malformed values surface only as exceptions.
            return true;
        }

        // ----------------------------------------------------------
        public bool InterpretHeaderLine(string line)
        {
            if (0 == line.Length) { return true; }

            // A "=" line restarts the column list, so only the branches listed after the last such
            // line become data columns.
            if (line.StartsWith("="))
            {
                tagListForColumns.Clear();
                return true;
            }

            // Split the header into a string array of fields
            string[] fieldValues= line.Split(headerSeparators, 3);
            // Exactly two fields are allowed: "12|Main line" passes, while "12|Main|x" splits into
            // three and "12" into one, and both are rejected.
            if (fieldValues.Length != 2)
            {
                CustomExceptions.ThrowInvalidNumberOfFieldsException(2, (int)m_nStreamNum, line);
            }

            // Process each field into its required variable
            int id = Convert.ToInt32(fieldValues[0], CultureInfo.InvariantCulture);
            String name = fieldValues[1];

            // The branch number is resolved to a model tag, which is -1 when unknown. The branch
            // stored under that tag must exist and its description must begin with the logged
            // name; either failure throws out to the caller.
            int tag = this.GetTagFromBranch(id);
            DocBranch branch = this.Manager.BranchData.GetBranch(tag);
            if (null == branch) { throw new Exception("Animation Flow Branch not found in database"); }
            if (!branch.Description.StartsWith(name)) { throw new Exception(String.Format("Animation Flow Branch {0} not found in database", name)); }
            
            // branchNumberLookup supplies the branches created in every new section, while
            // tagListForColumns fixes the column order of the data lines.
            branchNumberLookup[id] = tag;
            tagListForColumns.Add(tag);

            return true;
        }

        /// <summary>
        /// Called once at "Branch Data". It freezes the column tags into rawTagListForColumns and
        /// resets flows to one zero per column, so a column left empty on the first data line reads
        /// as 0.
        /// </summary>
        private void PrepareFlowFields()
        {
            rawTagListForColumns = (int[])tagListForColumns.ToArray(typeof(int));
            flows.Clear();
            
            int size = rawTagListForColumns.Length;

            if (size > flows.Capacity) { flows.Capacity = size; }
            while (flows.Count < size)
            {
                flows.Add(0);
            }
        }

        // ----------------------------------------------------------
        public override void SimulatorFinishedCleanUp()
        {
            // All sections of the run are written before the stage flags are reset, so the next
            // log is parsed again from its "Animation Info" line.
            Write();
            foundHeader = false;
            foundData = false;
            foundInfo = false;
            firstLogTime = 0;
            lastLogTime = 1;
        }

        // ----------------------------------------------------------
        public override  bool InterpretSimulatorDataLine(string line, int? nStreamNum = null)
        {   
            // Flags are checked from the latest stage back, because each is only set after the
            // previous one; once in the data stage, every line goes to InterpretFlowLine until
            // cleanup.
            if (foundData)
            {
                return InterpretFlowLine(line);
            }
            else if (foundHeader)
            {
                if (line.StartsWith("Branch Data"))
                {
                    foundData = true;
                    // Any half-joined line is discarded, and the column array is built before the
                    // first flow line is read.
                    lineBuffer.Length = 0;
                    PrepareFlowFields();
                    return true;
                }
                else
                {
                    return InterpretHeaderLine(line);
                }
            }
            else if (foundInfo)
            {
                if (line.StartsWith("Branch Header"))
                {
                    foundHeader = true;
                    return true;
                }
                else
                {
                    return InterpretInformationLine(line);
                }
            }
            else
            {
                // Everything before the "Animation Info" line is accepted and ignored.
                if (line.StartsWith("Animation Info")) { foundInfo = true; }
                return true;
            }
        }

        /// <summary>
        /// Files one flow line: it finds or creates the section covering flowTime in the current
        /// cycle, then appends each column's value as a point to the branch of that column's tag.
        /// </summary>
        private void AddFlowData(int flowID, float flowTime, float[] flowData, int numberOfFlows)
        {
            FlowSection section = GetFlowSectionAtTime(flowTime, simulationCycle, true);

            for (int branchIndex = 0; branchIndex < numberOfFlows; ++branchIndex)
            {
                int tag = rawTagListForColumns[branchIndex];
                FlowBranch branch = section.Get(tag);

                FlowPoint flow = new FlowPoint(flowID, flowTime, flowData[branchIndex]);
                branch.AddFlow(flow);
                // Points at time 0 also set the branch's starting flow; sections created later
                // take theirs from the preceding section instead.
                if (0 == flowTime) { branch.StartFlow = flowData[branchIndex];  }
            }
            section.AdjustRange(flowID, flowTime);
        }

        /// <summary>
        /// Index 3 with yearSplit 1 gives firstTime 3 and lastTime 4.
        /// </summary>
        private void GetSectionTime(int index, ref float firstTime, ref float lastTime)
        {
            firstTime = index * yearSplit;
            lastTime = firstTime + yearSplit;
        }

        /// <summary>
        /// Returns the section of the cycle that covers time, creating the cycle if needed; when no
        /// section covers it and create is true, a new section one yearSplit wide is added.
        /// </summary>
        private FlowSection GetFlowSectionAtTime(float time, int cycle, bool create)
        {
            AnimationCycle animationCycle = animationData[cycle];
            if(animationCycle == null)
            { 
                animationData[cycle] = new AnimationCycle(cycle);
                animationCycle = animationData[cycle];
            }

            FlowSection beforeSection = null;
            FlowSection afterSection = null;            
            FlowSection section = animationCycle.GetFlowSectionByTime(time, ref beforeSection, ref afterSection);
            
            if (null == section & create)
            {
                // Time 2.7 with yearSplit 1 gives index 2 and a section from 2 to 3.
                int index = (int)Math.Floor(time / yearSplit);
                float firstTime = 0;
                float lastTime = 0;
                this.GetSectionTime(index, ref firstTime, ref lastTime);
                // AddFlowSection returns the new section's position in Flows, which is then used
                // to fetch it and the entry before it.
                int nextIndex = animationCycle.AddFlowSection(firstTime, lastTime);             

                section = animationCycle.Flows[nextIndex] as FlowSection;
                if (nextIndex > 0)
                {
                    beforeSection = animationCycle.Flows[nextIndex - 1] as FlowSection;
                }

                // Every known branch tag gets a branch in the new section, and its start flow is
                // copied from the end flow of the same branch in the preceding section, so flows
                // continue across the boundary.
                foreach(int tag in branchNumberLookup.Values)
                {
                    section.Add(tag);

                    if (null != beforeSection)
                    {
                        FlowBranch lastBranch = beforeSection.Get(tag);
                        FlowBranch nextBranch = section.Get(tag);
                        if (null != lastBranch && null != nextBranch)
                        {
                            nextBranch.StartFlow = lastBranch.EndFlow;
                        }                        
                    }
                }
            }
            // Null when no section covers time and create is false.
            return section;
        }
         
        /// <summary>
        /// Looks up the model tag of a branch reference among branch-type items and gives -1 when
        /// none is found.
        /// </summary>
        private int GetTagFromBranch(int branchNumber)
        {           
            int tag = -1;
            if (RetrieveTagFromReference(branchNumber, Syvenor.HierTypeConstants.kHIERTYPE_BRANCH, ref tag, false))
            {
                return tag;      
            }
            else 
            {
                return -1;
            }
        }
    }
}
