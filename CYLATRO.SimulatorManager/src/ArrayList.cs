/*
 * Provides growable lists of string, bool and short values, each kept in a plain backing array.
 * The shared base class holds the element count, and each list class keeps its own array and
 * capacity alongside it, with the array's length equal to the capacity and the count never above
 * it. Adding past capacity allocates a larger array through ArrayUtils.Resize, which copies the
 * old contents across. Indexed reads and writes are checked against the count, not the capacity.
 * Each list's enumerator reads through that checked indexer, so enumeration sees exactly the live
 * elements.
 */
using System;
using System.Collections;

namespace CYLATRO.SimulatorManager
{

	/// <summary>
	/// Holds the element count shared by all the typed lists; only the subclasses change m_nCount,
	/// and callers can only read it through Count.
	/// </summary>
	public class TypeSafeArrayList
	{
		protected int m_nCount = 0;
		public int Count
		{
			get { return m_nCount; }
		}
	}

	public class StringArrayList : TypeSafeArrayList, IEnumerable
	{
		public int Capacity
		{
			get { return m_nCapacity; }
			set { SetCapacity(value); }
		}

		const int kINITIALCAPACITY = 16;
		/// <summary>
		/// The backing array; its length always equals m_nCapacity, and only the first m_nCount
		/// slots hold live elements.
		/// </summary>
		string [] m_strArray = new string[kINITIALCAPACITY];

		int m_nCapacity = kINITIALCAPACITY;

		public string this[ int nIndex ]
		{
			get { return GetAt(nIndex); }
			set { SetAt(nIndex, value); }
		}

		/// <summary>
		/// Setting Capacity first gives the clone an array of the same size, so the Add calls below
		/// never reallocate. The clone shares the same string instances, but later changes to
		/// either list's slots do not affect the other.
		/// </summary>
		public StringArrayList Clone()
		{
			StringArrayList rVal = new StringArrayList();

			rVal.Capacity = this.Capacity;
			rVal.Clear();
			for (int i=0; i<this.Count; i++)
			{
				rVal.Add(this[i]);
			}

			return rVal;
		}

		/// <summary>
		/// Only indexes 0 to Count-1 are readable. With Count 3 and Capacity 16, index 5 throws
		/// even though the array has a slot there.
		/// </summary>
		public string GetAt(int nIndex)
		{
			string strVal = "";

			if ((nIndex >= 0) && (nIndex < m_nCount))
			{
				strVal = m_strArray[nIndex];
			}
			else
			{
				throw new ArgumentOutOfRangeException("nIndex",nIndex,"Index was out of range.  Must be non-negative and less than the size of the collection.");
			}

			return strVal;
		}

		public void SetAt(int nIndex, string strVal)
		{
			if ((nIndex >= 0) && (nIndex < m_nCount))
			{
				m_strArray[nIndex] = strVal;
			}
			else
			{
				throw new ArgumentOutOfRangeException("nIndex",nIndex,"Index was out of range.  Must be non-negative and less than the size of the collection.");
			}
		}

		public void Add(string strVal)
		{
			if (m_nCount == m_nCapacity)
			{
				// Capacity doubles when full, for example 16, 32, 64, giving amortized
				// constant-time appends; a capacity of 0 after TrimToSize on an empty list starts
				// again from the initial capacity.
				m_nCapacity = (m_nCapacity == 0) ? kINITIALCAPACITY : m_nCapacity * 2;
				m_strArray = (string[]) ArrayUtils.Resize(m_strArray,m_nCapacity);
			}
			
			// The new value goes into the first unused slot, and the count rises only after it is
			// stored.
			m_strArray[m_nCount] = strVal;
			m_nCount++;
		}

		/// <summary>
		/// Accepts only the index of an existing element, so nIndex equal to Count throws and
		/// appending must go through Add. Because Count is at least 1 here, capacity is never 0,
		/// and doubling always leaves room for one more element.
		/// </summary>
		public void Insert(int nIndex, string strVal)
		{
			if ((nIndex >= 0) && (nIndex < m_nCount))
			{
				if (m_nCount == m_nCapacity)
				{
					m_nCapacity = m_nCapacity * 2;
					m_strArray = (string[]) ArrayUtils.Resize(m_strArray,m_nCapacity);
				}

				// Shifting runs from the top down so each element is copied before its slot is
				// overwritten. For example, [a,b,c] with x inserted at 1 moves c to 3 and b to 2,
				// then writes x, giving [a,x,b,c].
				for (int ii=m_nCount-1; ii>=nIndex; ii--)
				{
					m_strArray[ii+1] = m_strArray[ii];
				}
				m_strArray[nIndex] = strVal;

				m_nCount++;
			}
			else
			{
				throw new ArgumentOutOfRangeException("nIndex",nIndex,"Index was out of range.  Must be non-negative and less than the size of the collection.");
			}
		}

