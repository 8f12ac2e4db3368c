/*
 * Holds one failure mode of an unscheduled element: its mode code and description, capacity losses
 * at failure and repair, a failure and a repair distribution with up to three parameters each, a
 * maintenance profile, and a disabled state that combines with its element's. Property setters
 * ignore unchanged values and raise change notifications for the properties that depend on them.
 * LoadFailureModes builds each mode through the XML constructor, which runs LoadFromXML, and
 * SaveFailureModes gathers the SaveToXML output of each mode under one container element.
 * Distribution parameters are rounded on every read, and paired helpers convert exponential and
 * lognormal parameters between their stored and display forms.
 */
using System;
using System.Xml.Linq;
using Caliburn.Micro;
using Extensions;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Syvenor.DocumentModel.Interfaces;
using Syvenor.DocumentModel.ViewModels;
using Newtonsoft.Json;

namespace Syvenor.DocumentModel
{
    /// <summary>
    /// With OptOut, Json.NET serializes every public field and property unless it is marked to be
    /// ignored, so computed read-only properties such as ModeDescription are written as well.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class FailureMode : HierObject, IFailureMode
    {
        protected string _strHierarchy = "";
        protected string _strSubSystem = "";
        protected string _strElement = "";
        protected string _strElementCategory = "";
        protected string _strElementTagString = "";
        protected int _tagSubSystem;
        protected int _tagElement;
        /// <summary>
        /// Three separate disable flags: the element's own, one inherited from the element's
        /// ancestors, and the mode's own. The effective states are ORs of these, and only the
        /// mode's own flag is written to XML.
        /// </summary>
        protected bool _bElementDirectlyDisabled;
        protected bool _bElementAncestorDisabled;
        protected bool _bFailureModeDirectlyDisabled;

        /// <summary>
        /// A new mode starts with both capacity losses at 100, but LoadFromXML falls back to 0 when
        /// the attribute is absent.
        /// </summary>
        protected double _fCapLossFailure = 100.0;
        protected double _fCapLossRepair = 100.0;
        protected bool _bUseModeDescription = false;
        protected string _strCapLossEqn = "";

        /// <summary>
        /// Element names: the container read by LoadFailureModes and written by SaveFailureModes,
        /// and one child element per mode.
        /// </summary>
        public const string kstrElementFailureModes = "FailureModes";
        public const string kstrElementFailureMode = "Unsched.FailureMode";

        /// <summary>
        /// Attribute names shared by LoadFromXML and SaveToXML, so renaming one changes both
        /// reading and writing of the file format.
        /// </summary>
        public const string kstrAttributeSource = "Source";
        public const string kstrAttributeMode = "FailMode";
        public const string kstrAttributeDescriptionMode = "DescriptionMode";
        public const string kstrAttributeCapLossFail = "CapLossAtFailure";
        public const string kstrAttributeCapLossRepair = "CapLossAtRepair";
        public const string kstrAttributeCapLossEquation = "CapLossEquation";
        public const string kstrAttributeUseCapLossEquation = "UseCapLossEquation";
        public const string kstrAttributeMaintenanceProfileTag = "Maintenance";
        public const string kstrAttributeFailureType = "FailureType";
        public const string kstrAttributeFailureParam1 = "FailureParam1";
        public const string kstrAttributeFailureParam2 = "FailureParam2";
        public const string kstrAttributeFailureParam3 = "FailureParam3";
        public const string kstrAttributeRepairType = "RepairType";
        public const string kstrAttributeRepairParam1 = "RepairParam1";
        public const string kstrAttributeRepairParam2 = "RepairParam2";
        public const string kstrAttributeRepairParam3 = "RepairParam3";

        protected string _strMode = "";
        /// <summary>
        /// Overwritten with the current mode each time the Mode setter runs, even when the new
        /// value equals the current one.
        /// </summary>
        protected string _strOldModeCode = "";
        protected string _strSource = "";
        protected string _strFailureType = "";
        protected int _nNumFailureParams;
        protected double _fFailureParam1;
        protected double _fFailureParam2;
        protected double _fFailureParam3;
        protected FailureType _failureType = FailureType.eExponential;
        protected string _strFailureParam1CDF = "";
        protected int _tagFailureCDFTable;
        protected string _strRepairType = "";
        protected int _nNumRepairParams;
        protected double _fRepairParam1;
        protected double _fRepairParam2;
        protected double _fRepairParam3;
        protected RepairType _repairType = RepairType.eConstant;
        protected string _strRepairParam1CDF = "";
        protected int _tagRepairCDFTable;
        protected int _tagMaintenanceProfile;
        protected string _strMaintenanceProfile = "";
        /// <summary>
        /// Receives the previous profile name only when MaintenanceProfileString actually changes.
        /// </summary>
        protected string _strOldMaintenanceProfile = "";
        protected IMaintenanceProfile _maintenanceProfile;
        protected bool _bPassiveUnitDescendent;
        protected string _strRowError = "";
        protected bool _bSuspendParentElementUpdates;
        protected ErrorState _errorState;

        public enum ErrorState
        {
            eNoError,
            eWarning,
            eError
        };

        /// <summary>
        /// Null when there is no parent or the parent is not an IUnscheduledElement; Element,
        /// Category and TagString then return empty strings.
        /// </summary>
        public IUnscheduledElement ParentElement
        {
            get { return _parent as IUnscheduledElement; }
        }

        public string Element
        {
            get { return (ParentElement == null) ? "" : ParentElement.DescriptionOrType; }
        }
        public string Category
        {
            get { return (ParentElement == null) ? "" : ParentElement.Category; }
        }
        public string TagString
        {
            get { return (ParentElement == null) ? "" : ParentElement.TagString; }
        }
        public bool ElementDirectlyDisabled
        {
            get { return _bElementDirectlyDisabled; }
            set
            {
                // Only a real change notifies; the element-effective and mode-level properties are
                // announced too because they read this flag.
                if (value != ElementDirectlyDisabled)
                {
                    _bElementDirectlyDisabled = value;
                    NotifyOfPropertyChange(() => ElementDirectlyDisabled);
                    NotifyOfPropertyChange(() => ElementEffectivelyDisabled);
                    NotifyOfPropertyChange(() => FailureModeAncestorEnabled);
                    NotifyOfPropertyChange(() => FailureModeEffectivelyDisabled);
                }
            }
        }
        public bool ElementAncestorEnabled
        {
            get { return !_bElementAncestorDisabled; }
        }
        public bool ElementEffectivelyDisabled
        {
            get { return _bElementDirectlyDisabled || _bElementAncestorDisabled; }
            set
            {
                // The direct flag is left alone while an ancestor disables the element, because
                // the effective state would stay true either way.
                if (!_bElementAncestorDisabled && (value != _bElementDirectlyDisabled))
                {
                    _bElementDirectlyDisabled = value;
                    NotifyOfPropertyChange(() => ElementDirectlyDisabled);
                    NotifyOfPropertyChange(() => ElementEffectivelyDisabled);
                    NotifyOfPropertyChange(() => ElementAncestorEnabled);
                    NotifyOfPropertyChange(() => FailureModeAncestorEnabled);
                    NotifyOfPropertyChange(() => FailureModeEffectivelyDisabled);
                }
            }
        }
        public bool FailureModeAncestorEnabled
        {
            // True only when neither the element nor its ancestors are disabled, which is also the
            // condition under which the mode's own flag can be edited.
            get { return !_bElementDirectlyDisabled && !_bElementAncestorDisabled; }
        }
        public bool FailureModeEffectivelyDisabled
        {
            get { return _bFailureModeDirectlyDisabled || _bElementDirectlyDisabled || _bElementAncestorDisabled; }
            set
            {
                // The edit is dropped while the element or an ancestor is disabled, so the mode's
                // own flag keeps its last value and takes effect again once the element is
                // enabled. Example: with the element disabled, setting false does nothing and the
                // getter still returns true.
                if (!_bElementDirectlyDisabled && !_bElementAncestorDisabled && value != _bFailureModeDirectlyDisabled)
                {
                    _bFailureModeDirectlyDisabled = value;
                    NotifyOfPropertyChange(() => FailureModeEffectivelyDisabled);
                }
            }
        }

        public override string Description
        {
            // When the flag is set, the text comes from the mode code table on every read, so a
            // change of Mode changes the description without touching _strDescription.
            get { return _bUseModeDescription ? ModeDescription : _strDescription; }

            set
            {
                if (value == null) value = "";
                // Compared with the current Description, which may be the mode text, so setting
                // the text already shown does nothing.
                if (value != Description)
                {
                    _strDescription = value;

                    // Entering text that exactly matches the mode's description switches back to
                    // following the mode; any other text turns that link off.
                    _bUseModeDescription = string.Compare(_strDescription, ModeDescription) == 0;
                    NotifyOfPropertyChange(() => Description);
                }
            }
        }
        public string DescriptionIncludingElement
        {
            get { return GetDescriptionIncludingElement(); }
        }

        public bool HasCapLossEqn
        {
            // True for any non-empty equation string; the setter does nothing.
            get { return _strCapLossEqn.Length > 0; }
            set { }
        }
        public double CapLossFailure
        {
            get { return _fCapLossFailure; }
            set
            {
                if (value != CapLossFailure)
                {
                    _fCapLossFailure = value;
                    NotifyOfPropertyChange(() => CapLossFailure);
                }
            }
        }
        public double CapLossRepair
        {
            get { return _fCapLossRepair; }
            set
            {
                if (value != CapLossRepair)
                {
                    _fCapLossRepair = value;
                    NotifyOfPropertyChange(() => CapLossRepair);
                }
            }
        }
        public string CapLossEqn
        {
            get { return _strCapLossEqn; }
            set
            {
                if (value == null) value = "";
                if (value != CapLossEqn)
                {
                    _strCapLossEqn = value;
                    // HasCapLossEqn and both capacity losses are announced with the equation, so
                    // anything that reads them together refreshes at once.
                    NotifyOfPropertyChange(() => CapLossEqn);
                    NotifyOfPropertyChange(() => HasCapLossEqn);
                    NotifyOfPropertyChange(() => CapLossFailure);
                    NotifyOfPropertyChange(() => CapLossRepair);
                }
            }
        }
        public bool UseModeDescription
        {
            get { return _bUseModeDescription; }
            set
            {
                if (value != UseModeDescription)
                {
                    _bUseModeDescription = value;
                    NotifyOfPropertyChange(() => UseModeDescription);
                }
            }
        }
        public string ModeDescription
        {
            // Looked up in the document's failure mode code table on every read, with an empty
            // Mode passed as it is.
            get { return Document.FailureModeCodes.GetModeDescription(Mode); }
        }
        public string Mode
        {
            get { return _strMode; }
            set
            {
                if (value == null)
                {
                    value = "";
                }

                // The previous code is recorded before the equality check.
                _strOldModeCode = _strMode;

                if (value != Mode)
                {
                    _strMode = value;
                    NotifyOfPropertyChange(() => Mode);

                    // Description is announced as well because, with UseModeDescription set, it
                    // follows ModeDescription.
                    NotifyOfPropertyChange(() => ModeDescription);
                    NotifyOfPropertyChange(() => Description);
                }
            }
        }
        public string Source
        {
            get { return _strSource; }
            set
            {
                if (value == null) value = "";
                if (value != Source)
                {
                    _strSource = value;
                    NotifyOfPropertyChange(() => Source);
                }
            }
        }

        /// <summary>
        /// Called by each failure parameter setter; it re-announces the parameter labels, the
        /// required flags, all three values and the CDF flag together.
        /// </summary>
        public void OnPropertyChangedAllFailureDistProps()
        {
            NotifyOfPropertyChange(() => FailureParam1Type);
            NotifyOfPropertyChange(() => NoFailureParam1Required);
            NotifyOfPropertyChange(() => FailureParam2Type);
            NotifyOfPropertyChange(() => NoFailureParam2Required);
            NotifyOfPropertyChange(() => FailureParam3Type);
            NotifyOfPropertyChange(() => NoFailureParam3Required);

            NotifyOfPropertyChange(() => FailureParam1);
            NotifyOfPropertyChange(() => FailureParam2);
            NotifyOfPropertyChange(() => FailureParam3);
            NotifyOfPropertyChange(() => FailureDistTypeIsCDF);
        }
        public FailureType FailDistType
        {
            get { return _failureType; }
            // Changing the type raises no notification; the label and CDF properties are only
            // re-announced when a parameter setter later changes a value.
            set { _failureType = value; }
        }
        public int FailureTypeInt
        {
            get { return (int)_failureType; }
            // Integer view of the same field, converted by a plain cast in both directions.
            set { _failureType = (FailureType)value; }
        }
        public string FailureTypeString
        {
            get { return FailureDistribution.GetFailureTypeText(_failureType); }
        }

        public string FailureParam1Type
        {
            // The label for each parameter comes from FailureDistribution for the document and the
            // current type.
            get { return FailureDistribution.GetFailureParam1Type(Document, _failureType); }
        }
        public bool NoFailureParam1Required
        {
            // With a parameter count of 1, parameter 1 is required while parameters 2 and 3 report
            // not required; a count of 3 makes all three required.
            get { return (_nNumFailureParams == 0); }
        }

        public string FailureParam2Type
        {
            get { return FailureDistribution.GetFailureParam2Type(Document, _failureType); }
        }
        public bool NoFailureParam2Required
        {
            get { return (_nNumFailureParams < 2); }
        }

        public string FailureParam3Type
        {
            get { return FailureDistribution.GetFailureParam3Type(Document, _failureType); }
        }
        public bool NoFailureParam3Required
        {
            get { return (_nNumFailureParams < 3); }
        }
        public bool FailureDistTypeIsCDF
        {
            get { return FailureType.eCDF == _failureType; }
        }

        public double FailureParam1
        {
            get
            {
                // Reads are rounded by LimitDistributionParamToAppDefinedPrecision, while
                // _fFailureParam1 keeps its full precision.
                return LimitDistributionParamToAppDefinedPrecision(_fFailureParam1);
            }

            set
            {
                // The new value is compared with the rounded reading. Example: with 1.0000001
                // stored the getter returns 1, so setting 1 is ignored and 1.0000001 stays stored.
                if (value != FailureParam1)
                {
                    _fFailureParam1 = value;
                    OnPropertyChangedAllFailureDistProps();
                }
            }
        }
        public double FailureParam2
        {
            get { return LimitDistributionParamToAppDefinedPrecision(_fFailureParam2); }

            set
            {
                if (value != FailureParam2)
                {
                    _fFailureParam2 = value;
                    OnPropertyChangedAllFailureDistProps();
                }
            }
        }
        public double FailureParam3
        {
            get { return LimitDistributionParamToAppDefinedPrecision(_fFailureParam3); }

            set
            {
                if (value != FailureParam3)
                {
                    _fFailureParam3 = value;
                    OnPropertyChangedAllFailureDistProps();
                }
            }
        }

        /// <summary>
        /// Repair counterpart of OnPropertyChangedAllFailureDistProps, called by each repair
        /// parameter setter.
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
            NotifyOfPropertyChange(() => RepairDistTypeIsCDF);
        }
        public bool HasSeasonalRepair
        {
            // Compared through the integer view of the repair type.
            get { return (int)RepairType.eSeasonal == RepairTypeInt; }
        }
        public RepairType RepDistType
        {
            get { return _repairType; }
            // Like FailDistType, changing the repair type raises no notification.
            set { _repairType = value; }
        }
        public int RepairTypeInt
        {
            get { return (int)_repairType; }
            set { _repairType = (RepairType)value; }
        }
        public string RepairTypeString
        {
            get { return RepairDistribution.GetRepairTypeText(_repairType); }
        }

