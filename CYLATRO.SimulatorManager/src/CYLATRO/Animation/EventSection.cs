using System;
using System.IO;
using CYLATRO.Envelope;
using System.Collections;

namespace CYLATRO.Animation
{
    /// <summary>
    /// Provides access to simulation animation event data for a simulation cycle.
    /// </summary>
    public class EventSection : DataSection, ISimpleSerialization
    {
        #region class data
        internal const int verInitial = 1;
        /// <summary>
        /// Version 2 adds the hasIncompleteItems flag to the header; older data rebuilds bounds
        /// from events on load.
        /// </summary>
        internal const int verIncompleteBounds = 2;

        /// <summary>
        /// Static and shared; DeserializeHeader overwrites it, affecting later writes of every
        /// section.
        /// </summary>
        private static int versionNumber = verIncompleteBounds;
        /// <summary>
        /// The GUID is written first in versioned streams and checked on read to reject other data.
        /// </summary>
        private static Guid dataType = new Guid("0E56CA25-60FC-427b-9335-94D8FA65E9C2");
        #endregion

        #region section specific methods
        /// <summary>
        /// Gets/Sets object version.
        /// </summary>
        public static int ObjectVersion
        {
            get
            {
                return versionNumber;
            }
            set
            {
                versionNumber = value;
            }
        }

        /// <summary>
		/// Gets/Sets the magic number identifying section.
		/// </summary>
		public static Guid DataType
		{
			get
			{
				return dataType;
			}
			set
			{
				dataType = value;
			}
		}

		/// <summary>
		/// Indicator of valid data.
		/// </summary>
		public override bool HasData
		{
			get
			{
				// Tests the list only; the bounds can still hold their initial extremes.
				return (eventData.Count > 0);
			}
		}

        /// <summary>
        /// Gets/Sets indicator of presence of events without a successful completion in section.
        /// </summary>
        public bool HasIncompleteItems
        {
            get
            {
                return this.hasIncompleteItems;
            }
            set
            {
                this.hasIncompleteItems = value;
            }
        }

        /// <summary>
        /// Gets/Sets last full event completion obtained from simulation output.
        /// </summary>
        public float LastCompleteTime
        {
            get
            {
                return lastCompletionTime;
            }
            set
            {
                lastCompletionTime = value;
            }
        }

        /// <summary>
        /// Gets/Sets last full event completion id obtained from simulation output.
        /// </summary>
        public int LastCompletionId
        {
            get
            {
                return lastCompletionId;
            }
            set
            {
                lastCompletionId = value;
            }
        }

		/// <summary>
		/// Gets a list of event data available in section.
		/// </summary>
		public AnimationEventArrayList Data
		{
			get
			{
				return eventData;
			}
		}

        private AnimationEventArrayList eventData = new AnimationEventArrayList();
        private bool hasIncompleteItems = false;
        /// <summary>
        /// MinValue makes the first completion seen in AdjustBounds become the last completion.
        /// </summary>
        private float lastCompletionTime = float.MinValue;
        private int lastCompletionId = -1;

        /// <summary>
		/// Default constructor.
		/// </summary>
		public EventSection()
		{
		}

        /// <summary>
        /// Determines when the range may include active events.
        /// </summary>
        /// <param name="startTime">Start time to search for active events.</param>
        /// <param name="endTime">End time to search for active events.</param>
        /// <returns>True when events are possibly active for range.</returns>
        public bool IsActivePossible(float startTime, float endTime)
        {
            if (hasIncompleteItems)
            {
                // Open events may run past any recorded completion, so only the lower bound is
                // tested.
                return (endTime >= FirstTime);
            }
            // LastCompleteTime is exclusive here, matching an event's exclusive stop time.
            return ((startTime < LastCompleteTime) && (endTime >= FirstTime));
        }

