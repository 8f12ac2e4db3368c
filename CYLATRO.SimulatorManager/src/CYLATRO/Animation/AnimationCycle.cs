using System;
using System.Collections;

namespace CYLATRO.Animation
{
	/// <summary>
	/// Provides access to the simulation animation data of discrete flows and events that occur during a simulation cycle.
	/// </summary>
	public class AnimationCycle
	{
		#region member data
		private int simulationCycle;

		/// <summary>
		/// Both lists are kept in DataSection.CompareTo order by the Add methods; the lookup
		/// helpers scan them front to back.
		/// </summary>
		private ArrayList eventSections = new ArrayList();
		private ArrayList flowSections = new ArrayList();
		#endregion

		/// <summary>
		/// Primary constructor.
		/// </summary>
		/// <param name="cycle">Simulation cycle of the associated data.</param>
		public AnimationCycle(int cycle)
		{
			this.simulationCycle = cycle;
		}

		/// <summary>
		/// Gets/Sets simulation cycle of section.
		/// </summary>
		public int Cycle
		{
			get
			{
				return simulationCycle;
			}
			set
			{
				simulationCycle = value;
			}
		}

		/// <summary>
		/// Returns string describing section.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}: Cycle {1}, Event Sections {2}, Flow Sections {3}"
				, base.ToString(), this.simulationCycle, this.eventSections.Count, this.flowSections.Count);
		}

		#region support methods
		/// <summary>
		/// Provides an indicator of the presence of flow data.
		/// </summary>
		/// <returns>True when flow data is associated with cycle.</returns>
		/// <remarks>
		/// This is here to indicate the file does have data associated with the cycle.
		/// 	This DOES NOT imply or guarantee the current time or area exist.
		/// </remarks>
		public bool HasFlowData()
		{
			// Every item must be a FlowSection; any other entry throws InvalidCastException in the
			// foreach.
			foreach (FlowSection section in flowSections)
			{

				if (section.HasData)
				{
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Gets/Sets access to the flow sections of associated cycle.
        /// </summary>
        public ArrayList Flows
        {
            get
            {
                return flowSections;
            }
            set
            {
                flowSections = value;
            }
        }
        
        /// <summary>
		/// Gets a matching flow section when contained within this cycle.
		/// </summary>
		/// <param name="section">Target matching section.</param>
		/// <returns>Matching flow section whe found, otherwise null.</returns>
		public FlowSection GetSection(FlowSection section)
		{
			// Matching is by equal time and id bounds, not by reference.
			return GetSection(flowSections, section) as FlowSection;
		}

		/// <summary>
		/// Adds a flow section to associated cycle.
		/// </summary>
		/// <param name="section">Flow section to be added.</param>
        /// <returns>Index into array of inserted section.</returns>
        public int AddFlowSection(FlowSection section)
        {
            // IndexOf uses object equality, so only the same instance is replaced in place.
            int location = flowSections.IndexOf(section);
            // A match at any index, including 0, is replaced in place.
            if (location >= 0)
            {
                flowSections[location] = section;
            }
            else
            {
                // Inserts before the first section that orders after it, so equal sections go
                // after the existing ones.
                location = FindNextDataSection(flowSections, section);
                flowSections.Insert(location, section);
            }

            return location;
        }

        /// <summary>
        /// Convenience method to create and add a flow section with specified range of time.
        /// </summary>
        /// <param name="firstTime">First time for section.</param>
        /// <param name="lastTime">Last time for section.</param>
        /// <returns>Index into array of inserted section.</returns>
        public int AddFlowSection(float firstTime, float lastTime)
        {
            FlowSection section = new FlowSection();

            section.FirstTime = firstTime;
            section.LastTime = lastTime;
            // The new section keeps MaxValue/MinValue ids, so it orders by cycle and then ahead of
            // sections that carry real ids.
            section.Cycle = simulationCycle;

            return AddFlowSection(section);
        }

        /// <summary>
        /// Gets containing flow section for time with optional neighbors.
        /// </summary>
        /// <param name="time">Target time for section.</param>
        /// <param name="before">Optional predecessor section.</param>
        /// <param name="after">Optional successor section.</param>
        /// <returns>Containing section is specified when found, otherwise null.</returns>
        public FlowSection GetFlowSectionByTime(float time, ref FlowSection before, ref FlowSection after)
        {
            // The helper works on DataSection, so the neighbours are cast back; an entry of
            // another type comes back as null.
            DataSection b = null;
            DataSection a = null;

            DataSection s = GetDataSection(flowSections, time, ref b, ref a);

            before = b as FlowSection;
            after = a as FlowSection;

            return s as FlowSection;
        }

        /// <summary>
        /// Gets containing flow section for event id with optional neighbors.
        /// </summary>
        /// <param name="eventId">Target event id for section.</param>
        /// <param name="before">Optional predecessor section.</param>
        /// <param name="after">Optional successor section.</param>
        /// <returns>Containing section is specified when found, otherwise null.</returns>
        public FlowSection GetFlowSectionById(int eventId, ref FlowSection before, ref FlowSection after)
        {
            DataSection b = null;
            DataSection a = null;

            DataSection s = GetDataSection(flowSections, eventId, ref b, ref a);

            before = b as FlowSection;
            after = a as FlowSection;

            return s as FlowSection;
        }

        /// <summary>
        /// Gets flow at target time.
        /// </summary>
        /// <param name="branchTag">The branch to retrieve the flow from.</param>
        /// <param name="time">Time for flow.</param>
        /// <param name="interpolate">Indicates flow should be interpolated for times between flow changes.</param>
        /// <param name="maxId">Maximum id to consider any flow at (restricts point to valid data in section).</param>
        /// <returns>Flow, NaN when not found.</returns>
        public float GetFlowByTime(int branchTag, float time, bool interpolate, int maxId)
        {
            FlowSection before = null;
            FlowSection after = null;
            FlowSection s = GetFlowSectionByTime(time, ref before, ref after);

            // Before the first covering section wins; overlapping sections are never merged.
            if (s != null)
            {
                return s.GetFlowAtTime(branchTag, time, interpolate, maxId);
            }
            else if (before != null)
            {
                // When no section covers the time, the flow at the end of the preceding section is
                // held. Note that before is only set when some section covers the time, so this
                // branch does not run when s is null.
                return before.GetFlowAtTime(branchTag, before.LastTime, interpolate, maxId);
            }

            // NaN tells callers there is no data, as distinct from a flow of zero.
            return float.NaN;
        }

        /// <summary>
        /// Get the time of an event associated with a flow in this section.
        /// </summary>
        /// <param name="eventId">Target event to be searched.</param>
        /// <returns>Time of event if it exists in this section, -1 otherwise.</returns>
        public float GetFlowTimeAtEvent(int eventId)
        {
            FlowSection before = null;
            FlowSection after = null;
            FlowSection s = GetFlowSectionById(eventId, ref before, ref after);

            if (s != null)
            {
                return s.GetFlowTimeAtId(eventId);
            }

            // -1 means no section covers the id.
            return -1;
        }

        /// <summary>
        /// Extracts flow points in time from all relevant sections.
        /// </summary>
        /// <param name="branchTag">The target branch.</param>
        /// <param name="startTime">Start time of range to extract flows at.</param>
        /// <param name="endTime">End time of range to extract flows at.</param>
        /// <param name="maxId">Maximum id to consider flow data at (restricts point to valid data in section).</param>
        /// <param name="flows">FlowPointArrayList object.</param>
        public void GetFlowPoints(int branchTag, float startTime, float endTime, int maxId, FlowPointArrayList flows)
        {
            foreach (FlowSection section in this.flowSections)
            {
                // A section is used when it covers either end of the range or lies wholly inside
                // startTime..endTime.
                if (section.CoversTime(startTime) || section.CoversTime(endTime)
                    || ((startTime <= section.FirstTime) && (section.LastTime <= endTime)))
                {
                    section.GetFlowPoints(branchTag, startTime, endTime, maxId, flows);
                }
            }
        }
        #endregion

        #region support methods (event)
        /// <summary>
        /// Provides an indicator of the presence of event data.
        /// </summary>
        /// <returns>True when event data is associated with cycle.</returns>
        /// <remarks>
        /// This is here to indicate the file does have data associated with the cycle.
        /// 	This DOES NOT imply or guarantee the current time or area exist.
        /// </remarks>
        public bool HasEventData()
		{
			foreach (EventSection section in eventSections)
			{

				if (section.HasData)
				{
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Gets/Sets access to the event sections of associated cycle.
        /// </summary>
        public ArrayList Events
        {
            get
            {
                return eventSections;
            }
            set
            {
                eventSections = value;
            }
        }

		/// <summary>
		/// Gets a matching event section when contained within this cycle.
		/// </summary>
		/// <param name="section">Target matching section.</param>
		/// <returns>Matching event section whe found, otherwise null.</returns>
		public EventSection GetSection(EventSection section)
		{
			return GetSection(eventSections, section) as EventSection;
		}

		/// <summary>
		/// Adds an event section to associated cycle.
		/// </summary>
		/// <param name="section">Event section to be added.</param>
        /// <returns>Index into array of inserted section.</returns>
        public int AddEventSection(EventSection section)
        {
            int location = eventSections.IndexOf(section);
            // As with flows, a section already in the list is replaced in place.
            if (location >= 0)
            {
                eventSections[location] = section;
            }
            else
            {
                location = FindNextDataSection(eventSections, section);
                eventSections.Insert(location, section);
            }

            return location;
        }

        /// <summary>
        /// Convenience method to create and add an event section with specified range of time.
        /// </summary>
        /// <param name="firstTime">First time for section.</param>
        /// <param name="lastTime">Last time for section.</param>
        /// <returns>Index into array of inserted section.</returns>
        public int AddEventSection(float firstTime, float lastTime)
        {
            EventSection section = new EventSection();

            section.FirstTime = firstTime;
            section.LastTime = lastTime;
            section.Cycle = simulationCycle;

            return AddEventSection(section);
        }

        /// <summary>
        /// Gets containing event section for time with optional neighbors.
        /// </summary>
        /// <param name="time">Target time for section.</param>
        /// <param name="before">Optional predecessor section.</param>
        /// <param name="after">Optional successor section.</param>
        /// <returns>Containing section is specified when found, otherwise null.</returns>
        public EventSection GetEventSectionByTime(float time, ref EventSection before, ref EventSection after)
        {
            DataSection b = null;
            DataSection a = null;

            DataSection s = GetDataSection(eventSections, time, ref b, ref a);

            before = b as EventSection;
            after = a as EventSection;

            return s as EventSection;
        }

        /// <summary>
        /// Gets containing event section for event id with optional neighbors.
        /// </summary>
        /// <param name="eventId">Target event id for section.</param>
        /// <param name="before">Optional predecessor section.</param>
        /// <param name="after">Optional successor section.</param>
        /// <returns>Containing section is specified when found, otherwise null.</returns>
        public EventSection GetEventSectionById(int eventId, ref EventSection before, ref EventSection after)
        {
            DataSection b = null;
            DataSection a = null;

            DataSection s = GetDataSection(eventSections, eventId, ref b, ref a);

            before = b as EventSection;
            after = a as EventSection;

            return s as EventSection;
        }

        /// <summary>
        /// Gets active events over the specified time.
        /// </summary>
        /// <param name="startTime">Start time to search for active events.</param>
        /// <param name="endTime">End time to search for active events.</param>
        /// <param name="events">Array in which to place active events.</param>
        /// <param name="maximumId">Maximum start event id of returned events.</param>
        public void GetActiveEvents(float startTime, float endTime, AnimationEventArrayList events, int maximumId)
        {
            foreach (EventSection section in eventSections)
            {
                // A section with incomplete items passes for every time from its FirstTime on,
                // because its events may still be open.
                if (section.IsActivePossible(startTime, endTime))
                {
                    int lower = 0;
                    int upper = 1;
                    // GetByTime brackets endTime; only upper is used, and lower is reset to 0 so
                    // the scan starts at the first event, since earlier events may still be
                    // running.
                    section.GetByTime(endTime, ref lower, ref upper);
                    lower = 0;
                    // ExtractActiveEvents is given every event up to the bracket and filters by
                    // time and maximumId itself.
                    section.ExtractActiveEvents(lower, upper, startTime, endTime, maximumId, events);
                }
            }

            return;
        }

        /// <summary>
        /// Gets active events at an instant in time.
        /// </summary>
        /// <param name="time">Time to search for active events.</param>
        /// <param name="events">Array in which to place active events.</param>
        /// <param name="maximumId">Maximum start event id of returned events.</param>
        public void GetActiveEvents(float time, AnimationEventArrayList events, int maximumId)
        {
            foreach (EventSection section in eventSections)
            {
                if (section.IsActivePossible(time))
                {
                    int lower = 0;
                    int upper = 1;
                    // Same bracketing as the range overload, with the instant used as both start
                    // and end.
                    section.GetByTime(time, ref lower, ref upper);
                    lower = 0;
                    section.ExtractActiveEvents(lower, upper, time, time, maximumId, events);
                }
            }

            return;
        }

        /// <summary>
        /// Gets Id of last event that is still active at a time.
        /// </summary>
        /// <param name="time">Time to search for active events.</param>
        /// <returns>Event Id of last event that is still active.</returns>
        public int GetLastEvent(float time)
        {

            // 0 is returned when no section may be active at the time.
            int result = 0;
            foreach (EventSection section in eventSections)
            {
                if (section.IsActivePossible(time))
                {
                    int lower = 0;
                    int upper = 1;

                    // On an exact match the event at upper is taken; otherwise lower is the
                    // bracket below the time, which can be -1 when the time precedes all events.
                    if (section.GetByTime(time, ref lower, ref upper))
                    {
                        // When several sections may be active, the largest StartId among them is
                        // kept.
                        if (result < section.Data[upper].StartId)
                        {
                            result = section.Data[upper].StartId;
                        }
                    }
                    else if ((lower >= 0) && (result < section.Data[lower].StartId))
                    {
                        result = section.Data[lower].StartId;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets all active events associated with an event id. 
        /// </summary>
        /// <param name="eventId">Identifier of event.</param>
        /// <param name="events">Array in which to place active events.</param>
        /// <returns>Event matching the event id, otherwise null.</returns>
        public AnimationEvent GetActiveEvents(int eventId, AnimationEventArrayList events)
        {
            AnimationEvent result = null;

            // Sections are scanned from last to first, so later sections win when id ranges
            // overlap. The loop variable counts sections, not cycles.
            for (int cycle = (eventSections.Count - 1); cycle >= 0; cycle--)
            {
                // Every entry must be an EventSection or this dereferences null.
                EventSection section = eventSections[cycle] as EventSection;
                // The upper bound is LastCompletionId, so ids of completions past the last start
                // still find their section.
                if (section.FirstId <= eventId && section.LastCompletionId >= eventId)
                {
                    int lower = 0;
                    int upper = 1;
                    if (section.GetById(eventId, ref lower, ref upper))
                    {
                        result = section.Data[lower];
                        // An exact StartId hit takes the event's start time and limits results to
                        // events starting at or before eventId.
                        GetActiveEvents(result.StartTime, events, eventId);
                        break;
                    }
                    else
                    {
                        AnimationEvent e = null;
                        // The id may be a service or stop id, so events are scanned backwards from
                        // the bracket for any matching id.
                        upper = Math.Min(upper, section.Data.Count - 1);
                        for (int i = upper; i >= 0; --i)
                        {
                            e = section.Data[i];
                            if (e.MatchesEvent(eventId))
                            {
                                result = e;
                                break;
                            }
                        }

                        if (result != null)
                        {
                            // The time of the matched id (start, service or stop) is the instant
                            // used to collect active events.
                            GetActiveEvents(result.GetEventTime(eventId), events, eventId);
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the highest last event id of all event sections.
        /// </summary>
        /// <returns>Highest last event id, 0 when there are no sections.</returns>
        public int CountEvents()
        {
            // 0 is returned for an empty list; this is a maximum id, not a number of events.
            int result = 0;

            foreach(EventSection section in eventSections)
            {
                if(section.LastId > result)
                {
                    result = section.LastId;
                }
            }

            return result;
        }

        #endregion

        #region section methods
        /// <summary>
        /// Utility method to get a matching section from an arraylist of sections.
        /// </summary>
        /// <param name="list">ArrayList of sections to search.</param>
        /// <param name="section">Target matching section.</param>
        /// <returns>Matching section when found, otherwise null.</returns>
        internal static DataSection GetSection(ArrayList list, DataSection section)
        {
            foreach (DataSection item in list)
            {
                // Floats are compared exactly; sections with the same bounds but built from
                // different arithmetic will not match.
                if ((item.FirstTime == section.FirstTime) && (item.LastTime == section.LastTime)
                    && (item.FirstId == section.FirstId) && (item.LastId == section.LastId))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets initial insert location of section in array list.
        /// </summary>
        /// <param name="section">Section to be inserted.</param>
        /// <returns>index of first section that orders after the target, or end of array if no section does.</returns>
        internal static int FindNextDataSection(ArrayList list, DataSection section)
        {
            int index = 0;

            foreach (DataSection item in list)
            {
                // Stops at the first section that orders strictly after the target, keeping
                // sections sorted and equal ones in insertion order.
                if(item.CompareTo(section) > 0)
                {
                    break;
                }
                index++;
            }
            return index;
        }

        /// <summary>
        /// Gets initial insert location of section in array list.
        /// </summary>
        /// <param name="time">Target time of section.</param>
        /// <returns>index of first section whose time range does not contain the target, or end of array.</returns>
        internal static int FindNextDataSection(ArrayList list, float time)
        {
            int index = 0;

            for (; index < list.Count; index++)
            {
                DataSection ds = list[index] as DataSection;
                // Stops at the first section not covering the time, so the result is the length of
                // the leading run of covering sections, not a search position.
                if ((time < ds.FirstTime) || (time > ds.LastTime))
                {
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Gets initial insert location of section in array list.
        /// </summary>
        /// <param name="id">Target id of section.</param>
        /// <returns>index of first section whose id range does not contain the target, or end of array.</returns>
        internal static int FindNextDataSection(ArrayList list, int id)
        {
            int index = 0;

            for (; index < list.Count; index++)
            {
                DataSection ds = list[index] as DataSection;
                // Same leading-run rule as the time overload, using id bounds.
                if ((id < ds.FirstId) || (id > ds.LastId))
                {
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Gets containing section for time with optional neighbors.
        /// </summary>
        /// <param name="time">Target time for section.</param>
        /// <param name="before">Optional predecessor section.</param>
        /// <param name="after">Optional successor section.</param>
        /// <returns>Containing section is specified when found, otherwise null.</returns>
        internal static DataSection GetDataSection(ArrayList list, float time, ref DataSection before, ref DataSection after)
        {
            DataSection section = null;
            before = null;
            after = null;

            for (int loc = 0; loc < list.Count; loc++)
            {
                DataSection dataLoc = list[loc] as DataSection;
                // The first covering section in list order wins; its direct list neighbours come
                // back as before and after.
                if (dataLoc.CoversTime(time))
                {
                    section = dataLoc;
                    // Neighbours stay null at the ends of the list and whenever no section covers
                    // the time.
                    if (loc > 0)
                    {
                        before = list[loc - 1] as DataSection;
                    }
                    if (loc < (list.Count - 1))
                    {
                        after = list[loc + 1] as DataSection;
                    }
                    break;
                }
            }

            return section;
        }

        /// <summary>
        /// Gets containing section for event id with optional neighbors.
        /// </summary>
        /// <param name="id">Target id for section.</param>
        /// <param name="before">Optional predecessor section.</param>
        /// <param name="after">Optional successor section.</param>
        /// <returns>Containing section is specified when found, otherwise null.</returns>
        internal static DataSection GetDataSection(ArrayList list, int id, ref DataSection before, ref DataSection after)
        {
            DataSection section = null;
            before = null;
            after = null;

            for (int loc = 0; loc < list.Count; loc++)
            {
                DataSection dataLoc = list[loc] as DataSection;
                // Same first-match rule as the time overload, using inclusive id bounds.
                if (dataLoc.CoversId(id))
                {
                    section = dataLoc;
                    if (loc > 0)
                    {
                        before = list[loc - 1] as DataSection;
                    }
                    if (loc < (list.Count - 1))
                    {
                        after = list[loc + 1] as DataSection;
                    }
                    break;
                }
            }

            return section;
        }
        #endregion
    }
}
