/*
 * Keeps one simulation project in an observable model that can be loaded from and saved to XML.
 * LoadFromXML parses the text and writes the scalar settings straight into backing fields. It then
 * creates a new tag-to-item dictionary, also installed on TaggedObject, and has each item type's
 * static loader fill its collection. Last, it links items into a parent/child tree by tag.
 * SaveToXML works the other way: each type's static saver returns one element, and those elements
 * are nested under a single Document element. Static helpers give display labels for hierarchy and
 * node types, and add a Categories element to XML text that has none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Caliburn.Micro;
using System.IO;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Extensions;
using Syvenor.DocumentModel.Interfaces;
using DocumentModel.Interfaces.Enums;


namespace Syvenor.DocumentModel
{

	/// <summary>
	/// Setters raise change notifications through PropertyChangedBase. LoadFromXML writes scalar
	/// settings to backing fields directly, so those values change silently. Collections and the
	/// hierarchy root are assigned through their properties during a load, so they do notify.
	/// Exported to MEF as IDocumentModel, a new instance per import.
	/// </summary>
	[Export(typeof(IDocumentModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class DocumentModel:  PropertyChangedBase, IDocumentModel
	{
		/// <summary>
		/// Holds the schema number read by the last LoadFromXML, which passes the original schema
		/// number to the attribute reader as its second argument. DocumentSchemaNumber is the only
		/// way to read it, and it is read-only.
		/// </summary>
		protected int _documentSchemaNumber = kDocumentXMLVersionOriginal;

		#region Constants

		/// <summary>
		/// Schema numbers in rising order; kDocumentXMLVersion equals the project-details number,
		/// the highest listed here.
		/// </summary>
		private const int kDocumentXMLVersion = 3;
		private const int kDocumentXMLVersionOriginal = 1;
		private const int kDocumentXMLVersionCapitalExpenditure = 2;
        private const int kDocumentXMLVersionProjectDetails = 3;

		public const int kNULLTAG = 0;

		/// <summary>
		/// Result file extensions, stored without the leading dot. The extensions that
		/// GetIsUpstreamModel compares against include the dot.
		/// </summary>
		public const string UpstreamResultsExtension = "dmsd";
		public const string DownstreamResultsExtension = "dtrd";

		#endregion XMLConstants

		#region XML Elements and Attributes Constants

		public const string kstrElementDocument = "Document";
		public const string kstrAttributeDocSchemaVersion = "Version";
		public const string kstrAttributeComplexAttribFolder = "_ComplexAttribFolder";

		public const string kstrAttributeSystemStartYear = "SystemStartYear";
		public const string kstrAttributeSystemStartMonth = "SystemStartMonth";
		public const string kstrAttributeSystemStartDay = "SystemStartDay";
		public const string kstrAttributeSystemLife = "SystemLife";
		public const string kstrAttributeNumCycles = "NumCycles";
		public const string kstrAttributeContractRecoveryPeriod = "ContractRecoveryPeriod";

		public const string kstrAttributeAppFamily = "AppFamily";

		public const string kstrAttributeFailureDataUnits = "FailureDataUnits";
		public const string kstrAttributeRepairDataUnits = "RepairDataUnits";

		public const string kstrAttributeCalcDisplayFailHoursInFaldatUnit = "CalcDisplayFailHoursInFalDatUnit";
		public const string kstrAttributeCalcDisplayFailExponential = "CalcDisplayFailExponential";
		public const string kstrAttributeCalcDisplayRepLogNormal = "CalcDisplayRepLogNormal";

		public const string kstrAttributeCurrency = "Currency";
		public const string kstrAttributeCurrencyMultiplier = "CurrencyMult";

		public const string kstrElementHierarchy = "Hierarchy";
		public const string kstrElementHierarchyItem = "Item";

		/// <summary>
		/// RetrofitMissingNodes looks for this name as plain text anywhere in the XML string, not
		/// only as an element name.
		/// </summary>
		public const string kstrElementCategories = "Categories";
		public const string kstrElementCategory = "Category";
		public const string kstrAttributeTag = "Tag";
		public const string kstrAttributeParentTag = "ParentTag";
		public const string kstrAttributeTypeID = "TypeID";
		public const string kstrAttributeDescription = "Desc";
		#endregion

		#region Fields

		/// <summary>
		/// LoadHierarchy assigns this to the last hierarchy item whose type is kNode. If no such
		/// item is read, the previous value stays.
		/// </summary>
		protected IHierObject	_hierarchyRoot;
		public IHierObject HierarchyRoot
		{
			get { return _hierarchyRoot; }
			set
			{
				_hierarchyRoot = value;
				NotifyOfPropertyChange(()=>HierarchyRoot);
			}
		}

		private int _nSystemStartYear;
		public int SystemStartYear
		{
			get { return _nSystemStartYear; }
			set
			{
				_nSystemStartYear = value;
				NotifyOfPropertyChange(()=>SystemStartYear);
			}
		}

		/// <summary>
		/// LoadFromXML builds this date from the start-year field plus the month and day
		/// attributes. Setting SystemStartYear or SystemStartDate later does not update the other.
		/// </summary>
		private DateTime _dtSystemStartDate;
		public DateTime SystemStartDate
		{
			get { return _dtSystemStartDate; }
			set
			{
				_dtSystemStartDate = value;
				NotifyOfPropertyChange(()=>SystemStartDate);
			}
		}

		private int _nNumCycles;
		public int NumCycles
		{
			get { return _nNumCycles; }
			set
			{
				_nNumCycles = value;
				NotifyOfPropertyChange(()=>NumCycles);
			}
		}

		private float _fSystemLife;
		public float SystemLife
		{
			get { return _fSystemLife; }
			set
			{
				_fSystemLife = value;
				NotifyOfPropertyChange(()=>SystemLife);
			}
		}

		private string _strFailureDataUnits = "";
		public string FailureDataUnits
		{
			get { return _strFailureDataUnits; }
			set
			{
				_strFailureDataUnits = value;
				NotifyOfPropertyChange(()=>FailureDataUnits);
			}
		}

		private string _strRepairDataUnits = "";
		public string RepairDataUnits
		{
			get { return _strRepairDataUnits; }
			set
			{
				_strRepairDataUnits = value;
				NotifyOfPropertyChange(()=>RepairDataUnits);
			}
		}

		private string _strCurrency = "";
		public string Currency
		{
			get { return _strCurrency; }
			set
			{
				_strCurrency = value;
				NotifyOfPropertyChange(()=>Currency);
			}
		}

		private float _fCurrencyMultiplier;
		public float CurrencyMultiplier
		{
			get { return _fCurrencyMultiplier; }
			set
			{
				_fCurrencyMultiplier = value;
				NotifyOfPropertyChange(()=>CurrencyMultiplier);
			}
		}

		/// <summary>
		/// Built on every read, and Currency or CurrencyMultiplier raise no notification for it.
		/// For example, Currency "USD" with multiplier 1000 gives "USD (x1000)", and 1.25 gives
		/// "USD (x1.25)". The "0.##" format drops zero decimals and uses the current culture's
		/// decimal separator.
		/// </summary>
		public string CurrencyUnits
		{
			get { return string.Format("{0} (x{1})", Currency, CurrencyMultiplier.ToString("0.##")); }
		}

		private int _nContractRecoveryPeriod;
		public int ContractRecoveryPeriod
		{
			get { return _nContractRecoveryPeriod; }
			set
			{
				_nContractRecoveryPeriod = value;
				NotifyOfPropertyChange(()=>ContractRecoveryPeriod);
			}
		}

		private bool _bCalcDisplayFailExponential;
		public bool CalcDisplayFailExponential
		{
			get { return _bCalcDisplayFailExponential; }
			set
			{
				_bCalcDisplayFailExponential = value;
				NotifyOfPropertyChange(()=>CalcDisplayFailExponential);
			}
		}

		/// <summary>
		/// Unlike the other settings, this setter raises no change notification, so bound views are
		/// not told when it changes.
		/// </summary>
		private double _fCalcDisplayFailHoursInFalDatUnit;
		public double CalcDisplayFailHoursInFalDatUnit
		{
			get { return _fCalcDisplayFailHoursInFalDatUnit; }
			set { _fCalcDisplayFailHoursInFalDatUnit = value; }
		}

		private bool _bCalcDisplayRepLogNormal;
		public bool CalcDisplayRepLogNormal
		{
			get { return _bCalcDisplayRepLogNormal; }
			set
			{
				_bCalcDisplayRepLogNormal = value;
				NotifyOfPropertyChange(()=>CalcDisplayRepLogNormal);
			}
		}

		
		/// <summary>
		/// Maps each tag to its loaded item. LoadFromXML replaces it with a new dictionary and
		/// points the static TaggedObject.TagToItemDictionary at the same instance. Because that
		/// reference is static, every DocumentModel shares it, and the most recent load decides
		/// which dictionary TaggedObject sees.
		/// </summary>
		private Dictionary<int, TaggedObject> _dictTagToItem;
		public Dictionary<int, TaggedObject> TagToItemDictionary
		{
			get { return _dictTagToItem; }
			set
			{
				_dictTagToItem = value;
				NotifyOfPropertyChange(()=>TagToItemDictionary);
			}
		}
		
		/// <summary>
		/// Filled by LoadCategoryStrings from the text of each Category element, in document order,
		/// with duplicates kept.
		/// </summary>
		private ObservableCollection<string> _categories;
		public ObservableCollection<string> Categories
		{
			get { return _categories; }
			set
			{
				_categories = value;
				NotifyOfPropertyChange(()=>Categories);
			}
		}
		
		/// <summary>
		/// May be null. SaveToXML reads it with ?., and LINQ to XML skips null content, so a
		/// missing value simply leaves its element out.
		/// </summary>
		private ICapitalExpenditure _capitalExpenditure;
		public ICapitalExpenditure CapitalExpenditureData
		{
			get { return _capitalExpenditure; }
			set
			{
				_capitalExpenditure = value;
				NotifyOfPropertyChange(()=>CapitalExpenditureData);
			}
		}
		
		private IProjectDetails _projectDetails;
		public IProjectDetails ProjectDetailsData
		{
			get { return _projectDetails; }
			set
			{
				_projectDetails = value;
				NotifyOfPropertyChange(()=>ProjectDetailsData);
			}
		}
		
		private ObservableCollection<INode> _nodes;
		public ObservableCollection<INode> Nodes
		{
			get { return _nodes; }
			set
			{
				_nodes = value;
				NotifyOfPropertyChange(()=>Nodes);
			}
		}

		private ObservableCollection<IBranch> _branches;
		public ObservableCollection<IBranch> Branches
		{
			get { return _branches; }
			set
			{
				_branches = value;
				NotifyOfPropertyChange(() => Branches);
			}
		}

		private ObservableCollection<IFailureMode> _failureModes;
		public ObservableCollection<IFailureMode> FailureModes
		{
			get { return _failureModes; }
			set
			{
				_failureModes = value;
				NotifyOfPropertyChange(()=>FailureModes);
			}
		}
		
		
		private ObservableCollection<IUnscheduledElement> _unscheduledElements;
		public ObservableCollection<IUnscheduledElement> UnscheduledElements
		{
			get { return _unscheduledElements; }
			set
			{
				_unscheduledElements = value;
				NotifyOfPropertyChange(()=>UnscheduledElements);
			}
		}
		
		
		private ObservableCollection<IScheduledActivity> _scheduledActivities;
		public ObservableCollection<IScheduledActivity> ScheduledActivities
		{
			get { return _scheduledActivities; }
			set
			{
				_scheduledActivities = value;
				NotifyOfPropertyChange(()=>ScheduledActivities);
			}
		}
		
		private ObservableCollection<IScheduledElement> _scheduledElements;
		public ObservableCollection<IScheduledElement> ScheduledElements
		{
			get { return _scheduledElements; }
			set
			{
				_scheduledElements = value;
				NotifyOfPropertyChange(()=>ScheduledElements);
			}
		}
		
		private ObservableCollection<ICondEvent> _condEvents;
		public ObservableCollection<ICondEvent> CondEvents
		{
			get { return _condEvents; }
			set
			{
				_condEvents = value;
				NotifyOfPropertyChange(()=>CondEvents);
			}
		}
		
		private ObservableCollection<IParallelBlock> _parallelBlocks;
		public ObservableCollection<IParallelBlock> ParallelBlocks
		{
			get { return _parallelBlocks; }
			set
			{
				_parallelBlocks = value;
				NotifyOfPropertyChange(()=>ParallelBlocks);
			}
		}
		
		private ObservableCollection<IParallelUnit> _parallelUnits;
		public ObservableCollection<IParallelUnit> ParallelUnits
		{
			get { return _parallelUnits; }
			set
			{
				_parallelUnits = value;
				NotifyOfPropertyChange(()=>ParallelUnits);
			}
		}
		
		private ObservableCollection<ILocation> _locations;
		public ObservableCollection<ILocation> Locations
		{
			get { return _locations; }
			set
			{
				_locations = value;
				NotifyOfPropertyChange(()=>Locations);
			}
		}
		
		private ObservableCollection<ISpare> _spares;
		public ObservableCollection<ISpare> Spares
		{
			get { return _spares; }
			set
			{
				_spares = value;
				NotifyOfPropertyChange(()=>Spares);
			}
		}
		
		
		private ObservableCollection<ICrew> _crews;
		public ObservableCollection<ICrew> Crews
		{
			get { return _crews; }
			set
			{
				_crews = value;
				NotifyOfPropertyChange(()=>Crews);
			}
		}
		
		
		private ObservableCollection<IVessel> _vessels;
		public ObservableCollection<IVessel> Vessels
		{
			get { return _vessels; }
			set
			{
				_vessels = value;
				NotifyOfPropertyChange(()=>Vessels);
			}
		}
		
		private ObservableCollection<ISafety> _safetyItems;
		public ObservableCollection<ISafety> SafetyItems
		{
			get { return _safetyItems; }
			set
			{
				_safetyItems = value;
				NotifyOfPropertyChange(()=>SafetyItems);
			}
		}
		
		
		private ObservableCollection<IAccessory> _accessories;
		public ObservableCollection<IAccessory> Accessories
		{
			get { return _accessories; }
			set
			{
				_accessories = value;
				NotifyOfPropertyChange(()=>Accessories);
			}
		}
		
		
		private ObservableCollection<IMaintenanceProfile> _maintenanceProfiles;
		public ObservableCollection<IMaintenanceProfile> MaintenanceProfiles
		{
			get { return _maintenanceProfiles; }
			set
			{
				_maintenanceProfiles = value;
				NotifyOfPropertyChange(()=>MaintenanceProfiles);
			}
		}
		
		
		private ObservableCollection<IDistributionTable> _distributionTables;
		public ObservableCollection<IDistributionTable> DistributionTables
		{
			get { return _distributionTables; }
			set
			{
				_distributionTables = value;
				NotifyOfPropertyChange(()=>DistributionTables);
			}
		}
		
		/// <summary>
		/// Created empty on first read when nothing has been assigned. This lazy creation goes
		/// straight to the field and raises no notification.
		/// </summary>
		private IFailureModeCodeCollection _failureModeCodeCollection;
		public IFailureModeCodeCollection FailureModeCodes
		{
			get { return (_failureModeCodeCollection ?? (_failureModeCodeCollection = new FailureModeCodeCollection())); }
			set
			{
				_failureModeCodeCollection = value;
				NotifyOfPropertyChange(()=>FailureModeCodes);
			}
		}
		
		private IActivityReferenceCodeCollection _activityRefCodeCollection;
		public IActivityReferenceCodeCollection ActivityRefCodes
		{
			get { return (_activityRefCodeCollection ?? (_activityRefCodeCollection = new ActivityReferenceCodeCollection())); }
			set
			{
				_activityRefCodeCollection = value;
				NotifyOfPropertyChange(()=>ActivityRefCodes);
			}
		}


	    /// <summary>
	    /// Assigned only by the constructor.
	    /// </summary>
	    public IDocumentModelTypeFactory Factory { get; private set; }

		#endregion

		public enum AppFamily
		{
			eUnknown = 0,
			eSyvenor = 2,
			eTrail = 4,
			eRefinery = 7,
		}

		/// <summary>
		/// Unknown has no label in GetNodeSubTypeString, so it maps to an empty string.
		/// </summary>
		public enum NodeSubType
		{	
			Unknown = -1,
			
			Connectivity = 0,
			Utility = 1,
			Storage = 2,
			Feed = 3,
			Product = 4,
			Unit = 5,
			Berth = 6,
			BulkTransport = 7
		}

		#region Public Members

		/// <summary>
		/// When no factory is passed, a DocumentModelTypeFactory is used. Collections and the tag
		/// dictionary stay null until LoadFromXML runs; GetObjectByTag and GetDistributionTableName
		/// check for that null.
		/// </summary>
		[ImportingConstructor]
		public DocumentModel([Import(AllowDefault = true)] IDocumentModelTypeFactory factory = null)
		{
		    Factory = factory ?? new DocumentModelTypeFactory();
		}

		public int DocumentSchemaNumber
		{
			get { return _documentSchemaNumber; }
		}

		/// <summary>
		/// Compares the extension, including its dot, case-sensitively against two values. "a.dmsp"
		/// gives true, while "a.DMSP" and a path with no extension give false; a null path also
		/// gives false, because Path.GetExtension returns null for it.
		/// </summary>
		public static bool GetIsUpstreamModel(string strFilePath)
		{
			bool bRet = false;

			string ext = Path.GetExtension(strFilePath);
			if (ext == ".jmsp" || ext == ".dmsp")
			{
				bRet = true;
			}

			return bRet;
		}

		/// <summary>
		/// Returns null when no document has been loaded or the tag is not registered. Otherwise it
		/// returns the entry as stored, which may be a placeholder that LoadHierarchy created from
		/// a parent tag.
		/// </summary>
		public ITaggedObject GetObjectByTag(int tag)
		{
			ITaggedObject retVal = null;

			if (TagToItemDictionary != null)
			{
				if (TagToItemDictionary.ContainsKey(tag))
				{
					retVal = TagToItemDictionary[tag];
				}
			}
			return retVal;
		}
	

		#endregion Public Members

		#region Implementation of IDocumentModel

		/// <summary>
		/// Order matters. The tag dictionary must exist before the collection loaders run, and the
		/// hierarchy is linked last. Any exception is rewrapped. Fields assigned before the failing
		/// step keep their new values, so a failed load can leave the model partly replaced.
		/// </summary>
		public void LoadFromXML(string strXML)
		{
			try
			{
				XElement xmlDocument = XElement.Parse(strXML);

				// Document attributes
				_documentSchemaNumber = xmlDocument.GetAttributeIntValue(kstrAttributeDocSchemaVersion, kDocumentXMLVersionOriginal);

				#region Load in the IDocumentModel attributes

				_nSystemStartYear = xmlDocument.GetAttributeIntValue(kstrAttributeSystemStartYear);
				int month = xmlDocument.GetAttributeIntValue(kstrAttributeSystemStartMonth, 1);
				int day = xmlDocument.GetAttributeIntValue(kstrAttributeSystemStartDay, 1);
				// A year outside 1 to 9999, a month outside 1 to 12, or a day past the month's end
				// makes this constructor throw. The catch below rewraps that exception, and the
				// remaining settings and collections stay as they were.
				_dtSystemStartDate = new DateTime(_nSystemStartYear, month, day, 0, 0, 0);

				_fSystemLife = xmlDocument.GetAttributeFloatValue(kstrAttributeSystemLife);
				_nNumCycles = xmlDocument.GetAttributeIntValue(kstrAttributeNumCycles);
				_nContractRecoveryPeriod = xmlDocument.GetAttributeIntValue(kstrAttributeContractRecoveryPeriod);

				_strFailureDataUnits = xmlDocument.GetAttributeStringValue(kstrAttributeFailureDataUnits, true);
				_strRepairDataUnits = xmlDocument.GetAttributeStringValue(kstrAttributeRepairDataUnits, true);

				_strCurrency = xmlDocument.GetAttributeStringValue(kstrAttributeCurrency, true);
				_fCurrencyMultiplier = xmlDocument.GetAttributeFloatValue(kstrAttributeCurrencyMultiplier);

				_bCalcDisplayFailExponential = xmlDocument.GetAttributeBoolValue(kstrAttributeCalcDisplayFailExponential);
				_fCalcDisplayFailHoursInFalDatUnit = xmlDocument.GetAttributeDoubleValue(kstrAttributeCalcDisplayFailHoursInFaldatUnit);
				_bCalcDisplayRepLogNormal = xmlDocument.GetAttributeBoolValue(kstrAttributeCalcDisplayRepLogNormal);

				#endregion Load in the IDocumentModel attributes

				#region Load the collections

				// A fresh dictionary per load, so tags from a previous document do not carry over.
				TagToItemDictionary = new Dictionary<int, TaggedObject>();
				// Shares the same instance through a static, so tagged objects created by the
				// loaders below see this document's dictionary.
				TaggedObject.TagToItemDictionary = TagToItemDictionary;

				Categories = LoadCategoryStrings(xmlDocument);

				// Every static loader gets this model and the whole parsed root, so each one finds
				// its own elements anywhere in the document.
				Nodes = Node.LoadNodes(this, xmlDocument);
				Branches = Branch.LoadBranches(this, xmlDocument);

				FailureModes = FailureMode.LoadFailureModes(this, xmlDocument);
				UnscheduledElements = UnscheduledElement.LoadUnscheduledElements(this, xmlDocument);
				ScheduledActivities = ScheduledActivity.LoadScheduledActivities(this, xmlDocument);
				ScheduledElements = ScheduledElement.LoadScheduledElements(this, xmlDocument);

				CondEvents = CondEvent.LoadCondEvents(this, xmlDocument);

				ParallelBlocks = ParallelBlock.LoadParallelBlocks(this, xmlDocument);
				ParallelUnits = ParallelUnit.LoadParallelUnits(this, xmlDocument);
				Locations = Location.LoadLocations(this, xmlDocument);

				Spares = Spare.LoadSpares(this, xmlDocument);
				Crews = Crew.LoadCrews(this, xmlDocument);
				Accessories = Accessory.LoadAccessories(this, xmlDocument);
				Vessels = Vessel.LoadVessels(this, xmlDocument);

				SafetyItems = Safety.LoadSafetyItems(this, xmlDocument);
				MaintenanceProfiles = MaintenanceProfile.LoadMaintenanceProfiles(this, xmlDocument);
				DistributionTables = DistributionTable.LoadDistributionTables(this, xmlDocument);


				CapitalExpenditureData = CapitalExpenditure.LoadCapitalExpenditure(this, xmlDocument);
	            ProjectDetailsData = ProjectDetails.LoadProjectDetails(this, xmlDocument);
				
				
				#endregion Load the collections

				// Has to be last as it relies on data from TagToItemDictionary that is built above
				LoadHierarchy(xmlDocument);

			}
			catch (Exception e)
			{
				// Joins the inner message and stack trace with no separator, and keeps the
				// original as InnerException.
				throw new Exception("DocumentModel.LoadFromXML - " + e.Message + e.StackTrace, e);
			}
		}


		/// <summary>
		/// Writes the settings LoadFromXML reads as attributes of a Document element. Each
		/// collection becomes a child element built by its type's saver, and the tree is written
		/// last as a Hierarchy element, so the text loads back into the same model. Any failure is
		/// rewrapped with a fixed message.
		/// </summary>
		public string SaveToXML()
		{
			String strXml = "";

			try
			{
				// Load each collection into an element
				XElement failureCollection = FailureMode.SaveFailureModes(FailureModes);
				XElement unscheduledCollection = UnscheduledElement.SaveUnscheduledElements(UnscheduledElements);
				XElement scheduledActivityCollection = ScheduledActivity.SaveScheduledActivities(ScheduledActivities);
				XElement scheduledElementCollection = ScheduledElement.SaveScheduledElements(ScheduledElements);
				XElement condEventCollection = CondEvent.SaveCondEvents(CondEvents);
				XElement parallelBlockCollection = ParallelBlock.SaveParallelBlocks(ParallelBlocks);
				XElement parallelUnitCollection = ParallelUnit.SaveParallelUnits(ParallelUnits);
				XElement branchCollection = Branch.SaveBranches(Branches);
				XElement nodeCollection = Node.SaveNodes(Nodes);
				XElement spareCollection = Spare.SaveSpares(Spares);
				XElement crewCollection = Crew.SaveCrews(Crews);
				XElement vesselCollection = Vessel.SaveVessels(Vessels);
				XElement accessoryCollection = Accessory.SaveAccessories(Accessories);
				XElement safetyCollection = Safety.SaveSafetyItems(SafetyItems);
				// Null when the property is unset; the XElement constructor below ignores null
				// content.
				XElement capitalCollection = CapitalExpenditureData?.SaveToXML();
				XElement projectDetailsCollection = ProjectDetailsData?.SaveToXML();
				XElement locationCollection = new XElement(Location.DESCDATA_ELEMENTLOCATIONS, Locations.Select(l => l.SaveToXML()));
				XElement maintenanceProfileCollection = new XElement(MaintenanceProfile.DESCDATA_MAINTENANCEPROFILES, MaintenanceProfiles.Select(p => p.SaveToXML()));
				XElement distributionTableCollection = new XElement(DistributionTable.kstrDistributionTables, DistributionTables.Select(t => t.SaveToXML()));

				// Children follow the order given in this argument list, not the order of the
				// variables above.
				XElement xmlDocument = new XElement(kstrElementDocument,
					new XAttribute(kstrAttributeDocSchemaVersion, kDocumentXMLVersion),
					new XAttribute(kstrAttributeSystemStartYear, SystemStartYear),
					new XAttribute(kstrAttributeSystemStartMonth, SystemStartDate.Month),
					new XAttribute(kstrAttributeSystemStartDay, SystemStartDate.Day),
					new XAttribute(kstrAttributeSystemLife, SystemLife),
					new XAttribute(kstrAttributeNumCycles, NumCycles),
					new XAttribute(kstrAttributeContractRecoveryPeriod, ContractRecoveryPeriod),
					new XAttribute(kstrAttributeFailureDataUnits, FailureDataUnits),
					new XAttribute(kstrAttributeRepairDataUnits, RepairDataUnits),
					new XAttribute(kstrAttributeCurrency, Currency),
					new XAttribute(kstrAttributeCurrencyMultiplier, CurrencyMultiplier),
					new XAttribute(kstrAttributeCalcDisplayFailExponential, CalcDisplayFailExponential),
					new XAttribute(kstrAttributeCalcDisplayFailHoursInFaldatUnit, CalcDisplayFailHoursInFalDatUnit),
					new XAttribute(kstrAttributeCalcDisplayRepLogNormal, CalcDisplayRepLogNormal),
					SaveCategoryStrings(Categories.ToList()),
					nodeCollection,
					branchCollection,
					failureCollection,
					unscheduledCollection,
					scheduledActivityCollection,
					scheduledElementCollection,
					condEventCollection,
					parallelBlockCollection,
					parallelUnitCollection,
					spareCollection,
					crewCollection,
					vesselCollection,
					accessoryCollection,
					safetyCollection,
					locationCollection,
					maintenanceProfileCollection,
					distributionTableCollection,
					capitalCollection,
				    projectDetailsCollection,
					SaveHierarchy());

				// XElement.Save through a StringWriter writes an XML declaration with encoding
				// utf-16, since that is the writer's encoding, and indents the output.
				using (StringWriter sw = new StringWriter())
				{
					xmlDocument.Save(sw);
					strXml = sw.ToString();
				}
			}
			catch (Exception e)
			{
				throw new Exception("Failed to save sensitvity document xmlmxml", e);
			}

			return strXml;
		}
	
		/// <summary>
		/// Reads the first Hierarchy element found anywhere. It walks every Item below it at any
		/// depth, in document order, and links items by tag through TagToItemDictionary. Suppose
		/// item A has tag 10, parent 0 and type kNode, and item B has tag 20, parent 10 and type
		/// kBranch. For A, tag 0 is unknown, so a bare placeholder with Tag 0 is registered, A
		/// becomes its child, and A becomes HierarchyRoot. For B, tag 10 is found, so a new Branch
		/// is created and added under A.
		/// </summary>
		public void LoadHierarchy(XElement xmlDocument)
		{
			try
			{
				XElement rootElement = xmlDocument.Descendants(kstrElementHierarchy).FirstOrDefault();

				if (rootElement != null)
				{
					foreach (XElement xel in rootElement.Descendants(kstrElementHierarchyItem))
					{
						// Each Item supplies its tag, its parent's tag, a numeric type cast to
						// HierTypeConstants, and a description.
						int tag = xel.GetAttributeIntValue(kstrAttributeTag);
						int parentTag = xel.GetAttributeIntValue(kstrAttributeParentTag);
						int type = xel.GetAttributeIntValue(kstrAttributeTypeID);
						string desc = xel.GetAttributeStringValue(kstrAttributeDescription, true);

						// Create both objects up front (if necessary)
						HierObject		parent = null;
						HierObject		child = null;

						if (TagToItemDictionary.ContainsKey(parentTag))
						{
							// The as cast yields null for entries that are not HierObjects, so
							// such an entry is replaced below by a new object under the same tag.
							parent = TagToItemDictionary[parentTag] as HierObject;
						}
						if (TagToItemDictionary.ContainsKey(tag))
						{
							child = TagToItemDictionary[tag] as HierObject;
						}

						if(parent == null)
						{
							// A parent seen first only as a ParentTag gets an object with just its
							// tag. An Item read later with that tag finds this object and fills it
							// in, instead of creating a duplicate.
							parent = new HierObject(this) { Tag = parentTag };
							TagToItemDictionary[parentTag] = parent;
						}

						if (child == null)
						{
                            // Only the branch type gets its own class here. Every other type,
                            // including kNode, becomes a plain HierObject.
                            if (HierTypeConstants.kBranch == (HierTypeConstants)type)
							{
								child = new Branch(this) { Tag = tag, Description = desc, TypeID = (HierTypeConstants)type };
							}
							else
							{
								child = new HierObject(this) {Tag = tag, Description = desc, TypeID = (HierTypeConstants) type};
							}

							TagToItemDictionary[tag] = child;
						}
						else if(child.TypeID == HierTypeConstants.kNullType)
						{
							// An existing entry still typed kNullType takes the Item's type and
							// description. Entries that already have another type keep their type
							// and description.
							child.TypeID = (HierTypeConstants) type;
							child.Description = desc;
						}

						if(null != parent && null != child)
						{
							// Linking happens for every Item line, so the child's Parent is
							// whatever its last Item line named.
							child.Parent = parent;
							parent.AddChild(child);
						}

                        // When several kNode items appear, the last one read becomes the root.
                        if (null != child && HierTypeConstants.kNode == child.TypeID)
						{
							HierarchyRoot = child;
						}
					}
				}
			}
			catch (Exception e)
			{
				throw new Exception("Failed to load Sensitivity Manager project xml", e);
			}
		}

		/// <summary>
		/// Writes one Item per linked object, each parent before its children, in the form
		/// LoadHierarchy reads: the top objects are those with no parent, such as the placeholder
		/// for the root's parent tag.
		/// </summary>
		private XElement SaveHierarchy()
		{
			XElement xmlHierarchy = new XElement(kstrElementHierarchy);

			foreach (HierObject top in TagToItemDictionary.Values.OfType<HierObject>().Where(h => h.Parent == null))
			{
				SaveHierarchyItems(top, xmlHierarchy);
			}
			return xmlHierarchy;
		}

		private static void SaveHierarchyItems(IHierObject parent, XElement xmlHierarchy)
		{
			foreach (IHierObject child in parent.ChildCollection)
			{
				xmlHierarchy.Add(new XElement(kstrElementHierarchyItem,
					new XAttribute(kstrAttributeTag, child.Tag),
					new XAttribute(kstrAttributeParentTag, parent.Tag),
					new XAttribute(kstrAttributeTypeID, (int)child.TypeID),
					new XAttribute(kstrAttributeDescription, child.Description)));
				SaveHierarchyItems(child, xmlHierarchy);
			}
		}

		/// <summary>
		/// Returns an empty collection when there is no Categories element. Category elements at
		/// any depth are included, and each one contributes its Value, which joins all text inside
		/// it.
		/// </summary>
		private ObservableCollection<string> LoadCategoryStrings(XElement xmlDocument)
		{
			ObservableCollection<string> listRet = new ObservableCollection<string>();

			try
			{
				XElement rootElement = xmlDocument.Descendants(kstrElementCategories).FirstOrDefault();

				if (rootElement != null)
				{
					foreach (XElement xel in rootElement.Descendants(kstrElementCategory))
					{
						listRet.Add(xel.Value);
					}
				}
			}
			catch (Exception e)
			{
				throw new Exception("Failed to load Sensitivity Manager project categories xml", e);
			}

			return listRet;
		}

		/// <summary>
		/// Writes one Category element per string, in list order. A null string gives an empty
		/// element, which LoadCategoryStrings reads back as an empty string. A null list throws
		/// when enumerated.
		/// </summary>
		public static XElement SaveCategoryStrings(System.Collections.Generic.List<string> listCategories)
		{

			XElement xmlRet = new XElement(kstrElementCategories);

			foreach (String category in listCategories)
			{
				xmlRet.Add(new XElement(kstrElementCategory, category));
			}

			return xmlRet;
		}
		#endregion Implementation of IDocumentModel

		#region Other Utility Methods

		/// <summary>
		/// Returns an empty string for any type not listed. kScheduledActivity and
		/// ebkScheduledActivity both map to "Scheduled Activity".
		/// </summary>
		public static string GetHierTypeLabel(HierTypeConstants nTypeID)
		{
			string strRet = "";

			switch (nTypeID)
			{
				case HierTypeConstants.kNode:
					strRet = "Main Hierarchy";
					break;
				case HierTypeConstants.kBranch:
					strRet = "Branch";
					break;
				case HierTypeConstants.kBuffer:
					strRet = "Buffer";
					break;
				case HierTypeConstants.kGroup:
					strRet = "Group";
					break;
				case HierTypeConstants.kParallelBlock:
					strRet = "Parallel Block";
					break;
				case HierTypeConstants.kParallelBlockUnit:
					strRet = "Parallel Block Unit";
					break;
				case HierTypeConstants.kUnscheduled:
					strRet = "Unscheduled Element";
					break;
				case HierTypeConstants.kCondEvent:
					strRet = "Conditional Event";
					break;
				case HierTypeConstants.kScheduledElement:
					strRet = "Scheduled Element";
					break;
				case HierTypeConstants.kFailureMode:
					strRet = "Unscheduled Failure Mode";
					break;
				case HierTypeConstants.kScheduledActivity:
					strRet = "Scheduled Activity";
					break;
				case HierTypeConstants.ebkOrganizationalView:
					strRet = "Black-Box";
					break;
				case HierTypeConstants.ebkAvailableResources:
					strRet = "Available Resources";
					break;
				case HierTypeConstants.ebkMaintenanceStrategies:
					strRet = "Available Profiles";
					break;
				case HierTypeConstants.ebkMaintenanceProfile:
					strRet = "Maintenance Profile";
					break;
				case HierTypeConstants.ebkFolder:
					strRet = "Folder";
					break;
				case HierTypeConstants.ebkOperationalAvailabilityRecovery:
					strRet = "Opportunity Maintenance";
					break;
				case HierTypeConstants.ebkTrigger:
					strRet = "Opportunity Maintenance Record";
					break;
				case HierTypeConstants.ebkPlannedMaintenanceGroup:
					strRet = "Planned Renewal Items";
					break;
				case HierTypeConstants.ebkPlannedMaintenance:
					strRet = "Untitled Planned Renewal";
					break;
				case HierTypeConstants.ebkMutualExcGroup:
					strRet = "Mutual Exclusion Items";
					break;
				case HierTypeConstants.ebkMutualExcPlannedMaint:
					strRet = "Untitled Mutual Exclusion";
					break;
				case HierTypeConstants.ebkScheduledActivity:
					strRet = "Scheduled Activity";
					break;
				case HierTypeConstants.ebkSubNetwork:
					strRet = "Sub-Network";
					break;
				case HierTypeConstants.ebkVesselResource:
					strRet = "Vessels (DSV, Rig etc.)";
					break;
				case HierTypeConstants.ebkManpowerResource:
					strRet = "Manpower (Crews)";
					break;
				case HierTypeConstants.ebkToolResource:
					strRet = "Tool Utilities";
					break;
				case HierTypeConstants.ebkSpareResource:
					strRet = "Spare Parts";
					break;
				case HierTypeConstants.ebkGroupResource:
					strRet = "Groups (Multi-skilled Teams)";
					break;
				case HierTypeConstants.ebkMiscellaneousResource:
					strRet = "Miscellaneous";
					break;
				case HierTypeConstants.ebkVesselUtility:
					strRet = "Vessel Utility";
					break;
				case HierTypeConstants.ebkManpowerUtility:
					strRet = "Manpower Utility";
					break;
				case HierTypeConstants.ebkToolUtility:
					strRet = "Tool Utility";
					break;
				case HierTypeConstants.ebkSpareUtility:
					strRet = "Spare Utility";
					break;
				case HierTypeConstants.ebkGroupUtility:
					strRet = "Group Utility";
					break;
				case HierTypeConstants.ebkMiscellaneousUtility:
					strRet = "Miscellaneous Utility";
					break;
				case HierTypeConstants.ebkResourceProfile:
					strRet = "Resource Profile";
					break;
				case HierTypeConstants.ebkWorkZoneContainer:
					strRet = "Workzones";
					break;
				case HierTypeConstants.ebkWorkZone:
					strRet = "Workzone";
					break;
				case HierTypeConstants.ebkFlaringLimitData:
					strRet = "Flaring Limit";
					break;
				case HierTypeConstants.ebkBypassEventData:
					strRet = "Bypass Operation";
					break;
				#region Crew Editor
				case HierTypeConstants.ebkSkillData:
					strRet = "Skill";
					break;
				case HierTypeConstants.ebkCrewData:
					strRet = "Crew";
					break;
				case HierTypeConstants.ebkConsumableData:
					strRet = "Consumable";
					break;
				case HierTypeConstants.ebkSpareData:
					strRet = "Spare";
					break;
				case HierTypeConstants.ebkSafetyData:
					strRet = "Safety";
					break;
				case HierTypeConstants.ebkVesselData:
					strRet = "Vessel";
					break;
				case HierTypeConstants.ebkAccessoryData:
					strRet = "Accessory";
					break;
					#endregion
				}

				return strRet;
			}

		/// <summary>
		/// Unknown and any unlisted value give an empty string.
		/// </summary>
		public static string GetNodeSubTypeString(NodeSubType nodeSubType)
		{
			string strRet = "";

			switch(nodeSubType)
			{
				case NodeSubType.Connectivity:
					strRet = "Connectivity";
					break;
				case NodeSubType.Utility:
					strRet = "Utility";
					break;
				case NodeSubType.Storage:
					strRet = "Storage";
					break;
				case NodeSubType.Feed:
					strRet = "Feed";
					break;
				case NodeSubType.Product:
					strRet = "Product";
					break;
				case NodeSubType.Unit:
					strRet = "Unit";
					break;
				case NodeSubType.Berth:
					strRet = "Berth";
					break;
				case NodeSubType.BulkTransport:
					strRet = "Bulk Transport";
					break;
			}

			return strRet;
		}

		/// <summary>
		/// Text that already contains "Categories" anywhere, even inside an attribute value or a
		/// description, is left untouched. Otherwise the text is parsed, and malformed XML throws.
		/// A Categories element built from the list becomes the root's first child, and the whole
		/// document is written back through ref. That rewrite adds a utf-16 declaration and
		/// re-indents the text.
		/// </summary>
		public static void RetrofitMissingNodes(List<String> listCategories, ref String strXml)
		{
			// If XML does not contain "Categories" element then add them.  Always add to the start of the file.
			bool bCategoriesFound = strXml.Contains(kstrElementCategories);

			if (!bCategoriesFound)
			{
				XElement xmlDocument = XElement.Parse(strXml);

				if (!bCategoriesFound)
				{
					var eleCategories = SaveCategoryStrings(listCategories);
					xmlDocument.AddFirst(eleCategories);
				}

				using (StringWriter sw = new StringWriter())
				{
					xmlDocument.Save(sw);
					strXml = sw.ToString();
				}
			}
		}


		/// <summary>
		/// Returns the Description of the first table whose Tag matches. It returns an empty string
		/// when no table matches or no tables are loaded, and null when the matching table's
		/// Description is null.
		/// </summary>
		public string GetDistributionTableName(int tagCDFTable)
		{
			string retStr = "";

			if (DistributionTables != null)
			{
				var cdfTable = DistributionTables.FirstOrDefault(t => t.Tag == tagCDFTable);

				if (cdfTable != null)
				{
					retStr = cdfTable.Description;
				}
			}

			return retStr;
		}

		#endregion Other Utility Methods
	}
}
