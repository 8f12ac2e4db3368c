using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Diagnostics;
using System.Windows;
using static OBBEBEX.Shared.GUI32;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Resources;

namespace ParallelBlockGrid.Model
{
    /// <summary>
    /// A parallel block unit shown as a grid row; it keeps the transients loaded from XML and the
    /// grid's rows, and saves transients rebuilt from the grid rows.
    /// </summary>
    public class ParallelUnit : HierObject, IEditableObject
    {
        #region XML Description Keys

        private const string DESCDATA_DYNCREATENAME = "_DYNCREATE";
        private const string DESCDATA_SUBSYSTEMDESC = "";
        private const string DESCDATA_RATE = "Rate";
        private const string DESCDATA_MODE = "Mode";
        private const string DESCDATA_DESCMODE = "DescMode";
        private const string DESCDATA_RATEFORMAT = "RateFormat";
        private const string DESCDATA_PBUNITDESCRIPTION = "PBUnitDescription";
        private const string DESCDATA_BLOCKUNITDESCRIPTION = "BlockUnitDescription";
        private const string DESCDATA_ID = "ID";
        private const string DESCDATA_UNITNUMBER = "UnitNumber";
        private const string DESCDATA_HASCHILDREN = "HasChildren";
        private const string DESCDATA_TRANSIENT = "Tr";

        #endregion

        /////////////////////////////////////////////////////////////////////////////

        #region Ctor and Member Data

        protected ParallelBlockGridViewModel _ownerCollection;
        protected ParallelBlock _block;

        /// <summary>
        /// Typed as ParallelBlock, so the cast of this unit's clone in BeginEdit can yield null.
        /// </summary>
        private ParallelBlock _IEditableObjectBackup;
        protected bool _bIEditableObjectEditing;  

        protected bool _bIsNewRow = true;

        protected RateFormatType _rateFormat;
        protected double _fRate;
        protected string _strModeType = "";
        protected UnitModeType _mode = UnitModeType.eActive;
        protected int _nUnitNumber;
        protected bool _bUsePBDescription = true;
        protected string _strPBUnitDescription = "";
        protected bool _bHasChildren;

        protected bool _bLoadingFromXML = false;

        /// <summary>
        /// When set, a direct Rate change is not copied into the first grid row.
        /// </summary>
        protected bool _bSuppressPassingDirectRateChangeToFirstTransient;

        public ParallelUnit(ParallelBlockGridViewModel ownerCollection, ParallelBlock block)
        {
            _ownerCollection = ownerCollection;
            _block = block;

            // this is required to be compatible with functions and data structures from classes where ParallelUnit can be instantiated 
            // from the CPBUnit class
            m_strDyncreate = "CPBUnit";
            m_nTypeID = HierTypeConstants.kHIERTYPE_PUNIT;

        }

        #endregion

        /////////////////////////////////////////////////////////////////////////////

        #region Public Enums

        public enum RateFormatType
        {
            eVolume = 0,
            ePercentage = 1,
            /// <summary>
            /// Shown as a single space by GetRateFormatTypeText.
            /// </summary>
            eIndeterminate = 99
        }

        public enum UnitModeType
        {
            eActive = 2,
            ePassive = 3,
            ePassiveTimed = 4,
        }

        #endregion

        #region Properties

        public const string HierarchyProperty           = "Hierarchy";
        public const string SubSystemProperty           = "SubSystem";
        public const string ElementProperty             = "Element";

        public const string DescriptionProperty         = "Description";

        public const string RateProperty                = "Rate";
        public const string RateForegroundBrushProperty = "RateForegroundBrush";
        public const string RateFontStyleProperty       = "RateFontStyle";

        public const string UnitNumberProperty          = "UnitNumber";

        public const string ModeTypePropProperty        = "ModeTypeProp";
        public const string ModeTypeIntProperty         = "ModeTypeInt";

        public const string RateFormatProperty          = "RateFormat";

        private List<ParallelUnitTransient>                 _listTransientsRaw = new List<ParallelUnitTransient>();
        private List<TransientRowUnit>                      _listTransientsGrid = new List<TransientRowUnit>();

        [DisplayName("Model ID")]
        public int ModelID
        {
            get
            {
                return m_tag;
            }
        }

        // We need a reference to our Block object so we can send notifications when the unit's rate has changed (to update Block's activity rate)
        // we also need to access Phase Table min allowed unit rate
        public ParallelBlock Block
        {
            get
            {
                return _block;
            }
        }

