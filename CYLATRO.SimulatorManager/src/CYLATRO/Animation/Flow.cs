using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;

using CYLATRO.SimulatorManager;

namespace CYLATRO.Animation
{
	/// <summary>
	/// Holds one branch's flow history as points kept in ascending time order, because every lookup
	/// here binary-searches by time or event id.
	/// </summary>
	public class FlowBranch
	{
		private FlowPointArrayList flowData = new FlowPointArrayList();
		private float flowAtStartPoint = 0;
        private float flowAtEndPoint = 0;
		private int branchTag = -1;

        public FlowBranch() { }
        public FlowBranch(int branchTag) { this.branchTag = branchTag; }

        public float StartFlow { get { return flowAtStartPoint; } set { flowAtStartPoint = value; } }
        public float EndFlow   { get { return flowAtEndPoint; }   set { flowAtEndPoint = value; } }
        public FlowPointArrayList Data { get { return flowData; } set { flowData = value; } }
		public int  Tag { get { return branchTag; } set { branchTag = value; } }

		/// <summary>
		/// Appends a point only when its flow differs from the last stored one, so a run of equal
		/// flows is kept as its first point. EndFlow is updated on every call, even when the point
		/// is dropped.
		/// </summary>
		public void AddFlow(FlowPoint flow)
		{
			// With an empty list there is nothing to compare against, so the first point is always
			// stored.
			if (flowData.Count == 0)
				flowData.Add(flow);
			else if (flowData[flowData.Count-1].Flow != flow.Flow)
				flowData.Add(flow);
			// Every caller's value lands here, so EndFlow always matches the most recent flow
			// passed in.
			flowAtEndPoint = flow.Flow;
		}

