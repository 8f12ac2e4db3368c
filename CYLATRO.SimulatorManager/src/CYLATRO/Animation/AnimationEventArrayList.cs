using System;
using System.Collections;

namespace CYLATRO.Animation
{
	/// <summary>
	/// Provides comparison of events by start time.
	/// </summary>
	public class AnimationEventTimeCompare : IComparer
	{
		/// <summary>
		/// Compares two AnimationEvent objects by time.
		/// </summary>
		/// <param name="l">Left AnimationEvent object</param>
		/// <param name="r">Right AnimationEvent object</param>
		/// <returns>-1 when left object time is less than right object time.
		/// 0 when both objects have the same time.
		/// +1 when left object time is greater than right object time.
		/// </returns>
		public int Compare(object l, object r)
		{
			// Non-AnimationEvent arguments fall back to the default comparer, so mixing in other
			// types can throw rather than order by time.
			AnimationEvent le = l as AnimationEvent;
			AnimationEvent re = r as AnimationEvent;

			if (le != null && re != null)
			{
				// Only StartTime is compared; events with equal start times compare as 0, and
				// Array.Sort does not keep their insertion order.
				return le.StartTime.CompareTo(re.StartTime);
			}
			return Comparer.Default.Compare(l, r);
		}
	}

	/// <summary>
	/// Provides comparison of events by start event id.
	/// </summary>
	public class AnimationEventEventIdCompare : IComparer
	{
		/// <summary>
		/// Compares two AnimationEvent objects by start event id.
		/// </summary>
		/// <param name="l">Left AnimationEvent object</param>
		/// <param name="r">Right AnimationEvent object</param>
		/// <returns>-1 when left object id is less than right object id.
		/// 0 when both objects have the same id.
		/// +1 when left object id is greater than right object id.
		/// </returns>
		public int Compare(object l, object r)
		{
			AnimationEvent le = l as AnimationEvent;
			AnimationEvent re = r as AnimationEvent;

			if (le != null && re != null)
			{
				// Only StartId is compared, so ServiceId and StopId play no part in id ordering.
				return le.StartId.CompareTo(re.StartId);
			}
			return Comparer.Default.Compare(l, r);
		}
	}

    /// <summary>
    /// Type safe array list for AnimationEvent objects.
    /// </summary>
    [Serializable]
    public class AnimationEventArrayList : CYLATRO.SimulatorManager.TypeSafeArrayList, IEnumerable
    {
        /// <summary>
        /// Enumerator class
        /// </summary>
        public class AnimationEventArrayListEnumerator : IEnumerator
        {
            /// <summary>
            /// The enumerator reads the live list, so adding or removing items during a foreach
            /// changes what it yields without any error.
            /// </summary>
            private AnimationEventArrayList m_Collection;
            private int m_nIndex = -1;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="collection">collection object</param>
            public AnimationEventArrayListEnumerator(AnimationEventArrayList collection)
            {
                m_Collection = collection;
            }

            /// <summary>
            /// Provides the next enumeration.
            /// </summary>
            public bool MoveNext()
            {
                // Count is re-read on every step; the index starts at -1 so the first MoveNext
                // lands on element 0.
                return (++m_nIndex < m_Collection.Count);
            }

            /// <summary>
            /// Resets position to start.
            /// </summary>
            public void Reset()
            {
                m_nIndex = -1;
            }

            /// <summary>
            /// Get current value.
            /// </summary>
            public object Current
            {
                get
                {
                    // Reading Current before MoveNext or after it returns false goes through GetAt
                    // and throws ArgumentOutOfRangeException.
                    return m_Collection[m_nIndex];
                }
            }
        }

        // Constants...
        protected const int kINITIALCAPACITY = 16;
        // Members...
        protected AnimationEvent[] m_typeArray = new AnimationEvent[kINITIALCAPACITY];
        /// <summary>
        /// Must stay equal to m_typeArray.Length; Add and Insert grow the array only when the count
        /// reaches this value.
        /// </summary>
        protected int m_nCapacity = kINITIALCAPACITY;