        [DisplayName("Description")]
        public override string Description
        {
            get
            {
                if (_bUsePBDescription)
                    return PBUnitDescription;
                else
                    return m_strDescription;
            }
            set
            {
                if (value == null)
                {
                    value = "";
                }

                if (value != Description)
                {
                    m_strDescription = value;

                    // Typing text equal to the block's unit description switches back to following
                    // that description.
                    _bUsePBDescription = string.Compare(m_strDescription, PBUnitDescription) == 0;

                    OnNotifyPropertyChanged(DescriptionProperty, true);

                    // Update Block's ActivePercentage property (when units description is changed)
                    _block.OnNotifyPropertyChanged("ActivePercentage", true);

                }
            }
        }

        public string FieldHeader_Rate
        {
            get
            {
                return string.Format("{0}", this.Description);
            }
        }

        public string FieldHeader_State
        {
            get
            {
                return string.Format("{0} State", this.Description);
            }
        }

        public string PBUnitDescription
        {
            get
            {
                return _strPBUnitDescription;
            }
        }

        public bool HasChildren
        {
            get
            {
                return _bHasChildren;
            }
        }

        public bool HasTransients
        {
            get
            {
                return _listTransientsRaw.Count > 0;
            }
        }

        public List<ParallelUnitTransient> Transients
        {
            get
            {
                return _listTransientsRaw;
            }
        }

        public List<TransientRowUnit> GridTransients
        {
            get
            {
                return _listTransientsGrid;
            }

            set
            {
                _listTransientsGrid = value;
            }
        }

        public DateTime? PhaseOutTime
        {
            get
            {
                return DeterminePhaseOutTime();
            }
        }

        #region Mode (Type and Int)

        // ModeTypeProp is a UnitModeCollection element name

        [DisplayName("Mode Type")]
        public string ModeTypeProp
        {
            get
            {
                return _strModeType;
            }
            set
            {
                if (value == null)
                {
                    value = "";
                }

                if (value != ModeTypeProp)
                {
                    _strModeType = value;

                    // Must run before the notifications so the brush and font getters read the new
                    // mode.
                    MatchModeName();

                    // this is for the Grid only; grid data overides block data

                    if (_listTransientsGrid.Count > 0)
                    {
                        // The first grid row mirrors the unit's own mode, so the two are kept
                        // equal.
                        _listTransientsGrid[0].ModeTypeProp = value;
                    }

                    OnNotifyPropertyChanged(ModeTypePropProperty, true);
                    OnNotifyPropertyChanged(ModeTypeIntProperty, false);

                    // the rate is shown green and italic when the unit is passive
                    OnNotifyPropertyChanged(RateForegroundBrushProperty, false);
                    OnNotifyPropertyChanged(RateFontStyleProperty, false);

                    // Update Block's ActiveRate and ActivePercentage properties (when unit's mode is changed).  Note there is no hier notificaqtion that
                    // Block's active activity rate changed, just the property that changed (the active rate)
                    _block.OnNotifyPropertyChanged("ActiveRate", bUseHierNotification: false);
                    _block.OnNotifyPropertyChanged("ActivePercentage", bUseHierNotification: false);
                }
            }
        }

        // This is integer representation of ModeTypeProp
        [System.ComponentModel.Browsable(false)]
        public int ModeTypeInt
        {
            get
            {
                return (int)_mode;
            }
            set
            {
                // Sets the enum without notifying or updating ModeTypeProp, so the text and the
                // integer can drift apart until MatchModeName runs.
                _mode = (UnitModeType)value;
            }
        }

        #endregion

        [DisplayName("Rate")]
        public double Rate
        {
            get
            {
                return _fRate;
            }
            set
            {
                if (value != Rate)
                {
                    _fRate = value;

                    // this is for the Grid only; grid data overides block data
                    if (_listTransientsGrid.Count > 0 &&
                        !SuppressPassingDirectRateChangeToFirstTransient)
                    {
                        // The first grid row mirrors the unit's base rate unless suppressed.
                        _listTransientsGrid[0].Rate = value;
                    }

                    OnNotifyPropertyChanged(RateProperty, true);

                    // Update Block's ActiveRate and ActivePercentage properties (when unit's rate is changed).  Note there is no hier notificaqtion that
                    // Block's active activity rate changed, just the property that changed (the active rate)
                    _block.OnNotifyPropertyChanged("ActiveRate", bUseHierNotification:false);
                    _block.OnNotifyPropertyChanged("ActivePercentage", bUseHierNotification: false);
                }
            }
        }

