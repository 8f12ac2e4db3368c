/*
 * Declares the contracts between an animation data source and the views that show it.
 * IAnimationData extends IDisplayData with playback state: time, event id, cycle, system life
 * span, and time and id ranges. It raises four events whose delegates carry the sender and the new
 * value. IAnimationView declares handlers whose signatures match three of those delegates, plus
 * AddEventListeners taking the data object. ISimpleSerialization is a separate pair of binary
 * write and read methods that share a withVersion flag.
 */
using System;
using System.Collections;
using System.IO;
using CYLATRO.Display;

namespace CYLATRO.Animation
{
	/// <summary>
	/// Unknown is zero, so it is the default value of an uninitialised field of this type.
	/// </summary>
	public enum OperationalPeriod : int
	{
		Unknown = 0,
		PrePhaseIn = 1,
		PostPhaseIn = 2,
		PostPhaseOut = 3,
	}

	public delegate void NewAnimationCycleHandler(object sender, int cycle);
	public delegate void NewAnimationEventHandler(object sender, int eventId);
	public delegate void NewAnimationTimeHandler(object sender, float time);
	public delegate void NewWatchItemHandler(object sender, int item);

	public interface IAnimationData : IDisplayData, IDisposable
	{
		event NewAnimationTimeHandler	TimeChanged;
		event NewAnimationEventHandler	EventChanged;
		event NewAnimationCycleHandler	CycleChanged;
		event NewWatchItemHandler		WatchItemAdded;

		AnimationEventArrayList ActiveEvents
		{
			get;
		}

		Hashtable ActiveBranches
		{
			get;
		}

		float CurrentTime
		{
			get;
			set;
		}

		int CurrentEvent
		{
			get;
			set;
		}

		AnimationCycleContainer Data
		{
			get;
			set;
		}

		AnimationCycle CycleData
		{
			get;
		}

		int Cycle
		{
			get;
			set;
		}

		DateTime SystemStart
		{
			get;
			set;
		}

		DateTime SystemEnd
		{
			get;
			set;
		}

		float SystemLife
		{
			get;
			set;
		}

		int NumberOfEvents
		{
			get;
			set;
		}

		DateTime CurrentWorldTime
		{
			get;
			set;
		}

		void WatchItem(int item);
		OperationalPeriod IsItemInOperationalPeriod(int item);

		float MinimumTime
		{
			get;
			set;
		}

		float MaximumTime
		{
			get;
			set;
		}

		int MinimumId
		{
			get;
			set;
		}

		int MaximumId
		{
			get;
			set;
		}

		bool HasData
		{
			get;
		}

		string GetItemDescription(AnimationEvent eventItem);
	}

	public interface IAnimationView : IDisplayView
	{
		void OnTimeChanged(object sender, float time);
		void OnEventChanged(object sender, int eventId);
		void OnWatchAdded(object sender, int item);
		void AddEventListeners(IAnimationData data);
	}

	public interface ISimpleSerialization
	{
		void Serialize(BinaryWriter writer, bool withVersion);
		void Deserialize(BinaryReader reader, bool withVersion);
	}
}