        public string RepairParam1Type
        {
            get { return GetRepairParam1Type(Document, _repairType); }
        }
        public bool NoRepairParam1Required
        {
            // For a non-negative count, < 1 gives the same result as the == 0 test used for
            // failure parameters.
            get { return (_nNumRepairParams < 1); }
        }

        public string RepairParam2Type
        {
            get { return GetRepairParam2Type(Document, _repairType); }
        }
        public bool NoRepairParam2Required
        {
            get { return (_nNumRepairParams < 2); }
        }

        public string RepairParam3Type
        {
            get { return GetRepairParam3Type(Document, _repairType); }
        }
        public bool NoRepairParam3Required
        {
            get { return (_nNumRepairParams < 3); }
        }
        public bool RepairDistTypeIsCDF
        {
            get { return RepairType.eCDF == _repairType; }
        }

        public double RepairParam1
        {
            // Repair parameters are rounded on read the same way as failure parameters, and their
            // setters compare against the rounded value.
            get { return LimitDistributionParamToAppDefinedPrecision(_fRepairParam1); }

            set
            {
                if (value != RepairParam1)
                {
                    _fRepairParam1 = value;
                    OnPropertyChangedAllRepairDistProps();
                }
            }
        }
        public double RepairParam2
        {
            get { return LimitDistributionParamToAppDefinedPrecision(_fRepairParam2); }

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
            get { return LimitDistributionParamToAppDefinedPrecision(_fRepairParam3); }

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
            get { return _strMaintenanceProfile; }
            set
            {
                if (value == null) value = "";
                if (value != MaintenanceProfileString)
                {
                    // The profile object and tag are resolved from the new name; only
                    // MaintenanceProfileProp is announced, not MaintenanceProfileString itself.
                    _strOldMaintenanceProfile = _strMaintenanceProfile;
                    _strMaintenanceProfile = value;
                    MatchMaintenanceProfileToObject();
                    NotifyOfPropertyChange(() => MaintenanceProfileProp);
                }
            }
        }
        public int MaintenanceProfileTag
        {
            get { return _tagMaintenanceProfile; }
            // Setting the tag resolves neither the profile object nor its name; LoadFromXML sets
            // only this tag.
            set { _tagMaintenanceProfile = value; }
        }
        public IMaintenanceProfile MaintenanceProfileProp
        {
            get { return _maintenanceProfile; }
            set
            {
                // Compared by reference, as the operands are interface types; the tag and the name
                // string are not updated here.
                if (value != MaintenanceProfileProp)
                {
                    _maintenanceProfile = value;
                    NotifyOfPropertyChange(() => MaintenanceProfileProp);
                }
            }
        }