        // Linked to ModeType property ... colors dark green, if passive
        public SolidColorBrush RateForegroundBrush
        {
            get
            {
                // Any mode other than active, timed passive included, draws the rate in dark green
                // italics.
                if (_mode == UnitModeType.eActive )
                {
                    return Brushes.Black;
                }
                else
                {
                    return Brushes.DarkGreen;
                }
            }
        }

        // Linked to ModeType property ... italic, if passive
        public FontStyle RateFontStyle
        {
            get
            {
                if (_mode == UnitModeType.eActive)
                {
                    return FontStyles.Normal;
                }
                else
                {
                    return FontStyles.Italic;
                }
            }
        }

        public RateFormatType RateFormat
        {
            get
            {
                return _rateFormat;
            }
            set
            {
                if (value != RateFormat)
                {
                    _rateFormat = value;
                    OnNotifyPropertyChanged(RateFormatProperty, true);
                }
            }
        }

        [DisplayName("UnitNumber")]
        public int UnitNumber
        {
            get
            {
                return _nUnitNumber;
            }
            set
            {
                if (value != UnitNumber)
                {
                    _nUnitNumber = value;
                    OnNotifyPropertyChanged(UnitNumberProperty, true);
                }
            }
        }

        // a change of the unit also marks its block as changed
        public override Guid LastChangeGuid
        {
            get
            {
                return m_guidLastChange;
            }
            set
            {
                m_guidLastChange = value;
                // A new guid on every set, even with an unchanged value, so the block always
                // records a change.
                _block.LastChangeGuid = Guid.NewGuid();
            }
        }

        public bool SuppressPassingDirectRateChangeToFirstTransient
        {
          get
          {
            return _bSuppressPassingDirectRateChangeToFirstTransient;
          }
          set
          {
            _bSuppressPassingDirectRateChangeToFirstTransient = value;
          }
        }

        #endregion

        /////////////////////////////////////////////////////////////////////////////
        #region Public Functions

        public void MatchModeName( )
        {

            // find the string in the UnitModeCollection and set the mode type
            _mode = UnitModeCollection.GetUnitModeByString(_strModeType);
        }

        /// <summary>
        /// An unknown value returns an empty string.
        /// </summary>
        public static string GetRateFormatTypeText(RateFormatType rateType)
        {
            string strRateText = "";

            switch (rateType)
            {
                case ParallelUnit.RateFormatType.eVolume:
                    strRateText = "Volume";
                    break;

                case ParallelUnit.RateFormatType.ePercentage:
                    strRateText = "Percentage";
                    break;

                case ParallelUnit.RateFormatType.eIndeterminate:
                    strRateText = " ";
                    break;

            }

            return strRateText;
        }