		public void RemoveAt(int nIndex)
		{
			if ((nIndex >= 0) && (nIndex < m_nCount))
			{
				// Each later element moves one slot left; the old last slot keeps its value but
				// lies beyond Count, so GetAt can no longer reach it.
				for (int ii=nIndex; ii<(m_nCount-1); ii++)
				{
					m_strArray[ii] = m_strArray[ii+1];
				}

				m_nCount--;
			}
			else
			{
				throw new ArgumentOutOfRangeException("nIndex",nIndex,"Index was out of range.  Must be non-negative and less than the size of the collection.");
			}
		}

		/// <summary>
		/// Replaces the array with a fresh empty one of the same capacity, so capacity is kept and
		/// old references are dropped at once.
		/// </summary>
		public void Clear()
		{
			m_nCount = 0;
			m_strArray = (string[]) System.Array.CreateInstance(typeof(string),m_nCapacity);
		}

		public void TrimToSize()
		{
			// This can set capacity to 0, after which Add starts again from the initial capacity.
			SetCapacity(m_nCount);
		}

		/// <summary>
		/// Resize copies the smaller of the old and new lengths, so growing keeps every element,
		/// and shrinking never drops a live one because a capacity below Count is rejected first.
		/// </summary>
		private void SetCapacity(int nCapacity)
		{
			if (nCapacity >= m_nCount)
			{
				m_nCapacity = nCapacity;
				m_strArray = (string[]) ArrayUtils.Resize(m_strArray,m_nCapacity);
			}
			else
			{
				throw new ArgumentOutOfRangeException("nCapacity",nCapacity,"Capacity cannot be set to less than the Count.");
			}
		}

		/// <summary>
		/// Returns a new array of exactly Count elements, separate from the list's own storage, so
		/// changing it does not change the list.
		/// </summary>
		public string[] ToArray()
		{
			string[] strArray = null;

			strArray = new string[m_nCount];
			System.Array.Copy(m_strArray,strArray,m_nCount);

			return strArray;
		}

		public bool Contains(string strVal)
		{
			bool bRtn = false;

			for (int ii=0; ii<m_nCount; ii++)
			{
				// The string == operator compares contents, not references, and a null entry
				// matches a null argument.
				if (m_strArray[ii] == strVal)
				{
					bRtn = true;
					break;
				}
			}

			return bRtn;
		}

		public int IndexOf(string strVal)
		{
			return IndexOf(strVal,0);
		}

		/// <summary>
		/// Scans from nStartIndex up to Count and returns the first match; a start at or beyond
		/// Count finds nothing and gives -1.
		/// </summary>
		public int IndexOf(string strVal, int nStartIndex)
		{
			int nRtn = -1;

			for (int ii=nStartIndex; ii<m_nCount; ii++)
			{
				if (m_strArray[ii] == strVal)
				{
					nRtn = ii;
					break;
				}
			}

			return nRtn;
		}
	
		public int IndexOf(string strVal, int nStartIndex, int nSearchCount)
		{
			int nRtn = -1;
			// The end is capped at Count. For example, a start of 2, a search count of 10 and a
			// Count of 5 scan only indexes 2, 3 and 4.
			int nEndIndex = nStartIndex + nSearchCount;

			nEndIndex = Math.Min(nEndIndex,m_nCount);
			for (int ii=nStartIndex; ii<nEndIndex; ii++)
			{
				if (m_strArray[ii] == strVal)
				{
					nRtn = ii;
					break;
				}
			}

			return nRtn;
		}

		/// <summary>
		/// Builds a fresh array of full capacity with the live elements in reverse order in its
		/// first Count slots. For example, [a,b,c] becomes [c,b,a]; count and capacity are
		/// unchanged.
		/// </summary>
		public void Reverse()
		{
			string[] strArray = null;
		
			int					ii;
			int					nIndex = 0;

			strArray = new string[m_nCapacity];

			for (ii = m_nCount - 1; ii >= 0; ii--)
			{
				strArray[nIndex] = m_strArray[ii];
				
				nIndex ++;
			} // end for each remaining location

			m_strArray = strArray;
		} // end Reverse()