        public bool PassiveUnitDescendent
        {
            get { return _bPassiveUnitDescendent; }
        }


        /// <summary>
        /// Builds its own DocumentModel from a null argument, so a mode made this way is not
        /// attached to any existing document.
        /// </summary>
        public FailureMode()
            : base(new DocumentModel(null))
        {
        }
        public FailureMode(IDocumentModel doc) : base (doc)
        {
        }
        public FailureMode(IDocumentModel doc, XElement xmlElement) : base(doc)
        {
            // Values are loaded through the public setters, so loading raises the same change
            // notifications as editing.
            LoadFromXML(xmlElement);
        }

        private string GetDescriptionIncludingElement()
        {
            // Empty when there is no parent, otherwise "parent (mode)", for example "Pump A (Seal
            // leak)"; it uses Parent.Description rather than the element's DescriptionOrType.
            string strDescription = "";
            if (Parent != null) strDescription = string.Format("{0} ({1})", Parent.Description, Description);
            return strDescription;
        }

        public static ObservableCollection<IFailureMode> LoadFailureModes(IDocumentModel doc, XElement xmlDocument)
        {
            ObservableCollection<IFailureMode> failureModes = new ObservableCollection<IFailureMode>();

            // Takes the first FailureModes element anywhere under the document; when there is
            // none, the returned collection is empty.
            XElement xmlUnscheduled = xmlDocument.Descendants(kstrElementFailureModes).FirstOrDefault();
            if (xmlUnscheduled != null)
            {
                // Descendants finds mode elements at any depth under the container, and ToList
                // takes a snapshot before the modes are built.
                foreach (XElement xmlElement in xmlUnscheduled.Descendants(kstrElementFailureMode).ToList())
                {
                    IFailureMode failureMode = new FailureMode(doc, xmlElement);
                    failureModes.Add(failureMode);
                }
            }

            return failureModes;
        }
        public static XElement SaveFailureModes(ObservableCollection<IFailureMode> FailureModes)
        {
            // Modes are written in collection order, each from its own SaveToXML.
            XElement xmlFailureModes  = new XElement(kstrElementFailureModes);
            foreach (IFailureMode failModeForElement in FailureModes)
            {
                xmlFailureModes.Add(failModeForElement.SaveToXML());
            }

            return xmlFailureModes;
        }

