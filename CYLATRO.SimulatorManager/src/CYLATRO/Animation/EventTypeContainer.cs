using System;
using System.Collections;

namespace CYLATRO.Animation
{
	/// <summary>
	/// Provides access to <see cref="EventType"/> information using the Type as a hash key. 
	/// </summary>
    public class EventTypeContainer
    {
        /// <summary>
        /// Keys are boxed int type ids; adding a type that already exists replaces the old entry.
        /// </summary>
        Hashtable events = new Hashtable();

        /// <summary>
        /// Explicit default constructor.
        /// </summary>
        public EventTypeContainer()
        {
        }

		/// <summary>
		/// Removes all event type information from the collection.
		/// </summary>
        public void Clear()
        {
            events.Clear();
        }

		/// <summary>
		/// Adds an event type information object to the collection.
		/// </summary>
		/// <param name="eventObject">The event type information to add to the collection.</param>
        public void Add(EventType eventObject)
        {
            // Replaces any entry with the same Type, so the last one added wins.
            events[eventObject.Type] = eventObject;
        }

		/// <summary>
		/// Gets an <see cref="ICollection"/> of events added to the collection that contains the event type as the value.
		/// </summary>
        public System.Collections.ICollection Values
        {
            get
            {
                return events.Values;
            }
        }

		/// <summary>
		/// Returns a value indicating whether the collection contains a specific key.
		/// </summary>
		/// <param name="eventType">The event type to locate in the collection</param>
		/// <returns>true if the collection contains an element with the specified key; otherwise, false.</returns>
        public bool ContainsEvent(int eventType)
        {
            return events.ContainsKey(eventType);
        }
        
		/// <summary>
		/// Returns an <see cref="EventType"/> object with the specified key. 
		/// </summary>
		/// <param name="eventType">The event type of the event to locate in the collection.</param>
		/// <returns><see cref="EventType"/> object if the collection contains a valid key; otherwise, null.</returns>
        public EventType Event(int eventType)
        {
            // Returns null for an unknown type.
            return events[eventType] as EventType;
        }
        
		/// <summary>
		/// Gets the number of event states for an event with the specified key.
		/// </summary>
		/// <param name="eventType">The event type of the event to locate in the collection to use to retrieve the event state count.</param>
		/// <returns>Number of event states when the key is valid, 0 otherwise.</returns>
        public byte States(int eventType)
        {
            EventType e = events[eventType] as EventType;
            if (e != null)
            {
                return e.States;
            }
            // 0 stands for an unknown type; AnimationEvent treats 0 as "look it up again".
            return 0;
        }
    }
}
