using System;
using System.Collections;

using CYLATRO.Animation;
using CYLATRO.Display;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Keeps one playback position in three linked forms (animation time, event id and world date)
	/// and caches the branches and events active at that position.
	/// </summary>
	public class AnimationManager : DisplayManager, IAnimationData
	{
		private int						currentCycle = 1;
		private AnimationCycleContainer	sourceData = null;
		private AnimationCycle			cycleData = null;

		private float					systemLifeInYears = 0;
		private DateTime				systemStartTime = System.DateTime.Now;
		private DateTime				systemEndTime = System.DateTime.Now;
		
		private float					currentTime = 0;
		private float					minimumTime = 0;
		private float					maximumTime = 0;

		private int						minimumId = 0;
		private int						maximumId = 0;
		private int						currentEvent = 0;
		private int						totalNumberOfEvents = 0;

		private DateTime				currentWorldTime = System.DateTime.Now;

		private AnimationEventArrayList		activeEvents = new AnimationEventArrayList();
		private Hashtable					activeBranches = new Hashtable();

		/// <summary>Subscribe to this event to be notified when the Time value has changed.</summary>
		public event NewAnimationTimeHandler	TimeChanged;
		/// <summary>Subscribe to this event to be notified when the Event value has changed.</summary>
		public event NewAnimationEventHandler	EventChanged;
		/// <summary>Subscribe to this event to be notified when the Cycle value has changed.</summary>
		public event NewAnimationCycleHandler	CycleChanged;
		/// <summary>Subscribe to this event to be notified when a new item is added to the watch list.</summary>
		public event NewWatchItemHandler		WatchItemAdded;

		/// <summary>
		/// Create an instance of an AnimationManager.
		/// </summary>
		/// <param name="manager">The ResultsManager to use for interpreting animation data.</param>
		public AnimationManager(ResultsManager manager) : base(manager)
		{
			// Reset does the full setup, so a new instance starts at cycle 1, time 0 and event 0
			// whenever a results manager is given.
			Reset(manager);
		}

		/// <summary>
		/// Reset all of the data on this AnimationManager.  All existing
		/// data structures will be cleared, and the current manager will be
		/// removed from use.  This object will be registered as the new
		/// AnimationManager for the provided ResultsManager.
		/// </summary>
		/// <param name="manager">The ResultsManager to use for interpreting data.</param>
		public override void Reset(ResultsManager manager)
		{
			// Handlers are dropped before anything changes, so subscribers of the old data never
			// hear the property sets made below.
			ClearEventHandlers();
			
			base.Reset (manager);
			
			this.activeBranches.Clear();
			this.activeEvents.Clear();

			// The old container is cleared before it is replaced, so nothing from the previous
			// results stays reachable through it.
			if (this.sourceData != null)
			{
				this.sourceData.Clear();
				this.sourceData = null;
			}

			if (null != resultsManager)
			{
				this.sourceData = resultsManager.AnimationData;
				this.systemLifeInYears = (float)resultsManager.ModelDetails.SystemLife;
				this.systemStartTime = resultsManager.ModelDetails.SystemStart;
				this.systemEndTime = resultsManager.ModelDetails.SystemEnd;

				// The timeline runs from 0 to the system life in years; for example, a 25-year
				// life gives times 0 to 25.
				this.MinimumTime = 0;
				this.MaximumTime = this.MinimumTime + this.systemLifeInYears;

				// Cycle is set first because it loads cycleData, which the time and event setters
				// read to find active events.
				this.Cycle = 1;
				this.CurrentTime = 0f;
				this.CurrentEvent = 0;
			}
		}

		public override void ClearEventHandlers()
		{
			base.ClearEventHandlers ();

			this.TimeChanged = null;
			this.EventChanged = null;
			this.CycleChanged = null;
			this.WatchItemAdded = null;
		}

		/// <summary>
		/// Obtains the amount of flow currently on a particular branch tag, at a
		/// time along the animation timeline.
		/// </summary>
		/// <param name="branchTag">The branch to examine.</param>
		/// <param name="time">The time along the timeline to examine.</param>
		/// <param name="interpolate">True to interpolate flow values, false to
		/// use the last recorded flow value.</param>
		/// <param name="maxId">Maximum id to use in interpolation.</param>
		/// <returns>The amount of flow on the branch, at a given time.</returns>
		public float GetFlowAtTime(int branchTag, float time, bool interpolate, int maxId)
		{
			if (this.cycleData != null)
			{
				// With no cycle loaded, every branch reports zero flow.
				return this.cycleData.GetFlowByTime(branchTag, time, interpolate, maxId);
			}
			return 0;
		} // end GetFlowAtTime()

		/// <summary>
		/// Prepare the flow data for use at a given time.  The prepared cycle will always be
		/// either the current flow section or one of the two adjacent flow sections.
		/// The prepared cycle is chosen because the events near the provided time always fall within
		/// the provided cycle, or one of the two adjacent flow sections.
		/// </summary>
		/// <param name="time">The time to prepare for.</param>
		private void PrepareDataByTime(float time)
		{
			if (this.cycleData != null)
			{
				using (new WaitCursor())
				{
					FlowSection	priorFlowSection = null;
					FlowSection	nextFlowSection = null;
					FlowSection	activeFlowSection = this.cycleData.GetFlowSectionByTime(time, ref priorFlowSection, ref nextFlowSection);
					if (null != activeFlowSection)
					{
						PrepareFlowSection(ref activeFlowSection);
						// Near the end of a section (over 75% in), the next section is also
						// prepared, and near the start (under 25%) the prior one is, as in the
						// id-based version below.
						if (Utils.PercentageIntoRange(activeFlowSection.FirstTime, activeFlowSection.LastTime, time) > 0.75f)
						{
							if (null != nextFlowSection)
							{
								PrepareFlowSection(ref nextFlowSection);
							}
						}
						else if (Utils.PercentageIntoRange(activeFlowSection.FirstTime, activeFlowSection.LastTime, time) < 0.25f)
						{
							if (null != priorFlowSection)
							{
								PrepareFlowSection(ref priorFlowSection);
							}
						}
					}

					EventSection	priorEventSection = null;
					EventSection	nextEventSection = null;
					EventSection	activeEventSection = this.cycleData.GetEventSectionByTime(time, ref priorEventSection, ref nextEventSection);
					if (null != activeEventSection)
					{
						PrepareEventSection(ref activeEventSection);
						if (Utils.PercentageIntoRange(activeEventSection.FirstTime, activeEventSection.LastTime, time) > 0.75f)
						{
							if (null != nextEventSection)
							{
								PrepareEventSection(ref nextEventSection);
							}
						}
						else if (Utils.PercentageIntoRange(activeEventSection.FirstTime, activeEventSection.LastTime, time) < 0.25f)
						{
							if (null != priorEventSection)
							{
								PrepareEventSection(ref priorEventSection);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Prepare the cycle data for use around a given event id.  The prepared cycle will always be
		/// either the current flow section, or one of the two adjacent flow sections.
		/// The prepared cycle is chosen because the events near the provided event id always fall within
		/// the provided cycle, or one of the two adjacent flow sections.
		/// </summary>
		/// <param name="eventId">The event id to prepare for.</param>
		private void PrepareDataById(int eventId)
		{
			if (this.cycleData != null)
			{
				using (new WaitCursor())
				{
					FlowSection	priorFlowSection = null;
					FlowSection	nextFlowSection = null;
					FlowSection	activeFlowSection = this.cycleData.GetFlowSectionById(eventId, ref priorFlowSection, ref nextFlowSection);
					if (null != activeFlowSection)
					{
						PrepareFlowSection(ref activeFlowSection);
						// Here a position past 75% prepares the next section and one under 25%
						// prepares the prior one.
						if (Utils.PercentageIntoRange((float)activeFlowSection.FirstId, (float)activeFlowSection.LastId, eventId) > 0.75f)
						{
							if (null != nextFlowSection)
							{
								PrepareFlowSection(ref nextFlowSection);
							}
						}
						else if (Utils.PercentageIntoRange((float)activeFlowSection.FirstId, (float)activeFlowSection.LastId, eventId) < 0.25f)
						{
							if (null != priorFlowSection)
							{
								PrepareFlowSection(ref priorFlowSection);
							}
						}
					}

					EventSection	priorEventSection = null;
					EventSection	nextEventSection = null;
					EventSection	activeEventSection = this.cycleData.GetEventSectionById(eventId, ref priorEventSection, ref nextEventSection);
					if (null != activeEventSection)
					{
						PrepareEventSection(ref activeEventSection);
						if (Utils.PercentageIntoRange(activeEventSection.FirstId, activeEventSection.LastId, eventId) > 0.75f)
						{
							if (null != nextEventSection)
							{
								PrepareEventSection(ref nextEventSection);
							}
						}
						else if (Utils.PercentageIntoRange(activeEventSection.FirstId, activeEventSection.LastId, eventId) < 0.25f)
						{
							if (null != priorEventSection)
							{
								PrepareEventSection(ref priorEventSection);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Check whether a flow section has already been loaded.
		/// </summary>
		/// <param name="section">The FlowSection to prepare for.</param>
		private void PrepareFlowSection(ref FlowSection section)
		{
			// This only tests HasData; nothing is loaded here when it is false.
			if (!section.HasData)
			{
			}
		}

		/// <summary>
		/// Check whether an EventSection has already been loaded.
		/// </summary>
		/// <param name="section">The EventSection to prepare for.</param>
		private void PrepareEventSection(ref EventSection section)
		{
			if (!section.HasData)
			{
			}
		}
		
		/// <summary>
		/// Set the new Animation Time.  This method will call all subscribed
		/// event handlers.
		/// </summary>
		/// <param name="time">The new animation time.</param>
		/// <param name="updateWorldTime">True to update the world time to match.</param>
		private void OnTimeChanged(float time, bool updateWorldTime)
		{
			// The stored time is clamped to [MinimumTime, MaximumTime], but the preload below uses
			// the unclamped time argument.
			this.currentTime = Math.Min(time, this.MaximumTime);
			this.currentTime = Math.Max(this.currentTime, this.MinimumTime);

			// The DateTime overload passes false because it has already stored the world date it
			// was given.
			if (updateWorldTime)
			{
				// Find the world time and set it.
				this.currentWorldTime = Utils.OffsetTime(this.systemStartTime, this.currentTime, true);
			}

			// Preload any data that we will need.
			this.PrepareDataByTime(time);

			// Create our world-cached items from flow/hierarchy data.
			this.activeBranches.Clear();
			if (null != this.resultsManager)
			{
				IEnumerator	enumerator = null;
				DocBranch	branch = null;
				while (null != (branch = this.GetNextBranch(ref enumerator)))
				{
					// Only branches that have phased in and not yet phased out are counted as
					// active.
					if (((int)OperationalPeriod.PostPhaseIn == (int)this.IsItemInOperationalPeriod(branch.Tag)))
					{
						// Add throws on a duplicate key, so each branch tag must occur only once
						// in the enumeration.
						this.activeBranches.Add(branch.Tag, branch.Tag);
					}
				}
			}

			this.activeEvents.Clear();
			if (null != this.cycleData)
			{
				// The current event follows the clamped time, so changing time also moves
				// CurrentEvent without raising EventChanged.
				this.currentEvent = this.cycleData.GetLastEvent(this.currentTime);
				this.cycleData.GetActiveEvents(this.currentTime, this.activeEvents, this.currentEvent);
			}

			if (TimeChanged != null)
			{
				using (new WaitCursor())
				{
					TimeChanged(this, this.currentTime);
				}
			}
		}

		/// <summary>
		/// Set the animation time, given a world time.
		/// </summary>
		/// <param name="time">The world time to show the animation for.</param>
		private void OnTimeChanged(DateTime time)
		{
			this.currentWorldTime = time;
	
			// The world date is converted to an offset in years from the system start, and the
			// time overload then clamps it to the timeline.
			float		animationTime = Utils.CalculateOffset(this.systemStartTime, this.currentWorldTime, true);
			
			this.OnTimeChanged(animationTime, false);
		}

		/// <summary>
		/// Set the new Animation Event.  This method will call all subscribed
		/// event handlers.
		/// </summary>
		/// <param name="eventId">The new animation event.</param>
		private void OnEventChanged(int eventId)
		{
			// The event id is clamped to [MinimumId, MaximumId]; both are 0 unless set, so any id
			// becomes 0 until they are set.
			this.currentEvent = Math.Min(eventId, this.MaximumId);
			this.currentEvent = Math.Max(this.currentEvent, this.MinimumId);

			// Preload any data that we will need.
			this.PrepareDataById(eventId);

			this.activeEvents.Clear();
			if (null != this.cycleData)
			{
				AnimationEvent	foundEvent;
				
				// The time is taken from the event found, then from the first active event, then
				// from the flow data; a negative flow time means none was found, and the time
				// stays as it was.
				if (null != (foundEvent = cycleData.GetActiveEvents(this.currentEvent, this.activeEvents)))
				{
					this.currentTime = foundEvent.GetEventTime(this.currentEvent);
				}
				else if (this.activeEvents.Count > 0)
				{
					this.currentTime = activeEvents[0].GetEventTime(this.currentEvent);
				}
				else
				{
					float	foundTime;
					if ((foundTime = this.cycleData.GetFlowTimeAtEvent(this.currentEvent)) >= 0f)
					{
						this.currentTime = foundTime;
					}
				}

				// Find the world time and set it.
				this.currentWorldTime = Utils.OffsetTime(this.systemStartTime, this.currentTime, true);
			}

			// Create our world-cached items from flow/hierarchy data.
			this.activeBranches.Clear();
			if (null != this.resultsManager)
			{
				IEnumerator	enumerator = null;
				DocBranch	branch = null;
				while (null != (branch = this.GetNextBranch(ref enumerator)))
				{
					if (((int)OperationalPeriod.PostPhaseIn == (int)this.IsItemInOperationalPeriod(branch.Tag)))
					{
						this.activeBranches.Add(branch.Tag, branch.Tag);
					}
				}
			}

			if (EventChanged != null)
			{
				using (new WaitCursor())
				{
					EventChanged(this, this.currentEvent);
				}
			}
		}

		/// <summary>
		/// Set the new Animation Cycle.  This method will call all subscribed
		/// event handlers.
		/// </summary>
		/// <param name="cycle">The new animation cycle.</param>
		private void OnCycleChanged(int cycle)
		{
			this.currentCycle = cycle;
			// The indexer result can be null, which leaves no cycle and an event count of zero.
			this.cycleData = this.sourceData[this.currentCycle];
			if (null == this.cycleData)
			{
				this.totalNumberOfEvents = 0;
			}
			else
			{
				this.totalNumberOfEvents = this.cycleData.CountEvents();
			}

			// The time, the event and the active sets are refreshed against the new cycle.
			this.OnTimeChanged(this.currentTime, true);

			if (CycleChanged != null)
			{
				CycleChanged(this, this.currentCycle);
			}
		}

		#region Properties

		/// <summary>
		/// Get the list of currently active branches.  These will be updated to the
		/// current animation time.
		/// </summary>
		public Hashtable ActiveBranches
		{
			get { return this.activeBranches; }
		}
		/// <summary>
		/// Get the list of currently active events.  This will be
		/// updated to the current animation time.
		/// </summary>
		public AnimationEventArrayList ActiveEvents
		{
			get { return this.activeEvents; }
		}

		/// <summary>
		/// Get/set the current time along the animation timeline.  Setting this
		/// value will set the World Time value, so that there is only ever one item
		/// that holds a Current Time.
		/// </summary>
		public float CurrentTime
		{
			get { return this.currentTime; }
			set { this.OnTimeChanged (value, true); }
		}

		/// <summary>
		/// Get/set the time along the world timeline.  Setting this
		/// value will set the Current Time value, so that there is only ever one item
		/// that holds a Current Time.
		/// </summary>
		public DateTime CurrentWorldTime
		{
			get { return this.currentWorldTime; }
			set { this.OnTimeChanged (value); }
		}

		/// <summary>
		/// Get/set the event id along the animation timeline.  Setting this value
		/// will set the Current Time value.
		/// </summary>
		public int CurrentEvent
		{
			get { return this.currentEvent; }
			set { this.OnEventChanged (value); }
		}

		/// <summary>
		/// Get/set the current cycle along the cycle timeline.
		/// </summary>
		public int Cycle
		{
			get { return this.currentCycle; }
			set { this.OnCycleChanged (value); }
		}

		/// <summary>
		/// Get/set the container of animation data.
		/// </summary>
		public AnimationCycleContainer Data
		{
			get { return this.sourceData; }
			set { this.sourceData = value; }
		}

		/// <summary>
		/// Get the indicated cycle data.
		/// </summary>
		public AnimationCycle CycleData
		{
			get { return this.cycleData; }
		}

		/// <summary>
		/// Get/set the time the system started, as a world time.
		/// </summary>
		public DateTime SystemStart
		{
			get { return this.systemStartTime; }
			set
			{
				this.systemStartTime = value;
				// The system life is kept and the end date is moved to match it.
				this.systemEndTime = Utils.OffsetTime(this.systemStartTime, this.systemLifeInYears, true);
			}
		}

		/// <summary>
		/// Get/set the time the system ended, as a world time.
		/// </summary>
		public DateTime SystemEnd
		{
			get { return this.systemEndTime; }
			set
			{
				this.systemEndTime = value;
				// The start date is kept and the life is recomputed in years from the new end
				// date.
				this.systemLifeInYears = Utils.CalculateOffset(this.systemStartTime, this.systemEndTime, true);
			}
		}

		/// <summary>
		/// Get/set the length of one cycle of the system.
		/// </summary>
		public float SystemLife
		{
			get { return this.systemLifeInYears; }
			set
			{
				this.systemLifeInYears = value;
				this.systemEndTime = Utils.OffsetTime(this.systemStartTime, this.systemLifeInYears, true);
			}
		}

		/// <summary>
		/// Get/set the minimum time value along the timeline.
		/// </summary>
		public float MinimumTime
		{
			get { return this.minimumTime; }
			set { this.minimumTime = value; }
		}

		/// <summary>
		/// Get/set the maximum time value along the timeline.
		/// </summary>
		public float MaximumTime
		{
			get { return this.maximumTime; }
			set { this.maximumTime = value; }
		}

		/// <summary>
		/// Get/set the minimum id value along the timeline.
		/// </summary>
		public int MinimumId
		{
			get { return this.minimumId; }
			set { this.minimumId = value; }
		}

		/// <summary>
		/// Get/set the maximum id value along the timeline.
		/// </summary>
		public int MaximumId
		{
			get { return this.maximumId; }
			set { this.maximumId = value; }
		}

		/// <summary>
		/// Get/set the total number of events that exist in the current cycle.
		/// </summary>
		public int NumberOfEvents
		{
			get { return this.totalNumberOfEvents; }
			set { this.totalNumberOfEvents = value; }
		}

		/// <summary>
		/// Invoke the WatchItem methods, to tell the view to highlight a
		/// specific item on the watch list.
		/// </summary>
		/// <param name="item">The tag of the item to put in the watch list.</param>
		public void WatchItem(int item)
		{
			if (WatchItemAdded != null)
			{
				WatchItemAdded(this, item);
			}
		}

		/// <summary>
		/// Get the operational period for a given item, based upon the current
		/// time along the timeline.
		/// </summary>
		/// <param name="item">The item to examine.</param>
		/// <returns>The OperationalPeriod the item represents.</returns>
		public OperationalPeriod IsItemInOperationalPeriod(int item)
		{
			// An item with no hierarchy record, or with no valid phase dates, counts as in
			// service.
			OperationalPeriod	period = OperationalPeriod.PostPhaseIn;

			DocHierTypeInformationItem	hierItem = resultsManager.HierTypeInformation.FindHierTypeInformation(item);
			if (null != hierItem)
			{
				if (Utils.ValidDate(hierItem.PhaseInTime))
				{
					if (this.currentWorldTime < hierItem.PhaseInTime)
					{
						period = OperationalPeriod.PrePhaseIn;
					}
					else
					{
						period = OperationalPeriod.PostPhaseIn;
					}
				}
				// A reached phase-out date overrides the phase-in result.
				if (Utils.ValidDate(hierItem.PhaseOutTime) && this.currentWorldTime >= hierItem.PhaseOutTime)
				{
					period = OperationalPeriod.PostPhaseOut;
				}
			}

			return period;
		}
		
		/// <summary>
		/// <value>
		/// Returns true if the manager has enough data to be visualized, false otherwise.
		/// </value>
		/// </summary>
		public bool HasData
		{
			get { return ((null != this.cycleData) && this.HasBranchData()); }
		}

		/// <summary>
		/// Obtains the String description associated with a given hierarchy item.
		/// </summary>
		/// <param name="eventItem">The item to retrieve the description for.</param>
		/// <returns>The string description.</returns>
		public string GetItemDescription(AnimationEvent eventItem)
		{
			if (null == eventItem)
			{
				return string.Empty;
			}

			DocHierTypeCollectionItem	hierItem = null;
			bool						result;

			if (false == (result = this.GetHierarchyItem(eventItem.Tag, ref hierItem)))
			{
				return string.Empty;
			}

			// The shared builder is reset here, so this method cannot be called while another
			// caller is still using the builder.
			this.builder.Length = 0;
			
			DocHierTypeCollectionItem	parentItem = null;
			// The parent's description is preferred, with the item's own description as the
			// fallback; the result looks like "Parent (misc)".
			if (result = this.GetHierarchyItem(hierItem.TagParent, ref parentItem))
			{
				this.builder.Append (parentItem.Description);
			}
			else
			{
				this.builder.Append (hierItem.Description);
			}
			this.builder.Append (" (");
			this.builder.Append (hierItem.Misc);
			this.builder.Append (")");

			return this.builder.ToString();
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// This hides the base Dispose with new, so a call made through a base-class reference
		/// skips this cleanup.
		/// </summary>
		public new void Dispose()
		{
			base.Dispose ();

			if (null != this.sourceData)
			{
				this.sourceData.Dispose();
				this.sourceData = null;
			}
			if (null != this.activeEvents)
			{
				this.activeEvents.Clear();
				this.activeEvents = null;
			}
			if (null != this.activeBranches)
			{
				this.activeBranches.Clear();
				this.activeBranches = null;
			}
		}

		#endregion
	}
}
