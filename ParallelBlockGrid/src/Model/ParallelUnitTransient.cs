/*
 * Holds one timed entry of a parallel unit's schedule: a date, a status saying how the value is
 * read, and the value itself. ParallelUnit loads these from its Tr child nodes into its raw list.
 * On save it builds new ones from grid rows and writes each through SaveToXML here. Setters notify
 * only on a real change, while loading assigns the fields directly and raises no notifications.
 * Load and save errors are traced and shown in a message box rather than passed on.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Windows;
using System.Diagnostics;

namespace ParallelBlockGrid.Model
{
    public class ParallelUnitTransient : BusinessEntity
    {
        #region Statu Enums

        /// <summary>
        /// With eValue the Value is a rate; with eMode it is a mode flag that GetStateAtTime reads
        /// as active when 1 and passive otherwise. These numeric codes are what goes into the St
        /// attribute, so renumbering them changes what saved files mean.
        /// </summary>
        public enum StatusType
        {
            eInvalid = -1,
            eValue = 2,
            eMode = 7
        }

        #endregion

        /////////////////////////////////////////////////////////////////////////////

        #region Ctor and Member Data

        protected ParallelUnit _unit;

        /// <summary>
        /// ParallelUnit creates each transient with itself as owner, both when loading and when
        /// building transients from grid rows.
        /// </summary>
        public ParallelUnitTransient(ParallelUnit unit)
        {
            _unit = unit;
        }

        protected DateTime      _dtDate;
        protected StatusType    _status = StatusType.eInvalid;
        protected Double        _fValue;

        protected bool _bLoadingFromXML = false;

        #endregion

        /////////////////////////////////////////////////////////////////////////////

        #region XML Description Keys

        private const string DESCDATA_YEAR = "Y";
        private const string DESCDATA_MONTH = "Mo";
        private const string DESCDATA_DAY = "D";
        private const string DESCDATA_HOUR = "H";
        private const string DESCDATA_STATUS = "St";
        private const string DESCDATA_VALUE = "Val";

        #endregion

        /////////////////////////////////////////////////////////////////////////////

        #region Properties

        public const string DateProperty            = "Date";
        public const string StatusProperty          = "Status";
        public const string ValueProperty           = "Value";

        [DisplayName("Date")]
        public DateTime Date
        {
            get
            {
                return _dtDate;
            }
            set
            {
                if (value != Date)
                {
                    _dtDate = value;
                    OnNotifyPropertyChanged(DateProperty, true);
                }
            }
        }
        [DisplayName("Status")]
        public StatusType Status
        {
            get
            {
                return _status;
            }
            set
            {
                if (value != Status)
                {
                    _status = value;
                    OnNotifyPropertyChanged(StatusProperty, true);
                }
            }
        }
        [DisplayName("Value")]
        public Double Value
        {
            get
            {
                return _fValue;
            }
            set
            {
                if (value != Value)
                {
                    _fValue = value;
                    OnNotifyPropertyChanged(ValueProperty, true);
                }
            }
        }

        #endregion

        /////////////////////////////////////////////////////////////////////////////

        #region Public Functions

        public void LoadFromXML(XmlNamespaceManager nmXML, XmlNode nodeTransient)
        {
            int nStatus = 0;

            try
            {
                _bLoadingFromXML = true;

                // Year, month and day default to 1 and the hour to 0, so a node with no date attributes loads as
                // midnight of 1 January of year 1.
                int nYear = 0;
                int nMonth = 0;
                int nDay = 0;
                int nHour = 0;
                XMLUtils.GetAttributeValue(nodeTransient, DESCDATA_YEAR, ref nYear, 1);
                XMLUtils.GetAttributeValue(nodeTransient, DESCDATA_MONTH, ref nMonth, 1);
                XMLUtils.GetAttributeValue(nodeTransient, DESCDATA_DAY, ref nDay, 1);
                XMLUtils.GetAttributeValue(nodeTransient, DESCDATA_HOUR, ref nHour, 0);
                // Only the hour is kept, so minutes and seconds are always zero; H=7 gives
                // 07:00:00 of the stored day. An impossible part such as Mo=13 makes the DateTime
                // constructor throw, and then status and value stay unread.
                _dtDate = new DateTime(nYear, nMonth, nDay, nHour, 0, 0);

                XMLUtils.GetAttributeValue(nodeTransient, DESCDATA_STATUS, ref nStatus, 0);
                // The cast does not check the number, so a missing St yields 0, which matches no
                // named status; GetStateAtTime then reports that status but changes neither value
                // nor mode.
                _status = (StatusType)nStatus;

                XMLUtils.GetAttributeValue(nodeTransient, DESCDATA_VALUE, ref _fValue, 0.0);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                // Because nothing is rethrown, ParallelUnit.LoadTransientsFromXML still adds a
                // partly loaded transient to its list.
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
            finally
            {
                _bLoadingFromXML = false;
            }
        }

        /// <summary>
        /// Writes the attribute names LoadFromXML reads, so a save and reload keeps the date to the
        /// hour, the status and the value.
        /// </summary>
        public void SaveToXML(XmlDocument docXML, ref XmlNode nodeTransient)
        {
            try
            {
                XMLUtils.SetAttributeValue(nodeTransient, DESCDATA_YEAR, _dtDate.Year);
                XMLUtils.SetAttributeValue(nodeTransient, DESCDATA_MONTH, _dtDate.Month);
                XMLUtils.SetAttributeValue(nodeTransient, DESCDATA_DAY, _dtDate.Day);
                XMLUtils.SetAttributeValue(nodeTransient, DESCDATA_HOUR, _dtDate.Hour);

                XMLUtils.SetAttributeValue(nodeTransient, DESCDATA_STATUS, (int)Status);

                XMLUtils.SetAttributeValue(nodeTransient, DESCDATA_VALUE, Value);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        #endregion
    }
}
