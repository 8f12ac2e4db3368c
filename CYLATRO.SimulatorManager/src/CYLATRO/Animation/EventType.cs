using System;

namespace CYLATRO.Animation
{
	/// <summary>
	/// Provides the animation event type and the event type's number of event states.
	/// </summary>
    public class EventType
    {
        private byte numberOfStates;
        /// <summary>
        /// -1 marks a type that was never given an id.
        /// </summary>
        private int eventType = -1;
        private string description = "";

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="eventType">Animation event type.</param>
		/// <param name="numberOfStates">Number of event states associated with type.</param>
		/// <param name="description">Description of event type.</param>
        public EventType(int eventType, byte numberOfStates, string description)
        {
            // No checks are made; a state count of 0 reads the same as an unknown type in
            // EventTypeContainer.States.
            this.eventType = eventType;
            this.numberOfStates = numberOfStates;
            this.description = description;
        }

		/// <summary>
		/// Gets animation event type.
		/// </summary>
		public int Type
		{
			get
			{
				return this.eventType;
			}
		}

		/// <summary>
		/// Gets number of event states associated with animation event type.
		/// </summary>
		public byte States
		{
			get
			{
				return this.numberOfStates;
			}
		}

        /// <summary>
        /// Gets animation event type description.
        /// </summary>
        public string Description
        {
            get
            {
                return this.description;
            }
        }
    }
}
