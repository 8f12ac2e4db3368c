using System;

namespace CYLATRO.Animation
{
    /// <summary>
    /// Simulation animation data related to one or more cycles.
    /// </summary>
    public abstract class DataSection : IComparable
    {
        /// <summary>
        /// Indicator of valid data.
        /// </summary>
        public abstract bool HasData { get; }
        
        #region member data
        /// <summary>
        /// Starts at the extreme values so the first event passed to AdjustBounds sets both ends of
        /// each range.
        /// </summary>
        private int firstId = int.MaxValue;
        private float firstTime = float.MaxValue;
        private int lastId = int.MinValue;
        private float lastTime = float.MinValue;
        /// <summary>
        /// -1 marks a section that has not been given a cycle.
        /// </summary>
        private int simulationCycle = -1;
        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DataSection()
        {
        }

        #region member properties
        /// <summary>
        /// Gets/Sets event id of first time available in section.
        /// </summary>
        public int FirstId
        {
            get
            {
                return firstId;
            }
            set
            {
                firstId = value;
            }
        }

        /// <summary>
        /// Gets/Sets first time available in section.
        /// </summary>
        public float FirstTime
        {
            get
            {
                return firstTime;
            }
            set
            {
                firstTime = value;
            }
        }

        /// <summary>
        /// Gets/Sets event id of last time available in section.
        /// </summary>
        public int LastId
        {
            get
            {
                return lastId;
            }
            set
            {
                lastId = value;
            }
        }

        /// <summary>
        /// Gets/Sets last time available in section.
        /// </summary>
        public float LastTime
        {
            get
            {
                return lastTime;
            }
            set
            {
                lastTime = value;
            }
        }

        /// <summary>
        /// Gets/Sets the cycle number associated with a section.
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
        #endregion

        /// <summary>
        /// Returns string describing section.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: FirstTime {1}, LastTime {2}, Cycle {3}", base.ToString(), firstTime, lastTime, simulationCycle);
        }

        /// <summary>
        /// Determines if this section contains at least one piece of data in the time it represents.
        /// </summary>
        /// <param name="time">Time to be checked.</param>
        /// <returns>Indicator of time being within bounds.</returns>
        public bool CoversTime(float time)
        {
            // Both ends are inclusive; with the initial MaxValue/MinValue bounds an unfilled
            // section covers no time.
            return (FirstTime <= time) && (time <= LastTime);
        }

        /// <summary>
        /// Determines if this section contains the time associated with an event id. 
        /// </summary>
        /// <param name="id">Event id to be checked.</param>
        /// <returns>Indicator of event id being within bounds.</returns>
        public bool CoversId(int id)
        {
            // Both ends are inclusive, as with CoversTime.
            return (FirstId <= id) && (id <= LastId);
        }

        /// <summary>
        /// Determines ordering relationship with passed object.
        /// </summary>
        /// <param name="obj">Object to be compared with.</param>
        /// <returns>-1 when this section comes before the passed object.
        /// 0 when both objects occur at the same time (not generally used).
        /// +1 when this section comes after the passed object.
        /// </returns>
        public int CompareTo(object obj)
        {
            int result = 0;
            DataSection ds = obj as DataSection;

            // The check on this is always true; the result is 0 for any object that is not a
            // DataSection.
            if (this != null && ds != null)
            {
                // Order is by cycle, then FirstId, then LastId; FindNextDataSection relies on this
                // ordering to pick insert positions.
                result = Cycle.CompareTo(ds.Cycle);
                if (result == 0)
                {
                    result = FirstId.CompareTo(ds.FirstId);
                    if (result == 0)
                    {
                        result = LastId.CompareTo(ds.LastId);
                    }
                }
            }
            return result;
        }
    }
}
