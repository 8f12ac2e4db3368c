using System;
using System.Collections;

namespace CYLATRO.SimulatorManager
{
	public class ArrayUtils
	{
		public ArrayUtils()
		{
		}

		/// <summary>
		/// Search through an array for a value.
		/// This method has been modified so that ordering matters. The value returned is the range of search_value
		/// between two entries. This function will return the lowest index and up to what index does the value fall between.
		/// </summary>
		/// <param name="find">The object to search for.</param>
		/// <param name="container">The container to search in.</param>
		/// <param name="lower">Lower index for search and returned value.</param>
		/// <param name="upper">Upper index for search and returned value.</param>
		/// <param name="comparer">The object to use for the comparison.</param>
		/// <returns>True if found, false it not.</returns>

		static public bool Search(object find, Array container, ref int lower, ref int upper, IComparer comparer)
		{
			int i;
			int original_lower, original_upper;
		
			// does the find value occur within the lower/upper bounds supplied?
			i = Array.BinarySearch(container, lower, 1+upper-lower, find, comparer );

			if (i < 0) // not found, set the passed lower/upper values to the boundary
			{
				// The complement of a negative result is the insertion point; for example, -4
				// gives upper 3 and lower 2, the two entries that bracket the value, and lower can
				// be -1.
				upper = ~i;
				lower = upper - 1;
				return false;
			}
			else
			{
				original_lower = lower;
				original_upper = upper;

				// BinarySearch may land on any one of several equal entries, so the range is
				// widened both ways to cover all of them.
				lower = upper = i;

				if (comparer != null)
				{
					// The widening never goes past the caller's original bounds.
					for (i = lower - 1; i >= original_lower; --i) // search towards beginning
					{
						if (comparer.Compare(find,container.GetValue(i))!=0)
							break;
						else
							--lower;
					}

					for (i = upper + 1; i <= original_upper; ++i) // search towards the end
					{
						if (comparer.Compare(find,container.GetValue(i))!=0)
							break;
						else
							++upper;
					}
				}
				else
				{
					// With no comparer, equality uses find.Equals, so find must not be null here.
					for (i = lower - 1; i >= original_lower; --i) // search towards beginning
					{
						if ( ! find.Equals(container.GetValue(i)))
							break;
						else
							--lower;
					}

					for (i = upper + 1; i <= original_upper; ++i) // search towards the end
					{
						if ( ! find.Equals(container.GetValue(i)))
							break;
						else
							++upper;
					}
				}

				return true;
			} // end else found
		} // end Search()

		static public Array Resize(Array srcArray, int nNewSize)
		{
			Array tmpArray = null;
			// The new array has the same element type; it is truncated if smaller, and any added
			// slots are left at their default value.
			tmpArray = Array.CreateInstance(srcArray.GetType().GetElementType(),nNewSize);
		
			int nMinSize = Math.Min(srcArray.Length,tmpArray.Length);
			Array.Copy(srcArray,tmpArray,nMinSize);
		
			return tmpArray;
		} // end Resize()
	}
}