        public override void LoadFromXML(XElement xmlElement)
        {
            // The base class loads its part first, and this method then reads the mode's own
            // attributes.
            base.LoadFromXML(xmlElement);

            Source = xmlElement.GetAttributeStringValue(kstrAttributeSource, true);
            Mode = xmlElement.GetAttributeStringValue(kstrAttributeMode, true);

            // Only the value 1 turns the flag on; a missing attribute or any other value leaves it
            // off.
            UseModeDescription = xmlElement.GetAttributeIntValue(kstrAttributeDescriptionMode, 0) == 1;

            CapLossFailure = xmlElement.GetAttributeDoubleValue(kstrAttributeCapLossFail, 0.0);
            CapLossRepair = xmlElement.GetAttributeDoubleValue(kstrAttributeCapLossRepair, 0.0);
            CapLossEqn = xmlElement.GetAttributeStringValue(kstrAttributeCapLossEquation, true);

            // The type is set before the parameters so the notifications raised by the parameter
            // setters report the labels for the loaded type; a missing attribute gives -1 cast to
            // the enum.
            FailDistType = (FailureType)xmlElement.GetAttributeIntValue(kstrAttributeFailureType, -1);
            FailureParam1 = xmlElement.GetAttributeDoubleValue(kstrAttributeFailureParam1, 0.0);
            FailureParam2 = xmlElement.GetAttributeDoubleValue(kstrAttributeFailureParam2, 0.0);
            FailureParam3 = xmlElement.GetAttributeDoubleValue(kstrAttributeFailureParam3, 0.0);

            RepDistType = (RepairType)xmlElement.GetAttributeIntValue(kstrAttributeRepairType, -1);
            RepairParam1 = xmlElement.GetAttributeDoubleValue(kstrAttributeRepairParam1, 0.0);
            RepairParam2 = xmlElement.GetAttributeDoubleValue(kstrAttributeRepairParam2, 0.0);
            RepairParam3 = xmlElement.GetAttributeDoubleValue(kstrAttributeRepairParam3, 0.0);

            // Only the tag is read; the profile object and name are left as they are.
            MaintenanceProfileTag = xmlElement.GetAttributeIntValue(kstrAttributeMaintenanceProfileTag, 0);

            // This goes through the effective setter, which stores the flag only while the element
            // and its ancestors are enabled. On a freshly built mode both element flags are still
            // false, so the saved value is taken.
            FailureModeEffectivelyDisabled = xmlElement.GetAttributeIntValue(kstrAttributeDisabled, 0) == 1;
        }