		public void Sort()
		{
			// Only the first Count slots are sorted, so unused slots never move into the live
			// range.
			System.Array.Sort(m_strArray,0,m_nCount);
		}

		public void Sort(IComparer comparer)
		{
			System.Array.Sort(m_strArray,0,m_nCount,comparer);
		}

		/// <summary>
		/// Sort the contents of this list between the specified indices, using the provided comparer.
		/// </summary>
		/// <param name="nIndex">The starting index.</param>
		/// <param name="nLength">The number of entries to sort, beyond the starting index.</param>
		/// <param name="comparer">The comparison object to use.</param>
		public void Sort(int nIndex, int nLength, IComparer comparer)
		{
			// The range is passed to Array.Sort as it stands, so it is checked against the backing
			// array's length rather than against Count.
			System.Array.Sort(m_strArray, nIndex, nLength, comparer);
		}

		public IEnumerator GetEnumerator()
		{
			return new StringArrayListEnumerator(this);
		}

		/// <summary>
		/// Starts one position before the first element. Current goes through the list's checked
		/// indexer, so reading it before the first MoveNext or after MoveNext returns false throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public class StringArrayListEnumerator : IEnumerator
		{
			private StringArrayList m_Collection;
			private int m_nIndex = -1;

			public object Current
			{
				get
				{
					return m_Collection[ m_nIndex ];
				}
			}

			public StringArrayListEnumerator(StringArrayList collection)
			{
				m_Collection = collection;
			}

			public bool MoveNext()
			{
				m_nIndex++;
				// Count is read on every step, so items added or removed while enumerating change
				// where the enumeration stops.
				return (m_nIndex < m_Collection.Count);
			}

			public void Reset()
			{
				m_nIndex = -1;
			}
		}
	}

	/// <summary>
	/// Same layout and rules as the string list, with bool elements; unused slots hold false.
	/// </summary>
	public class BoolArrayList : TypeSafeArrayList, IEnumerable
	{
		public int Capacity
		{
			get { return m_nCapacity; }
			set { SetCapacity(value); }
		}

		const int kINITIALCAPACITY = 16;
		bool[] m_bArray = new bool[kINITIALCAPACITY];

		int m_nCapacity = kINITIALCAPACITY;

		public bool this[ int nIndex ]
		{
			get { return GetAt(nIndex); }
			set { SetAt(nIndex, value); }
		}

		/// <summary>
		/// Copies capacity and then each value in order, giving a separate list with equal
		/// contents.
		/// </summary>
		public BoolArrayList Clone()
		{
			BoolArrayList rVal = new BoolArrayList();

			rVal.Capacity = this.Capacity;
			rVal.Clear();
			for (int i=0; i<this.Count; i++)
			{
				rVal.Add(this[i]);
			}

			return rVal;
		}

		public bool GetAt(int nIndex)
		{
			bool retVal = false;

			if ((nIndex >= 0) && (nIndex < m_nCount))
			{
				retVal = m_bArray[nIndex];
			}
			else
			{
				throw new ArgumentOutOfRangeException("nIndex",nIndex,"Index was out of range.  Must be non-negative and less than the size of the collection.");
			}

			return retVal;
		}

		public void SetAt(int nIndex, bool bVal)
		{
			if ((nIndex >= 0) && (nIndex < m_nCount))
			{
				m_bArray[nIndex] = bVal;
			}
			else
			{
				throw new ArgumentOutOfRangeException("nIndex",nIndex,"Index was out of range.  Must be non-negative and less than the size of the collection.");
			}
		}

		public void Add(bool bVal)
		{
			if (m_nCount == m_nCapacity)
			{
				// A capacity of 0, reachable through TrimToSize on an empty list, restarts at 16
				// instead of doubling to 0.
				m_nCapacity = (m_nCapacity == 0) ? kINITIALCAPACITY : m_nCapacity * 2;
				m_bArray = (bool[]) ArrayUtils.Resize(m_bArray,m_nCapacity);
			}
			
			m_bArray[m_nCount] = bVal;
			m_nCount++;
		}