		/// <summary>
		/// Searches for points at the given time. When found, lower..upper span the matching
		/// points. A maxId of 0 or more trims upper to the last point in that span whose EventId is
		/// not above maxId. A negative maxId turns the trim off.
		/// </summary>
		public bool GetByTime(float time, ref int lower, ref int upper, int maxId)
		{
			// The event id and flow of this probe are ignored, because the comparer looks only at
			// Time.
			FlowPoint	findFlow		= new FlowPoint(0, time, 0);
			findFlow.Time = time;
			IComparer	timeComparer	= new FlowPointTimeCompare();

			lower = 0;
			upper = flowData.Count-1;
			// Requires flowData to be sorted by time.
			if (ArrayUtils.Search(findFlow, flowData.TypeArray, ref lower, ref upper, timeComparer))
			{
				if (maxId >= 0)
				{
					// Starts at lower+1, so the first matching point always stays, even when its
					// EventId exceeds maxId.
					for (int i = lower+1; i <= upper; ++i)
					{
						if (flowData.TypeArray[i].EventId > maxId)
						{
							upper = i-1;
							break;
						}
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Requires flowData to be sorted by EventId as well as by time, for this binary search to
		/// be valid.
		/// </summary>
		public bool GetById(int id, ref int lower, ref int upper)
		{
			FlowPoint	findFlow		= new FlowPoint(id, 0, 0);
			IComparer	timeComparer	= new FlowPointEventIdCompare();

			lower = 0;
			upper = flowData.Count-1;
			if (ArrayUtils.Search(findFlow, flowData.TypeArray, ref lower, ref upper, timeComparer))
				return true;
			return false;
		}

		/// <summary>
		/// Returns 0 for a branch with no points. On an exact time match it returns the last point
		/// allowed by maxId. Otherwise it either interpolates between the neighbours or holds the
		/// earlier point's flow.
		/// </summary>
		public float GetFlowAtTime(float time, bool interpolate, int maxId)
		{
			int count = flowData.Count;
			if (count == 0)
				return 0;

			int lower = 0, upper = 0;
			// When several points share one time, upper is the latest of them, so the flow after
			// that instant wins.
			if (GetByTime(time, ref lower, ref upper, maxId))
				return flowData.TypeArray[upper].Flow;

			if (interpolate)
			{
				// The callers treat lower < 0 as a time before the first stored point.
				if (lower < 0)
					return flowData.TypeArray[0].Flow;
				else if (upper > count)
					return flowData.TypeArray[count-1].Flow;
				else if (upper == lower)
					return flowData.TypeArray[upper].Flow;

				// Example: with points (2s, 10) and (4s, 20), a query at 3s gives a flow between
				// 10 and 20.
				float	percent	= Utils.PercentageIntoRange(flowData.TypeArray[lower].Time, flowData.TypeArray[upper].Time, time);
						return Utils.Interpolate(flowData.TypeArray[lower].Flow, flowData.TypeArray[upper].Flow, percent);
			}
			else
			{
				// Before the first point, the branch's starting flow applies rather than the first
				// recorded change.
				if (lower < 0)
					return StartFlow;
				return flowData.TypeArray[lower].Flow;
			}
		}

		/// <summary>
		/// Appends to flows the points covering startTime..endTime. The result always starts with a
		/// point at startTime and ends with one at endTime, so playback can draw the whole window.
		/// </summary>
		public void GetFlowPoints(float startTime, float endTime, int maxId, FlowPointArrayList flows)
		{
			if (flowData.Count == 0)
				return;

			int start = -1;
			int stop = -1;
			int lower = 0, upper = 0;

			if (GetByTime(startTime, ref lower, ref upper, maxId))
			{
				start = lower;
			}
			else
			{
				if (lower < 0)
				{
					flows.Add(new FlowPoint(0, startTime, StartFlow));
				}
				else
				{
					// FlowPoint is a struct, so the indexer returns a copy. Moving its Time to
					// startTime leaves the stored point unchanged.
					FlowPoint fp = flowData[lower];
					fp.Time = startTime;
					flows.Add(fp);
					// Skips the point just copied, so it is not added a second time at its own
					// earlier time.
					lower += 1;
				}	
				// Clamps to 0 so the loop below never starts at a negative index.
				start = Math.Max(0, lower);
			}

			if (GetByTime(endTime, ref lower, ref upper, maxId))
				stop = upper;
			else
				stop = lower;

			for (int i = start; i <= stop; ++i)
				flows.Add(flowData[i]);
			// Pads the list with a point at endTime carrying the last flow, so the window is
			// closed off.
			if (flows[flows.Count - 1].Time != endTime)
				flows.Add(new FlowPoint(flows[flows.Count - 1].EventId, endTime, flows[flows.Count - 1].Flow));
		}

		/// <summary>
		/// Same lookup as GetFlowAtTime, but by event id and with no interpolation. Returns 0 when
		/// the branch has no points.
		/// </summary>
		public float GetFlowAtId(int id)
		{
			if (flowData.Count == 0)
				return 0;

			int lower = 0, upper = 0;
			if (GetById(id, ref lower, ref upper))
				return flowData.TypeArray[upper].Flow;

			if (lower < 0)
				return StartFlow;
			return flowData.TypeArray[lower].Flow;
		}
    }

    /// <summary>
    /// One sample of a branch's flow. Serialized without a version it takes 12 bytes: an int id,
    /// then float time, then float flow.
    /// </summary>
    public struct FlowPoint : ISimpleSerialization
    {
        internal const int verInitial		= 1;

        /// <summary>
        /// Static, so a version read during deserialization applies to every FlowPoint afterwards.
        /// </summary>
        private static int versionNumber = verInitial;

        private float time;
        private float flow;
        private int eventId;

        public FlowPoint(int id, float time, float flow)
        {
            eventId     = id;
            this.time   = time;
            this.flow   = flow;
        }

        public float Time { get { return time; } set { time = value; } }
        public float Flow { get { return flow; } set { flow = value; } }
        public int EventId { get { return eventId; } set { eventId = value; } }

        public void AddFlow(float change) { flow += change; }
        public void SubtractFlow(float change) { flow -= change; }

        public int CompareTime(FlowPoint other)
        {
            return time.CompareTo(other.time);
        }

        public override string ToString()
        {
            return string.Format("Flow Point: Id={0}, Time={1}, Flow={2}", eventId, time, flow);
        }

        #region ISimpleSerialization Members

        public void Serialize(BinaryWriter writer, bool withVersion)
        {
            if (withVersion)
                writer.Write(ObjectVersion);
            writer.Write(eventId);
            writer.Write(Time);
            writer.Write(Flow);
        }

        public void Deserialize(BinaryReader reader, bool withVersion)
        {
            if (withVersion)
                ObjectVersion = reader.ReadInt32();
            eventId = reader.ReadInt32();
            Time = reader.ReadSingle();
            Flow = reader.ReadSingle();
        }

        #endregion ISimpleSerialization Members

        public static int ObjectVersion
        {
            get { return versionNumber; }
            set { versionNumber = value; }
        }

        /// <summary>
        /// Sentinel point with all fields set to -1.
        /// </summary>
        public static FlowPoint Empty = new FlowPoint(-1, -1f, -1f);

    }

    /// <summary>
    /// Orders points by Time only. Both arguments must be boxed FlowPoints, or the cast throws.
    /// </summary>
    public class FlowPointTimeCompare : IComparer
    {
        public int Compare( Object l, Object r )
        {
            return ((FlowPoint)l).CompareTime((FlowPoint)r);
        }
    }

    /// <summary>
    /// Orders points by EventId only. Both arguments must be boxed FlowPoints, or the cast throws.
    /// </summary>
    public class FlowPointEventIdCompare : IComparer
    {
        public int Compare( Object l, Object r )
        {
            FlowPoint	f1 = (FlowPoint)l;
            int			id = f1.EventId;
            return id.CompareTo(((FlowPoint)r).EventId);
        }
    }

	[Serializable]
	public class FlowPointArrayList : TypeSafeArrayList, IEnumerable
	{
		/// <summary>
		/// Initialize the Default Capacity of the ArrayList
		/// </summary>
		private const int kINITIALCAPACITY = 16;

		/// <summary>
		/// Initialize the TypeArray, an implementation of the native type
		/// </summary>
		private FlowPoint[] m_typeArray = new FlowPoint[kINITIALCAPACITY];

		/// <summary>
		/// Capacity
		/// </summary>
		private int m_nCapacity = kINITIALCAPACITY;

		/// <summary>
		/// Indexer used to access Items in the List
		/// </summary>
		public FlowPoint this[int nIndex] 
		{
			get { return( GetAt(nIndex) ); }
			set{ SetAt(nIndex, value); }
		}

		/// <summary>
		/// Property used to access a strongly typed collection
		/// </summary>
		public FlowPoint[] TypeArray { get { return (m_typeArray); } }

		/// <summary>
		/// Method that sets and gets the capacity of the List
		/// </summary>
		public int Capacity 
		{
			get { return (m_nCapacity); }
			set { SetCapacity(value); }
		}

		/// <summary>
		/// Role: Deep copy of the ArrayList
		/// </summary>        
		public FlowPointArrayList Clone() 
		{
			FlowPointArrayList newList = new FlowPointArrayList();
			// Sizes the copy up front so the Add calls below do not have to reallocate.
			newList.Capacity = this.Capacity;
			newList.Clear();
			for (int nIndex = 0; nIndex < this.Count; nIndex++)
				newList.Add(this[nIndex]);
			return newList;
		}

		#region Typesafe member functions
		/// <summary>
		/// - Get the item at the specified index
		/// - Called in Get accessor of the indexer
		/// </summary>        
		/// <param name="nIndex">Index for the Element that needs to be retrieved</param>
		public FlowPoint GetAt( int nIndex ) 
		{
			// Make Sure the Index is Not out of Bound
			if (nIndex >= 0 && nIndex < m_nCount)
				return (m_typeArray[nIndex]);
			else
				throw( new ArgumentOutOfRangeException( "nIndex", nIndex, "Index was out of range.  Must be non-negative and less than the size of the collection."));
		}

		/// <summary>
		/// - Put the specified item at the specified index
		/// - Called in Set accessor of the indexer
		/// </summary>        
		/// <param name="nIndex">Index for the Element to be Put in List</param>
		public void SetAt( int nIndex, FlowPoint item ) 
		{
			// Make Sure the Index is Not Out of Bound
			if (nIndex >= 0 && nIndex < m_nCount)
				m_typeArray[nIndex] = item;
			else
				throw( new ArgumentOutOfRangeException( "nIndex", nIndex, "Index was out of range.  Must be non-negative and less than the size of the collection."));
		}

		/// <summary>
		/// Add elements
		/// </summary>        
		/// <param name="item">Element to be added</param>
		public void Add( FlowPoint item ) 
		{
			// If the current capacity is reached 
			// then double it
			if (m_nCount == m_nCapacity) 
			{
				// Doubles the capacity, for example 16 to 32, so adding n items costs amortized
				// constant time each.
				m_nCapacity = (m_nCapacity == 0) ? kINITIALCAPACITY : m_nCapacity * 2;
				//resize and copy content into the new resized array
				m_typeArray = (FlowPoint[])ArrayUtils.Resize(m_typeArray, m_nCapacity);
			}
			m_typeArray[m_nCount] = item;
			m_nCount++;
		}

		/// <summary>
		/// Insert elements at a specified index
		/// </summary>        
		/// <param name="nIndex">Index for the element to be Inserted</param>
		/// <param name="item">Element to be Inserted</param>
		public void Insert( int nIndex, FlowPoint item ) 
		{
			// Make Sure the Index is Not Out of Bound
			if (nIndex < 0 || nIndex >= m_nCount)
				throw( new ArgumentOutOfRangeException( "nIndex", nIndex, "Index was out of range.  Must be non-negative and less than the size of the collection."));

			if (m_nCount == m_nCapacity) 
			{
				m_nCapacity *= 2; 
				//resize and copy content into the new resized array
				m_typeArray = (FlowPoint[])ArrayUtils.Resize(m_typeArray, m_nCapacity);
			}
			// Move all the Elements greater than the Insertion Position by 1
			for (int i = m_nCount - 1 ; i >= nIndex ; i--)
				m_typeArray[i+1] = m_typeArray[i];
			m_typeArray[nIndex] = item;
			m_nCount++;
		}

		/// <summary>
		/// RemoveAt element at a specified index
		/// </summary>        
		/// <param name="nIndex">Index for the Element to be Removed</param>        
		public void RemoveAt( int nIndex ) 
		{
			// Make Sure the Index is Not Out of Bound
			if (nIndex < 0 || nIndex >= m_nCount)
				throw( new ArgumentOutOfRangeException( "nIndex", nIndex, "Index was out of range.  Must be non-negative and less than the size of the collection."));
		
			// Move all the Elements greater than the Removed Position by -1
			for (int nCount = nIndex; nCount < m_nCount - 1; nCount++)
				m_typeArray[nCount] = m_typeArray[nCount+1];
			m_nCount--;
		}

		/// <summary>
		/// Clear all elements
		/// </summary>
		public void Clear()
		{
			m_nCount = 0;
			// Allocates a fresh array of the same capacity rather than clearing the old one, so
			// any earlier TypeArray reference still holds the old points.
			m_typeArray = (FlowPoint[])Array.CreateInstance(typeof(FlowPoint), m_nCapacity);
		}

		/// <summary>
		/// Trim to size
		/// </summary>
		public void TrimToSize() 
		{
			// Count never exceeds capacity, so this call never hits the throw in SetCapacity.
			this.SetCapacity(m_nCount);
		}

		/// <summary>
		/// Set capacity
		/// </summary>
		/// <param name="nCapacity">The specified Capacity of the List</param>
		private void SetCapacity( int nCapacity ) 
		{
			// If the new Capacity requested is greater than
			// the Collection Count, Simply change the Capacity
			// else do nothing
			if (nCapacity >= m_nCount) 
			{
				m_nCapacity = nCapacity;
				//resize and copy content into the new resized array
				m_typeArray = (FlowPoint[])ArrayUtils.Resize(m_typeArray, m_nCapacity);
			}
			else
				throw( new ArgumentOutOfRangeException( "nCapacity", nCapacity, "Capacity cannot be set to less than the Count."));
		}
        #endregion

		/// <summary>
		/// Role: Converts the ArrayList to an Array
		/// </summary>                
		public FlowPoint[] ToArray() 
		{
			FlowPoint[] item   = null;
			item = new FlowPoint[m_nCount];
			Array.Copy(m_typeArray, item, m_nCount);
			return item;
		}

		/// <summary>
		/// Role: Checks if the item is there in the Collection
		/// </summary>        
		/// <param name="item">Item to be searched for</param>
		public bool Contains( FlowPoint item ) 
		{
			// Set the default return value as false
			bool found   = false;        
			// Go to each Node in the list and check if
			// the value they store is the same as the 
			// value of the item passed
			for( int nIndex = 0; nIndex < m_nCount; nIndex++ ) 
			{
				if (m_typeArray[nIndex].Equals( item ) ) 
				{
					found = true;
					break;
				}
			}
			return found;
		}

		/// <summary>
		/// Role: Returns index of the Item
		/// </summary>        
		/// <param name="item">Item for which the index needs to be checked</param>
		public int IndexOf( FlowPoint item ) 
		{
			return this.IndexOf( item, 0 );
		}

		/// <summary>
		/// Role: Returns index of the Item, wherein search starts at a specified index
		/// </summary>        
		/// <param name="item">Item for which the index needs to be checked</param>
		/// <param name="nStartIndex">Index from which to start Search</param>
		public int IndexOf( FlowPoint item, int nStartIndex ) 
		{
			int nIndex   = -1;        
			// Same as Contains, but starts searching from StartIndex provided
			for( int nCount = nStartIndex; nCount < m_nCount; nCount++ ) 
			{
				if (m_typeArray[nCount].Equals( item ) ) 
				{
					nIndex = nCount;
					break;
				}
			}

			return nIndex;
		}

		/// <summary>
		/// Role: Returns index of the Item, wherein you specify
		///			the StartIndex and search Range(at max)
		/// </summary>        
		/// <param name="item">Item for which the index needs to be checked</param>
		/// <param name="nStartIndex">Index from which to start Search</param>
		/// <param name="nSearchCount">To what extend to search</param>
		public int IndexOf( FlowPoint item, int nStartIndex, int nSearchCount ) 
		{
			int nIndex       = -1;
			// Calculate the loop size up to which you need to search
			int nTotalCount;
			nTotalCount = nStartIndex + nSearchCount;
			// Take minimum of count value and Range
			// This is done to make sure that we don't move out of bound
			nTotalCount = Math.Min(nTotalCount, m_nCount);
			// Same as Contains, but you can to a custom search range
			for( int nCount = nStartIndex; nCount < nTotalCount; nCount++ ) 
			{
				if (m_typeArray[nCount].Equals( item ) ) 
				{
					nIndex = nCount;
					break;
				}
			}
			return nIndex;
		}
    
		/// <summary>
		/// Role: Reverse the elements of the List
		/// </summary>                
		public void Reverse() 
		{
			// Take an empty list
			FlowPoint[] reverseList = null;
			int         i           = 0;
    
			// Reverse Copy the elements from the List to the empty List
			reverseList = new FlowPoint[Capacity];
			for (int nIndex = m_nCount-1; nIndex >= 0 ; nIndex--, i++) 
			{
				reverseList[i] = m_typeArray[nIndex];
			}
			m_typeArray = reverseList;
		}

		#region Sort and Comparer
		/// <summary>
		/// Role: Sort out the Elements
		/// </summary>                
		public void Sort() 
		{
			Array.Sort(m_typeArray, 0, m_nCount);
		}

		/// <summary>
		/// Role: Sort out the Elements according to the passed Comparer
		/// </summary>        
		/// <param name="A Class implementing IComparer">The Comparer to use</param>        
		public void Sort( IComparer comparer ) 
		{
			Array.Sort(m_typeArray, 0, m_nCount, comparer);
		}

		/// <summary>
		/// Role: Sort out the Elements according to the passed Comparer,
		///		but from a specific Index and Range(at max)
		/// </summary>        
		/// <param name="nIndex">Starting Index</param>
		/// <param name="nLength">Range</param>
		/// <param name="A Class implementing IComparer">The Comparer to use</param>        
		public void Sort( int nIndex, int nLength, IComparer comparer ) 
		{
			Array.Sort(m_typeArray, nIndex, nLength, comparer);
		}
		#endregion

		#region IEnumerator
		/// <summary>
		/// Provide Users Type Safe Enumeration
		/// </summary>
		/// <returns>Enumerator for Users</returns>
		public new IEnumerator GetEnumerator()
		{
			return new FlowPointArrayListEnumerator( this );
		}

		/// <summary>
		/// Enumerator that Serves up the Element we want
		/// </summary>
		public class FlowPointArrayListEnumerator : IEnumerator
		{
			/// <summary>
			/// Initialize the Collection to be Enumerated
			/// </summary>
			private FlowPointArrayList m_Collection;

			/// <summary>
			/// Initialize the Current Pointer Position to Invalid
			/// </summary>
			private int m_nIndex = -1;

			/// <summary>
			/// Set the Collection to be Enumerated
			/// </summary>
			/// <param name="collection">Collection to be Enumerated</param>
			public FlowPointArrayListEnumerator( FlowPointArrayList collection ) 
			{
				this.m_Collection = collection;
			}

			/// <summary>
			/// Proceed to the Next Available Element
			/// </summary>
			/// <returns>True or False of Operation</returns>
			public bool MoveNext()
			{
				// Reads Count on every step, so items added during enumeration are included.
				return (++m_nIndex < m_Collection.Count );
			}

			/// <summary>
			/// Reset the Current Position in the Enumeration
			/// </summary>
			public void Reset()
			{
				m_nIndex = -1;
			}

			/// <summary>
			/// Serve up the Current Element
			/// </summary>
			public object Current
			{
				get
				{
					return m_Collection[m_nIndex];
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// Holds per-branch flow histories keyed by branch tag. Saved as a header (range values and
	/// each branch's start and end flow) followed by the point data.
	/// </summary>
	public class FlowSection : DataSection, ISimpleSerialization
    {
        internal const int verInitial		= 1;

		private static int versionNumber = verInitial;
        /// <summary>
        /// Written at the start of a versioned stream and checked on load to reject other section
        /// types.
        /// </summary>
        private static Guid dataType = new Guid("716A3F99-D240-413e-AFC1-443F74F6C62A");

		private Hashtable branchFlows = new Hashtable();

		public FlowSection()
		{
		}

        public static Guid DataType { get { return dataType; } set { dataType = value; } }

		public override bool HasData 
        {
			get 
			{
				foreach (FlowBranch branch in branchFlows.Values)
					if (branch.Data.Count > 0)
						return true;
				return false;
			}
		}

		public override string ToString()
		{
			return string.Format("{0}: Branch Flows {1}", base.ToString(), branchFlows.Count);
		}

		public void GetFlowPoints(int branchTag, float startTime, float endTime, int maxId, FlowPointArrayList flows)
		{
			// An unknown tag yields null, and the request is then ignored.
			FlowBranch	flow	= branchFlows[branchTag] as FlowBranch;

			if (flow != null)
				flow.GetFlowPoints(startTime, endTime, maxId, flows);
		}

		public float GetFlowAtTime(int branchTag, float time, bool interpolate, int maxid)
		{
			FlowBranch	flow	= branchFlows[branchTag] as FlowBranch;

			if (flow != null)
				return flow.GetFlowAtTime(time, interpolate, maxid);
			// An unknown branch reads as zero flow.
			return 0.0f;
		}

		public float GetFlowAtId(int branchTag, int id)
		{
			FlowBranch	flow	= branchFlows[branchTag] as FlowBranch;
			if (flow != null)
				return flow.GetFlowAtId(id);
			return 0.0f;
		}

		/// <summary>
		/// Returns the time of the first branch, in hashtable order, that has a point with this id,
		/// or -1 if none has one.
		/// </summary>
		public float GetFlowTimeAtId(int id)
		{
			foreach (FlowBranch branch in branchFlows.Values)
			{
				int lower = 0, upper = 0;
				if (branch.GetById(id, ref lower, ref upper))
					return branch.Data.TypeArray[upper].Time;
			}
			return -1;
		}

		/// <summary>
		/// Only widens the section's time and id ranges, never narrows them.
		/// </summary>
		public void AdjustRange(int flowId, float flowTime)
		{
			if (flowTime < this.FirstTime)
				this.FirstTime = flowTime;
			if (flowTime > this.LastTime)
				this.LastTime = flowTime;

			if (flowId < this.FirstId)
				this.FirstId = flowId;
			if (flowId > this.LastId)
				this.LastId = flowId;
		}

		public void Add(int branchTag)
		{
			// Replaces any existing branch with this tag, discarding its points.
			branchFlows[branchTag] = new FlowBranch(branchTag);
		}


		public FlowBranch Get(int branchTag)
		{
			return branchFlows[branchTag] as FlowBranch;
		}


		#region Serialization

		#region ISimpleSerialization Members

		/// <summary>
		/// Writes the header, then for each branch its tag, its point count and its points. Point
		/// versions are written once, in the header, not per point.
		/// </summary>
		public void Serialize(BinaryWriter writer, bool withVersion)
		{
			SerializeHeader(writer, withVersion);
			writer.Write(branchFlows.Count);
			if (branchFlows.Count > 0)
			{
				// The header and the body enumerate the same unmodified hashtable, so branches
				// appear in the same order in both parts.
				foreach (FlowBranch flow in branchFlows.Values)
				{
					writer.Write(flow.Tag);

					FlowPointArrayList	data	= flow.Data;
					writer.Write(data.Count);
					for (int i = 0; i < data.Count; ++i)
						data[i].Serialize(writer, false);
				}
			}
		}

		/// <summary>
		/// Expects the header to have created every branch. Each tag in the body is looked up in
		/// branchFlows, not created here.
		/// </summary>
		public void Deserialize(BinaryReader reader, bool withVersion)
		{
			try 
			{
				DeserializeHeader(reader, withVersion);
				int count = reader.ReadInt32();

				if (count > 0)
				{
					for (int i = 0; i < count; ++i)
					{
						int tag = reader.ReadInt32();
						FlowBranch	branch	= branchFlows[tag] as FlowBranch;

						int nCount = reader.ReadInt32();
						FlowPointArrayList	data	= branch.Data;
						// Clear sets Count to 0 first, so setting the capacity to nCount cannot
						// fall below Count.
						data.Clear();
						data.Capacity = nCount;

						// One struct is reused for every point. Add stores a copy, so reusing it
						// does not change points already added.
						FlowPoint	fp = new FlowPoint();
						for (int j = 0; j < nCount; ++j)
						{
							fp.Deserialize(reader, false);
							data.Add(fp);
						}
					}
				}
			}
			catch (Exception e) 
			{
				if (MainForm.GetTraceSwitch().TraceInfo)
					Trace.WriteLine(e.Message + e.StackTrace);
				MessageBox.Show(e.Message, Application.ProductName);
				throw;
			}
		}

		#endregion ISimpleSerialization Members

		public void SerializeHeader(BinaryWriter writer, bool withVersion)
		{
			if (withVersion)
			{
				// The 16-byte type Guid comes first, so a loader can reject other data before
				// reading anything else.
				writer.Write(DataType.ToByteArray());
				writer.Write(ObjectVersion);
			}

			writer.Write(Cycle);
			writer.Write(FirstId);
			writer.Write(LastId);
			writer.Write(FirstTime);
			writer.Write(LastTime);

			writer.Write(branchFlows.Count);
			if (branchFlows.Count > 0)
			{
				// Written only when at least one branch exists, and DeserializeHeader reads it
				// under the same condition.
				writer.Write(FlowPoint.ObjectVersion);
				foreach (FlowBranch flow in branchFlows.Values)
				{
					writer.Write(flow.Tag);
					writer.Write(flow.StartFlow);
					writer.Write(flow.EndFlow);
					writer.Write(flow.Data.Count);
				}
			}
		}

		/// <summary>
		/// Creates a fresh branch for each tag in the header, replacing any existing one, so that
		/// Deserialize can then fill in its points.
		/// </summary>
		public void DeserializeHeader(BinaryReader reader, bool withVersion)
		{
			int count;

			if (withVersion)
			{
				Guid b = new Guid(reader.ReadBytes(16));
				// Stops loading before any fields are changed when the stream holds a different
				// section type.
				if (b.CompareTo(DataType) != 0)
					throw new FileLoadException("Wrong File Type", "Flow Data");
				ObjectVersion = reader.ReadInt32();
			}

			Cycle = reader.ReadInt32();
			FirstId = reader.ReadInt32();
			LastId = reader.ReadInt32();
			FirstTime = reader.ReadSingle();
			LastTime = reader.ReadSingle();

			count = reader.ReadInt32();
			if (count > 0)
			{
				// Sets the static FlowPoint version for all points loaded afterwards.
				FlowPoint.ObjectVersion = reader.ReadInt32();
				for (int i = 0; i < count; ++i)
				{
					int		bTag = reader.ReadInt32();
					FlowBranch	flow	= new FlowBranch(bTag);
					branchFlows[bTag] = flow;
					flow.StartFlow	= reader.ReadSingle();
					flow.EndFlow = reader.ReadSingle();
					// The point count stored in the header is skipped here, because the body
					// repeats the count for each branch.
					reader.ReadInt32();
				}
			}
		}

		#endregion Serialization

		/// <summary>
		/// Static, so a value loaded from one stream applies to every FlowSection.
		/// </summary>
		public static int ObjectVersion
		{
			get { return versionNumber; }
			set { versionNumber = value; }
		}
	}
}