        public override XElement SaveToXML()
        {
            XElement xmlElement = new XElement(kstrElementFailureMode);
            // The base class writes its attributes into the same element, which is passed by
            // reference.
            SaveToXML(ref xmlElement);

            xmlElement.Add(new XAttribute(kstrAttributeMode, Mode));
            xmlElement.Add(new XAttribute(kstrAttributeDescriptionMode, UseModeDescription ? 1 : 0));
            xmlElement.Add(new XAttribute(kstrAttributeSource, Source));

            xmlElement.Add(new XAttribute(kstrAttributeCapLossFail, CapLossFailure));
            xmlElement.Add(new XAttribute(kstrAttributeCapLossRepair, CapLossRepair));
            xmlElement.Add(new XAttribute(kstrAttributeCapLossEquation, CapLossEqn));

            xmlElement.Add(new XAttribute(kstrAttributeFailureType, (int)FailDistType));
            // Parameters are written through their getters, so the file holds the rounded values;
            // for example, 0.12345678 is saved as 0.123457.
            xmlElement.Add(new XAttribute(kstrAttributeFailureParam1, FailureParam1));
            xmlElement.Add(new XAttribute(kstrAttributeFailureParam2, FailureParam2));
            xmlElement.Add(new XAttribute(kstrAttributeFailureParam3, FailureParam3));

            xmlElement.Add(new XAttribute(kstrAttributeRepairType, (int)RepDistType));
            xmlElement.Add(new XAttribute(kstrAttributeRepairParam1, RepairParam1));
            xmlElement.Add(new XAttribute(kstrAttributeRepairParam2, RepairParam2));
            xmlElement.Add(new XAttribute(kstrAttributeRepairParam3, RepairParam3));

            xmlElement.Add(new XAttribute(kstrAttributeMaintenanceProfileTag, MaintenanceProfileTag));

            // The mode's own flag is saved, not the effective state, so a mode of a disabled
            // element is enabled again once its element is.
            xmlElement.Add(new XAttribute(kstrAttributeDisabled, _bFailureModeDirectlyDisabled ? 1 : 0));

            return xmlElement;
        }