		public void Insert(int nIndex, bool bVal)
		{
			if ((nIndex >= 0) && (nIndex < m_nCount))
			{
				if (m_nCount == m_nCapacity)
				{
					m_nCapacity = m_nCapacity * 2;
					m_bArray = (bool[]) ArrayUtils.Resize(m_bArray,m_nCapacity);
				}

				for (int ii=m_nCount-1; ii>=nIndex; ii--)
				{
					m_bArray[ii+1] = m_bArray[ii];
				}
				m_bArray[nIndex] = bVal;

				m_nCount++;
			}
			else
			{
				throw new ArgumentOutOfRangeException("nIndex",nIndex,"Index was out of range.  Must be non-negative and less than the size of the collection.");
			}
		}

		public void RemoveAt(int nIndex)
		{
			if ((nIndex >= 0) && (nIndex < m_nCount))
			{
				for (int ii=nIndex; ii<(m_nCount-1); ii++)
				{
					m_bArray[ii] = m_bArray[ii+1];
				}

				m_nCount--;
			}
			else
			{
				throw new ArgumentOutOfRangeException("nIndex",nIndex,"Index was out of range.  Must be non-negative and less than the size of the collection.");
			}
		}

		public void Clear()
		{
			m_nCount = 0;
			// Drops all elements and reallocates at the current capacity, so every slot reads
			// false again internally.
			m_bArray = (bool[]) System.Array.CreateInstance(typeof(bool),m_nCapacity);
		}

		public void TrimToSize()
		{
			SetCapacity(m_nCount);
		}

		private void SetCapacity(int nCapacity)
		{
			if (nCapacity >= m_nCount)
			{
				m_nCapacity = nCapacity;
				m_bArray = (bool[]) ArrayUtils.Resize(m_bArray,m_nCapacity);
			}
			else
			{
				throw new ArgumentOutOfRangeException("nCapacity",nCapacity,"Capacity cannot be set to less than the Count.");
			}
		}

		public bool[] ToArray()
		{
			bool[] bArray = null;

			bArray = new bool[m_nCount];
			System.Array.Copy(m_bArray,bArray,m_nCount);

			return bArray;
		}

		public bool Contains(bool bVal)
		{
			bool bRtn = false;

			for (int ii=0; ii<m_nCount; ii++)
			{
				if (m_bArray[ii] == bVal)
				{
					bRtn = true;
					break;
				}
			}

			return bRtn;
		}

		public int IndexOf(bool bVal)
		{
			return IndexOf(bVal,0);
		}

		public int IndexOf(bool bVal, int nStartIndex)
		{
			int nRtn = -1;

			for (int ii=nStartIndex; ii<m_nCount; ii++)
			{
				if (m_bArray[ii] == bVal)
				{
					nRtn = ii;
					break;
				}
			}

			return nRtn;
		}
	
		/// <summary>
		/// Searches at most nSearchCount slots from nStartIndex and never past Count, returning -1
		/// when no slot in that window matches.
		/// </summary>
		public int IndexOf(bool bVal, int nStartIndex, int nSearchCount)
		{
			int nRtn = -1;
			int nEndIndex = nStartIndex + nSearchCount;

			nEndIndex = Math.Min(nEndIndex,m_nCount);
			for (int ii=nStartIndex; ii<nEndIndex; ii++)
			{
				if (m_bArray[ii] == bVal)
				{
					nRtn = ii;
					break;
				}
			}

			return nRtn;
		}

		public void Reverse()
		{
			bool[] bArray = null;
		
			int i, j = 0;

			// The new array keeps the full capacity, so later Adds still have the same room.
			bArray = new bool[m_nCapacity];

			for (i = m_nCount - 1; i >= 0; i--)
			{
				bArray[j] = m_bArray[i];
				
				j ++;
			} // end for each remaining location

			m_bArray = bArray;
		} // end Reverse()

		public void Sort()
		{
			// Sorts the live bools so that every false comes before every true.
			System.Array.Sort(m_bArray,0,m_nCount);
		}

		public void Sort(IComparer comparer)
		{
			System.Array.Sort(m_bArray,0,m_nCount,comparer);
		}

