/*
 * Holds the user's update-check schedule (how often, at what time, on which weekday or day of the
 * month), stores it through MainForm.LocalUserRegistry, and works out when the next scheduled
 * check falls. LoadFromRegistry and SaveToRegistry move the settings, and for loading the last-run
 * time, between the registry and the fields; each ends by calling
 * CalculateNextScheduledUpdateTime. ScheduledUpdateCheckComplete records a finished check and
 * recalculates. The calculated and last-run times feed the two display texts. Loading, saving,
 * calculating and the text methods each catch their own exceptions, trace them when the trace
 * switch allows, and show them in a message box.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace GarbeBex
{
    // Container for schedule settings
    public class Schedule
    {
        // Text used in registry
        public const string kstrRegKeyFrequency = "SchedFrequency";
        public const string kstrRegKeyTime = "SchedTime";
        public const string kstrRegKeyDayOfWeek = "SchedDayOfWeek";
        public const string kstrRegKeyDayOfMonth = "SchedDayOfMonth";
        // NB: Make sure names match bottom of Settings.cs
        public const string kstrRegLastRunYear = "LastCheckYear";
        /// <summary>
        /// The last run is kept as five separate string values, written together by
        /// ScheduledUpdateCheckComplete. LoadFromRegistry needs all five once the year is non-zero.
        /// </summary>
        public const string kstrRegLastRunMonth = "LastCheckMonth";
        public const string kstrRegLastRunDay = "LastCheckDay";
        public const string kstrRegLastRunHour = "LastCheckHour";
        public const string kstrRegLastRunMinute = "LastCheckMinute";

        // Properties
        public MainForm.ScheduleType Frequency { get { return m_frequency; } set { m_frequency = value; } }
        /// <summary>
        /// Setting these properties does not move NextScheduledUpdateTime; it changes only when a
        /// load, save, calculation or completed check runs. Only the time of day of Time is used.
        /// </summary>
        public DateTime Time { get { return m_dtTime; } set { m_dtTime = value; } }
        public DayOfWeek DayOfWeekProp { get { return m_dtDayOfWeek; } set { m_dtDayOfWeek = value; } }
        public int DayOfMonth { get { return m_nDayOfMonth; } set { m_nDayOfMonth = value; } }

        /// <summary>
        /// Null for eNever and eStartUp schedules, and before any calculation has succeeded.
        /// </summary>
        public DateTime? NextScheduledUpdateTime { get { return m_dtNextScheduledUpdateTime; } }
        /// <summary>
        /// Both text properties rebuild their string on every read.
        /// </summary>
        public string NextScheduledUpdateTimeText { get { return GetNextScheduledUpdateTimeText(); } }
        public string LastScheduledUpdateTimeText { get { return GetLastScheduledUpdateTimeText(); } }

        // Fields
        protected MainForm.ScheduleType m_frequency = MainForm.ScheduleType.eDaily;
        /// <summary>
        /// Until LoadFromRegistry finds a time with a colon, the default is the moment of
        /// construction, seconds included, and those seconds carry into the calculated time.
        /// </summary>
        protected DateTime m_dtTime = DateTime.Now;
        protected DayOfWeek m_dtDayOfWeek = DayOfWeek.Monday;
        protected int m_nDayOfMonth = 1;

        protected DateTime? m_dtNextScheduledUpdateTime = null;
        /// <summary>
        /// Null means no scheduled check is recorded, so the calculation skips its same-day push.
        /// </summary>
        protected DateTime? m_dtLastRunTime = null;

        //-------------------------------------------------
        public Schedule()
        {
        }

        //-------------------------------------------------
        public void LoadFromRegistry()
        {
            string strTime = "";
            try
            {
                // Frequency is stored as the enum name. If the text does not parse, Enum.TryParse
                // still writes its out argument, leaving the enum's zero value rather than eDaily.
                string strFrequency = (string)MainForm.LocalUserRegistry.GetValue(kstrRegKeyFrequency,
                    MainForm.ScheduleType.eDaily.ToString());
                Enum.TryParse(strFrequency, out m_frequency);

                // Time is stored as hour and minute without padding, so 9:05 is saved as "9:5". It
                // is split at the colon and each side parsed as a whole number. Text without a
                // colon leaves m_dtTime unchanged, and a non-number or an out-of-range hour throws
                // into the catch.
                strTime = (string)MainForm.LocalUserRegistry.GetValue(kstrRegKeyTime, "12:00");
                int nIndex = strTime.IndexOf(":");
                if (-1 != nIndex)
                {
                    string strHour = strTime.Substring(0, nIndex);
                    string strMinute = strTime.Substring(nIndex + 1);   // To end
                    // The date is fixed because only the time of day is kept.
                    m_dtTime = new DateTime(2010, 1, 1, int.Parse(strHour), int.Parse(strMinute), 0);
                }

                string strDayOfWeek = (string)MainForm.LocalUserRegistry.GetValue(kstrRegKeyDayOfWeek,
                    DayOfWeek.Monday.ToString());
                // For DayOfWeek, the zero value left by a failed parse is Sunday.
                Enum.TryParse(strDayOfWeek, out m_dtDayOfWeek);

                // Unlike the other settings here, day of month is unboxed as an integer, so it
                // must be stored as a DWORD.
                m_nDayOfMonth = (int)MainForm.LocalUserRegistry.GetValue(kstrRegKeyDayOfMonth, 1);

                // Last scheduled check time
                int nYear = int.Parse((string)MainForm.LocalUserRegistry.GetValue(kstrRegLastRunYear, "0"));
                // A year of zero, also the default when the value is missing, means no scheduled
                // check has run. Otherwise a missing month or day defaults to 0, which makes the
                // DateTime constructor throw into the catch.
                if (0 == nYear)
                {
                    // Never run a scheduled update
                    m_dtLastRunTime = null;
                }
                else
                {
                    int nMonth = int.Parse((string)MainForm.LocalUserRegistry.GetValue(kstrRegLastRunMonth, "0"));
                    int nDay = int.Parse((string)MainForm.LocalUserRegistry.GetValue(kstrRegLastRunDay, "0"));
                    int nHour = int.Parse((string)MainForm.LocalUserRegistry.GetValue(kstrRegLastRunHour, "0"));
                    int nMinute = int.Parse((string)MainForm.LocalUserRegistry.GetValue(kstrRegLastRunMinute, "0"));

                    m_dtLastRunTime = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
                }

                // An exception earlier in the block skips this call, so the next scheduled time
                // keeps its previous value.
                CalculateNextScheduledUpdateTime();
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
                MessageBox.Show(ex.Message + ex.StackTrace, MainForm.UpdaterProductName);
            }
        }
        //-------------------------------------------------
        public void SaveToRegistry()
        {
            try
            {
                // These formats must match what LoadFromRegistry reads back: frequency and weekday
                // are read by enum name, time as hour:minute text, and day of month as an int.
                MainForm.LocalUserRegistry.SetValue(kstrRegKeyFrequency, m_frequency);
                MainForm.LocalUserRegistry.SetValue(kstrRegKeyTime, m_dtTime.Hour.ToString() + ":" + m_dtTime.Minute.ToString());
                MainForm.LocalUserRegistry.SetValue(kstrRegKeyDayOfWeek, m_dtDayOfWeek);
                MainForm.LocalUserRegistry.SetValue(kstrRegKeyDayOfMonth, m_nDayOfMonth);

                // Recalculating here makes the shown next time follow the newly saved settings at
                // once.
                CalculateNextScheduledUpdateTime();
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
                MessageBox.Show(ex.Message + ex.StackTrace, MainForm.UpdaterProductName);
            }

        }
        //-------------------------------------------------
        public void CalculateNextScheduledUpdateTime()
        {
            try
            {
                // Start-up and never schedules have no clock time, so the next time is cleared;
                // GetNextScheduledUpdateTimeText still tells the two apart.
                if (MainForm.ScheduleType.eNever == m_frequency ||
                    MainForm.ScheduleType.eStartUp == m_frequency)
                {
                    m_dtNextScheduledUpdateTime = null;
                }
                else if (MainForm.ScheduleType.eDaily == m_frequency)
                {
                    // Daily: take today at the set time, move to tomorrow if that moment has
                    // passed, then move one more day if the last run fell on that day. At 14:00
                    // with a 09:00 setting the result is tomorrow 09:00; at 08:00 with a run
                    // already recorded today it is also tomorrow 09:00.
                    DateTime dtNow = DateTime.Now;
                    m_dtNextScheduledUpdateTime = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day,
                        m_dtTime.Hour, m_dtTime.Minute, m_dtTime.Second);

                    if ((null != m_dtNextScheduledUpdateTime) && (m_dtNextScheduledUpdateTime < dtNow))
                    {
                        // Go to tomorrow
                        m_dtNextScheduledUpdateTime = m_dtNextScheduledUpdateTime.Value.AddDays(1.0);
                    }

                    if (null != m_dtLastRunTime)
                    {
                        if (SameDay(m_dtLastRunTime.Value, m_dtNextScheduledUpdateTime.Value))
                        {
                            // Been run today, push on one day
                            m_dtNextScheduledUpdateTime = m_dtNextScheduledUpdateTime.Value.AddDays(1.0);
                        }
                    }
                }
                else if (MainForm.ScheduleType.eWeekly == m_frequency)
                {
                    // Weekly: step forward from today a day at a time until the weekday matches,
                    // at most six steps. On a Wednesday with Monday set, five steps give the
                    // coming Monday. If the match is today and the time has passed, or the last
                    // run was that day, a week is added.
                    DateTime dtNow = DateTime.Now;
                    m_dtNextScheduledUpdateTime = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day,
                        m_dtTime.Hour, m_dtTime.Minute, m_dtTime.Second);

                    while (m_dtNextScheduledUpdateTime.Value.DayOfWeek != m_dtDayOfWeek)
                    {
                        // Go till next specified day of week
                        m_dtNextScheduledUpdateTime = m_dtNextScheduledUpdateTime.Value.AddDays(1.0);
                    }

                    if ((null != m_dtNextScheduledUpdateTime) && (m_dtNextScheduledUpdateTime < dtNow))
                    {
                        // Go to next week
                        m_dtNextScheduledUpdateTime = m_dtNextScheduledUpdateTime.Value.AddDays(7.0);
                    }

                    if (null != m_dtLastRunTime)
                    {
                        if (SameDay(m_dtLastRunTime.Value, m_dtNextScheduledUpdateTime.Value))
                        {
                            // Been run today, push on one week
                            m_dtNextScheduledUpdateTime = m_dtNextScheduledUpdateTime.Value.AddDays(7.0);
                        }
                    }
                }
                else if (MainForm.ScheduleType.eMonthly == m_frequency)
                {
                    // Monthly: use this month's target day unless today is past it, else next
                    // month's, each clamped to the month's length; a passed time or a last run
                    // that day adds a month. On the 20th with day 15 set, the result is the 15th
                    // of next month. A day of month of 0 or less makes DateTime throw into the
                    // catch.
                    DateTime dtNow = DateTime.Now;
                    // The day of month is clamped to the last day of the target month, so a value
                    // of 31 in a 30-day month gives the 30th.
                    if (dtNow.Day > m_nDayOfMonth)
                    {
                        // Schedule for next month
                        DateTime dtNextMonth = dtNow.AddMonths(1);
                        m_dtNextScheduledUpdateTime = new DateTime(dtNextMonth.Year, dtNextMonth.Month,
                            Math.Min(m_nDayOfMonth, DateTime.DaysInMonth(dtNextMonth.Year, dtNextMonth.Month)),
                            m_dtTime.Hour, m_dtTime.Minute, m_dtTime.Second);
                    }
                    else
                    {
                        m_dtNextScheduledUpdateTime = new DateTime(dtNow.Year, dtNow.Month,
                            Math.Min(m_nDayOfMonth, DateTime.DaysInMonth(dtNow.Year, dtNow.Month)),
                            m_dtTime.Hour, m_dtTime.Minute, m_dtTime.Second);
                    }

                    if ((null != m_dtNextScheduledUpdateTime) && (m_dtNextScheduledUpdateTime < dtNow))
                    {
                        // Go to next month
                        m_dtNextScheduledUpdateTime = m_dtNextScheduledUpdateTime.Value.AddMonths(1);
                    }

                    if (null != m_dtLastRunTime)
                    {
                        if (SameDay(m_dtLastRunTime.Value, m_dtNextScheduledUpdateTime.Value))
                        {
                            // Been run today, push on one month
                            m_dtNextScheduledUpdateTime = m_dtNextScheduledUpdateTime.Value.AddMonths(1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
                MessageBox.Show(ex.Message + ex.StackTrace, MainForm.UpdaterProductName);
            }

        }
        //-------------------------------------------------
        protected bool SameDay(DateTime dt1, DateTime dt2)  // Don't care about time, just year/month/day
        {
            // Compares calendar dates only, so 23:59 one day and 00:00 the next count as different
            // days.
            return ((dt1.Year == dt2.Year) && (dt1.Month == dt2.Month) &&
                (dt1.Day == dt2.Day) ? true : false);
        }
        //-------------------------------------------------
        public void ScheduledUpdateCheckComplete()  
        {
            try
            {
                // Mark as just happened, adjust to next scheduled check
                m_dtLastRunTime = DateTime.Now;
                // The last-run time is set before the recalculation so a check finished on the
                // candidate day moves the next time on by a full period. Each part is written as a
                // string because LoadFromRegistry parses them with int.Parse.
                MainForm.LocalUserRegistry.SetValue(kstrRegLastRunYear, m_dtLastRunTime.Value.Year.ToString());
                MainForm.LocalUserRegistry.SetValue(kstrRegLastRunMonth, m_dtLastRunTime.Value.Month.ToString());
                MainForm.LocalUserRegistry.SetValue(kstrRegLastRunDay, m_dtLastRunTime.Value.Day.ToString());
                MainForm.LocalUserRegistry.SetValue(kstrRegLastRunHour, m_dtLastRunTime.Value.Hour.ToString());
                MainForm.LocalUserRegistry.SetValue(kstrRegLastRunMinute, m_dtLastRunTime.Value.Minute.ToString());

                CalculateNextScheduledUpdateTime();
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
                MessageBox.Show(ex.Message + ex.StackTrace, MainForm.UpdaterProductName);
            }

        }
        //-------------------------------------------------
        public string GetNextScheduledUpdateTimeText()
        {
            string strRetVal = "";

            try
            {

                // eStartUp is tested first because its next time is null, which would otherwise
                // give the no-check message.
                if (MainForm.ScheduleType.eStartUp == m_frequency)
                {
                    strRetVal = string.Format("Next scheduled {0} update check is on next start-up.", MainForm.TargetApp);
                }
                else if (null != m_dtNextScheduledUpdateTime)
                {
                    // The "d MMM yyyy HH:mm" format uses the current culture's month abbreviations
                    // and a 24-hour clock.
                    strRetVal = string.Format("Next scheduled {0} update check is {1}", MainForm.TargetApp,
                        m_dtNextScheduledUpdateTime.Value.ToString("d MMM yyyy HH:mm"));
                }
                else
                {
                    strRetVal = string.Format("No {0} update check scheduled.", MainForm.TargetApp);
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
                MessageBox.Show(ex.Message + ex.StackTrace, MainForm.UpdaterProductName);
            }

            return strRetVal;
        }
        //-------------------------------------------------
        public string GetLastScheduledUpdateTimeText()
        {
            string strRetVal = "";

            try
            {
                if (null != m_dtLastRunTime)
                {
                    strRetVal = string.Format("Last scheduled update check was {0}",
                        m_dtLastRunTime.Value.ToString("d MMM yyyy HH:mm"));
                }
                else
                {
                    strRetVal = "No scheduled update check has taken place.";
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
                MessageBox.Show(ex.Message + ex.StackTrace, MainForm.UpdaterProductName);
            }

            return strRetVal;
        }
    }
}