        /// <summary>
        /// Each call fills all three labels and returns only one, so a full refresh asks
        /// RepairDistribution three times.
        /// </summary>
        public static string GetRepairParam1Type(IDocumentModel model, RepairType RepairType)
        {
            string strParam1 = "";
            string strParam2 = "";
            string strParam3 = "";
            RepairDistribution.GetRepairParamTypes(model, RepairType, ref strParam1, ref strParam2, ref strParam3);
            return strParam1;
        }
        public static string GetRepairParam2Type(IDocumentModel model, RepairType RepairType)
        {
            string strParam1 = "";
            string strParam2 = "";
            string strParam3 = "";
            RepairDistribution.GetRepairParamTypes(model, RepairType, ref strParam1, ref strParam2, ref strParam3);
            return strParam2;
        }
        public static string GetRepairParam3Type(IDocumentModel model, RepairType RepairType)
        {
            string strParam1 = "";
            string strParam2 = "";
            string strParam3 = "";
            RepairDistribution.GetRepairParamTypes(model, RepairType, ref strParam1, ref strParam2, ref strParam3);
            return strParam3;
        }
        public bool MatchMaintenanceProfileToObject()
        {
            // The first profile whose Description exactly equals the stored name wins; the
            // comparison is case-sensitive, and duplicates after the first are never reached.
            _maintenanceProfile = Document.MaintenanceProfiles.FirstOrDefault(p => p.Description.Equals(_strMaintenanceProfile));
            // With no match the tag becomes kNULLTAG and the method returns false.
            _tagMaintenanceProfile = (_maintenanceProfile != null) ? _maintenanceProfile.Tag : DocumentModel.kNULLTAG;

            return (_tagMaintenanceProfile != DocumentModel.kNULLTAG);
        }
        /// <summary>
        /// Rounds to about six characters of digits. Example: 123.4567 has 3 integer digits, which
        /// leaves 3 decimals and gives 123.457, while 0.1234567 keeps 6 decimals and gives
        /// 0.123457.
        /// </summary>
        public double LimitDistributionParamToAppDefinedPrecision(double fValue)
        {
            int nMaxValueChars = 6;
            // The "0" format rounds to a whole number, so 999.6 gives "1000" and counts as 4
            // digits; a minus sign also counts as a character.
            string strValue = fValue.ToString("0");    //This removes the trailing decimals
            int nIntegerDigits = strValue.Length;
            // A value that rounds to "0" counts as having no integer digits, so values below 0.5
            // in size keep all six decimals.
            if (strValue == "0")
            {
                nIntegerDigits = 0;
            }

            // The floor at 0 makes large values round to whole numbers: 1234567.8 gives "1234568",
            // which is 7 characters, so 0 places are kept and the result is 1234568.
            int nDecimalPlaces = Math.Max(nMaxValueChars - nIntegerDigits, 0);
            return Math.Round(fValue, Math.Min(nDecimalPlaces, nMaxValueChars));
        }
        protected void ConvertFailureDistributionParametersToDisplay()
        {
            double fDistParam1 = _fFailureParam1;

            // The stored parameter is rewritten in place to its display form only when the
            // document flag is set, the type is exponential and the value is nonzero, which avoids
            // division by zero. Example: 500 with a unit factor of 1 becomes 2000. Applying the
            // same formula to the result gives back the original value.
            if (Document.CalcDisplayFailExponential && FailureType.eExponential == _failureType && fDistParam1 != 0.0)
            {
                _fFailureParam1 = 1000000.0 / (fDistParam1 * Document.CalcDisplayFailHoursInFalDatUnit);
            }
        }
        protected void ConvertFailureDistributionParametersToStandard(ref double fStandardParam1, ref double fStandardParam2, ref double fStandardParam3)
        {
            fStandardParam1 = _fFailureParam1;
            fStandardParam2 = _fFailureParam2;
            fStandardParam3 = _fFailureParam3;

            // The same formula as the display conversion, which undoes itself, but the result goes
            // to the ref outputs and leaves the fields as they are; parameters 2 and 3 are copied
            // unchanged.
            if (Document.CalcDisplayFailExponential && FailureType.eExponential == _failureType && _fFailureParam1 != 0.0)
            {
                fStandardParam1 = 1000000.0 / (_fFailureParam1 * Document.CalcDisplayFailHoursInFalDatUnit);
            }
        }

