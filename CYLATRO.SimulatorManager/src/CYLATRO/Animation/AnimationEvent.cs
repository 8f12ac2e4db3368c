using System;
using System.IO;
using CYLATRO.Envelope;

namespace CYLATRO.Animation
{
    /// <summary>
    /// Provides access to the simulation animation event information.
    /// </summary>
    public class AnimationEvent
    {
        #region class data
        /// <summary>
        /// Version 2 adds EventNumber to the stream, making each event 36 bytes instead of 32.
        /// </summary>
        internal const int verInitial = 1;
		internal const int verEventNum = 2;

		/// <summary>
		/// Default constructor.
		/// </summary>
        public AnimationEvent()
        {
        }

        /// <summary>
        /// This is static and shared: Deserialize overwrites it from the stream, so reading an
        /// older file also changes the format later writes use.
        /// </summary>
        private static int versionNumber = verEventNum;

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
        /// Static collection of data related to animation event types including: event description, event type id, event states, etc. 
        /// </summary>
        public static EventTypeContainer EventTypes = new EventTypeContainer();
        #endregion

        #region instance data
        int typeId = -1;
        int itemTag = -1;
        float eventStartTime = -1;
        int eventStartId = -1;
        /// <summary>
        /// An infinite stop time means the event never completes, so time checks keep it active
        /// indefinitely.
        /// </summary>
        float eventServiceTime = Single.PositiveInfinity;
        int eventServiceId = -1;
        float eventStopTime = Single.PositiveInfinity;
        int eventStopId = -1;
        int eventNumber = -1;
        /// <summary>
        /// 0 means not yet resolved; the count is cached on first use of SingleStateEvent.
        /// </summary>
        byte numberOfStates = 0;
        #endregion

        #region instance properties
		/// <summary>
		/// Gets/Sets type information for discrete event.
		/// </summary>
        public int Type
        {
            get
            {
                return typeId;
            }
            set
            {
                typeId = value;
            }
        }

		/// <summary>
		/// Gets/Sets tag of particular instance of discrete event.
		/// </summary>
        public int Tag
        {
            get
            {
                return itemTag;
            }
            set
            {
                itemTag = value;
            }
        }

		/// <summary>
		/// Gets/Sets ther start time of discrete event.
		/// </summary>
        /// <related>Also see: ServiceTime, StopTime</related>
        public float StartTime
        {
            get
            {
                return eventStartTime;
            }
            set
            {
                eventStartTime = value;
            }
        }

		/// <summary>
		/// Gets/Sets event id associated with the discrete event start.
		/// </summary>
		/// <related>Also see: ServiceId, StopId</related>
        public int StartId
        {
            get
            {
                return eventStartId;
            }
            set
            {
                eventStartId = value;
            }
        }

		/// <summary>
		/// Gets/Sets service time or intermediate completion time of discrete event.
		/// </summary>
		/// <related>Also see: StartTime, StopTime</related>
        public float ServiceTime
        {
            get
            {
                return eventServiceTime;
            }
            set
            {
                eventServiceTime = value;
            }
        }

		/// <summary>
		/// Gets/Sets event id associated with the service/intermediate completion of the discrete event.
		/// </summary>
		/// <related>Also see: StartId, StopId</related>
        public int ServiceId
        {
            get
            {
                return eventServiceId;
            }
            set
            {
                eventServiceId = value;
            }
        }

		/// <summary>
		/// Gets/Sets stop time of discrete event.
		/// </summary>
        /// <related>Also see: StartTime, ServiceTime</related>
        public float StopTime
        {
            get
            {
                return eventStopTime;
            }
            set
            {
                eventStopTime = value;
            }
        }

		/// <summary>
		/// Gets/Sets event id associated with the discrete event completion.
		/// </summary>
		/// <related>Also see: StartId, ServiceId</related>
        public int StopId
        {
            get
            {
                return eventStopId;
            }
            set
            {
                eventStopId = value;
            }
        }

        /// <summary>
        /// Gets/Sets event number of discrete event within the bounds of a traffic set
        /// for the current cycle (1...n)
        /// </summary>
        public int EventNumber
        {
            get
            {
                return eventNumber;
            }
            set
            {
                eventNumber = value;
            }
        }

