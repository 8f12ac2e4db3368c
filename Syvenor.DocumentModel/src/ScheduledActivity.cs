/*
 * Holds one scheduled maintenance activity that sits under a scheduled element in a document
 * hierarchy. Its description, frequency, dates, capacity loss, repair distribution, maintenance
 * profile and align/stagger links are exposed as change-notifying properties for UI binding.
 * LoadScheduledActivities builds one activity per XML node through the XML constructor, which runs
 * LoadFromXML. SaveScheduledActivities calls SaveToXML on each activity and gathers the results
 * under one container element. Dates are stored as a year offset from the document's
 * SystemStartYear plus separate month, day and hour fields, and the disabled state combines three
 * flags so that a disabled element or ancestor overrides the activity's own flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Caliburn.Micro;
using Extensions;
using Syvenor.DocumentModel.ViewModels;
using Syvenor.DocumentModel.Interfaces;

namespace Syvenor.DocumentModel
{
    /// <summary>
    /// Gets Parent, Document, _strDescription and the shared XML load/save from HierObject; the
    /// members here add activity-specific state and persistence on top of them.
    /// </summary>
    public class ScheduledActivity : HierObject, IScheduledActivity
    {
        //------------ public member variables ------------------------------------

        public enum ErrorState
        {
            eNoError = 0,
            eWarning = 1,
            eError = 2
        }

        /// <summary>
        /// Identifies which input an align/stagger problem refers to; it is paired with the message
        /// text in _strStaggerAlignError.
        /// </summary>
        public enum FieldInErrorType
        {
            eNone = 0,
            eFrequency = 1,
            eStartDate = 2,
            eRepairDuration = 3
        }

        //------------ protected member variables ----------------------------
        // storage for properties that actually gets persisted in the file

        protected string     _strStaggerAlignError  = "";
        /// <summary>
        /// eNone means no particular input is singled out for the current align/stagger message.
        /// </summary>
        protected FieldInErrorType _staggerAlignErrorField = FieldInErrorType.eNone;
        protected string _strHierarchy = "";
        protected string _strSubSystem = "";
        protected string _strElement   = "";
        protected string _strElementCategory      = "";
        protected string _strElementRoutineNumber = "";

        /// <summary>
        /// Starts at -1, and LoadFromXML does not read it, so it stays -1 until ActivityID is
        /// assigned.
        /// </summary>
        protected int    _nActivityID          = -1;
        protected int    _tagSubSystem         = 0;
        protected int    _tagElement           = 0;
        /// <summary>
        /// Three disabled flags: element directly, element through an ancestor, and the activity
        /// itself; SaveToXML writes only the activity's own flag.
        /// </summary>
        protected bool   _bElementDirectlyDisabled = false;
        protected bool   _bElementAncestorDisabled = false;
        protected bool   _bActivityDirectlyDisabled = false;
        /// <summary>
        /// This default applies only to activities built without XML; LoadFromXML overwrites it
        /// from the CapLoss attribute.
        /// </summary>
        protected double _fCapLoss = 100;
        protected bool   _bStoppage = false;

        protected string _strActivityRefCode = "";
        /// <summary>
        /// Receives the previous code on every ActivityRefCode assignment, even one that leaves the
        /// code unchanged.
        /// </summary>
        protected string _strOldActivityRefCode = "";
        /// <summary>
        /// While true, Description returns the activity code's description instead of the stored
        /// text.
        /// </summary>
        protected bool   _bUseActivityDescription = true;
        protected string _strSource = "";
        protected double _fFrequency = 1;
        /// <summary>
        /// Units are kept both as an enum and as text; the text setter re-derives the enum, but the
        /// enum setter leaves the text alone.
        /// </summary>
        protected FrequencyUnitsType _freqUnits = FrequencyUnitsType.F_NONE;
        protected string _strFrequencyUnits = "";
        /// <summary>
        /// Has no initializer, so it holds DateTime.MinValue until it is assigned.
        /// </summary>
        protected DateTime _dtStartDate;
        protected bool  _bUseEndDate = false;
        /// <summary>
        /// null means no end date; SaveToXML decides whether to write the end fields from whether
        /// this has a value.
        /// </summary>
        protected DateTime? _dtEndDate = null;

        /// <summary>
        /// While null, ActivityRefCodeDescription is empty, and so is Description whenever
        /// UseActivityDescription is true.
        /// </summary>
        protected ActivityReferenceCode _scheduledActivityCode = null;

        // storage for variables that allow access to repair distribution
        protected string _strRepairType = "";
        protected RepairType _repairType = RepairType.NORMAL;
        /// <summary>
        /// Read by the NoRepairParamNRequired properties; at 0, all three report that their
        /// parameter is not required.
        /// </summary>
        protected int    _nNumRepairParams = 0;
        protected double _fRepairParam1 = 0.0;
        protected double _fRepairParam2 = 0.0;
        protected double _fRepairParam3 = 0.0;
        /// <summary>
        /// Table tag for CDF repair; when the repair type is CDF, RepairParam1CDFTag also copies it
        /// into _fRepairParam1.
        /// </summary>
        protected int    _tagRepairCDFTable = 0;
        protected string _strRepairParam1CDF = "";

        // storage for variables that allow access to the maintenance profile and alignment
        protected string _strMaintenanceProfile = "";
        /// <summary>
        /// Receives the previous profile text whenever MaintenanceProfileString changes.
        /// </summary>
        protected string _strOldMaintenanceProfile = "";
        protected int _tagMaintenanceProfile = 0;
        protected MaintenanceProfile _maintenanceProfile = null;
        protected string _strAlignedWith = "";
        protected string _strStaggeredWith = "";
        /// <summary>
        /// A tag equal to DocumentModel.kNULLTAG means no link; any other tag is resolved to an
        /// activity ID by HookUpActivityIDAlignStagger.
        /// </summary>
        protected int _tagAlign = 0;
        /// <summary>
        /// Set when the align tag is not found in the tag-to-ID map, so the link points outside the
        /// loaded activities.
        /// </summary>
        protected bool _bAlignedExternal = false;
        protected int _tagStagger = 0;
        protected bool _bStaggeredExternal = false;


        // storage for variable to manage calculations
        protected bool   _bSuspendParentElementUpdates = false;
        /// <summary>
        /// These results are written by callers; their setters neither validate nor raise
        /// notifications.
        /// </summary>
        protected float           _fCalculatedDuration = 0;
        protected List<DateTime>  _listOccurrences = new List<DateTime>();

        protected bool _bLoadingFromXML = false;


        // storage for variables that allow error states to be accessed through UI
        protected ErrorState _errorState = ErrorState.eNoError;
        protected string _strRowError = "";


        //------------ constants ----------------------------------
        public const double kMaxYears = 1000;
        /// <summary>
        /// Each limit equals 1000 years in its unit: 12 × 1000 months, 52 × 1000 weeks and 365 ×
        /// 1000 days.
        /// </summary>
        public const double kMaxMonths = 12000;
        public const double kMaxWeeks = 52000;
        public const double kMaxDays = 365000;

        //------------ Private constants ---------------
        private const string kstrElementScheduledActivities = "ScheduledActivities";
        /// <summary>
        /// XML names for the container element and for each activity element inside it.
        /// </summary>
        private const string kstrElementScheduledActivity   = "ScheduledActivity";

        private const string kstrAttributeCapLoss     = "CapLoss";
        private const string kstrAttributeMaintenanceProfileTag = "Maintenance";
        private const string kstrAttributeRepairType  = "RepairType";
        private const string kstrAttributeRepairParam1 = "RepairParam1";
        private const string kstrAttributeRepairParam2 = "RepairParam2";
        private const string kstrAttributeRepairParam3 = "RepairParam3";
        private const string kstrAttributeFrequency   = "Frequency";
        private const string kstrAttributeFrequencyUnits   = "FrequencyUnits";
        private const string kstrAttributeStartYear   = "StartYear";
        private const string kstrAttributeStartMonth  = "StartMonth";
        private const string kstrAttributeStartDay    = "StartDay";
        private const string kstrAttributeStartHour   = "StartHour";
        private const string kstrAttributeStartMinute = "StartMinute";
        private const string kstrAttributeUseEndTime  = "UseEndTime";
        private const string kstrAttributeEndYear     = "EndYear";
        private const string kstrAttributeEndMonth    = "EndMonth";
        private const string kstrAttributeEndDay      = "EndDay";
        private const string kstrAttributeEndHour     = "EndHour";
        private const string kstrAttributeEndMinute   = "EndMinute";
        private const string kstrAttributeSource      = "Source";
        private const string kstrAttributeActivityCode   = "ActivityCode";
        private const string kstrAttributeAlignTag     = "tagAlign";
        private const string kstrAttributeStaggerTag   = "tagStagger";

        //------------ public properties ---------------

        public IScheduledElement ParentElement
        {
            // This is null when there is no parent or the parent is not an IScheduledElement;
            // Element, Category and RoutineNumber turn that case into empty strings.
            get { return Parent as IScheduledElement; }
        }

        public string Element
        {
            get 
            {
                if (null == ParentElement)
                    return "";
                return ParentElement.DescriptionOrType;
            }
        }
        public string Category
        {
            get
            {
                if (null == ParentElement)
                    return "";
                return ParentElement.Category;
            }
        }
        public string RoutineNumber
        {
            get
            {
                if (null == ParentElement)
                    return "";
                return ParentElement.RoutineNumber;
            }
        }
        
         public int ActivityID
        {
            get 
            { 
                return _nActivityID;
            }
            set 
            {
                _nActivityID = value; 
                NotifyOfPropertyChange(() => ActivityID); 
            }
        }

        // ElementDirectlyDisabled:  Set to TRUE if this ScheduledActivity's parent (ScheduledElement) is disabled
        public bool ElementDirectlyDisabled
        {
            get { return _bElementDirectlyDisabled; }
            set
            {
                // A real change notifies every derived disabled property, so bound views refresh
                // together; assigning the same value raises nothing.
                if (value != ElementDirectlyDisabled)
                {
                    _bElementDirectlyDisabled = value;
                    NotifyOfPropertyChange(() => ElementDirectlyDisabled);
                    NotifyOfPropertyChange(() => ElementEffectivelyDisabled);
                    NotifyOfPropertyChange(() => ActivityAncestorEnabled);
                    NotifyOfPropertyChange(() => ActivityEffectivelyDisabled);
                }
            }
        }

        // ElementAncestorEnabled: TRUE unless this ScheduledActivity's parent (ScheduledElement) is disabled indirectly (ie an ancestor above the element has been disabled)
        public bool ElementAncestorEnabled
        {
            // Inverse of the ancestor flag; ElementEffectivelyDisabled notifies it when the direct
            // flag changes.
            get { return !_bElementAncestorDisabled; }
        }


        // ElementEffectivelyDisabled:  Combination of ElementDirectlyDisabled and ElementAncestorDisabled, but stored as "ElementEffectivelyDisabled" to prevent persistance.
        public bool ElementEffectivelyDisabled
        {
            get { return _bElementDirectlyDisabled || _bElementAncestorDisabled; }
            set
            {
                // Writes are ignored while an ancestor is disabled, because the effective value
                // would stay true anyway. Otherwise the value lands in the direct element flag.
                // Example: with the ancestor disabled, assigning false changes nothing and the
                // getter still returns true.
                if (!_bElementAncestorDisabled)
                {
                    if (value != _bElementDirectlyDisabled)
                    {
                        _bElementDirectlyDisabled = value;
                        NotifyOfPropertyChange(() => ElementDirectlyDisabled);
                        NotifyOfPropertyChange(() => ElementEffectivelyDisabled);
                        NotifyOfPropertyChange(() => ElementAncestorEnabled);
                        NotifyOfPropertyChange(() => ActivityAncestorEnabled);
                        NotifyOfPropertyChange(() => ActivityEffectivelyDisabled);
                    }
                }
            }
        }


        // ActivityDirectlyDisabled: TRUE if this ScheduledActivity itself is specifically disabled
        //  NOTE: Use ActivityEffectivelyDisabled to include effects from the Element

        public bool ActivityAncestorEnabled
        {
            // True only when neither the element nor any ancestor is disabled; the activity's own
            // flag plays no part in it.
            get { return (!_bElementDirectlyDisabled && !_bElementAncestorDisabled); }
        }

        public bool ActivityEffectivelyDisabled
        {
            get { return (_bActivityDirectlyDisabled || _bElementDirectlyDisabled || _bElementAncestorDisabled); }
            set
            {
                // Writes are dropped while the element is disabled, directly or through an
                // ancestor, so the activity's own flag can change only under an enabled element.
                // LoadFromXML sets the flag through this path.
                if (!_bElementDirectlyDisabled && !_bElementAncestorDisabled)
                {
                    if (value != _bActivityDirectlyDisabled)
                    {
                        _bActivityDirectlyDisabled = value;
                        NotifyOfPropertyChange(() => ActivityEffectivelyDisabled);
                    }
                }
            }
        }


        public override string Description
        {
            get
            {
                // Returns the stored text only while it differs from the code description;
                // otherwise the description follows the activity code, so a later code change also
                // changes it.
                if (!_bUseActivityDescription)
                    return _strDescription;
                else
                    return ActivityRefCodeDescription;
            }
            set 
            {
                if (null == value)
                    value = "";
                // The comparison is against the effective description, so assigning the text
                // already shown does nothing even when the stored text differs.
                if (value != Description)
                {
                    _strDescription = value;
                    // Text identical to the code description switches back to following the code,
                    // and any other text detaches it. Example: with code description "Inspect",
                    // assigning "Inspect" sets the flag true, and assigning "Inspect seals" sets
                    // it false.
                    _bUseActivityDescription = (0 == string.Compare(_strDescription, ActivityRefCodeDescription));
                    NotifyOfPropertyChange(() => Description);
                }
            }
        }

        public string DescriptionIncludingElement
        {
            get
            {
                return GetDescriptionIncludingElement();
            }
        }

        public double CapLoss 
        { 
            get
            {
                return _fCapLoss;
            }
            set
            {
                if (value != CapLoss)
                {
                    _fCapLoss = value;
                    NotifyOfPropertyChange(() => CapLoss);
                }
            }
        }
        
        public bool UseActivityDescription 
        {
            get
            {
                return _bUseActivityDescription;
            }
            set
            {
                if (value != UseActivityDescription)
                {
                    _bUseActivityDescription = value;
                    NotifyOfPropertyChange(() => UseActivityDescription);
                }
            }
        }

        public string ActivityRefCodeDescription
        {
            get
            {
                if (null == _scheduledActivityCode)
                    return "";
                else
                    return _scheduledActivityCode.Description;
            }
        }

        public string ActivityRefCode 
        { 
            get
            {
                return _strActivityRefCode;
            }
            set
            {
                if (null == value)
                    value = "";
                // The previous code is recorded before the equality check, so after an unchanged
                // assignment the old and current codes are equal.
                _strOldActivityRefCode = _strActivityRefCode;
                if (value != ActivityRefCode)
                {
                    _strActivityRefCode = value;
                    MatchScheduledActivityCodeToObject();
                    NotifyOfPropertyChange(() => ActivityRefCode);
                    // Description is notified as well, because it may be derived from the code's
                    // description.
                    NotifyOfPropertyChange(() => ActivityRefCodeDescription);
                    NotifyOfPropertyChange(() => Description);
                }
            }
        }
        public string Source 
        { 
            get
            {
                return _strSource;
            }
            set
            {
                if (null == value)
                    value = "";
                if (value != Source)
                {
                    _strSource = value;
                    NotifyOfPropertyChange(() => Source);
                }
            }
        }

        public double Frequency 
        { 
            get
            {
                return _fFrequency;
            }
            set
            {
                if (value != Frequency)
                {
                    _fFrequency = value;
                    NotifyOfPropertyChange(() => Frequency);
                    // FrequencyUnits is notified together with Frequency, so bindings that show
                    // both refresh together.
                    NotifyOfPropertyChange(() => FrequencyUnits);
                }
            }
        }

        public string FrequencyUnitsString 
        { 
            get
            {
                return _strFrequencyUnits;
            }
            set
            {
                if (null == value)
                    value = "";
                if (value != FrequencyUnitsString)
                {
                    _strFrequencyUnits = value;
                    // Re-derives _freqUnits from the new text; unrecognised text sets F_NONE.
                    MatchFrequencyUnitsToEnum();
                    NotifyOfPropertyChange(() => Frequency);
                    NotifyOfPropertyChange(() => FrequencyUnits);
                }
            }
        }

        public FrequencyUnitsType FrequencyUnits
        {
            get
            {
                return _freqUnits;
            }
            set
            {
                // Sets only the enum, with no notification and no update of _strFrequencyUnits,
                // which is why LoadFromXML assigns FrequencyUnitsString right after it.
                _freqUnits = value;
            }
        }

        public DateTime StartDate 
        { 
            get
            {
                return _dtStartDate;
            }
            set
            {
                if (value != StartDate)
                {
                    _dtStartDate = value;
                    NotifyOfPropertyChange(() => StartDate);
                    // EndDate and IsAlignedOrStaggered are notified as dependents, so views bound
                    // to them re-evaluate.
                    NotifyOfPropertyChange(() => EndDate);
                    NotifyOfPropertyChange(() => IsAlignedOrStaggered);
                }
            }
        }
        public bool UseEndDate 
        { 
            get
            {
                return _bUseEndDate;
            }
            set
            {
                // SaveToXML does not consult this flag; it writes UseEndTime from whether EndDate
                // has a value.
                _bUseEndDate = value;
            }
        }
        public DateTime? EndDate 
        { 
            get
            {
                return _dtEndDate;
            }
            set
            {
                // Nullable comparison: null equals null, and any date differs from null, so
                // clearing a set date does notify.
                if (value != EndDate)
                {
                    _dtEndDate = value;
                    NotifyOfPropertyChange(() => EndDate);
                    NotifyOfPropertyChange(() => StartDate);
                }
            }
        }

        /// <summary>
        /// Raises change notifications for every repair-distribution property at once. The
        /// parameter and CDF setters call it, since one change can alter the labels, the required
        /// flags and the rounded values together.
        /// </summary>
        public void OnPropertyChangedAllRepairDistProps()
        {
            NotifyOfPropertyChange(() => RepairParam1Type);
            NotifyOfPropertyChange(() => NoRepairParam1Required);
            NotifyOfPropertyChange(() => RepairParam2Type);
            NotifyOfPropertyChange(() => NoRepairParam2Required);
            NotifyOfPropertyChange(() => RepairParam3Type);
            NotifyOfPropertyChange(() => NoRepairParam3Required);
            NotifyOfPropertyChange(() => RepairParam1);
            NotifyOfPropertyChange(() => RepairParam2);
            NotifyOfPropertyChange(() => RepairParam3);
            NotifyOfPropertyChange(() => RepairParam1CDFString);
            NotifyOfPropertyChange(() => RepairDistTypeIsCDF);
        }

        public bool HasSeasonalRepair
        {
            get { return 99 == RepairTypeInt; }
        }

        public RepairType RepDistType 
        { 
            get
            {
                return _repairType;
            }
            set
            {
                // Assigning the type raises no notification by itself;
                // OnPropertyChangedAllRepairDistProps is the method that notifies the dependent
                // labels and flags.
                _repairType = value;
            }
        }
        public int RepairTypeInt
        {
            get
            {
                return (int)_repairType;
            }
            set
            {
               // Integer view of the same field as RepDistType; the cast accepts any int.
               _repairType = (RepairType)value; 
            }
        }
        public string RepairTypeString
        {
            get
            {
                return RepairDistribution.GetRepairTypeText(_repairType);
            }
        }

        public string RepairParam1Type
        {
            get 
            {
                // Each label comes from RepairDistribution for the current repair type and this
                // document.
                return GetRepairParam1Type(Document, _repairType);
            }
        }
        public bool NoRepairParam1Required
        {
            // Parameter N is required only when _nNumRepairParams is at least N; for example, with
            // a count of 2, parameter 3 reports not required.
            get { return (_nNumRepairParams < 1); }
        }

        public string RepairParam2Type
        {
            get 
            {
                return GetRepairParam2Type(Document, _repairType);
            }
        }
        public bool NoRepairParam2Required
        {
            get { return (_nNumRepairParams < 2); }
        }
        public string RepairParam3Type
        {
            get 
            {
                return GetRepairParam3Type(Document, _repairType);
            }
        }
        public bool NoRepairParam3Required
        {
            get { return (_nNumRepairParams < 3); }
        }

        public int RepairParam1CDFTag
        {
            get
            {
                return _tagRepairCDFTable;
            }
            set
            {
                // The new tag is compared with the rounded parameter 1, not with the stored tag.
                // Example: with parameter 1 at 7.0, assigning 7 does nothing.
                if ( value != (int)RepairParam1)
                {
                    _tagRepairCDFTable = value;
                    // For CDF repair, the table tag doubles as parameter 1, so the saved
                    // RepairParam1 attribute carries the tag.
                    if (RepairType.CDF == _repairType)
                        _fRepairParam1 = value;
                    OnPropertyChangedAllRepairDistProps();
                }
            }
        }
        public string RepairParam1CDFString
        {
            get
            {
                return _strRepairParam1CDF;
            }
            set
            {
                if (null == value)
                    value = "";
                if (value != RepairParam1CDFString)
                {
                    _strRepairParam1CDF = value;
                    OnPropertyChangedAllRepairDistProps();
                }
            }
        }
        public bool RepairDistTypeIsCDF
        {
            get { return RepairType.CDF == RepDistType; }
        }

        public double RepairParam1
        {
            get
            {
                // The getter rounds through LimitDistributionParamToAppDefinedPrecision, so
                // readers and SaveToXML see the rounded value while the field keeps full
                // precision.
                return LimitDistributionParamToAppDefinedPrecision(_fRepairParam1);
            }
            set
            {
                // The comparison is with the rounded getter. Example: with 2.5 stored, assigning
                // 2.5000001 stores it, because 2.5 != 2.5000001, even though both read back as
                // 2.5.
                if (value != RepairParam1)
                {
                    _fRepairParam1 = value;
                    OnPropertyChangedAllRepairDistProps();
                }
            }
        }
        public double RepairParam2
        {
            get
            {
                return LimitDistributionParamToAppDefinedPrecision(_fRepairParam2);
            }
            set
            {
                if (value != RepairParam2)
                {
                    _fRepairParam2 = value;
                    OnPropertyChangedAllRepairDistProps();
                }
            }
        }
        public double RepairParam3
        {
            get
            {
                return LimitDistributionParamToAppDefinedPrecision(_fRepairParam3);
            }
            set
            {
                if (value != RepairParam3)
                {
                    _fRepairParam3 = value;
                    OnPropertyChangedAllRepairDistProps();
                }
            }
        }
        public string MaintenanceProfileString
        {
            get
            {
                return _strMaintenanceProfile;
            }
            set
            {
                if (null == value)
                    value = "";
                if (value != MaintenanceProfileString)
                {
                    // The previous text is kept in _strOldMaintenanceProfile before it is
                    // replaced.
                    _strOldMaintenanceProfile = _strMaintenanceProfile;
                    _strMaintenanceProfile = value;
                    // Notifies MaintenanceProfileProp rather than this property; the profile
                    // object itself is not changed here.
                    NotifyOfPropertyChange(() => MaintenanceProfileProp);
                }
            }
        }
        public int MaintenanceProfileTag
        {
            get
            {
                return _tagMaintenanceProfile;
            }
            set
            {
                _tagMaintenanceProfile = value;
            }
        }
        public MaintenanceProfile MaintenanceProfileProp
        {
            get
            {
                return _maintenanceProfile;
            }
            set
            {
                if (value != MaintenanceProfileProp)
                {
                    _maintenanceProfile = value;
                    NotifyOfPropertyChange(() => MaintenanceProfileProp);
                }
            }
        }

        public int AlignTag
        {
            get
            {
                return _tagAlign;
            }
            set
            {
                _tagAlign = value;
            }
        }

        public bool IsAlignedOrStaggered
        {
            // True when either tag differs from DocumentModel.kNULLTAG; StartDate notifies it,
            // although it does not read the date.
            get { return ((DocumentModel.kNULLTAG != _tagAlign) || (DocumentModel.kNULLTAG != _tagStagger)); }
        }

        public string AlignedWith
        {
            get
            {
                return _strAlignedWith;
            }
            set
            {
                if (value != AlignedWith)
                {
                    _strAlignedWith = value;
                    // The aligned and staggered texts notify each other, so views that show them
                    // side by side refresh together.
                    NotifyOfPropertyChange(() => AlignedWith);
                    NotifyOfPropertyChange(() => StaggeredWith);
                }
            }
        }
        public bool AlignedExternal
        {
            get
            {
                return _bAlignedExternal;
            }
            set
            {
                if (value != AlignedExternal)
                {
                    _bAlignedExternal = value;
                    NotifyOfPropertyChange(() => AlignedExternal);
                }
            }
        }

        public int StaggerTag
        {
            get
            {
                return _tagStagger;
            }
            set
            {
                _tagStagger = value;
            }
        }
        public string StaggeredWith
        {
            get
            {
                return _strStaggeredWith;
            }
            set
            {
                if (value != StaggeredWith)
                {
                    _strStaggeredWith = value;
                    NotifyOfPropertyChange(() => StaggeredWith);
                    NotifyOfPropertyChange(() => AlignedWith);
                }
            }
        }
        public bool StaggeredExternal
        {
            get
            {
                return _bStaggeredExternal;
            }
            set
            {
                if (value != StaggeredExternal)
                {
                    _bStaggeredExternal = value;
                    NotifyOfPropertyChange(() => StaggeredExternal);
                }
            }
        }



        public float CalculatedDuration
        {
            get
            {
                return _fCalculatedDuration;
            }
            set
            {
                if (value != CalculatedDuration)
                {
                    _fCalculatedDuration = value;
                }
            }
        }
        public List<DateTime> Occurrences
        {
            get
            {
                return _listOccurrences;
            }
            set
            {
                // Replaces the list reference; no copy is made and no notification is raised.
                if (value != Occurrences)
                {
                    _listOccurrences = value;
                }
            }
        }
        public bool SuspendParentElementUpdates
        {
            get
            {
                return _bSuspendParentElementUpdates;
            }
            set
            {
                // A plain flag; setting it triggers nothing in this class.
                _bSuspendParentElementUpdates = value;
            }
        }

        //------------- Public methods ---------------------------------


        public ScheduledActivity(IDocumentModel doc)
            : base(doc)
        {
        }

        /// <summary>
        /// Property setters run during the load, so their side effects and notifications fire as
        /// each value is read.
        /// </summary>
        public ScheduledActivity(IDocumentModel doc, XElement xmlElement)
            : base(doc)
        {
            LoadFromXML(xmlElement);
        }

       

        /// <summary>
        /// Formats as "parent description (activity description)", for example "Pump (Overhaul)";
        /// with no parent, the result is an empty string.
        /// </summary>
        string GetDescriptionIncludingElement()
        {
            string strValue = "";
            if (null != Parent)
                strValue = string.Format("{0} ({1})", Parent.Description, Description);
            return strValue;
        }

        public static ObservableCollection<IScheduledActivity> LoadScheduledActivities(IDocumentModel doc, XElement xmlDocument)
        {
            ObservableCollection<IScheduledActivity> collScheduledActivities = new ObservableCollection<IScheduledActivity>();
            // Searches all descendants for the first container, so it need not be a direct child;
            // when none is found, an empty collection is returned.
            XElement xmlEl = xmlDocument.Descendants(kstrElementScheduledActivities).FirstOrDefault();
            if (null != xmlEl)
            {
                // Descendants also picks up activity elements nested at any depth, and ToList
                // snapshots them before any activity is constructed.
                foreach (XElement xmlChild in xmlEl.Descendants(kstrElementScheduledActivity).ToList())
                {
                    IScheduledActivity scheduledActivity = new ScheduledActivity(doc, xmlChild);
                    collScheduledActivities.Add(scheduledActivity);
                }
            }
            return collScheduledActivities;
        }

        public static XElement SaveScheduledActivities(ObservableCollection<IScheduledActivity> ScheduledActivities)
        {
            // Output order follows the collection, and each activity writes its own element
            // through SaveToXML.
            XElement xmlElement = new XElement(kstrElementScheduledActivities);
            foreach (IScheduledActivity scheduledActivity in ScheduledActivities)
            {
                xmlElement.Add(scheduledActivity.SaveToXML());
            }
            return xmlElement;
        }

        public override void LoadFromXML(XElement xmlElement)
        {
            // The base load runs first, filling the stored description that the description flag
            // below is compared against.
            base.LoadFromXML(xmlElement);
            // Goes through the property, so the old code and the notifications are updated before
            // the description flag is computed.
            ActivityRefCode = xmlElement.GetAttributeStringValue(kstrAttributeActivityCode);
            // The base loads the stored text into the field; the getter uses it unless it equals the code's description.
            _bUseActivityDescription = (0 == string.Compare(_strDescription, ActivityRefCodeDescription));
            CapLoss = xmlElement.GetAttributeDoubleValue(kstrAttributeCapLoss);
            Source = xmlElement.GetAttributeStringValue(kstrAttributeSource);
            // The raw integer is cast unchecked, and -1 is used when the attribute is absent.
            RepDistType = (RepairType)xmlElement.GetAttributeIntValue(kstrAttributeRepairType, -1);
            // Each parameter setter fires the full repair notification set and compares against
            // the rounded current value.
            RepairParam1 = xmlElement.GetAttributeDoubleValue(kstrAttributeRepairParam1);
            RepairParam2 = xmlElement.GetAttributeDoubleValue(kstrAttributeRepairParam2);
            RepairParam3 = xmlElement.GetAttributeDoubleValue(kstrAttributeRepairParam3);
            MaintenanceProfileTag = xmlElement.GetAttributeIntValue(kstrAttributeMaintenanceProfileTag, 0);
            Frequency = xmlElement.GetAttributeDoubleValue(kstrAttributeFrequency);
            // The enum is read first and then converted to text; for the four known units, the
            // text setter re-derives the same enum value.
            FrequencyUnits = (FrequencyUnitsType)xmlElement.GetAttributeIntValue(kstrAttributeFrequencyUnits, -1);
            FrequencyUnitsString = GetFrequencyUnitsStringFromEnum(FrequencyUnits);

            // convert start date fields to actual date
            int nYear = xmlElement.GetAttributeIntValue(kstrAttributeStartYear);
            // Stored years are 1-based offsets from SystemStartYear. Example: with SystemStartYear
            // 2000, StartYear 4 gives 2003, and SaveToXML reverses it as 2003 - 2000 + 1.
            nYear += Document.SystemStartYear - 1;
            int nMonth = xmlElement.GetAttributeIntValue(kstrAttributeStartMonth);
            int nDay = xmlElement.GetAttributeIntValue(kstrAttributeStartDay);
            int nHour = xmlElement.GetAttributeIntValue(kstrAttributeStartHour);
            int nMinute = xmlElement.GetAttributeIntValue(kstrAttributeStartMinute);
            // Seconds are always zero; the DateTime constructor throws ArgumentOutOfRangeException
            // when a field is out of range, such as month 0 or day 31 in a 30-day month.
            StartDate = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);

            // Only the integer 1 enables the end date; any other value leaves EndDate null.
            UseEndDate = (1 == xmlElement.GetAttributeIntValue(kstrAttributeUseEndTime));
            if (false == UseEndDate)
                EndDate = null;
            else
            {
                // convert end date fields to actual date
                nYear = xmlElement.GetAttributeIntValue(kstrAttributeEndYear);
                nYear += Document.SystemStartYear - 1;
                nMonth = xmlElement.GetAttributeIntValue(kstrAttributeEndMonth);
                nDay = xmlElement.GetAttributeIntValue(kstrAttributeEndDay);
                nHour = xmlElement.GetAttributeIntValue(kstrAttributeEndHour);
                nMinute = xmlElement.GetAttributeIntValue(kstrAttributeEndMinute);
                EndDate = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
            }

            // Goes through the effective setter, which stores the flag only while the element is
            // not disabled.
            ActivityEffectivelyDisabled = (1 == xmlElement.GetAttributeIntValue(kstrAttributeDisabled));
        }

        // save system's data in XML format
        public override XElement SaveToXML()
        {
            // The base writes its shared attributes into this element first, through the ref
            // parameter.
            XElement xmlElement = new XElement(kstrElementScheduledActivity);
            base.SaveToXML(ref xmlElement);

            xmlElement.Add(new XAttribute(kstrAttributeActivityCode, ActivityRefCode));
            xmlElement.Add(new XAttribute(kstrAttributeCapLoss, CapLoss));
            xmlElement.Add(new XAttribute(kstrAttributeSource, Source));
            xmlElement.Add(new XAttribute(kstrAttributeRepairType, (int)RepDistType));
            // Parameters are written from the rounding getters, so the file holds the rounded
            // values.
            xmlElement.Add(new XAttribute(kstrAttributeRepairParam1, RepairParam1));
            xmlElement.Add(new XAttribute(kstrAttributeRepairParam2, RepairParam2));
            xmlElement.Add(new XAttribute(kstrAttributeRepairParam3, RepairParam3));
            xmlElement.Add(new XAttribute(kstrAttributeMaintenanceProfileTag, MaintenanceProfileTag));
            // Frequency is written from the field directly, and the units are saved as the enum's
            // integer rather than the text.
            xmlElement.Add(new XAttribute(kstrAttributeFrequency, _fFrequency));
            xmlElement.Add(new XAttribute(kstrAttributeFrequencyUnits, (int)_freqUnits));

            //save start date time in several small increments
            xmlElement.Add(new XAttribute(kstrAttributeStartYear, (_dtStartDate.Year - Document.SystemStartYear + 1)));
            xmlElement.Add(new XAttribute(kstrAttributeStartMonth, _dtStartDate.Month));
            xmlElement.Add(new XAttribute(kstrAttributeStartDay, _dtStartDate.Day));
            xmlElement.Add(new XAttribute(kstrAttributeStartHour, _dtStartDate.Hour));
            xmlElement.Add(new XAttribute(kstrAttributeStartMinute, 0));

            // The flag comes from whether an end date exists, so a null EndDate saves as 0 and no
            // end fields follow.
            xmlElement.Add(new XAttribute(kstrAttributeUseEndTime, _dtEndDate.HasValue ? 1 : 0));
            if (_dtEndDate.HasValue)
            {
                DateTime dtDate = _dtEndDate.Value;
                xmlElement.Add(new XAttribute(kstrAttributeEndYear, (dtDate.Year - Document.SystemStartYear + 1)));
                xmlElement.Add(new XAttribute(kstrAttributeEndMonth, dtDate.Month));
                xmlElement.Add(new XAttribute(kstrAttributeEndDay, dtDate.Day));
                xmlElement.Add(new XAttribute(kstrAttributeEndHour, dtDate.Hour));
                xmlElement.Add(new XAttribute(kstrAttributeEndMinute, 0));
            }

            // save disabled state
            xmlElement.Add(new XAttribute(kstrAttributeDisabled, (_bActivityDirectlyDisabled ? 1 : 0)));

            return xmlElement;
        }

        public static string GetRepairParam1Type(IDocumentModel model, RepairType RepairType)
        {
            // RepairDistribution fills all three labels in one call; each of these three helpers
            // keeps just one label and discards the rest.
            string strType = "";
            string strParam2Type = "";
            string strParam3Type = "";
            RepairDistribution.GetRepairParamTypes(model, RepairType, ref strType, ref strParam2Type, ref strParam3Type);
            return strType;
        }
        public static string GetRepairParam2Type(IDocumentModel model, RepairType RepairType)
        {
            string strParam1Type = "";
            string strParam2Type = "";
            string strParam3Type = "";
            RepairDistribution.GetRepairParamTypes(model, RepairType, ref strParam1Type, ref strParam2Type, ref strParam3Type);
            return strParam2Type;
        }
        public static string GetRepairParam3Type(IDocumentModel model, RepairType RepairType)
        {
            string strParam1Type = "";
            string strParam2Type = "";
            string strParam3Type = "";
            RepairDistribution.GetRepairParamTypes(model, RepairType, ref strParam1Type, ref strParam2Type, ref strParam3Type);
            return strParam3Type;
        }

        public static string GetFrequencyUnitsStringFromEnum(FrequencyUnitsType unitsType)
        {
            // Units outside the four named cases, F_NONE among them, yield an empty string.
            string str = "";
            switch(unitsType)
            {
                case FrequencyUnitsType.YEARS:
                    str = "Years";
                    break;
                case FrequencyUnitsType.MONTHS:
                    str = "Months";
                    break;
                case FrequencyUnitsType.WEEKS:	
                    str = "Weeks";
                    break;
                case FrequencyUnitsType.DAYS:	
                    str = "Days";
                    break;
            }
            return str;
        }

        // make sure the XML value matches the enumeration (checks the suspect case...)
        public bool MatchFrequencyUnitsToEnum()
        {
            // Matching ignores case under the current culture, so "days" and "DAYS" both match.
            // Unmatched text leaves F_NONE, and the method returns false.
            FrequencyUnitsType unitsType = FrequencyUnitsType.F_NONE;
            if (0 == string.Compare("Years", _strFrequencyUnits, StringComparison.CurrentCultureIgnoreCase))
                unitsType = FrequencyUnitsType.YEARS;
            else if (0 == string.Compare("Months", _strFrequencyUnits, StringComparison.CurrentCultureIgnoreCase))
                unitsType = FrequencyUnitsType.MONTHS;
            else if (0 == string.Compare("Weeks", _strFrequencyUnits, StringComparison.CurrentCultureIgnoreCase))
                unitsType = FrequencyUnitsType.WEEKS;
            else if (0 == string.Compare("Days", _strFrequencyUnits, StringComparison.CurrentCultureIgnoreCase))
                unitsType = FrequencyUnitsType.DAYS;
            _freqUnits = unitsType;
            return (FrequencyUnitsType.F_NONE != _freqUnits);
        }


        /// <summary>
        /// The map must hold every tag that should resolve internally, since a missing tag is
        /// treated as external. Align and stagger are resolved independently, and a kNULLTAG tag
        /// leaves its link untouched.
        /// </summary>
        public  void HookUpActivityIDAlignStagger(Dictionary<int, int> dictTagToActivityID)
        {
            // if the object has an alignment tag, then match it up to the activity ID.
            //  if the tag is not in the dictionary, then it's an external tag
            if (DocumentModel.kNULLTAG != _tagAlign)
            {
                // A found tag sets the link text to the mapped activity ID, written to the field
                // without notification. Example: _tagAlign 57 with the map entry 57→3 gives
                // AlignedWith "3".
                if (dictTagToActivityID.ContainsKey(_tagAlign))
                    _strAlignedWith = dictTagToActivityID[_tagAlign].ToString();
                else
                {
                    // For a tag absent from the map, the link is marked external and its text
                    // cleared, while the tag itself is kept.
                    AlignedExternal = true;
                    _strAlignedWith = "";
                }
            }
            if (DocumentModel.kNULLTAG != _tagStagger)
            {
                if (dictTagToActivityID.ContainsKey(_tagStagger))
                    _strStaggeredWith = dictTagToActivityID[_tagStagger].ToString();
                else
                {
                    StaggeredExternal = true;
                    _strStaggeredWith = "";
                }
            }
        }

        public bool MatchScheduledActivityCodeToObject()
        {
            return false;
        }

        public double LimitDistributionParamToAppDefinedPrecision(double fValue)
        {
            // Default precision is 6. 0 is constant, -1 to 0 leading zeros, -2 to -1 leading zeros, etc.
            int kDefaultPrecision = 6;
            // ToString("0") gives the rounded integer part as text, so its length counts the
            // integer digits, with a minus sign counting as one; a bare "0" counts as no digits.
            string strValue = fValue.ToString("0");
            int nLen = strValue.Length;
            if (strValue == "0")
                nLen = 0;

            // Digits used by the integer part are taken from six decimals. Examples: 123.456789
            // gives "123", so 3 places and 123.457; 0.1234567 gives 6 places and 0.123457;
            // 1234567.8 clamps to 0 places and 1234568; -12.3 gives "-12", so 3 places.
            int nDecimalPlaces = Math.Max(kDefaultPrecision - nLen, 0);

            return Math.Round(fValue, Math.Min(nDecimalPlaces, kDefaultPrecision));
        }

        protected void ConvertRepairDistributionParametersToDisplay()
        {
           // Rewrites the stored parameters in place only when the document's display flag is on
           // and the type is lognormal; other types are left unchanged.
           double fParam1 = _fRepairParam1;
            double fParam2 = _fRepairParam2;

            if (Document.CalcDisplayRepLogNormal && (RepairType.LOGNORMAL == _repairType))
            {
                // Taking parameter 1 as the lognormal mode exp(mu - sigma²) and parameter 2 as the
                // mean exp(mu + sigma²/2), this solves mu = (2·ln mean + ln mode)/3 and then sigma
                // = sqrt(mu - ln mode). Non-positive inputs make Math.Log return NaN or negative
                // infinity, which carries into both fields.
                _fRepairParam1 = (2 * Math.Log(fParam2) + Math.Log(fParam1)) / 3;
                _fRepairParam2 = Math.Sqrt(_fRepairParam1 - Math.Log(fParam1));
            }
        }

        protected void ConvertRepairDistributionParametersToStandard(ref double fStandardParam1, ref double fStandardParam2, ref double fStandardParam3)
        {
            // The outputs start as the stored parameters, so other types, or a cleared display
            // flag, pass them through unchanged; the fields themselves are never modified.
            fStandardParam1 = _fRepairParam1;
            fStandardParam2 = _fRepairParam2;
            fStandardParam3 = _fRepairParam3;

            if (Document.CalcDisplayRepLogNormal && (RepairType.LOGNORMAL == _repairType))
            {
                // Reverses the display conversion: mu and sigma become the mode exp(mu - sigma²)
                // and the mean exp(mu + sigma²/2). Example: mu 0 and sigma 1 give about 0.368 and
                // 1.649.
                fStandardParam1 = Math.Exp(_fRepairParam1 - Math.Pow(_fRepairParam2, 2));
                fStandardParam2 = Math.Exp(_fRepairParam1 + Math.Pow(_fRepairParam2, 2) / 2);
            }
        }


        public void FactorRepairDistribution(double fFactor)
        {
            // Reads the rounded parameters and lets RepairDistribution scale them by fFactor for
            // the current type. They are then written back through the setters, each of which
            // raises the full repair notification set.
            double fParam1 = RepairParam1;
            double fParam2 = RepairParam2;
            double fParam3 = RepairParam3;
            RepairDistribution.FactorRepairDistribution(_repairType, fFactor, ref fParam1, ref fParam2, ref fParam3);

            RepairParam1 = fParam1;
            RepairParam2 = fParam2;
            RepairParam3 = fParam3;
        }
    }
}