        protected void ConvertRepairDistributionParametersToDisplay()
        {
            double fDistParam1 = _fRepairParam1;
            double fDistParam2 = _fRepairParam2;

            // Rewrites the first two repair parameters in place. The square root's argument works
            // out to two thirds of (ln p2 − ln p1), so both values must be positive and p2 must be
            // at least p1, otherwise the result is NaN. Example: p1 = 1 and p2 = e³ give 2 and √2.
            if (Document.CalcDisplayRepLogNormal && RepairType.eLogNormal == _repairType)
            {
                _fRepairParam1 = (2.0 * Math.Log(fDistParam2) + Math.Log(fDistParam1)) / 3.0;
                _fRepairParam2 = Math.Sqrt(_fRepairParam1 - Math.Log(fDistParam1));
            }
        }

        protected void ConvertRepairDistributionParametersToStandard(ref double fStandardParam1, ref double fStandardParam2, ref double fStandardParam3)
        {
            fStandardParam1 = _fRepairParam1;
            fStandardParam2 = _fRepairParam2;
            fStandardParam3 = _fRepairParam3;

            if (Document.CalcDisplayRepLogNormal && RepairType.eLogNormal == _repairType)
            {
                // exp(μ − σ²) and exp(μ + σ²/2) are the mode and the mean of a lognormal
                // distribution, which undoes the display conversion: 2 and √2 give back 1 and e³.
                // Parameter 3 passes through unchanged.
                fStandardParam1 = Math.Exp(_fRepairParam1 - Math.Pow(_fRepairParam2, 2.0));
                fStandardParam2 = Math.Exp(_fRepairParam1 + Math.Pow(_fRepairParam2, 2.0) / 2.0);
            }
        }

        public void FactorFailureDistribution(double fFactor)
        {
            // Starts from the rounded values; the helper rewrites them through the refs, and each
            // setter below raises the full set of failure notifications whenever its value
            // changes.
            double fValue1 = FailureParam1;
            double fValue2 = FailureParam2;
            double fValue3 = FailureParam3;

            Syvenor.DocumentModel.ViewModels.FailureDistribution.FactorFailureDistribution(_failureType, fFactor, ref fValue1, ref fValue2, ref fValue3);

            FailureParam1 = fValue1;
            FailureParam2 = fValue2;
            FailureParam3 = fValue3;
        }

        public void FactorRepairDistribution(double fFactor)
        {
            // Repair counterpart: it starts from the rounded repair values and writes the results
            // back through the repair setters.
            double fValue1 = RepairParam1;
            double fValue2 = RepairParam2;
            double fValue3 = RepairParam3;

            Syvenor.DocumentModel.ViewModels.RepairDistribution.FactorRepairDistribution(_repairType, fFactor, ref fValue1, ref fValue2, ref fValue3);

            RepairParam1 = fValue1;
            RepairParam2 = fValue2;
            RepairParam3 = fValue3;
        }
    }
}