		/// <summary>
		/// Sort the contents of this list between the specified indices, using the provided comparer.
		/// </summary>
		/// <param name="nIndex">The starting index.</param>
		/// <param name="nLength">The number of entries to sort, beyond the starting index.</param>
		/// <param name="comparer">The comparison object to use.</param>
		public void Sort(int nIndex, int nLength, IComparer comparer)
		{
			System.Array.Sort(m_bArray, nIndex, nLength, comparer);
		}

		public IEnumerator GetEnumerator()
		{
			return new BoolArrayListEnumerator(this);
		}

		public class BoolArrayListEnumerator : IEnumerator
		{
			private BoolArrayList m_Collection;
			private int m_nIndex = -1;

			public object Current
			{
				get
				{
					return m_Collection[ m_nIndex ];
				}
			}

			public BoolArrayListEnumerator(BoolArrayList collection)
			{
				m_Collection = collection;
			}

			public bool MoveNext()
			{
				m_nIndex++;
				return (m_nIndex < m_Collection.Count);
			}

			public void Reset()
			{
				m_nIndex = -1;
			}
		}
	}

	/// <summary>
	/// Same layout and rules as the other two lists, with short elements; unused slots hold 0.
	/// </summary>
	public class ShortArrayList : TypeSafeArrayList, IEnumerable
	{
		public int Capacity
		{
			get { return m_nCapacity; }
			set { SetCapacity(value); }
		}

		const int kINITIALCAPACITY = 16;
		short[] m_nArray = new short[kINITIALCAPACITY];

		int m_nCapacity = kINITIALCAPACITY;

		public short this[ int nIndex ]
		{
			get { return GetAt(nIndex); }
			set { SetAt(nIndex, value); }
		}

		/// <summary>
		/// The clone has the same capacity and values, and later changes to either list do not
		/// affect the other.
		/// </summary>
		public ShortArrayList Clone()
		{
			ShortArrayList rVal = new ShortArrayList();

			rVal.Capacity = this.Capacity;
			rVal.Clear();
			for (int i=0; i<this.Count; i++)
			{
				rVal.Add(this[i]);
			}

			return rVal;
		}

		public short GetAt(int nIndex)
		{
			short nRetVal = 0;

			if ((nIndex >= 0) && (nIndex < m_nCount))
			{
				nRetVal = m_nArray[nIndex];
			}
			else
			{
				throw new ArgumentOutOfRangeException("nIndex",nIndex,"Index was out of range.  Must be non-negative and less than the size of the collection.");
			}

			return nRetVal;
		}

		public void SetAt(int nIndex, short nVal)
		{
			if ((nIndex >= 0) && (nIndex < m_nCount))
			{
				m_nArray[nIndex] = nVal;
			}
			else
			{
				throw new ArgumentOutOfRangeException("nIndex",nIndex,"Index was out of range.  Must be non-negative and less than the size of the collection.");
			}
		}

		public void Add(short nVal)
		{
			if (m_nCount == m_nCapacity)
			{
				// Doubling runs from 16 to 32 to 64; the zero check covers a list trimmed to an
				// empty size.
				m_nCapacity = (m_nCapacity == 0) ? kINITIALCAPACITY : m_nCapacity * 2;
				m_nArray = (short[]) ArrayUtils.Resize(m_nArray,m_nCapacity);
			}
			
			m_nArray[m_nCount] = nVal;
			m_nCount++;
		}

		public void Insert(int nIndex, short nVal)
		{
			// The index must name an existing element; an index equal to Count throws, so
			// appending goes through Add.
			if ((nIndex >= 0) && (nIndex < m_nCount))
			{
				if (m_nCount == m_nCapacity)
				{
					m_nCapacity = m_nCapacity * 2;
					m_nArray = (short[]) ArrayUtils.Resize(m_nArray,m_nCapacity);
				}

				for (int ii=m_nCount-1; ii>=nIndex; ii--)
				{
					m_nArray[ii+1] = m_nArray[ii];
				}
				m_nArray[nIndex] = nVal;

				m_nCount++;
			}
			else
			{
				throw new ArgumentOutOfRangeException("nIndex",nIndex,"Index was out of range.  Must be non-negative and less than the size of the collection.");
			}
		}

		public void RemoveAt(int nIndex)
		{
			if ((nIndex >= 0) && (nIndex < m_nCount))
			{
				// Later elements move one slot left, and the count drop hides the duplicate left
				// in the old last slot.
				for (int ii=nIndex; ii<(m_nCount-1); ii++)
				{
					m_nArray[ii] = m_nArray[ii+1];
				}

				m_nCount--;
			}
			else
			{
				throw new ArgumentOutOfRangeException("nIndex",nIndex,"Index was out of range.  Must be non-negative and less than the size of the collection.");
			}
		}