        /// <summary>
        /// Gets type of list.
        /// </summary>
        public AnimationEvent[] TypeArray
        {
            get
            {
                // This is the backing array, not a copy: it is longer than Count, holds nulls or
                // stale entries past Count, and is replaced whenever the list grows, clears or
                // reverses.
                return m_typeArray;
            }
        }

        /// <summary>
        /// Gets type indexer.
        /// </summary>
        public AnimationEvent this[int nIndex]
        {
            get
            {
                return GetAt(nIndex);
            }
            set
            {
                SetAt(nIndex, value);
            }
        }

        /// <summary>
        /// Property to manage capacity of array.
        /// </summary>
        public int Capacity
        {
            get
            {
                return m_nCapacity;
            }
            set
            {
                SetCapacity(value);
            }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AnimationEventArrayList()
        {
        }

        /// <summary>
        /// Creates a copy of this list.
        /// </summary>
        /// <returns>AnimationEventArrayList object.</returns>
        public AnimationEventArrayList Clone()
        {
            AnimationEventArrayList list = new AnimationEventArrayList();
            // Capacity is copied before Clear so the new list allocates once; Clear then
            // reallocates an empty array of that size.
            list.Capacity = Capacity;
            list.Clear();
            for (int nIndex = 0; nIndex < Count; nIndex++)
            {
                // Items are shared by reference; the copy holds the same AnimationEvent objects.
                list.Add(this[nIndex]);
            }
            return list;
        }

        /// <summary>
        /// Gets object at position nIndex.
        /// </summary>
        /// <param name="nIndex">position of object desired.</param>
        /// <returns>AnimationEvent at nIndex position.</returns>
        public AnimationEvent GetAt(int nIndex)
        {
            // Only indexes below the count are valid, even when the backing array is longer.
            if (nIndex >= 0 && nIndex < m_nCount)
            {
                return m_typeArray[nIndex];
            }
            else
            {
                throw (new System.ArgumentOutOfRangeException("nIndex", nIndex, "Index was out of range.  Must be non-negative and less than the size of the collection."));
            }
        }

        /// <summary>
        /// Sets object at position nIndex.
        /// </summary>
        /// <param name="nIndex">Position to store object.</param>
        /// <param name="item">Object to store.</param>
        public void SetAt( int nIndex, AnimationEvent item )
        {
            // SetAt cannot append; use Add to grow the list.
            if (nIndex >= 0 && nIndex < m_nCount)
            {
                m_typeArray[nIndex] = item;
            }
            else
            {
                throw (new System.ArgumentOutOfRangeException("nIndex", nIndex, "Index was out of range.  Must be non-negative and less than the size of the collection."));
            }
        }

        /// <summary>
        /// Adds an AnimationEvent object to end of list.
        /// </summary>
        /// <param name="item">AnimationEvent object to add,</param>
        public void Add( AnimationEvent item )
        {
            if (m_nCount == m_nCapacity)
            {
                // Doubling keeps appends amortised constant, e.g. 16, 32, 64. A capacity of 0
                // after TrimToSize on an empty list restarts at the initial capacity.
                m_nCapacity = (m_nCapacity == 0) ? kINITIALCAPACITY : m_nCapacity * 2;
                m_typeArray = (AnimationEvent[])CYLATRO.SimulatorManager.ArrayUtils.Resize(m_typeArray, m_nCapacity);
            }
            // Copy item to array.
            m_typeArray[m_nCount] = item;
            m_nCount += 1;
        }

        /// <summary>
        /// Inserts an AnimationEvent object to a specified position.
        /// </summary>
        /// <param name="nIndex">Position to store object.</param>
        /// <param name="item">AnimationEvent object to insert.</param>
        public void Insert( int nIndex, AnimationEvent item )
        {
            // Inserting at the end (index == count) is rejected; Add must be used there, and
            // Insert on an empty list always throws.
            if (nIndex < 0 || nIndex >= m_nCount)
            {
                throw (new System.ArgumentOutOfRangeException("nIndex", nIndex, "Index was out of range.  Must be non-negative and less than the size of the collection."));
            }
            // Resize array if necessary.
            if (m_nCount == m_nCapacity)
            {
                // The array is grown before shifting so the slot at index count exists for the
                // last element to move into.
                m_nCapacity *= 2;
                m_typeArray = (AnimationEvent[])CYLATRO.SimulatorManager.ArrayUtils.Resize(m_typeArray, m_nCapacity);
            }

            // Move entries down.
            for (int nIDX = (m_nCount - 1); nIDX >= nIndex; nIDX--)
            {
                m_typeArray[nIDX + 1] = m_typeArray[nIDX];
            }

            // Copy item to array.
            m_typeArray[nIndex] = item;
            m_nCount += 1;
        }

        /// <summary>
        /// Removes an AnimationEvent object at a specified position.
        /// </summary>
        /// <param name="nIndex">Position to remove object.</param>
        public void RemoveAt( int nIndex )
        {
            if (nIndex < 0 || nIndex >= m_nCount)
            {
                throw (new System.ArgumentOutOfRangeException("nIndex", nIndex, "Index was out of range.  Must be non-negative and less than the size of the collection."));
            }
            // Move entries down.
            for (int nIDX = nIndex; nIDX < (m_nCount - 1); nIDX++)
            {
                m_typeArray[nIDX] = m_typeArray[nIDX + 1];
            }
            // The old last slot keeps its reference; only the count shrinks.
            m_nCount -= 1;
        }

        /// <summary>
        /// Removes all AnimationEvent objects.
        /// </summary>
        public void Clear()
        {
            m_nCount = 0;
            // A fresh array drops every reference held by the old one, and capacity is kept.
            m_typeArray = (AnimationEvent[])Array.CreateInstance(typeof(AnimationEvent),m_nCapacity);
        }

        /// <summary>
        /// Sets the capacity to the actual number of elements in the ArrayList.
        /// </summary>
        public void TrimToSize()
        {
            // On an empty list this sets capacity to 0.
            SetCapacity(m_nCount);
        }

        /// <summary>
        /// Sets new capacity of ArrayList.
        /// </summary>
        /// <param name="nCapacity">New desired capacity.</param>
        private void SetCapacity(int nCapacity)
        {
            // Shrinking below the count would drop live items, so it is refused.
            if (nCapacity >= m_nCount)
            {
                m_nCapacity = nCapacity;
                // Resize array.
                m_typeArray = (AnimationEvent[])CYLATRO.SimulatorManager.ArrayUtils.Resize(m_typeArray, m_nCapacity);
            }
            else
            {
                throw (new System.ArgumentOutOfRangeException("nCapacity", nCapacity, "Capacity cannot be set to less than the Count."));
            }
        }

        /// <summary>
        /// Converts an ArrayList to a simple array of AnimationEvent objects.
        /// </summary>
        /// <returns>Array of AnimationEvent objects</returns>
        public AnimationEvent[] ToArray()
        {
            AnimationEvent[] eventArray = null;
            // Create a new array.
            eventArray = new AnimationEvent[m_nCount];
            // Copy items from array.
            Array.Copy(m_typeArray, eventArray, m_nCount);
            return eventArray;
        }

        /// <summary>
        /// Determines whether a given value is in the ArrayList.
        /// </summary>
        /// <param name="item">AnimationEvent object to locate.</param>
        /// <returns>True is present, False if not.</returns>
        public bool Contains( AnimationEvent item )
        {
            bool bFound = false;

            // Search for value.
            for( int nIndex = 0; nIndex < m_nCount; nIndex++)
            {
                if (m_typeArray[nIndex] == item)
                {
                    bFound = true;
                    break;
                }
            }
            return bFound;
        }

        /// <summary>
        /// Returns the index of a given value in the ArrayList.
        /// </summary>
        /// <param name="item">AnimationEvent object to locate.</param>
        /// <returns>Index on list if present, -1 if not.</returns>
        public int IndexOf( AnimationEvent item )
        {
            return IndexOf(item, 0);
        }

        /// <summary>
        /// Returns the index of a given value in the ArrayList.
        /// </summary>
        /// <param name="item">AnimationEvent object to locate.</param>
        /// <param name="nStartIndex">Starting point for search.</param>
        /// <returns>Index on list if present, -1 if not.</returns>
        public int IndexOf( AnimationEvent item, int nStartIndex )
        {
            int nRetVal = -1;

            // Search for value.
            for( int nIndex = nStartIndex; nIndex < m_nCount; nIndex++)
            {
                if (m_typeArray[nIndex] == item)
                {
                    nRetVal = nIndex;
                    break;
                }
            }
            return nRetVal;
        }

        /// <summary>
        /// Returns the index of a given value in the ArrayList.
        /// </summary>
        /// <param name="item">AnimationEvent object to locate.</param>
        /// <param name="nStartIndex">Starting point for search.</param>
        /// <param name="nSearchCount">Number of items to be searched</param>
        /// <returns>Index on list if present, -1 if not.</returns>
        public int IndexOf( AnimationEvent item, int nStartIndex, int nSearchCount )
        {
            int nRetVal = -1;

            // Search for value.
            int nMaxIndex = nStartIndex + nSearchCount;
            // The end is capped at count and the loop uses <, so the search stops at the last
            // element of the list.
            if (nMaxIndex > m_nCount)
            {
                nMaxIndex = m_nCount;
            }
            for( int nIndex = nStartIndex; nIndex < nMaxIndex; nIndex++)
            {
                if (m_typeArray[nIndex] == item)
                {
                    nRetVal = nIndex;
                    break;
                }
            }
            return nRetVal;
        }

        /// <summary>
        /// Reverses the order of the elements in the an ArrayList.
        /// </summary>
        public void Reverse()
        {
            // The new array has the full capacity so Add can keep using it without an immediate
            // resize.
            AnimationEvent[] eventArray = null;
            int nIndex = 0;

            // Create new array.
            eventArray = new AnimationEvent[m_nCapacity];
            // Copy backwards.
            for (int nIDX = (m_nCount - 1); nIDX >= 0; nIDX--)
            {
                eventArray[nIndex] = m_typeArray[nIDX];
                nIndex++;
            }
            m_typeArray = eventArray;
        }

        /// <summary>
        /// Sorts the elements in an ArrayList by event start time.
        /// </summary>
        public void Sort()
        {
            // Only the first Count entries are sorted; the unused tail of the backing array is
            // left alone.
            Array.Sort(m_typeArray, 0, m_nCount, new AnimationEventTimeCompare());
        }

        /// <summary>
        /// Sorts the elements in an ArrayList.
        /// </summary>
        /// <param name="comparer">The IComparer implementation to use when comparing elements.</param>
        public void Sort( IComparer comparer )
        {
            Array.Sort(m_typeArray, 0, m_nCount, comparer);
        }

        /// <summary>
        /// Sorts the elements in a range of elements in an ArrayList.
        /// </summary>
        /// <param name="nIndex">The zero-based starting index of the range to sort.</param>
        /// <param name="nLength">The number of elements in the range to sort.</param>
        /// <param name="comparer">The IComparer implementation to use when comparing elements.</param>
        public void Sort( int nIndex, int nLength, IComparer comparer )
        {
            // The range is not checked against Count here, so it can reach unused slots of the
            // backing array.
            Array.Sort(m_typeArray, nIndex, nLength, comparer);
        }

        /// <summary>
        /// Gets an IEnumerator object to allow using foreach statement.
        /// </summary>
        /// <returns>IEnumerator object.</returns>
        public IEnumerator GetEnumerator()
        {
            // Each call gives an independent enumerator positioned before the first item.
            return new AnimationEventArrayListEnumerator(this);
        }
    }
}
