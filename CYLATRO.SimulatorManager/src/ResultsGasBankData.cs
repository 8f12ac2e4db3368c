using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Data.OleDb;
using System.IO;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Summary description for ResultsGasBankData.
	/// </summary>
	public class ResultsGasBankData : ResultsBase
	{
		/// <summary>
		/// Per bank, a ResultsGasBankVolumeEntryArray of the current cycle's volume points;
		/// replaced with fresh arrays after each cycle is written out.
		/// </summary>
		protected ArrayList m_gasBankVolumes = new ArrayList();
		protected ArrayList m_gasBankMaxVolumes = new ArrayList();
		/// <summary>
		/// Per bank, 101 floats: index n accumulates time spent between n and n+1 percent of
		/// maximum volume. Never reset, so durations add up over all cycles.
		/// </summary>
		protected ArrayList m_gasBankDurations = new ArrayList();
		protected bool m_bDataStarted;
		/// <summary>
		/// Per bank, one ResultsGasBankDataBank holding peak/trough search state; rebuilt at the
		/// start of every simulation cycle.
		/// </summary>
		protected ArrayList m_bankMonitor = new ArrayList();
		/// <summary>
		/// Count read from the file plus one; the extra last bank is the "Contract Deficit" bank.
		/// </summary>
		protected int m_nNumBanks;
		protected int m_nNumNames;
		protected int m_nCurrentCycle;
		protected float m_fMaxTime;
		protected string m_strUnits = "";
		/// <summary>
		/// Zero turns off peak/trough tracking and filtering; otherwise the number of kept points
		/// per year of system life.
		/// </summary>
		protected int m_nDataFilterNumPointsPerYear;

		protected OleDbCommand m_dbDataCommand;
		protected OleDbCommand m_dbMaxCommand;
		protected OleDbCommand m_dbDurationCommand;

		/// <summary>
		/// Only created when WriteDataToBlob is set; holds every cycle's volume points as one
		/// binary blob.
		/// </summary>
		protected MemoryStream m_stream;

		public float MaxTime
		{
			get { return m_fMaxTime; }
			set {  m_fMaxTime = value; }
		}

		public string Units
		{
			get {  return m_strUnits; }
			set { m_strUnits = value; }
		}

		public ResultsGasBankData()
		{
			m_nStreamNum = SimStreams.Nums.eGasBank;
		}

		/// <summary>
		/// Releases the extra commands and the blob stream after the base class has released its
		/// own resources.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

            if (m_dbDataCommand != null)
            {
                m_dbDataCommand.Dispose();
                m_dbDataCommand = null;
            }
            if (m_dbMaxCommand != null)
            {
                m_dbMaxCommand.Dispose();
                m_dbMaxCommand = null;
            }
			if (m_dbDurationCommand != null)
			{
				m_dbDurationCommand.Dispose();
				m_dbDurationCommand = null;
			}
            if (m_stream != null)
            {
                m_stream.Close();
                m_stream = null;
            }
		}

		/// <summary>
		/// Prepares the bank-name insert on the base command plus the volume, max-volume and
		/// duration inserts; all share the manager's connection and transaction.
		/// </summary>
		protected override void PrepareDBCommand()
		{	
			base.PrepareDBCommand();

			m_dbCommand.CommandText = "INSERT INTO ResultsGasBankStatistics (BankID, Description) VALUES (@BankID, @Description)";	
			m_dbCommand.Parameters.Add("@BankID", OleDbType.TinyInt);
			m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
			m_dbCommand.Prepare();

			m_dbDataCommand = new OleDbCommand();
			m_dbDataCommand.Connection = m_Manager.DBConnection;
			m_dbDataCommand.Transaction = m_Manager.DBTransaction;
            m_dbDataCommand.CommandText = "INSERT INTO ResultsGasBankStatisticsVolume ([Cycle], [BankID], [TimeOrderIndex], [Time], [Volume]) VALUES (@Cycle, @BankID, @TimeOrderIndex, @Time, @Volume)";	
			m_dbDataCommand.Parameters.Add("@Cycle", OleDbType.SmallInt);
			m_dbDataCommand.Parameters.Add("@BankID", OleDbType.TinyInt);
            m_dbDataCommand.Parameters.Add("@TimeOrderIndex", OleDbType.TinyInt);
			m_dbDataCommand.Parameters.Add("@Time", OleDbType.Single);
			m_dbDataCommand.Parameters.Add("@Volume", OleDbType.Single);
			m_dbDataCommand.Prepare();

            m_dbMaxCommand = new OleDbCommand();
            m_dbMaxCommand.Connection = m_Manager.DBConnection;
            m_dbMaxCommand.Transaction = m_Manager.DBTransaction;
            m_dbMaxCommand.CommandText = "INSERT INTO ResultsGasBankStatisticsMaxVolume ([Cycle], [BankID], [Time], [MaxVolume]) VALUES (@Cycle, @BankID, @Time, @MaxVolume)";
            m_dbMaxCommand.Parameters.Add("@Cycle", OleDbType.SmallInt);
            m_dbMaxCommand.Parameters.Add("@BankID", OleDbType.TinyInt);
            m_dbMaxCommand.Parameters.Add("@Time", OleDbType.Single);
            m_dbMaxCommand.Parameters.Add("@MaxVolume", OleDbType.Single);
            m_dbMaxCommand.Prepare();	
			
			m_dbDurationCommand = new OleDbCommand();
			m_dbDurationCommand.Connection = m_Manager.DBConnection;
			m_dbDurationCommand.Transaction = m_Manager.DBTransaction;
			m_dbDurationCommand.CommandText = "INSERT INTO ResultsGasBankStatisticsDurations ([BankID], [Level], [Duration]) VALUES (@BankID, @Level, @Duration)";
			m_dbDurationCommand.Parameters.Add("@BankID", OleDbType.TinyInt);
			m_dbDurationCommand.Parameters.Add("@Level", OleDbType.TinyInt);
			m_dbDurationCommand.Parameters.Add("@Duration", OleDbType.Single);
			m_dbDurationCommand.Prepare();
		}

		/// <summary>
		/// Parses one output line. Before the "Contract deficit" line it reads the header (bank
		/// count, units, bank names); after it, "SIMULATION" lines start a new cycle and numeric
		/// lines carry a time followed by one value per bank. Returns false if any exception was
		/// caught.
		/// </summary>
		public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum=null)
		{
			bool bRetVal = true;
			ResultsGasBankVolumeEntryArray entryArray = null;
			ResultsGasBankVolumeEntryArray maxEntryArray = null;
			ResultsGasBankVolumeEntry pNewVolEntry = null;
			ResultsGasBankVolumeEntry pPrevVolEntry = null;
			ResultsGasBankDataBank bankMonitor = null;

			StringArrayList splitParts = null;
			float fVolume;
			float fTime;

			List<float> list = null;
			int nEntryIndex = 0;

			bool bMaxLine = false;
			try
			{
				// First call only: commands, the filter setting and the blob stream are set up
				// lazily here.
				if (m_dbCommand == null)
				{
					PrepareDBCommand();

					// set the data filtering
					if (MainForm.LocalUserRegistry.HaveValidKey)
					{
						m_nDataFilterNumPointsPerYear = (int)MainForm.LocalUserRegistry.GetValue("GasBankDataFilterTimestep", 730);
					}
					else
					{
						m_nDataFilterNumPointsPerYear = 730;
					}

                    if (Properties.Settings.Default.WriteDataToBlob > 0)
                    {
                        m_stream = new MemoryStream();

                        // stream format version number
                        Utils.WriteToStream(m_stream, (Int16)1);
                    }
				}

				if (m_bDataStarted == false)
				{
					string strTemp = "";
					// m_nNumBanks == 0 makes this run once; the increment adds the contract
					// deficit bank, e.g. "Nr. Linepacks: 3" gives 4 banks, IDs 1 to 4.
					if (m_nNumBanks == 0 && Utils.ExtractData(strLine, "Nr. Linepacks", ":", ref m_nNumBanks))
					{
						m_nNumBanks++;
						for (int i = 0; i < m_nNumBanks; i++)
						{
							m_gasBankVolumes.Add(new ResultsGasBankVolumeEntryArray());
							m_gasBankMaxVolumes.Add(new ResultsGasBankVolumeEntryArray());
							list = new List<float>();
							// j runs to 100 inclusive, giving 101 percentage bins (0 to 100).
							for (int j = 0; j <= 100; j++)
							{
								list.Add(0.0f);
							}
							m_gasBankDurations.Add(list);
						}
					}
					else if (Utils.ExtractData(strLine, "Vol Units", ":", false, ref strTemp))
					{
						m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eGasBankStatisticsUnits, strTemp);
					}
					else if (m_nNumBanks > 0 && m_nNumNames < m_nNumBanks-1 && strLine.IndexOf("Linepack") != -1)
					{
						string strDescription = "";
						if (Utils.ExtractData(strLine, "Linepack", ":", false, ref strDescription))
						{
							m_nNumNames++;
							m_dbCommand.Parameters[0].Value = m_nNumNames;
							m_dbCommand.Parameters[1].Value = strDescription;
							m_dbCommand.ExecuteNonQuery();

							// handle contract deficit bank here
							if (m_nNumNames == m_nNumBanks-1)
							{
								m_dbCommand.Parameters[0].Value = m_nNumBanks;
								m_dbCommand.Parameters[1].Value = "Contract Deficit";
								m_dbCommand.ExecuteNonQuery();
							}

						}
					}
					// Everything after this header line is treated as data.
					m_bDataStarted = (strLine.IndexOf("Contract deficit") != -1);
				}
				else
				{
					if(strLine.Length > 20 && strLine.IndexOf("SIMULATION", 0, 20) != -1)
					{
						m_bankMonitor = new ArrayList();
						for(int i = 0; i < m_nNumBanks; i++)
						{
							m_bankMonitor.Add(new ResultsGasBankDataBank());
						}
						// The previous cycle is written out when the next one starts; the final
						// cycle is written by SimulatorFinishedCleanUp.
						if(m_nCurrentCycle > 0)
						{
							DumpVolumeEntriesToDatabase();
						}
						m_nCurrentCycle++;
					}
					// verify line length and that the first character is not a "Time" (String header)
					else if(strLine.Length >= 20 && strLine.IndexOf("Time", 0, 16) == -1 && 
						strLine.IndexOf("(yrs)", 0, 16) == -1 && strLine.IndexOf("-------", 0, 16) == -1)
					{
						// Lines starting with "Vols" hold maximum volumes and go to the max table
						// rather than the volume history.
						bMaxLine = (strLine.IndexOf("Vols", 0, 5) != -1);
						if (bMaxLine == true)
						{
							// get rid of the leading "Vols"
							strLine = strLine.Substring(strLine.IndexOf(":")+1);
						}
						splitParts = Utils.ExtractDelimitedStrings(strLine, ' ', true, true);

                        // There will always be the time part + the total number of banks.
                        // handle the max line
                        if ((!bMaxLine && splitParts.Count == m_nNumBanks+1) || (bMaxLine && (splitParts.Count == m_nNumBanks+1 || splitParts.Count == m_nNumBanks)))
                        {
                            // THE FIRST PART IS ALWAYS TIME
                            fTime = Utils.FastParseFloat(splitParts[0]);
                            // Column j is the bank with ID j; m_bankMonitor and the volume arrays
                            // are zero based, hence j-1.
                            for (int j = 1; j <= (splitParts.Count-1); j++)
                            {
                                bankMonitor = (ResultsGasBankDataBank)m_bankMonitor[j-1];
                                entryArray = (ResultsGasBankVolumeEntryArray)m_gasBankVolumes[j-1];
                                if (entryArray != null)
                                {
                                    fVolume = Utils.FastParseFloat(splitParts[j]);
                                    // use a different database table for the max volume lines
                                    if (bMaxLine == true)
                                    {
										m_dbMaxCommand.Parameters[0].Value = m_nCurrentCycle;
										m_dbMaxCommand.Parameters[1].Value = j;
										m_dbMaxCommand.Parameters[2].Value = fTime;
										m_dbMaxCommand.Parameters[3].Value = fVolume;
										m_dbMaxCommand.ExecuteNonQuery();


                                        maxEntryArray = (ResultsGasBankVolumeEntryArray)m_gasBankMaxVolumes[j - 1];
                                        // it can be null if the overhaul routine has saved the data
                                        if (maxEntryArray != null)
                                            maxEntryArray.AddEntry(fTime, fVolume, ref nEntryIndex);
                                    }
                                    else
                                    {
                                        // Taken before the new point is added, so it is the
                                        // previous point for the comparisons and durations below.
                                        pNewVolEntry = entryArray.GetLastEntry();

                                        // only record if an actual change occurred
                                        if (pNewVolEntry == null || pNewVolEntry.Time != fTime
                                            || pNewVolEntry.Volume != fVolume)
                                        {
                                            // calculate durations at each pressure
                                            CalculateDurations(j, fTime, fVolume);

                                            // only calc peaks and troughs for real linepacks with manual data filtering - turn it off by setting it to 0
                                            if (j < m_nNumBanks || fVolume == 0)
                                            {
                                                pPrevVolEntry = entryArray.GetPrevEntry(-2);
                                                // collapse any repeatable time or value entries down
                                                if (pPrevVolEntry != null)
                                                {
                                                    // If the last three points share a time, or share a
                                                    // volume, the middle one is dropped, so flat runs
                                                    // and vertical steps keep only their ends.
                                                    if (pPrevVolEntry.Time == pNewVolEntry.Time && pNewVolEntry.Time == fTime ||
                                                        pPrevVolEntry.Volume == pNewVolEntry.Volume && pNewVolEntry.Volume == fVolume)
                                                    {
                                                        entryArray.RemoveAt(entryArray.Count - 1);
                                                    }
                                                }

												// we can add the entry right away because we are not calculating peaks and troughs
												if (m_nDataFilterNumPointsPerYear == 0)
													entryArray.AddEntry(fTime, fVolume, ref nEntryIndex);
												else
												{
													if (entryArray.AddEntry(fTime, fVolume, ref nEntryIndex) == null)
														throw (new Exception("Cannot create volume entry"));

                                                    // we want to always have the start time peaked so the graph is done for display
                                                    if (nEntryIndex == 0)
                                                        entryArray.SetEntryTypeProperty(nEntryIndex, ResultsGasBankVolumeEntry.EntryType.ePeakTrough);
                                                    else
                                                    {
                                                        // A fresh monitor picks its search direction from
                                                        // the first change, and flags the point before it as
                                                        // a turning point.
                                                        if (bankMonitor.LookingForTrough == false && bankMonitor.LookingForPeak == false)
                                                        {
                                                            // Find out what direction we should be looking for.
                                                            if (fVolume > pNewVolEntry.Volume)
                                                            {
                                                                bankMonitor.LookingForPeak = true;
                                                                entryArray.SetEntryTypeProperty(nEntryIndex - 1, ResultsGasBankVolumeEntry.EntryType.ePeakTrough);
                                                            }
                                                            else if (fVolume < pNewVolEntry.Volume)
                                                            {
                                                                bankMonitor.LookingForTrough = true;
                                                                entryArray.SetEntryTypeProperty(nEntryIndex - 1, ResultsGasBankVolumeEntry.EntryType.ePeakTrough);
                                                            }
                                                        }
                                                    }

                                                    LookForPeakAndTrough(nEntryIndex, bankMonitor, fVolume, entryArray);
                                                }
                                            }
                                            else
                                            {
                                                // add three entries - one with -eps time, 0, one with 0 and one with +eps time, 0
                                                entryArray.AddEntry(fTime - 0.00001f, 0.0f, ref nEntryIndex);
                                                entryArray.AddEntry(fTime, fVolume, ref nEntryIndex);
                                                entryArray.AddEntry(fTime + 0.00001f, 0.0f, ref nEntryIndex);
                                            }
                                        }
                                    }
                                }
                            }
                        }
					}
				}
			}
			catch(System.Exception ex)
			{
				if(MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(ex.Message + ex.StackTrace);
				}
				bRetVal = false;
			}
			return bRetVal;

		}

		/// <summary>
		/// Tracks the running high. When the volume falls below it, the first and last points at
		/// that high are flagged and true is returned; -999 and -1 mark that no high has been seen.
		/// </summary>
		public bool LookForPeak(int nIndex, ResultsGasBankDataBank bankMonitor, float fVolume, ResultsGasBankVolumeEntryArray entryArray)
		{
			bool bRetVal = false;

			// If new highs continue to be established, make this the last high.
			if(fVolume > bankMonitor.HighVolume)
			{
				bankMonitor.HighVolume = fVolume;
				bankMonitor.HighStartIndex = nIndex;
				bankMonitor.HighEndIndex = nIndex; 
			}
			// If we remained at the highest volume for this search, increment our last
			// trough index.
			else if(fVolume == bankMonitor.HighVolume)
			{
				bankMonitor.HighEndIndex = nIndex;
			}
			// Otherwise, if the current volume is below  the previous high ... 
			else if(bankMonitor.HighVolume != -999 && bankMonitor.HighStartIndex != -1 && bankMonitor.HighEndIndex != -1) 
			{
				// ... we just found the peak ...
				entryArray.SetEntryTypeProperty(bankMonitor.HighStartIndex, ResultsGasBankVolumeEntry.EntryType.ePeakTrough);

				// ... but if there was more than one reading for the same volume, we'll want to all the
				// the max reading.
				if(bankMonitor.HighStartIndex != bankMonitor.HighEndIndex)
				{
					entryArray.SetEntryTypeProperty(bankMonitor.HighEndIndex, ResultsGasBankVolumeEntry.EntryType.ePeakTrough);
				}
				// Reset arguments appear to switch the monitor to looking for a trough.
				bankMonitor.Reset(false, true);
				bRetVal = true;
			}

			return bRetVal;
		}

		/// <summary>
		/// Mirror of LookForPeak: once the volume rises above the running low, the low's first and
		/// last points are flagged.
		/// </summary>
		public bool LookForTrough(int nIndex, ResultsGasBankDataBank bankMonitor, float fVolume, ResultsGasBankVolumeEntryArray entryArray)
		{
			bool bRetVal = false;

			// If new low points continue to be established, make this the last low.
			if(fVolume < bankMonitor.LowVolume)
			{
				bankMonitor.LowVolume = fVolume;
				bankMonitor.LowStartIndex = nIndex;
				bankMonitor.LowEndIndex = nIndex; 
			}
			// If we remained at the lowest volume for this search, increment our last
			// trough index.
			else if(fVolume == bankMonitor.LowVolume)
			{
				bankMonitor.LowEndIndex = nIndex;
			}
			// Otherwise, if the current volume is above the previous low ... 
			else if(bankMonitor.LowVolume != -999 && bankMonitor.LowStartIndex != -1 && bankMonitor.LowEndIndex != -1) 
			{
				// ... we just found the trough ...
				entryArray.SetEntryTypeProperty(bankMonitor.LowStartIndex, ResultsGasBankVolumeEntry.EntryType.ePeakTrough);

				// ... but if there was more than one reading for the same volume, we'll want to flag all the
				// the low readings.
				if(bankMonitor.LowStartIndex != bankMonitor.LowEndIndex)
				{
					entryArray.SetEntryTypeProperty(bankMonitor.LowEndIndex, ResultsGasBankVolumeEntry.EntryType.ePeakTrough);
				}
				bankMonitor.Reset(true, false);
				bRetVal = true;
			}
			return bRetVal;
		}

		/// <summary>
		/// After a peak is confirmed the same reading seeds the trough search, and vice versa, so
		/// no point is missed at a turn.
		/// </summary>
		public void LookForPeakAndTrough(int nIndex, ResultsGasBankDataBank bankMonitor, float fVolume, ResultsGasBankVolumeEntryArray entryArray)
		{
			try
			{
				// If we are looking for a peak ...
				if(bankMonitor.LookingForPeak == true)
				{
					// ... and we found it ...
					if(LookForPeak(nIndex, bankMonitor, fVolume, entryArray) == true)
					{
						// ... we can be looking for the trough.
						LookForTrough(nIndex, bankMonitor, fVolume, entryArray);
					}
				}
				// Or we were looking for a valley
				else if(bankMonitor.LookingForTrough == true)
				{
					if(LookForTrough(nIndex, bankMonitor, fVolume, entryArray) == true)
					{
						LookForPeak(nIndex, bankMonitor, fVolume, entryArray);
					}
				}
			}
			catch(System.Exception ex)
			{
				if(MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(ex.Message + ex.StackTrace);
				}
			}
		}

		protected ResultsGasBankVolumeEntry GetLastEntry(int nBankID)
		{
			ResultsGasBankVolumeEntryArray entryArray = null;
			ResultsGasBankVolumeEntry pRetVal = null;

			entryArray = (ResultsGasBankVolumeEntryArray)m_gasBankVolumes[nBankID];
			if(entryArray != null)
				pRetVal = entryArray.GetLastEntry();

			return (pRetVal);
		}

		/// <summary>
		/// Spreads the time between the last stored point and this reading over the percent-of-max
		/// bins it passes through, assuming a linear change. nBankID is one based.
		/// </summary>
		protected void CalculateDurations(int nBankID, float fTime, float fVolume)
		{
			List<float> list = null;
			ResultsGasBankVolumeEntry pPrevVolume = null;

			try
			{
				// adjust nBankID to zero based
				list = (List<float>)m_gasBankDurations[nBankID-1];
				pPrevVolume = GetLastEntry(nBankID-1);
				if (list != null && pPrevVolume != null)
				{
					float fPrevTime = pPrevVolume.Time;
					float fCurrentTime = fTime;
					float fDuration = fCurrentTime - fPrevTime;

					// Zero or negative intervals, such as repeated times, add nothing.
					if (fDuration > 0.0f)
					{
						float fPrevVolume = pPrevVolume.Volume;
						float fCurrentVolume = fVolume;

						// if we have a percent max volume, we should be able to calculate the durations based on percentages,
						// not absolute volumes
						float fDeltaVolume = Math.Abs(fCurrentVolume - fPrevVolume);

						float fPrevPercentMax = 0.0f;
						float fCurrentPercentMax = 0.0f;

						// find the max volume at the prev time and the current time
						float fPrevMaxVolume = GetMaxVolumeAtTime(nBankID, fPrevTime);
						float fCurrentMaxVolume = GetMaxVolumeAtTime(nBankID, fCurrentTime);

						// With no maximum known yet the percentage stays 0, so all time goes into
						// bin 0.
						if (fPrevMaxVolume != 0.0f)
							fPrevPercentMax = (fPrevVolume / fPrevMaxVolume) * 100.0f;

						if (fCurrentMaxVolume != 0.0f)
							fCurrentPercentMax = (fCurrentVolume / fCurrentMaxVolume) * 100.0f;

						// convert calculations to all percentages now
						fDeltaVolume = (float)Math.Abs(fCurrentPercentMax - fPrevPercentMax);
						fPrevVolume = fPrevPercentMax;
						fCurrentVolume = fCurrentPercentMax;

						// Truncation picks the bin, e.g. 57.8% is bin 57.
						int nStartIndex = (int)fPrevVolume;
						int nEndIndex = (int)fCurrentVolume;

						// bound these values within 0 to 100 for the graphing
						if (nStartIndex < 0)
							nStartIndex = 0;
						else if (nStartIndex > 100)
							nStartIndex = 100;

						if (nEndIndex < 0)
							nEndIndex = 0;
						else if (nEndIndex > 100)
							nEndIndex = 100;

						// this is simple - the volume stayed within 1 so just add to current list range
						if (nStartIndex == nEndIndex)
						{
							float fCurrentDuration = list[nStartIndex];
							fCurrentDuration += fDuration;
							list[nStartIndex] = fCurrentDuration;
						}
						else
						{
							// go up if the prev value was less than the new value
							int nDirection = nStartIndex > nEndIndex ? -1 : 1;

							// loop through all the bins and figure out how much time to add to each
							for (int i = nStartIndex; i != nEndIndex + nDirection && i >= 0; i += nDirection)
							{
								if (i == nStartIndex)
								{
									float fTemp = list[i];

									// calculate the percentage for this loop
									float f1 = (float)Math.Abs((double)(fPrevVolume - (nDirection > 0 ? nStartIndex + 1 : nStartIndex)));
									float fPercentage = f1 / fDeltaVolume;

									fTemp += (fDuration * fPercentage);
									list[i] = fTemp;
								}
								else if (i == nEndIndex)
								{
									float fTemp = list[i];

									// calculate the percentage for this loop
									float f1 = (float)Math.Abs((double)(fCurrentVolume - (nDirection < 0 ? nEndIndex + 1 : nEndIndex)));
									float fPercentage = f1 / fDeltaVolume;

									fTemp += (fDuration * fPercentage);
									list[i] = fTemp;
								}
								else
								{
									float fTemp = list[i];

									// calculate the percentage for this loop
									fTemp += (fDuration * (1.0f / fDeltaVolume));
									list[i] = fTemp;
								}
							}
						}
					}
				}

			}
			catch(System.Exception ex)
			{
				if(MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(ex.Message + ex.StackTrace);
				}
			}
		}

		/// <summary>
		/// Returns the last maximum recorded at or before fTime, or 0 if none. Relies on max
		/// entries being in time order.
		/// </summary>
		protected float GetMaxVolumeAtTime(int nBankID, float fTime)
		{
			ResultsGasBankVolumeEntryArray maxArray = null;
			ResultsGasBankVolumeEntry entry = null;
			float fMaxVolume = 0.0f;
			int nEntryIndex = 0;

			try
			{
				maxArray = (ResultsGasBankVolumeEntryArray)m_gasBankMaxVolumes[nBankID-1];
				if (maxArray != null)
				{
					while ((entry = maxArray.GetNextEntry(ref nEntryIndex)) != null)
					{
						// it is always true that the times are bounded here
						if (entry.Time > fTime)
							break;

						fMaxVolume = entry.Volume;
					}
				}
			}
			catch(System.Exception ex)
			{
				if(MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(ex.Message + ex.StackTrace);
				}
			}

			return fMaxVolume;
		}

		/// <summary>
		/// Writes the current cycle's points for every bank, then starts empty arrays for the next
		/// cycle. Duration bins are kept.
		/// </summary>
		protected void DumpVolumeEntriesToDatabase()
		{
			ResultsGasBankVolumeEntryArray entryArray = null;
			ResultsGasBankVolumeEntry pEntry = null;
			int nEntryIndex = 0;
			byte nOrderIndex = 0;
			float fOldTime = -1;

			try
			{
                if (Properties.Settings.Default.WriteDataToBlob > 0)
                {
                    // write a new record indicator (cycle, etc ...)
                    Utils.WriteToStream(m_stream, (byte)0);
                    Utils.WriteToStream(m_stream, (Int16)m_nCurrentCycle);
                }

				for(int i = 1; i <= m_gasBankVolumes.Count; i++)
				{
					entryArray = (ResultsGasBankVolumeEntryArray)m_gasBankVolumes[i-1];
					if (entryArray != null)
					{
						// if the user wants to, apply data filtering based on some power of time,
						// and percentage of overall system life.  There will be this many "extra" points
						// between the last point and the max system life.
						// ie, 1/365 will apply a filtering such that there will be one point per day.
						// However, this really doesn't set the number of points that the browser will display because
						// there can also be other points placed at the peaks and troughs.  There may be a point per day
						// of importance here than per day after the filter has been run.

						// The maximum volume must be stored unfiltered otherwise the duration
						// calculations will be wrong.
						if(m_nDataFilterNumPointsPerYear != 0 && i != m_gasBankVolumes.Count)
						{							
							// 'cause we start at zero, we want to round the system life up (ie, 7000 hours is actually iteration 7001)
							float fPowerIncrement = 1.0f / (float)m_nDataFilterNumPointsPerYear;
							// SystemLife is rounded up so filtering covers the final partial year.
							entryArray.ApplyDataFiltering(fPowerIncrement, (float)Math.Ceiling(m_Manager.ModelDetails.SystemLife));
						}

						nEntryIndex = 0;
						while ((pEntry = entryArray.GetNextEntry(ref nEntryIndex)) != null)
						{
                            if (Properties.Settings.Default.WriteDataToBlob > 0)
                            {
                                Utils.WriteToStream(m_stream, (byte)1);
                                Utils.WriteToStream(m_stream, (byte)i);
                                Utils.WriteToStream(m_stream, (float)pEntry.Time);
                                Utils.WriteToStream(m_stream, (float)pEntry.Volume);
                            }
                            else
                            {
                                // Data Time Order Index Implementation
                                if (fOldTime != pEntry.Time)
                                {
                                    nOrderIndex = 1;
                                    fOldTime = pEntry.Time;
                                }
                                else
                                {
                                    nOrderIndex++;
                                }

                                m_dbDataCommand.Parameters[0].Value = m_nCurrentCycle;
                                m_dbDataCommand.Parameters[1].Value = i;
                                m_dbDataCommand.Parameters[2].Value = nOrderIndex;
                                m_dbDataCommand.Parameters[3].Value = pEntry.Time;
                                m_dbDataCommand.Parameters[4].Value = pEntry.Volume;
                                m_dbDataCommand.ExecuteNonQuery();
                            }
						}

						pEntry = entryArray.GetLastEntry();
						if (pEntry != null)
						{
							// and, of course, we can calculate a duration from this to system life
							if (m_Manager.ModelDetails.SystemLife != 0)
								CalculateDurations(i, (float)m_Manager.ModelDetails.SystemLife, pEntry.Volume);
						}
					}
				}

				// create new copies of the arrays to store the next set
				m_gasBankVolumes = new ArrayList();
				m_gasBankMaxVolumes = new ArrayList();
				for(int i = 0; i < m_nNumBanks; i++)
				{
					m_gasBankVolumes.Add(new ResultsGasBankVolumeEntryArray());
					m_gasBankMaxVolumes.Add(new ResultsGasBankVolumeEntryArray());
				}
			}
			catch(System.Exception ex)
			{
				if(MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(ex.Message + ex.StackTrace);
				}
			}
		}

		protected void DumpDurationEntriesToDatabase()
		{
			List<float> list = null;

			try
			{
				for(int i = 1; i <= m_gasBankDurations.Count; i++)
				{
					list = (List<float>)m_gasBankDurations[i-1];
					if (list != null)
					{
						for (int j = 0; j < list.Count; j++)
						{
							m_dbDurationCommand.Parameters[0].Value = i;
							m_dbDurationCommand.Parameters[1].Value = j;
							m_dbDurationCommand.Parameters[2].Value = list[j];
							m_dbDurationCommand.ExecuteNonQuery();
						}
					}
				}
			}
			catch(System.Exception ex)
			{
				if(MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(ex.Message + ex.StackTrace);
				}
			}
		}

		public override void SimulatorFinishedCleanUp()
		{
			try
			{
				// Writes the final cycle, then the accumulated durations, then the blob in chunks
				// of WriteDataBlobChunkSize.
				DumpVolumeEntriesToDatabase();
				DumpDurationEntriesToDatabase();

                if (Properties.Settings.Default.WriteDataToBlob > 0 && m_stream != null)
                {
                    DataUtils.InsertBlobIntoTableInChunks(m_Manager.DBConnection, m_Manager.DBTransaction,
                        "ResultsGasBankStatisticsVolumeBLOB", "Data",
                        m_stream.GetBuffer(), m_stream.Length, Properties.Settings.Default.WriteDataBlobChunkSize, false);
                }

			}
			catch(System.Exception ex)
			{
				if(MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(ex.Message + ex.StackTrace);
				}
			}
		}

		/// <summary>
		/// Inserts 182013 rows of constant volume 100.21 for bank 1 cycle 1, with time stepping by
		/// 0.00001; replaces m_dbCommand.
		/// </summary>
		public void FillTest(OleDbConnection dbConnection, OleDbTransaction dbTransaction)
		{
			try
			{
				m_dbCommand = new OleDbCommand();
				m_dbCommand.Connection = dbConnection;
				m_dbCommand.Transaction = dbTransaction;
				m_dbCommand.CommandText = "INSERT INTO ResultsGasBankStatisticsVolume ([Cycle], [BankID], [Time], [Volume]) VALUES (@Cycle, @BankID, @Time, @Volume)";	
				m_dbCommand.Parameters.Add("@Cycle", OleDbType.SmallInt);
				m_dbCommand.Parameters.Add("@BankID", OleDbType.TinyInt);
				m_dbCommand.Parameters.Add("@Time", OleDbType.Single);
				m_dbCommand.Parameters.Add("@Volume", OleDbType.Single);
				m_dbCommand.Prepare();

				float fTime = 0;
				for (int i = 0; i < 182013; i++)
				{
					m_dbCommand.Parameters[0].Value = 1;
					m_dbCommand.Parameters[1].Value = 1;
					m_dbCommand.Parameters[2].Value = fTime;
					m_dbCommand.Parameters[3].Value = 100.21;
					m_dbCommand.ExecuteNonQuery();

					fTime += 0.00001f;
				}
			}
			catch(System.Exception ex)
			{
				if(MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(ex.Message + ex.StackTrace);
				}
			}
		}

	}
}