		public void Clear()
		{
			m_nCount = 0;
			m_nArray = (short[]) System.Array.CreateInstance(typeof(short),m_nCapacity);
		}

		public void TrimToSize()
		{
			SetCapacity(m_nCount);
		}

		private void SetCapacity(int nCapacity)
		{
			// A capacity equal to Count is allowed and leaves no spare room, so the next Add
			// doubles it, or restarts at 16 when Count is 0.
			if (nCapacity >= m_nCount)
			{
				m_nCapacity = nCapacity;
				m_nArray = (short[]) ArrayUtils.Resize(m_nArray,m_nCapacity);
			}
			else
			{
				throw new ArgumentOutOfRangeException("nCapacity",nCapacity,"Capacity cannot be set to less than the Count.");
			}
		}

		public short[] ToArray()
		{
			short[] shortArray = null;

			shortArray = new short[m_nCount];
			System.Array.Copy(m_nArray,shortArray,m_nCount);

			return shortArray;
		}

		public bool Contains(short nVal)
		{
			bool bRtn = false;

			for (int ii=0; ii<m_nCount; ii++)
			{
				// Compares by numeric value and stops at the first match, so duplicates do not
				// change the result.
				if (m_nArray[ii] == nVal)
				{
					bRtn = true;
					break;
				}
			}

			return bRtn;
		}

		public int IndexOf(short nVal)
		{
			return IndexOf(nVal,0);
		}

		public int IndexOf(short nVal, int nStartIndex)
		{
			int nRtn = -1;

			for (int ii=nStartIndex; ii<m_nCount; ii++)
			{
				if (m_nArray[ii] == nVal)
				{
					nRtn = ii;
					break;
				}
			}

			return nRtn;
		}
	
		public int IndexOf(short nVal, int nStartIndex, int nSearchCount)
		{
			int nRtn = -1;
			int nEndIndex = nStartIndex + nSearchCount;

			nEndIndex = Math.Min(nEndIndex,m_nCount);
			for (int ii=nStartIndex; ii<nEndIndex; ii++)
			{
				if (m_nArray[ii] == nVal)
				{
					nRtn = ii;
					break;
				}
			}

			return nRtn;
		}

		public void Reverse()
		{
			short[] nArray = null;
		
			int					ii;
			int					nIndex = 0;

			nArray = new short[m_nCapacity];

			for (ii = m_nCount - 1; ii >= 0; ii--)
			{
				nArray[nIndex] = m_nArray[ii];
				
				nIndex ++;
			} // end for each remaining location

			m_nArray = nArray;
		} // end Reverse()

		public void Sort()
		{
			// Sorts the live values in ascending numeric order; slots beyond Count are left as
			// they are.
			System.Array.Sort(m_nArray,0,m_nCount);
		}

		public void Sort(IComparer comparer)
		{
			System.Array.Sort(m_nArray,0,m_nCount,comparer);
		}

		/// <summary>
		/// Sort the contents of this list between the specified indices, using the provided comparer.
		/// </summary>
		/// <param name="nIndex">The starting index.</param>
		/// <param name="nLength">The number of entries to sort, beyond the starting index.</param>
		/// <param name="comparer">The comparison object to use.</param>
		public void Sort(int nIndex, int nLength, IComparer comparer)
		{
			System.Array.Sort(m_nArray, nIndex, nLength, comparer);
		}

		public IEnumerator GetEnumerator()
		{
			return new ShortArrayListEnumerator(this);
		}

		public class ShortArrayListEnumerator : IEnumerator
		{
			private ShortArrayList m_Collection;
			private int m_nIndex = -1;

			public object Current
			{
				get
				{
					// The short is boxed into an object here, so callers of the non-generic
					// enumerator must cast it back.
					return m_Collection[ m_nIndex ];
				}
			}

			public ShortArrayListEnumerator(ShortArrayList collection)
			{
				m_Collection = collection;
			}

			public bool MoveNext()
			{
				m_nIndex++;
				return (m_nIndex < m_Collection.Count);
			}

			public void Reset()
			{
				m_nIndex = -1;
			}
		}
	}
}