        //<summary>
        // iterate through the list of transients and find the value,
        // mode and state for the unit at the specified simnulation system time
        // inputs:
        // date and time at which the unit's state is wanted
        // start time of the system simnuation
        //</summary>
        public void GetStateAtTime(DateTime dt, DateTime dtSystemStartTime, out double fValue, out ParallelUnit.UnitModeType unitMode, out ParallelUnitTransient.StatusType status)
        {

            // Defaults apply when no transient is on or before the given time: value 0, invalid
            // status, and the unit's own mode.
            fValue = 0.0;
            status = ParallelUnitTransient.StatusType.eInvalid;
            // The phase-in time computed below is not used.
            unitMode = (ParallelUnit.UnitModeType)ModeTypeInt;
            
            try
            {
                // Update unit's phase in times
                DeterminePhaseInTime(dtSystemStartTime);

                // iterate through the transients
                // check the date and if greater than our target one, break
                // if it is value, mode with the date which is close but not greater than the target, store the results into our return vars

                for (int i = 0; i < this.Transients.Count; ++i)
                {
                    ParallelUnitTransient transient = this.Transients[i];
                    if (transient != null)
                    {
                        // Transients must be in date order; the first one later than the target
                        // time ends the scan.
                        if (transient.Date > dt)
                        {
                            break;
                        }

                        status = transient.Status;

                        if (status == ParallelUnitTransient.StatusType.eValue)
                        {
                            fValue = transient.Value;
                        }
                        else if (status == ParallelUnitTransient.StatusType.eMode)
                        {
                            // A mode value of 1 means active and anything else passive; a timed
                            // passive mode cannot come from a transient.
                            unitMode = transient.Value == 1 ? ParallelUnit.UnitModeType.eActive : ParallelUnit.UnitModeType.ePassive;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        #region Transient (Raw List) Functions 

        /// <summary>
        /// Grid rows hold the full rate and mode at each time; this turns them into changes only.
        /// The first row is skipped because it mirrors the unit's base values, so rows of rates 5,
        /// 5, 8 give a single value transient of 8 at the third row's date.
        /// </summary>
        protected List<ParallelUnitTransient> GetGUITransientsFromGridTransients()
        {
            List<ParallelUnitTransient> listGUITransients = new List<ParallelUnitTransient>();
            ParallelUnitTransient guiTransient = null; ;

            try
            {
                bool bFirst = true;
                // These only seed the comparison; the first row always overwrites them before any
                // comparison is made.
                Double fRate = 0.0f;
                ParallelUnit.UnitModeType nModeType = ParallelUnit.UnitModeType.eActive;

                foreach (TransientRowUnit t in GridTransients)
                {
                    if (!bFirst)
                    {
                        // if this is not the first entry, we may update raw transients wit this transient's rate and mode at this time 

                        if (t.ModeType != nModeType)
                        {
                            // A mode transient and a value transient at the same date are added
                            // mode first.
                            guiTransient = new ParallelUnitTransient(this);
                            guiTransient.Date = t.Row.Date;
                            guiTransient.Status = ParallelUnitTransient.StatusType.eMode;
                            guiTransient.Value = t.ModeType == ParallelUnit.UnitModeType.eActive ? 1 : 0;
                            listGUITransients.Add(guiTransient);
                        }

                        if (t.Rate != fRate)
                        {
                            guiTransient = new ParallelUnitTransient(this);
                            guiTransient.Date = t.Row.Date;
                            guiTransient.Status = ParallelUnitTransient.StatusType.eValue;
                            guiTransient.Value = t.Rate;
                            listGUITransients.Add(guiTransient);
                        }
                    }
                    else
                    {
                        bFirst = false;
                    }

                    fRate = t.Rate;
                    nModeType = t.ModeType;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }

            return listGUITransients;
        }
        #endregion

        #region Phase In/Out Functions

        /// <summary>
        /// The base rate is checked first: with a base rate above 0 the phase-in time is the system
        /// start, even if transients exist.
        /// </summary>
        protected DateTime? DeterminePhaseInTime(DateTime dtSystemStartTime)
        {
            DateTime? dtPhaseInTime = null;

            // if the Units base rate is > 0 ... it's Phase in time = stystem start time
  
            if (Rate > 0)
            {
                dtPhaseInTime = dtSystemStartTime;
            }
            else
            {
                // otherwise, it contains at transient > 0 .. it;s Phase In Time = first occurance of this in the Transients list!!
                ParallelUnitTransient transient = Transients.FirstOrDefault(t => (t.Value > 0));

                if (transient != null)
                {
                    dtPhaseInTime = transient.Date;
                }
            }

            return dtPhaseInTime;
        }

        /// <summary>
        /// Uses grid rows rather than the loaded transients, so the result follows edits made in
        /// the grid.
        /// </summary>
        protected DateTime? DeterminePhaseOutTime()
        {
            DateTime? dtPhaseOutTime = null;

            // if the Units base rate is 0 .. it's phase out time = first occurance of a zero value after a non-zero transient!!
            if (Rate == 0)
            {
                bool bFoundNonZeroTransient = false;

                foreach (TransientRowUnit t in GridTransients)
                {

                    // With a base rate of 0, rates 0, 3, 0 give the third row's date; a leading 0
                    // is not a phase-out.
                    if (!bFoundNonZeroTransient && t.Rate > 0)
                    {
                        bFoundNonZeroTransient = true;
                    }

                    if (bFoundNonZeroTransient && t.Rate == 0)
                    {
                        dtPhaseOutTime = t.Row.Date;
                        break;
                    }
                }

            }
            else
            {
                // if the Units base rate is > 0 ... it's Phase Out time = first occurance of a 0 in the Transients list!!
                TransientRowUnit transientRow = GridTransients.FirstOrDefault(t => (t.Rate == 0));

                if (transientRow != null)
                {
                    dtPhaseOutTime = transientRow.Row.Date;
                }
            }

            return dtPhaseOutTime;
        }


        #endregion

        #region XML Data Functions

        public void LoadFromXML(XmlNamespaceManager nmXML, XmlNode nodeUnit)
        {
            int nVal = 0;

            try
            {
                _bLoadingFromXML = true;

                int nTemp = 0;

                // The stored ID becomes the model ID tag.
                XMLUtils.GetAttributeValue(nodeUnit, DESCDATA_ID, ref m_tag, 0);
                XMLUtils.GetAttributeValue(nodeUnit, DESCDATA_RATEFORMAT, ref nVal, 0);
                _rateFormat = (RateFormatType)nVal;

                XMLUtils.GetAttributeValue(nodeUnit, DESCDATA_RATE, ref _fRate, 0.0);

                // The mode attribute defaults to 0, which is not a defined mode value.
                XMLUtils.GetAttributeValue(nodeUnit, DESCDATA_MODE, ref nVal, 0);
                ModeTypeInt = nVal;

                // Going through ModeTypeProp runs MatchModeName, which may reset the mode from its
                // text, and it also notifies the grid and the block.
                ModeTypeProp = UnitModeCollection.GetUnitModeTypeText(_mode);

                XMLUtils.GetAttributeValue(nodeUnit, DESCDATA_UNITNUMBER, ref _nUnitNumber, 0);

                // DescMode 1 means the description follows the block's unit description; any other
                // value uses the unit's own text.
                XMLUtils.GetAttributeValue(nodeUnit, DESCDATA_DESCMODE, ref nTemp, 0);
                _bUsePBDescription = nTemp == 1;

                // The attribute names look swapped, but existing files use them this way;
                // SaveToXML writes both under the same names.
                XMLUtils.GetAttributeValue(nodeUnit, DESCDATA_PBUNITDESCRIPTION, ref m_strDescription, "");
                XMLUtils.GetAttributeValue(nodeUnit, DESCDATA_BLOCKUNITDESCRIPTION, ref _strPBUnitDescription, "");

                XMLUtils.GetAttributeValue(nodeUnit, DESCDATA_HASCHILDREN, ref nTemp, 0);
                _bHasChildren = nTemp == 1;
                
                // Load the Raw Transients
                LoadTransientsFromXML(nmXML, nodeUnit);

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                throw;
            }
            finally
            {
                _bLoadingFromXML = false;
            }
        }

        public void LoadTransientsFromXML(XmlNamespaceManager nmXML, XmlNode nodeRoot)
        {
            // The earlier flag is restored, because this method is also called during LoadFromXML,
            // which is still loading.
            bool bLoadingFromXMLSave = _bLoadingFromXML;

            try
            {
                _bLoadingFromXML = true;

                // The list is emptied even if selecting nodes then fails, so a failed load leaves
                // no transients.
                _listTransientsRaw.Clear();

                    // Raw Transients  (Raw Transients Are Referred To as "Transients" in the Unit Element Sub-Nodes)
                XmlNodeList nodeListTransients = nodeRoot.SelectNodes(DESCDATA_TRANSIENT, nmXML);
                foreach (XmlNode nodeTransient in nodeListTransients)
                    {
                        ParallelUnitTransient transient = new ParallelUnitTransient(this);
                        transient.LoadFromXML(nmXML, nodeTransient);
                        _listTransientsRaw.Add(transient);
                    }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
            finally
            {
                _bLoadingFromXML = bLoadingFromXMLSave;
            }
        }

        public void SaveToXML(XmlDocument docXML, ref XmlNode nodePU)
        {
            try
            {
                // The base class writes the shared hierarchy attributes before the unit-specific
                // ones are added.
                base.SaveToXML(ref nodePU);

                XMLUtils.SetAttributeValue(nodePU, DESCDATA_RATE, _fRate);
                XMLUtils.SetAttributeValue(nodePU, DESCDATA_MODE, (int)_mode);
                XMLUtils.SetAttributeValue(nodePU, DESCDATA_RATEFORMAT, (int)_rateFormat);

                XMLUtils.SetAttributeValue(nodePU, DESCDATA_DESCMODE, _bUsePBDescription ? 1 : 0);
                // Written under the names LoadFromXML reads.
                XMLUtils.SetAttributeValue(nodePU, DESCDATA_ID, m_tag);
                XMLUtils.SetAttributeValue(nodePU, DESCDATA_PBUNITDESCRIPTION, m_strDescription);
                XMLUtils.SetAttributeValue(nodePU, DESCDATA_BLOCKUNITDESCRIPTION, _strPBUnitDescription);
                XMLUtils.SetAttributeValue(nodePU, DESCDATA_UNITNUMBER, _nUnitNumber);
                XMLUtils.SetAttributeValue(nodePU, DESCDATA_HASCHILDREN, _bHasChildren);


                // Transients are saved from the grid rows, not the loaded list, so grid edits are
                // persisted and unedited loaded transients are replaced by the rebuilt set.
                List<ParallelUnitTransient> listGUITransients = GetGUITransientsFromGridTransients();

                if (listGUITransients != null)
                {
                    foreach (ParallelUnitTransient guiTransient in listGUITransients)
                    {
                        XmlNode nodeTransient = docXML.CreateElement(DESCDATA_TRANSIENT);

                        guiTransient.SaveToXML(docXML, ref nodeTransient);
                        nodePU.AppendChild(nodeTransient);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// This function asks the owning control to supply this unit's transients with updated data.
        /// </summary>
        public void RequestTransientDataFromGUI()
        {
            try
            {
                // A missing owner or control throws here, and the catch reports it.
                _ownerCollection.OwnerCtrl.RequestUnitTransientDataFromGUI(this);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }
        #endregion

        #region Data Error Handling

        public override string GetColumnErrorString(string strColumnName)
        {
            string strError = "";

            if (ParallelUnit.DescriptionProperty == strColumnName)
            {
                // Descriptions are limited to 44 characters; the empty check only runs when that
                // limit is met.
                if (Description.Length > 44)
                {
                    strError = string.Format("Description cannot be longer than {0} characters", 44.ToString());
                }
                else if (Description.Length == 0)
                {
                    strError = "Must have a description.";
                }
                else if (!HasChildren)
                {
                    // A unit without children gets only a warning, and only when the description
                    // is otherwise valid.
                    strError = "Warning: Parallel Block Units should contain at least one Unscheduled Failure Mode, Scheduled Activity or Conditional Event.";
                }
            }
            else if (ParallelUnit.RateProperty == strColumnName)
            {
                // A rate of exactly 0 is never flagged; it is the phased-out rate used by the
                // phase-in and phase-out logic.
                if (this.Rate != 0)
                {
                    // unit rate validation:
                    // 1> a rate of 0 is not checked
                    // 2> in percentage, a rate below 0.01 gives a message
                    // 3> in volume, a rate below the min allowed rate gives a message
                    if (this.RateFormat == RateFormatType.ePercentage && this.Rate < 0.01)
                    {
                        strError = "Minimum allowed rate is 0.01%";
                    }
                    else if (this.RateFormat == RateFormatType.eVolume && this.Rate < _block.PhaseFlowTable.MinAcceptableUnitRate)
                    {
                        strError = string.Format("Minimum allowed rate is {0} {1}", _block.PhaseFlowTable.MinAcceptableUnitRate, _block.PhaseFlowTable.FlowStreamUnits);
                    }                
                }

                // if we didn't have some other error message in response to rate format/rate modifications ..
                // and this unit has no children warn about it
                if (string.IsNullOrWhiteSpace(strError) && !HasChildren)
                {
                    strError = "Warning: Parallel Block Units should contain at least one Unscheduled Failure Mode, Scheduled Activity or Conditional Event.";
                }
            }
            else if (ParallelUnit.ModeTypePropProperty == strColumnName)
            {
                if (!this.HasChildren)
                {
                    strError = "Warning: Parallel Block Units should contain at least one Unscheduled Failure Mode, Scheduled Activity or Conditional Event.";
                }
              
            }
            return strError;
        }

        #endregion

        #endregion

        /// <summary>
        /// IEditableObject implementation; HierInfo objects are used in a Grid and we want to handle edit requests acordingly
        /// </summary>
        #region IEditableObject Functions

        void IEditableObject.BeginEdit()
        {
            // Nested BeginEdit calls keep the first snapshot.
            if (!_bIEditableObjectEditing)
            {
                _bIEditableObjectEditing = true;
                _IEditableObjectBackup = this.MemberwiseClone() as ParallelBlock;

            }
        }

        void IEditableObject.CancelEdit()
        {
            // Cancelling only ends the edit; no values are restored from the backup.
            if (_bIEditableObjectEditing && _IEditableObjectBackup != null)
            {
                _bIEditableObjectEditing = false;
            }
        }

        void IEditableObject.EndEdit()
        {
            _bIEditableObjectEditing = false;
            _IEditableObjectBackup = null;
        }

        #endregion
    }
}
