using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// One recorded volume of a tank or linepack at a time. Peak and trough points are kept when
	/// the data is filtered.
	/// </summary>
	public class ResultsVolumeEntry
	{
		public enum EntryType
		{
			eNormal,
			ePeakTrough
		}

		public float Time;
		public float Volume;
		public EntryType Type = EntryType.eNormal;
	}

	public class ResultsBufferStatisticsVolumeEntry : ResultsVolumeEntry { }

	public class ResultsGasBankVolumeEntry : ResultsVolumeEntry { }

	/// <summary>
	/// The volumes of one tank (or linepack) in one cycle, in time order.
	/// </summary>
	public class ResultsVolumeEntryArray<TEntry> where TEntry : ResultsVolumeEntry, new()
	{
		protected List<TEntry> m_entries = new List<TEntry>();

		public int Count
		{
			get { return m_entries.Count; }
		}

		public TEntry AddEntry(float fTime, float fVolume, ref int nIndex)
		{
			TEntry entry = new TEntry();
			entry.Time = fTime;
			entry.Volume = fVolume;
			m_entries.Add(entry);
			nIndex = m_entries.Count - 1;
			return entry;
		}

		public TEntry GetLastEntry()
		{
			return GetPrevEntry(-1);
		}

		/// <summary>
		/// Counts back from the end: -1 is the last entry, -2 the one before it; null when there
		/// is no such entry.
		/// </summary>
		public TEntry GetPrevEntry(int nOffsetFromEnd)
		{
			int nIndex = m_entries.Count + nOffsetFromEnd;
			return (nIndex >= 0 && nIndex < m_entries.Count) ? m_entries[nIndex] : null;
		}

		/// <summary>
		/// Returns the entry at nIndex and moves nIndex on, or null past the end.
		/// </summary>
		public TEntry GetNextEntry(ref int nIndex)
		{
			if (nIndex < 0 || nIndex >= m_entries.Count)
			{
				return null;
			}
			return m_entries[nIndex++];
		}

		public void RemoveAt(int nIndex)
		{
			m_entries.RemoveAt(nIndex);
		}

		public void SetEntryTypeProperty(int nIndex, ResultsVolumeEntry.EntryType type)
		{
			if (nIndex >= 0 && nIndex < m_entries.Count)
			{
				m_entries[nIndex].Type = type;
			}
		}

		/// <summary>
		/// Thins the points out to about one per fIncrement of time, keeping every peak and trough
		/// and the first and last points.
		/// </summary>
		public void ApplyDataFiltering(float fIncrement, float fSystemLife)
		{
			List<TEntry> filtered = new List<TEntry>();
			float fNextTime = float.MinValue;
			for (int i = 0; i < m_entries.Count; i++)
			{
				TEntry entry = m_entries[i];
				if (entry.Type == ResultsVolumeEntry.EntryType.ePeakTrough || i == m_entries.Count - 1 || entry.Time >= fNextTime)
				{
					filtered.Add(entry);
					fNextTime = Math.Min(entry.Time + fIncrement, fSystemLife);
				}
			}
			m_entries = filtered;
		}
	}

	public class ResultsBufferStatisticsVolumeEntryArray : ResultsVolumeEntryArray<ResultsBufferStatisticsVolumeEntry> { }

	public class ResultsGasBankVolumeEntryArray : ResultsVolumeEntryArray<ResultsGasBankVolumeEntry> { }

	/// <summary>
	/// The running search for the next peak or trough of one tank (or linepack).
	/// </summary>
	public class ResultsVolumeMonitor
	{
		public float HighVolume;
		public int HighStartIndex;
		public int HighEndIndex;
		public float LowVolume;
		public int LowStartIndex;
		public int LowEndIndex;
		public bool LookingForPeak;
		public bool LookingForTrough;

		public ResultsVolumeMonitor()
		{
			Reset();
		}

		/// <summary>
		/// Forgets the high and low found so far and sets which search runs next.
		/// </summary>
		public void Reset(bool bLookingForPeak = false, bool bLookingForTrough = false)
		{
			HighVolume = -999;
			HighStartIndex = -1;
			HighEndIndex = -1;
			LowVolume = float.MaxValue;
			LowStartIndex = -1;
			LowEndIndex = -1;
			LookingForPeak = bLookingForPeak;
			LookingForTrough = bLookingForTrough;
		}
	}

	public class ResultsBufferStatisticsBuffer : ResultsVolumeMonitor { }

	public class ResultsGasBankDataBank : ResultsVolumeMonitor { }

	/// <summary>
	/// A subsystem in the criticality tree, with its own losses and the totals of its subtree.
	/// </summary>
	public class ResultsSubsystemCriticalityItem
	{
		public int m_tagSubsystem;
		public int m_tagAncestorSubsystem;
		public Syvenor.HierTypeConstants m_nTypeID;
		public string m_strDescription = "";
		public float m_fRelativeLosses;
		public float m_fMeanFailures;
		public float m_fAbsLossMean;
		public float m_fMTBF;
		public float m_fTotalRelativeLosses;
		public float m_fTotalMeanFailures;
		public float m_fTotalAbsLossMean;
		public float m_fTotalMTBF;
		public ArrayList m_listChildSubsystems = new ArrayList();

		public ResultsSubsystemCriticalityItem FindChildSubsystemByTag(int tag)
		{
			foreach (ResultsSubsystemCriticalityItem child in m_listChildSubsystems)
			{
				if (child.m_tagSubsystem == tag)
				{
					return child;
				}
			}
			return null;
		}

		/// <summary>
		/// Adds this item's values and those of every descendant to the three totals.
		/// </summary>
		public void CalculateTotalData(ref float fRelativeLosses, ref float fMeanFailures, ref float fAbsLossMean)
		{
			fRelativeLosses += m_fRelativeLosses;
			fMeanFailures += m_fMeanFailures;
			fAbsLossMean += m_fAbsLossMean;
			foreach (ResultsSubsystemCriticalityItem child in m_listChildSubsystems)
			{
				child.CalculateTotalData(ref fRelativeLosses, ref fMeanFailures, ref fAbsLossMean);
			}
		}
	}

	/// <summary>
	/// One row of the VersionInfo table.
	/// </summary>
	public class VersionInfoItem
	{
		public string ComponentName = "";
		public string Version = "";
		public string DateModified = "";

		public VersionInfoItem()
		{
		}

		public VersionInfoItem(string strComponentName, string strVersion, string strDateModified)
		{
			ComponentName = strComponentName;
			Version = strVersion;
			DateModified = strDateModified;
		}
	}

	/// <summary>
	/// A per-stream legacy text file: its extension and, once the stream has written, the file.
	/// </summary>
	public class TextResultsGeneratorInfo
	{
		public string Extension;
		public StreamWriter File;

		public TextResultsGeneratorInfo(string strExtension)
		{
			Extension = strExtension;
		}
	}

	/// <summary>
	/// A counter that can be kept in a Hashtable and incremented in place.
	/// </summary>
	public class IntWrapper
	{
		public int Value;

		public IntWrapper(int nValue)
		{
			Value = nValue;
		}
	}

	/// <summary>
	/// Shows the wait cursor until disposed.
	/// </summary>
	public class WaitCursor : IDisposable
	{
		private Cursor m_previous;

		public WaitCursor()
		{
			m_previous = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
		}

		public void Dispose()
		{
			Cursor.Current = m_previous;
		}
	}
}