        /// <summary>
        /// Determines when the time may include active events.
        /// </summary>
        /// <param name="time">Time to search for active events.</param>
        /// <returns>True when events are possibly active for time.</returns>
        public bool IsActivePossible(float time)
        {
            if (hasIncompleteItems)
            {
                return (time >= FirstTime);
            }
            return ((FirstTime <= time) && (time < lastCompletionTime));
        }

        /// <summary>
        /// Determines when the range may include active events.
        /// </summary>
        /// <param name="eventId">Start event id to search for active events.</param>
        /// <returns>True when events are possibly active for event.</returns>
        public bool IsActivePossible(int eventId)
        {
            if (hasIncompleteItems)
            {
                return (eventId >= FirstId);
            }
            return ((FirstId <= eventId) && (eventId < LastCompletionId));
        }

        /// <summary>
        /// Adjust the range properties of the section to ensure include the event.
        /// </summary>
        /// <param name="eventObject">A object to include.</param>
        public void AdjustBounds(AnimationEvent eventObject)
        {
            // review first time
            if (eventObject.StartTime < this.FirstTime)
                this.FirstTime = eventObject.StartTime;
            // Bounds follow start times only; LastTime is the last start, not the last stop.
            if (eventObject.StartTime > this.LastTime)
                this.LastTime = eventObject.StartTime;

            // review first id
            if (eventObject.StartId < this.FirstId)
                this.FirstId = eventObject.StartId;
            if (eventObject.StartId > this.LastId)
                this.LastId = eventObject.StartId;

            // A single-state event completes at its start, so its start fixes completion bounds.
            if (eventObject.SingleStateEvent)
            {
                // review complete time
                if (eventObject.StartTime > this.LastCompleteTime)
                    this.LastCompleteTime = eventObject.StartTime;

                // review complete id
                if (eventObject.StartId > this.LastCompletionId)
                    this.LastCompletionId = eventObject.StartId;
            }
            else if (eventObject.StopId >= 0)
            {
                // review complete time
                if (eventObject.StopTime > this.LastCompleteTime)
                    this.LastCompleteTime = eventObject.StopTime;

                // review complete id
                if (eventObject.StopId > this.LastCompletionId)
                    this.LastCompletionId = eventObject.StopId;

                // An infinite stop time marks an event that never completed, making the section
                // open-ended for activity checks.
                hasIncompleteItems |= float.IsPositiveInfinity(this.LastCompleteTime);
            }
        }
        #endregion

