/*
 * Turns the simulator's animation event log into animation data, stores it in the database and
 * reads it back. Lines arrive through InterpretSimulatorDataLine, which moves through an info
 * block, an event-type header block and an event data block. Header lines register event types,
 * and event lines build AnimationEvent objects that are matched from start to stop by tag and
 * filed into time sections of the current cycle. SimulatorFinishedCleanUp then closes open events,
 * writes each section as a binary blob and the type list to tables, and resets the parser.
 * LoadHeaderDataFromDatabase and LoadSection fill the shared AnimationCycleContainer from those
 * rows.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Diagnostics;
using System.IO;
using System.Data.OleDb;
using CYLATRO.Animation;
using Syvenor;

namespace CYLATRO.SimulatorManager
{
    public class ResultsAnimationEvent : ResultsBase
    {
        /// <summary>
        /// Separates a label from its value on info lines such as "Simulation Cycle:3"; only the
        /// text after the first colon is parsed.
        /// </summary>
        internal const char informationSeparator = ':';
        /// <summary>
        /// Caps how many pieces a line is split into. Event lines must split into exactly half of
        /// this (five fields), and header lines into exactly two.
        /// </summary>
        internal const int maximumFields = 10;

        /// <summary>
        /// Container shared with the caller. Parsing adds cycles and sections to it, Write
        /// serialises it, and the load methods fill it.
        /// </summary>
        protected AnimationCycleContainer animationData;

        /// <summary>
        /// Parser phase flags, set in the order info, header, data by InterpretSimulatorDataLine
        /// and cleared together in SimulatorFinishedCleanUp.
        /// </summary>
        private bool foundHeader;
        private bool foundData;
        private bool foundInfo;

        internal char[] fieldSeparators = new char[] { '|' };
        internal char[] headerSeparators = new char[] { '|' };
        internal char[] stateSeparators = new char[] { ',' };

        /// <summary>
        /// Log time range read from the info block; SimulatorFinishedCleanUp puts both back to
        /// these start values.
        /// </summary>
        private float lastLogTime = 1.0f;
        private float firstLogTime = 0.0f;
        /// <summary>
        /// Width of each event section in time units. A time t falls in section floor(t /
        /// yearSplit), which spans [index * yearSplit, index * yearSplit + yearSplit].
        /// </summary>
        private float yearSplit = 1.0f;

        /// <summary>
        /// Cycle that parsed events are filed under. It starts at 1 and is replaced by a
        /// "Simulation Cycle:" info line. SimulatorFinishedCleanUp does not reset it.
        /// </summary>
        private int simulationCycle = 1;

        /// <summary>
        /// Events that have started but not yet stopped, keyed by tag. Only one open event per tag
        /// can exist at a time, so a second start for the same tag is ignored until a stop line
        /// removes it.
        /// </summary>
        private Hashtable itemsInProcess = new Hashtable();
        private Hashtable typeMap = new Hashtable();

        /// <summary>
        /// Hierarchy types searched when an event number is turned into a tag in GetTagFromEvent.
        /// </summary>
        private ArrayList eventSearchTypes = new ArrayList();

        public AnimationCycleContainer Data
        {
            get { return animationData; }
            set { animationData = value; }
        }

        /// <summary>
        /// Binds this reader to the animation event log stream and builds the list of hierarchy
        /// types used for tag lookup. The container passed in is the one all parsing and loading
        /// writes into.
        /// </summary>
        public ResultsAnimationEvent(AnimationCycleContainer animationData)
        {
            m_nStreamNum = SimStreams.Nums.eSyvenorAnimationEventLog;
            this.animationData = animationData;

            eventSearchTypes.Add(HierTypeConstants.kHIERTYPE_UFMOD);
            eventSearchTypes.Add(HierTypeConstants.kHIERTYPE_SFMOD);
            eventSearchTypes.Add(HierTypeConstants.kHIERTYPE_SFACT);
            eventSearchTypes.Add(HierTypeConstants.kHIERTYPE_CELMT);
            eventSearchTypes.Add(HierTypeConstants.kHIERTYPE_FLARINGLIMIT);
            eventSearchTypes.Add(HierTypeConstants.kHIERTYPE_BYPASSOP);
            eventSearchTypes.Add(HierTypeConstants.kHIERTYPE_BLACKBOX);
            eventSearchTypes.Add(HierTypeConstants.kHIERTYPE_PUNIT);
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Builds a fresh prepared insert for one section row, disposing any earlier command first.
        /// The binary parameter is sized to streamSize, so this runs once per section with that
        /// section's own stream length. The parameters are filled by position in Write, so their
        /// order must match the VALUES list.
        /// </summary>
        private OleDbCommand PrepareDBLogCommand(int streamSize)
        {
            if (m_dbCommand != null)
            {
                m_dbCommand.Dispose();
                m_dbCommand = null;
            }

            m_dbCommand = new OleDbCommand();
            m_dbCommand.Connection = m_Manager.DBConnection;
            m_dbCommand.Transaction = m_Manager.DBTransaction;

            m_dbCommand.CommandText = @"INSERT INTO ResultsAnimationEventLog (" +
                @"[Cycle], [FirstTime], [LastTime], [FirstID], [LastID], [Binary])" +
                @" VALUES (@Cycle, @Start, @End, @First, @Last, @Binary)";

            m_dbCommand.Parameters.Add("@Cycle", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@FirstTime", OleDbType.Single);
            m_dbCommand.Parameters.Add("@LastTime", OleDbType.Single);
            m_dbCommand.Parameters.Add("@FirstID", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@LastID", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@Binary", OleDbType.Binary, streamSize);

            m_dbCommand.Prepare();

            return m_dbCommand;
        }

        /// <summary>
        /// Serialises every event section of every non-null cycle into its own MemoryStream and
        /// inserts one row per section with the section's time and id bounds. An exception stops
        /// the remaining sections and is only traced. The shared command is disposed on both the
        /// normal path and the error path.
        /// </summary>
        public void Write()
        {
            try
            {
                AnimationBinaryArchive abar = new AnimationBinaryArchive(animationData);

                foreach (AnimationCycle cycle in animationData.Cycles.Values)
                {
                    if (cycle == null) continue;

                    foreach (EventSection section in cycle.Events)
                    {
                        MemoryStream ms = new MemoryStream();

                        abar.WriteEventSection(ms, section);

                        // Rewinds the stream after writing; its Length is then used as the size of
                        // the binary parameter.
                        ms.Position = 0;

                        PrepareDBLogCommand((int)ms.Length);

                        Trace.WriteLine(string.Format("Writing Animation Event Section: {0}", ms.Length.ToString()));

                        m_dbCommand.Parameters[0].Value = cycle.Cycle;
                        m_dbCommand.Parameters[1].Value = section.FirstTime;
                        m_dbCommand.Parameters[2].Value = section.LastTime;
                        m_dbCommand.Parameters[3].Value = section.FirstId;
                        m_dbCommand.Parameters[4].Value = section.LastId;
                        m_dbCommand.Parameters[5].Value = ms.GetBuffer();

                        m_dbCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
            }
            if (m_dbCommand != null)
            {
                m_dbCommand.Dispose();
                m_dbCommand = null;
            }
        }

        /// <summary>
        /// Prepares the insert for event type rows (type, state count, description) on the shared
        /// command inside the manager's transaction.
        /// </summary>
        private void PrepareDBEventTypesCommand()
        {
            m_dbCommand = new OleDbCommand();
            m_dbCommand.Connection = m_Manager.DBConnection;
            m_dbCommand.Transaction = m_Manager.DBTransaction;

            m_dbCommand.CommandText = @"INSERT INTO ResultsAnimationEventLogTypes (" +
                @"[EventType], [States], [Description])" +
                @" VALUES (@EventType, @States, @Description)";

            m_dbCommand.Parameters.Add("@EventType", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@States", OleDbType.TinyInt);
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
            m_dbCommand.Prepare();
        }

        /// <summary>
        /// Writes one row per registered event type, using the types collected from the log header.
        /// Any command left from an earlier call is disposed first so a fresh prepared insert is
        /// used. Errors are traced and the command is still disposed.
        /// </summary>
        public void WriteEvents()
        {
            if (m_dbCommand != null)
            {
                m_dbCommand.Dispose();
                m_dbCommand = null;
            }

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBEventTypesCommand();
                }

                foreach (EventType eventType in AnimationEvent.EventTypes.Values)
                {
                    m_dbCommand.Parameters[0].Value = eventType.Type;
                    m_dbCommand.Parameters[1].Value = eventType.States;
                    m_dbCommand.Parameters[2].Value = eventType.Description;

                    m_dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
            }
            if (m_dbCommand != null)
            {
                m_dbCommand.Dispose();
                m_dbCommand = null;
            }
        }

        /// <summary>
        /// Reads only the bound columns of each stored section, without the blob, and registers an
        /// empty EventSection in its cycle, creating cycles as needed. This lets the time ranges be
        /// known before any section data is loaded. Returns false if any database step throws.
        /// </summary>
        public bool LoadHeaderDataFromDatabase()
        {
            bool success = false;
            OleDbCommand dbCommand = null;
            OleDbDataReader dbReader = null;

            try
            {
                if (MainForm.GetTraceSwitch().TraceVerbose)
                {
                    Trace.WriteLine("In ResultsAnimationEvent.LoadHeaderDataFromDatabase");
                }

                dbCommand = new OleDbCommand("SELECT Cycle, FirstTime, LastTime, FirstID," +
                    " LastID FROM ResultsAnimationEventLog", m_Manager.DBConnection,
                    m_Manager.DBTransaction);

                dbReader = dbCommand.ExecuteReader();

                while (dbReader.Read())
                {
                    EventSection section = new EventSection();
                    int index = 0;

                    section.Cycle = DataUtils.GetFieldValueInt(dbReader, index++);
                    section.FirstTime = DataUtils.GetFieldValueFloat(dbReader, index++);
                    section.LastTime = DataUtils.GetFieldValueFloat(dbReader, index++);
                    section.FirstId = DataUtils.GetFieldValueInt(dbReader, index++);
                    section.LastId = DataUtils.GetFieldValueInt(dbReader, index++);

                    // The container returns null for a cycle number it does not hold yet, so the
                    // cycle is created and stored before the section is added.
                    AnimationCycle cycle = animationData[section.Cycle];

                    if (cycle == null)
                    {
                        cycle = new AnimationCycle(section.Cycle);
                        animationData[section.Cycle] = cycle;
                    }

                    cycle.AddEventSection(section);
                }

                dbReader.Close();
                dbCommand.Dispose();

                success = true;
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
                success = false;
            }
            finally
            {
                if (dbReader != null)
                {
                    dbReader.Close();
                }
            }
            return success;
        }

        /// <summary>
        /// Loads the stored sections of the given cycle whose time range covers the given time and
        /// decodes each blob into the container. For example, time 2.5 matches a section stored
        /// with FirstTime 2 and LastTime 3. A time at a boundary can match two adjacent sections,
        /// since both ends are inclusive. Returns false on any exception.
        /// </summary>
        public bool LoadSection(int simulationCycle, float time)
        {
            bool success = false;
            OleDbCommand dbCommand = null;
            OleDbDataReader dbReader = null;

            try
            {
                if (MainForm.GetTraceSwitch().TraceVerbose)
                {
                    Trace.WriteLine("In ResultsAnimationEvent.LoadHeaderDataFromDatabase");
                }

                // The three placeholders are positional, bound in the order the parameters are
                // added below; time is passed twice, once per bound.
                dbCommand = new OleDbCommand("SELECT * FROM" +
                    " ResultsAnimationEventLog WHERE Cycle = ? AND FirstTime <= ? AND LastTime >= ?", 
                    m_Manager.DBConnection,
                    m_Manager.DBTransaction);

                dbCommand.Parameters.Add("@Cycle", OleDbType.Integer).Value = simulationCycle;
                dbCommand.Parameters.Add("@Start", OleDbType.Single).Value = time;
                dbCommand.Parameters.Add("@End", OleDbType.Single).Value = time;

                dbReader = dbCommand.ExecuteReader();

                while (dbReader.Read())
                {
                    // Does this cycle section exist?
                    AnimationCycle cycle = animationData[simulationCycle];

                    if (cycle == null)
                    {
                        cycle = new AnimationCycle(simulationCycle);
                        animationData[simulationCycle] = cycle;
                    }

                    // Extract it
                    EventSection section = new EventSection();
                    int index = 0;

                    section.Cycle = DataUtils.GetFieldValueInt(dbReader, index++);
                    section.FirstTime = DataUtils.GetFieldValueFloat(dbReader, index++);
                    section.LastTime = DataUtils.GetFieldValueFloat(dbReader, index++);
                    section.FirstId = DataUtils.GetFieldValueInt(dbReader, index++);
                    section.LastId = DataUtils.GetFieldValueInt(dbReader, index++);

                    Stream sectionStream = null;

                    // Reads the blob as the sixth column of SELECT *. This relies on the table's
                    // column order matching the insert's column list.
                    DataUtils.ExtractBlobFromDatabaseToStream(dbReader,
                        index++, out sectionStream);

                    sectionStream.Position = 0; // seek to begining

                    AnimationBinaryArchive abar = new AnimationBinaryArchive(animationData);

                    // The archive decodes the section from the stream into the container it was
                    // built with.
                    abar.ReadEventSection(sectionStream, false);
                }

                dbReader.Close();
                dbCommand.Dispose();

                success = true;
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
                success = false;
            }
            finally
            {
                if (dbReader != null)
                {
                    dbReader.Close();
                }
            }
            return success;
        }

        /// <summary>
        /// Turns an event number into a tag by searching the hierarchy types in eventSearchTypes.
        /// The tag stays 0 if the lookup does not set it. The event type is not used in the lookup.
        /// </summary>
        private int GetTagFromEvent(int eventType, int eventNumber)
        {
            int tag = 0;
            RetrieveTagFromReference(eventNumber, eventSearchTypes, ref tag, false);

            return tag;
        }

        /// <summary>
        /// Converts a section index into its time bounds. With yearSplit 1.0, index 3 gives first
        /// 3.0 and last 4.0.
        /// </summary>
        private void GetSectionTime(int index, ref float firstTime, ref float lastTime)
        {
            firstTime = index * yearSplit;
            lastTime = firstTime + yearSplit;
        }

        /// <summary>
        /// Finds the section of the given cycle that covers the given time and creates the cycle if
        /// it is missing. When no section covers the time and create is set, it adds a section
        /// aligned to yearSplit. With create false, the result can be null.
        /// </summary>
        private EventSection GetEventSectionAtTime(float time, int cycle, bool create)
        {
            AnimationCycle cycleObj = animationData[cycle];

            if (cycleObj == null)
            {
                animationData[cycle] = new AnimationCycle(cycle);
                cycleObj = animationData[cycle];
            }

            EventSection leftMost = null;
            EventSection rightMost = null;
            EventSection cycleSection = cycleObj.GetEventSectionByTime(time,
                ref leftMost, ref rightMost);

            if (cycleSection == null & create)
            {
                // Example: time 3.7 with yearSplit 1.0 gives secNum 3, so a section spanning 3.0
                // to 4.0 is added.
                int secNum = (int)Math.Floor(time / yearSplit);
                float firstTime = 0.0f;
                float lastTime = 0.0f;

                GetSectionTime(secNum, ref firstTime, ref lastTime);

                int index = cycleObj.AddEventSection(firstTime, lastTime);

                // AddEventSection returns the index of the new section in the cycle's Events list.
                cycleSection = cycleObj.Events[index] as EventSection;
            }
            return cycleSection;
        }

        private int NumberOfStates(int eventType)
        {
            return AnimationEvent.EventTypes.States(eventType);
        }

        /// <summary>
        /// Handles one data line of five '|' separated fields: id, time, type, state, event number.
        /// State -1 opens an event, 0 records its service point, and 1 closes it. Events are
        /// matched across lines by tag through itemsInProcess. Lines that are empty or start with
        /// '=' or 'E', lines of unregistered types, and other state values are skipped. A wrong
        /// field count throws.
        /// </summary>
        private bool InterpretEventLine(string line)
        {
            if (line.Length == 0) return true;
            if (line[0] == '=') return true;
            if (line[0] == 'E') return true;
            string[] fields = line.Split(fieldSeparators, maximumFields);

            if (fields.Length != maximumFields >> 1)
            {
                CustomExceptions.ThrowInvalidNumberOfFieldsException((
                    maximumFields >> 1), (int)this.m_nStreamNum, line);
            }

            int fieldIndex     = -1;
            int eventId        = Convert.ToInt32(fields[++fieldIndex],
                CultureInfo.InvariantCulture);

            float eventTime    = Convert.ToSingle(fields[++fieldIndex],
                CultureInfo.InvariantCulture);

            int eventtype      = Convert.ToInt32(fields[++fieldIndex],
                CultureInfo.InvariantCulture);

            int eventstate     = Convert.ToInt32(fields[++fieldIndex],
                CultureInfo.InvariantCulture);

            int eventnumber    = Convert.ToInt32(fields[++fieldIndex],
                CultureInfo.InvariantCulture);

            // The tag is computed before the type check, so a tag lookup happens even for lines
            // that are then skipped.
            int tag = GetTagFromEvent(eventtype, eventnumber);

            if (!AnimationEvent.EventTypes.ContainsEvent(eventtype))
            {
                return true; // skip it
            }

            AnimationEvent evt = null;

            // Start line: if the tag already has an open event, the line is ignored.
            if (eventstate == -1)
            {
                if (itemsInProcess.Contains(tag))
                {
                    // Nothing to do
                }
                else
                {
                    evt = new AnimationEvent();

                    evt.StartTime = eventTime;
                    evt.StartId = eventId;
                    evt.Type = eventtype;
                    evt.Tag = tag;
                    evt.EventNumber = eventnumber;

                    EventSection section = GetEventSectionAtTime(evt.StartTime,
                        simulationCycle, true);

                    // Event types with a single state are complete at once, so service and stop
                    // equal the start and the section bounds are widened now. Other types wait in
                    // itemsInProcess for their stop line.
                    if (NumberOfStates(eventtype) == 1)
                    {
                        evt.ServiceTime = eventTime;
                        evt.ServiceId = eventId;
                        evt.StopTime = eventTime;
                        evt.StopId = eventId;

                        section.AdjustBounds(evt);
                    }
                    else
                    {
                        itemsInProcess[evt.Tag] = evt;
                    }

                    section.AddEvent(evt, false);
                }
            }
            else if (eventstate == 0)
            {
                evt = (AnimationEvent)itemsInProcess[tag];

                if (evt != null)
                {
                    evt.ServiceTime = eventTime;
                    evt.ServiceId = eventId;
                }
                else
                {
                    evt = new AnimationEvent();

                    evt.StartTime = eventTime;
                    evt.StartId = eventId;
                    evt.ServiceTime = eventTime;
                    evt.ServiceId = eventId;
                    evt.Type = eventtype;
                    evt.Tag = tag;
                    evt.EventNumber = eventnumber;

                    EventSection section = GetEventSectionAtTime(evt.StartTime, 
                        simulationCycle, true);

                    if (NumberOfStates(eventtype) == 1)
                    {
                        evt.ServiceTime = eventTime;
                        evt.ServiceId = eventId;
                        evt.StopTime = eventTime;
                        evt.StopId = eventId;

                        section.AdjustBounds(evt);
                    }
                    else
                    {
                        itemsInProcess[evt.Tag] = evt;
                    }

                    section.AddEvent(evt, false);
                }
            }
            else if (eventstate == 1)
            {
                EventSection section = null;

                evt = (AnimationEvent)itemsInProcess[tag];

                if (evt != null)
                {
                    evt.StopTime = eventTime;
                    evt.StopId = eventId;

                    // A negative ServiceId means no service line was seen, so the service point
                    // falls back to the stop, then to the start.
                    if (evt.ServiceId < 0)
                    {
                        evt.ServiceTime = evt.StopTime;
                        evt.ServiceId = evt.StopId;
                    }

                    if (evt.ServiceId < 0)
                    {
                        evt.ServiceTime = evt.StartTime;
                        evt.ServiceId = evt.StartId;
                    }
                }
                else
                {
                    // Half event!
                    if (MainForm.GetTraceSwitch().TraceVerbose)
                    {
                        Trace.WriteLine("End Event State Only: " + line);
                    }

                    evt = new AnimationEvent();

                    evt.StartTime = eventTime;
                    evt.StartId = eventId;
                    evt.ServiceTime = eventTime;
                    evt.ServiceId = eventId;
                    evt.StopTime = eventTime;
                    evt.StopId = eventId;
                    evt.Type = eventtype;
                    evt.Tag = tag;
                    evt.EventNumber = eventnumber;

                    section = GetEventSectionAtTime(evt.StartTime, simulationCycle, true);

                    section.AddEvent(evt, false);
                }

                // Bounds are widened on the section holding the event's start time. This is also
                // the section the event was added to.
                section = GetEventSectionAtTime(evt.StartTime, simulationCycle, true);

                if (section != null)
                {
                    section.AdjustBounds(evt);
                }

                // Removing the tag lets a later start line for the same tag open a new event.
                itemsInProcess.Remove(tag);
            }
            return true;
        }
        /// <summary>
        /// Reads the info block. A line must have a colon after at least one character and start
        /// with a known label. The text after the first colon is parsed as the cycle number, first
        /// time or last time. Unknown labels are ignored.
        /// </summary>
        private bool InterpretInformationLine(string line)
        {
            int pos = line.IndexOf(informationSeparator);

            if (pos > 0)
            {
                if (line.StartsWith("Simulation Cycle:"))
                {
                    string field = line.Substring(pos + 1);

                    simulationCycle = Convert.ToInt32(field,
                        CultureInfo.InvariantCulture);
                }
                else if (line.StartsWith("First Time:"))
                {
                    string field = line.Substring(pos + 1);

                    firstLogTime = Convert.ToSingle(field,
                        CultureInfo.InvariantCulture);
                }
                else if (line.StartsWith("Last Time:"))
                {
                    string field = line.Substring(pos + 1);

                    lastLogTime = Convert.ToSingle(field,
                        CultureInfo.InvariantCulture);
                }
            }
            return true;
        }

        /// <summary>
        /// Registers one event type from a "type|description" line. A parenthesised comma list in
        /// the description sets the state count and is cut off. For example, "Trip (Start,Stop)"
        /// gives 2 states and description "Trip ". Without parentheses the count is 1.
        /// </summary>
        private bool InterpretHeaderLine(string line)
        {
            if (line.Length == 0) return true;
            if (line[0] == '=') return true;
            string[] fields = line.Split(headerSeparators, maximumFields);

            if (fields.Length != 2)
            {
                CustomExceptions.ThrowInvalidNumberOfFieldsException(2,
                    (int)this.m_nStreamNum, line);
            }

            int fieldIndex = -1;
            int type = Convert.ToInt32(fields[++fieldIndex],
                CultureInfo.InvariantCulture);
            string description = fields[++fieldIndex];
            byte states = 1;
            int pos  = description.IndexOf('(');

            if (pos >= 0)
            {
                int end = description.IndexOf(')', pos);

                if (end >= 0)
                {
                    // The state count is the number of comma-separated items between the first '('
                    // and the next ')'.
                    states = (byte)description.Substring(pos + 1,
                        end - pos - 1).Split(stateSeparators,
                        maximumFields).Length;
                    description = description.Substring(0, pos);
                }
            }
            EventType eventType = new EventType(type, states, description);

            AnimationEvent.EventTypes.Add(eventType);

            return true;
        }

        /// <summary>
        /// Runs once the simulator finishes. It widens section bounds for events still open, using
        /// their start section, then clears them and writes sections and event types to the
        /// database. It then resets the phase flags and log times so the next run starts again from
        /// the "Animation Info" marker.
        /// </summary>
        public override void SimulatorFinishedCleanUp()
        {
            foreach (AnimationEvent evt in itemsInProcess.Values)
            {
                GetEventSectionAtTime(evt.StartTime, simulationCycle, true).AdjustBounds(evt);
            }

            itemsInProcess.Clear();

            Write();
            WriteEvents();

            foundHeader = false;
            foundData = false;
            foundInfo = false;

            firstLogTime = 0.0f;
            lastLogTime = 1.0f;
        }

        /// <summary>
        /// Sends each line to the handler for the current phase. Lines before "Animation Info" are
        /// ignored. After it, lines are info lines until "Event Header", header lines until "Event
        /// Data", and then event lines until cleanup. The marker lines themselves are consumed
        /// here. Every path returns true unless a handler throws.
        /// </summary>
        public override bool InterpretSimulatorDataLine(string line,
            int? nStreamNum = null)
        {
            if (foundData)
            {
                return InterpretEventLine(line);
            }
            else if (foundHeader)
            {
                if (line.StartsWith("Event Data"))
                {
                    foundData = true;
                    return true;
                }
                else
                {
                    return InterpretHeaderLine(line);
                }
            }
            else if (foundInfo)
            {
                if (line.StartsWith("Event Header"))
                {
                    foundHeader = true;
                    return true;
                }
                else
                {
                    return InterpretInformationLine(line);
                }
            }
            else //haven't found info yet
            {
                if (line.StartsWith("Animation Info"))
                {
                    foundInfo = true;
                }
            }
            return true;
        }
    }
}