        /// <summary>
        /// Indicator of discrete event having only one state.
        /// </summary>
        /// <remarks>
        /// When true, indicates only a single event id is to be expected.
        /// </remarks>
        public bool SingleStateEvent
        {
            get
            {
                // When the type is unknown the lookup returns 0 again, so it is retried on every
                // call and the event never counts as single-state.
                if (numberOfStates == 0)
                {
                    numberOfStates = EventTypes.States(typeId);
                }
                return (numberOfStates == 1);
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Determines when a discrete event is active at a target time.
        /// </summary>
        /// <param name="time">Time to search for an active discrete event.</param>
        /// <returns>True when the event should be active at target time.</returns>
        /// <related>Inclusive at start and exclusive at completion.</related>
        public bool IsActiveDuringTime(float time)
        {
            // An event with StopTime equal to StartTime is never active at an instant.
            return (this.eventStartTime <= time) && (time < this.eventStopTime);
        }

        /// <summary>
        /// Determines when a discrete event is active over a target time range.
        /// </summary>
        /// <param name="startTime">Inclusive start time to search for an active discrete event.</param>
        /// <param name="endTime">Inclusive end time to search for an active discrete event.</param>
        /// <returns>True when the event should be active over the target time range.</returns>
        public bool IsActiveDuringTime(float startTime, float endTime)
        {
            // Unlike the instant overload this takes an inclusive end, so an event starting
            // exactly at endTime counts.
            return (startTime < eventStopTime) && (endTime >= eventStartTime);
        }

        /// <summary>
        /// Determines when a discrete event is active at a target event id.
        /// </summary>
        /// <param name="eventId">The target event id to search for an active discrete event.</param>
        /// <returns>True when the event should be active at target event id.</returns>
        /// <related>Inclusive at start and exclusive at completion.</related>
        public bool IsActiveDuringEvent(int eventId)
        {
            return (this.eventStartId <= eventId) && (eventId < this.eventStopId);
        }

        /// <summary>
        /// Determines when a discrete event is active over a target range of event ids.
        /// </summary>
        /// <param name="startId">The target starting event id to search for an active discrete event.</param>
        /// <param name="endId">The target ending event id to search for an active discrete event.</param>
        /// <returns>True when the event should be active over the target event range.</returns>
        public bool IsActiveDuringEvent(int startId, int endId)
        {
            // Both ends of the id range are inclusive at the start and the event's stop id is
            // exclusive.
            return (startId < this.eventStopId) && (this.eventStartId <= endId);
        }

        /// <summary>
        /// Gets time associated with event id.
        /// </summary>
        /// <param name="eventId">valid event id</param>
        /// <returns>Time of event.</returns>
        /// <related>Default return value is start time.</related>
        public float GetEventTime(int eventId)
        {
            // Checks run start, service, stop; if ids coincide the earlier one wins.
            if (eventId == this.StartId)
            {
                return StartTime;
            }
            else if (eventId == this.ServiceId)
            {
                return ServiceTime;
            }
            else if (eventId == this.StopId)
            {
                return StopTime;
            }
            // An id that matches nothing falls back to the start time.
            return StartTime;   // default
        }

		/// <summary>
		/// Determines when an event id matches any of the contained event ids.
		/// </summary>
		/// <param name="eventId">Event id to located.</param>
		/// <returns>True when the event id matches.</returns>
        public bool MatchesEvent(int eventId)
        {
            // The -1 defaults mean a query for -1 matches events whose service or stop id was
            // never set.
            return this.eventStartId == eventId || this.eventServiceId == eventId || this.eventStopId == eventId;
        }
        #endregion

		/// <summary>
		/// Gets a string that represents the object.
		/// </summary>
        public override string ToString()
        {
            return String.Format("Type {0}, Tag {1}, S1 {2}:{3}, S2 {4}:{5}, S3 {6}:{7}",
                this.typeId,
                this.itemTag,
                this.eventStartTime, this.eventStartId, this.eventServiceTime,
                this.eventServiceId, this.eventStopTime, this.eventStopId);
        }

        #region serializable interface
        /// <summary>
        /// Serializes to a specified stream.
        /// </summary>
        /// <param name="writer">Target stream writer.</param>
        /// <param name="withVersion">save the version stamp</param>
        public void Serialize(BinaryWriter writer, bool withVersion)
        {
            if (withVersion)
            {
                // The version goes first so Deserialize can pick the layout before reading fields.
                writer.Write(AnimationEvent.ObjectVersion);
            }

            // Field order is the file format and must match Deserialize exactly.
            writer.Write(typeId);
            writer.Write(itemTag);

            writer.Write(eventStartTime);
            writer.Write(eventStartId);
            writer.Write(eventServiceTime);
            writer.Write(eventServiceId);
            writer.Write(eventStopTime);
            writer.Write(eventStopId);
            // Writes EventNumber depending on the shared static version, so a prior read of an old
            // stream makes writes drop it.
            if (ObjectVersion >= verEventNum)
                writer.Write(eventNumber);
        }

        /// <summary>
        /// Initializes from a specified stream.
        /// </summary>
        /// <param name="reader">Source stream reader.</param>
        /// <param name="withVersion">read the version stamp</param>
        public void Deserialize(BinaryReader reader, bool withVersion)
        {
            if (withVersion)
            {
                // Sets the shared static version, which changes how every later event is read and
                // written.
                AnimationEvent.ObjectVersion = reader.ReadInt32();
            }

            this.typeId = reader.ReadInt32();
            this.itemTag = reader.ReadInt32();

            this.eventStartTime = reader.ReadSingle();
            this.eventStartId = reader.ReadInt32();
            this.eventServiceTime = reader.ReadSingle();
            this.eventServiceId = reader.ReadInt32();
            this.eventStopTime = reader.ReadSingle();
            this.eventStopId = reader.ReadInt32();

            // Older streams leave eventNumber at -1.
            if (ObjectVersion >= verEventNum)
                this.eventNumber = reader.ReadInt32();
        }
        #endregion
    }
}