		/// <summary>
		/// Returns string describing section.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}: Events {1}"
				, base.ToString(), this.eventData.Count);
		}

        /// <summary>
        /// Adds AnimationEvent object to section.
        /// </summary>
        /// <param name="item">Animation event object.</param>
        /// <param name="adjustRange">Indicator when range should be adjusted.</param>
		public void AddEvent(AnimationEvent item, bool adjustRange)
        {
            // Events are appended unsorted; the binary searches assume the caller adds them in
            // start order.
            eventData.Add(item);

            if(adjustRange)
            {
                // Without adjustRange the section bounds stay unchanged and may not cover the new
                // item.
                AdjustBounds(item);
            }
        }

        /// <summary>
        /// Divide and conquer search for event at target time.
        /// </summary>
        /// <param name="time">Target time to search for an event.</param>
        /// <param name="lower">output - (lower) search bracket for time.</param>
        /// <param name="upper">output - (upper) search bracket for time.</param>
        public bool GetByTime(float time, ref int lower, ref int upper)
        {
            // A probe event carrying only the start time is compared against stored events.
            AnimationEvent target = new AnimationEvent();
            target.StartTime = time;

            IComparer iComparer = new AnimationEventTimeCompare();
            lower = 0;
            // upper is -1 for an empty section.
            upper = eventData.Count - 1;

            // The backing array is longer than the count, but the bracket limits the search to
            // live items.
            return CYLATRO.SimulatorManager.ArrayUtils.Search(target, eventData.TypeArray, ref lower, ref upper, iComparer);
        }

        /// <summary>
        /// Divide and conquer search for event at target id.
        /// </summary>
        /// <param name="id">Target id to search for an event.</param>
        /// <param name="lower">output - (lower) search bracket for id.</param>
        /// <param name="upper">output - (upper) search bracket for id.</param>
        public bool GetById(int id, ref int lower, ref int upper)
        {
            AnimationEvent target = new AnimationEvent();
            // Only StartId is compared, so service and stop ids are not found by this search.
            target.StartId = id;

            IComparer iComparer = new AnimationEventEventIdCompare();
            lower = 0;
            upper = eventData.Count - 1;

            return CYLATRO.SimulatorManager.ArrayUtils.Search(target, eventData.TypeArray, ref lower, ref upper, iComparer);
        }

        /// <summary>
        /// Finds next event of type starting from passed in index.
        /// </summary>
        /// <param name="start">Event index to start search at.</param>
        /// <param name="type">Event type id to search for.</param>
        /// <returns>Index of event located, -1 otherwise.</returns>
        private int FindNext(int start, int type)
        {
            // The search begins after start; pass -1 to include index 0.
            while((start = start + 1) < eventData.Count)
			{
				if(eventData[start].Type == type)
				{
					return start;
				}
			}
            return -1;
        }

        /// <summary>
        /// Sorts events within the section by their time.
        /// </summary>
        private void SortByTime()
        {
            IComparer iComparer = new AnimationEventTimeCompare();

            // Sorts the whole backing array, including the unused tail past Count.
            Array.Sort(eventData.TypeArray, iComparer);
        }

        /// <summary>
        /// Finds and places all active events from a given array.
        /// </summary>
        /// <param name="lower">Bracket at lower bound.</param>
        /// <param name="upper">Bracket at upper bound.</param>
        /// <param name="startTime">Start time to search for active events.</param>
        /// <param name="endTime">End time to search for active events.</param>
        /// <param name="maximumId">Maximum start event id of returned events.</param>
        /// <param name="events">Array in which to store active events for a time range.</param>
        public void ExtractActiveEvents(int lower, int upper, float startTime, float endTime, int maximumId, AnimationEventArrayList events)
        {
            // Extract active events from sorted set.

            if (lower < 0)
            {
                // These clamps matter only for upper; lower is reset to 0 just below.
                lower = 0;
            }
            if (upper >= eventData.Count)
            {
                upper = (eventData.Count - 1);
            }

            // Scanning from the first event keeps long-running events that started before the
            // bracket.
            lower = 0;
            for (; lower <= upper; lower++)
            {
                AnimationEvent eventPoint = eventData[lower];

                // The second set of checks is to make sure not to return any events where
                // simulated time has passed beyond the end time, but the last event id has
                // not yet been set.
                if (eventPoint.StartId <= maximumId && eventPoint.IsActiveDuringTime(startTime, endTime))
                {
                    // Matches are appended; callers collect results from many sections into one
                    // list, so duplicates are not removed.
                    events.Add(eventPoint);
                }
            }
        }

        #region serializable interface

        /// <summary>
        /// Serializes to a specified stream.
        /// </summary>
        /// <param name="writer">Target stream writer.</param>
        /// <param name="withVersion">save the version stamp</param>
        public void Serialize(BinaryWriter writer, bool withVersion)
        {
            SerializeHeader(writer, withVersion);

            // The count comes first so the reader knows whether an event version word follows.
            writer.Write(eventData.Count);
            if (eventData.Count > 0)
            {
                // Events are written without their own version stamp; this single version covers
                // all of them.
                writer.Write(AnimationEvent.ObjectVersion);

                for (int i = 0; i < eventData.Count; i++)
                {
                    eventData[i].Serialize(writer, false);
                }
            }
        }

        /// <summary>
        /// Serializes header to a specified stream.
        /// </summary>
        /// <param name="writer">Target stream writer.</param>
        /// <param name="withVersion">save the version stamp</param>
        public void SerializeHeader(BinaryWriter writer, bool withVersion)
        {
            if (withVersion)
            {
                writer.Write(DataType.ToByteArray());
                // The written version is the shared static value, which the last header read may
                // have changed.
                writer.Write(ObjectVersion);
            }

            writer.Write(Cycle);

            writer.Write(this.FirstId);
            writer.Write(this.LastId);
            writer.Write(this.LastCompletionId);

            writer.Write(this.FirstTime);
            writer.Write(this.LastTime);
            writer.Write(this.LastCompleteTime);

            // Must test the same version as DeserializeHeader, or the reader goes out of step.
            if (ObjectVersion >= verIncompleteBounds)
            {
                writer.Write(this.hasIncompleteItems);
            }
        }

        /// <summary>
        /// Initializes from a specified stream.
        /// </summary>
        /// <param name="reader">Source stream reader.</param>
        /// <param name="withVersion">read the version stamp</param>
        public void Deserialize(BinaryReader reader, bool withVersion)
        {
            DeserializeHeader(reader, withVersion);

            // A zero or negative count reads no events and leaves any existing data in place.
            int count = reader.ReadInt32();

            if (count > 0)
            {
                AnimationEvent.ObjectVersion = reader.ReadInt32();
                // Byte size per event: 8 fields of 4 bytes is 32, plus EventNumber gives 36.
                int eventSize = (AnimationEvent.ObjectVersion >= AnimationEvent.verEventNum) ? 36 : 32;
                Stream stream = reader.BaseStream;
                bool canSeek = stream.CanSeek;
                // Checks that enough bytes remain before allocating, e.g. 100 events at 36 bytes
                // need 3600; streams that cannot seek are not checked.
                if (canSeek && (stream.Length - stream.Position) / eventSize < count)
                {
                    throw new EndOfStreamException();
                }
                // Existing events are replaced only when the count is positive.
                eventData.Clear();
                if (canSeek)
                {
                    // Sizing to count avoids repeated doubling; it is done only after the length
                    // check has passed.
                    eventData.Capacity = count;
                }

                for (int i = 0; i < count; i++)
                {
                    AnimationEvent aEvent = new AnimationEvent();
                    aEvent.Deserialize(reader, false);
                    // Version 1 headers lack the incomplete flag, so bounds are rebuilt from the
                    // events. Each event goes through AdjustBounds, which widens but does not
                    // reset the header bounds.
                    if (ObjectVersion < verIncompleteBounds)
                    {
                        AdjustBounds(aEvent);
                    }
                    eventData.Add(aEvent);
                }
            }
        }

        /// <summary>
        /// Initializes header from a specified stream.
        /// </summary>
        /// <param name="reader">Source stream reader.</param>
        /// <param name="withVersion">read the version stamp</param>
        public void DeserializeHeader(BinaryReader reader, bool withVersion)
        {
            if (withVersion)
            {
                Guid local = new Guid(reader.ReadBytes(16));

                // The message names flow data although this reads event sections.
                if (local.CompareTo(DataType) != 0)
                {
                    throw new System.IO.FileLoadException("Wrong File Type", "Flow Data");
                }

                // Overwrites the shared static version, so later writes use the version of the
                // file last read.
                ObjectVersion = reader.ReadInt32();
            }

            this.Cycle = reader.ReadInt32();

            this.FirstId = reader.ReadInt32();
            this.LastId = reader.ReadInt32();
            this.LastCompletionId = reader.ReadInt32();

            this.FirstTime = reader.ReadSingle();
            this.LastTime = reader.ReadSingle();
            this.LastCompleteTime = reader.ReadSingle();

            // Older headers leave hasIncompleteItems at its existing value.
            if (ObjectVersion >= verIncompleteBounds)
            {
                this.hasIncompleteItems = reader.ReadBoolean();
            }
        }
        #endregion
    }
}
