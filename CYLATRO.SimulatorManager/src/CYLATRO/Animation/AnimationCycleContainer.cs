using System;

namespace CYLATRO.Animation
{
	/// <summary>
	/// Provides a container for the data related to one or more simulation cycles.
	/// </summary>
	public class AnimationCycleContainer : IDisposable
	{
		/// <summary>
		/// Keys are boxed int cycle numbers; cycles that were never set read back as null.
		/// </summary>
		private System.Collections.Hashtable cycles = new System.Collections.Hashtable();

		/// <summary>
		/// Default constructor.
		/// </summary>
		public AnimationCycleContainer()
		{
		}

		/// <summary>
		/// Removes all cycle data from container.
		/// </summary>
		public void Clear()
		{
			cycles.Clear();
		}

		/// <summary>
		/// Provides access to a cycle's data.
		/// </summary>
		/// <param name="cycle">Cycle to be accessed.</param>
		/// <returns>AnimationCycle object when cycle exists, otherwise null.</returns>
		/// <related>This is a flat indexer.  This is not a matrix (2d) indexer.</related>
		/// <related>In order to create a new entry, this accessor must be used with the 'set' accessor</related>
		/// <related>For cycles that were not created, the 'get' accessor will return null</related>
		public AnimationCycle this[int cycle]
		{
			get
			{
				// The as cast yields null both for missing keys and for values that are not
				// AnimationCycle.
				return cycles[cycle] as AnimationCycle;
			}
			set
			{
				cycles[cycle] = value;
			}
		}

		/// <summary>
		/// Gets reference to all cycle data.
		/// </summary>
		public System.Collections.Hashtable Cycles
		{
			get
			{
				// The live table is returned, so changes made by callers show up in this
				// container.
				return cycles;
			}
		}

		/// <summary>
		/// Removes all cycle data from container.
		/// </summary>
		public void Count()
		{
			// Despite its name this clears every cycle, the same as Clear, and returns nothing.
			cycles.Clear();
		}

		#region IDisposable Members
		/// <summary>
		/// Releases resources held by this object.
		/// </summary>
		public void Dispose()
		{
			// Dispose only empties the table; the container can still be used afterwards.
			Clear();
		}
		#endregion
	}
}
