/*
 * The contracts of the document model. Each interface holds the public members of the class that
 * implements it which are used through the interface, by the model itself and by its callers (the
 * resource grid).
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using DocumentModel.Interfaces.Enums;

namespace Syvenor.DocumentModel.Interfaces
{
    public interface IHasBaseDefaultValue
    {
        bool IsTheBaseDefaultValue { get; set; }
    }

    public interface IDocumentModelTypeFactory
    {
        Type GetFactoryType(Type typeBase);
        object CreateItemOfType(Type typeBase, params object[] parameters);
    }

    public interface IDocumentModel
    {
        IDocumentModelTypeFactory Factory { get; }
        IHierObject HierarchyRoot { get; set; }
        /// <summary>
        /// ScheduledActivity stores years relative to this value. It adds SystemStartYear - 1 on
        /// load and writes Year - SystemStartYear + 1 on save, so with 2020 a stored year of 3
        /// loads as 2022 and saves back as 3.
        /// </summary>
        int SystemStartYear { get; set; }
        DateTime SystemStartDate { get; set; }
        int NumCycles { get; set; }
        float SystemLife { get; set; }
        string FailureDataUnits { get; set; }
        string RepairDataUnits { get; set; }
        string Currency { get; set; }
        float CurrencyMultiplier { get; set; }
        string CurrencyUnits { get; }
        int ContractRecoveryPeriod { get; set; }
        bool CalcDisplayFailExponential { get; set; }
        double CalcDisplayFailHoursInFalDatUnit { get; set; }
        /// <summary>
        /// When true, ScheduledActivity converts LOGNORMAL repair parameters between stored and
        /// display forms. Otherwise they pass through unchanged.
        /// </summary>
        bool CalcDisplayRepLogNormal { get; set; }
        ObservableCollection<string> Categories { get; set; }
        ICapitalExpenditure CapitalExpenditureData { get; set; }
        IProjectDetails ProjectDetailsData { get; set; }
        /// <summary>
        /// Collections like these are built by static loaders such as
        /// ScheduledActivity.LoadScheduledActivities. Those loaders read only the first container
        /// element and return an empty collection, not null, when it is absent.
        /// </summary>
        ObservableCollection<INode> Nodes { get; set; }
        ObservableCollection<IBranch> Branches { get; set; }
        ObservableCollection<IFailureMode> FailureModes { get; set; }
        ObservableCollection<IUnscheduledElement> UnscheduledElements { get; set; }
        ObservableCollection<IScheduledActivity> ScheduledActivities { get; set; }
        ObservableCollection<IScheduledElement> ScheduledElements { get; set; }
        ObservableCollection<ICondEvent> CondEvents { get; set; }
        ObservableCollection<IParallelBlock> ParallelBlocks { get; set; }
        ObservableCollection<IParallelUnit> ParallelUnits { get; set; }
        ObservableCollection<ILocation> Locations { get; set; }
        ObservableCollection<ISpare> Spares { get; set; }
        ObservableCollection<ICrew> Crews { get; set; }
        ObservableCollection<IVessel> Vessels { get; set; }
        ObservableCollection<ISafety> SafetyItems { get; set; }
        ObservableCollection<IAccessory> Accessories { get; set; }
        ObservableCollection<IMaintenanceProfile> MaintenanceProfiles { get; set; }
        ObservableCollection<IDistributionTable> DistributionTables { get; set; }
        IFailureModeCodeCollection FailureModeCodes { get; set; }
        IActivityReferenceCodeCollection ActivityRefCodes { get; set; }
        ITaggedObject GetObjectByTag(int tag);
        string GetDistributionTableName(int tagCDFTable);
        void LoadFromXML(string strXML);
        string SaveToXML();
    }

    public interface ITaggedObject
    {
        /// <summary>
        /// ScheduledActivity compares alignment and stagger tags against DocumentModel.kNULLTAG to
        /// mean no link. HookUpActivityIDAlignStagger maps the other tags to activity IDs through a
        /// dictionary and marks unmatched ones as external.
        /// </summary>
        int Tag { get; set; }
        /// <summary>
        /// MaintenanceProfile, ParallelBlock, ParallelUnit and ScheduledActivity each create an
        /// element named for their type and let the base class add the shared attributes first.
        /// They then append their own, so a repeated attribute name makes XElement.Add throw.
        /// </summary>
        XElement SaveToXML();
    }

    public interface IHierObject : ITaggedObject
    {
        string Description { get; set; }
        /// <summary>
        /// ScheduledActivity.Element reads this value from its parent rather than Description.
        /// </summary>
        string DescriptionOrType { get; }
        HierTypeConstants TypeID { get; set; }
        /// <summary>
        /// ScheduledActivity casts Parent to IScheduledElement. Any other parent gives null, and
        /// its Element, Category and RoutineNumber then return empty strings.
        /// </summary>
        IHierObject Parent { get; set; }
        /// <summary>
        /// ParallelBlock.ChildUnits filters this collection to its IParallelUnit children in order.
        /// It builds a new collection on each read, so changes to that result do not reach this
        /// one.
        /// </summary>
        ObservableCollection<IHierObject> ChildCollection { get; set; }
        bool IsExpanded { get; set; }
        bool HasAncestor(int tagAncestor);
    }

    public interface INode : IHierObject
    {
    }

    public interface IBranch : IHierObject
    {
    }

    public interface IUnscheduledElement : IHierObject
    {
        string Category { get; set; }
        string TagString { get; set; }
    }

    public interface IFailureMode : IHierObject
    {
    }

    public interface IScheduledActivity : IHierObject
    {
    }

    public interface IScheduledElement : IHierObject
    {
        /// <summary>
        /// ScheduledActivity exposes this and RoutineNumber of its parent element as its own
        /// read-only Category and RoutineNumber.
        /// </summary>
        string Category { get; set; }
        string RoutineNumber { get; set; }
    }

    public interface ICondEvent : IHierObject
    {
    }

    public interface IParallelBlock : IHierObject
    {
    }

    public interface IParallelUnit : IHierObject
    {
    }

    public interface ILocation : IHierObject
    {
    }

    /// <summary>
    /// MaintenanceProfile's CompareTo throws ArgumentException for an object that is not a
    /// MaintenanceProfile. It sorts the none entry first and the create entry second, then orders
    /// real profiles by a culture-sensitive Description comparison.
    /// </summary>
    public interface IMaintenanceProfile : IHierObject, IComparable
    {
    }

    public interface IResourceItem : IHierObject
    {
        bool Availability_HourlyShift_Defined { get; }
        bool Availability_Seasonal_Defined { get; }
    }

    public interface ISpare : IResourceItem
    {
    }

    public interface ICrew : IResourceItem
    {
        ObservableCollection<ICrewSkill> Skills { get; }
        void DeleteSkill(ICrewSkill skillDelete);
    }

    public interface IVessel : IResourceItem
    {
    }

    public interface IAccessory : IResourceItem
    {
    }

    public interface ISafety : IResourceItem
    {
    }

    public interface ICrewSkill
    {
        string Description { get; set; }
        int Count { get; set; }
        XElement SaveToXML();
    }

    public interface IDistributionTable : ITaggedObject, IComparable
    {
        string Description { get; set; }
        ObservableCollection<IDistributionTableRow> Rows { get; set; }
    }

    public interface IDistributionTableRow
    {
        double Probability { get; set; }
        double Time { get; set; }
    }

    public interface ICapitalExpenditure
    {
        XElement SaveToXML();
    }

    public interface IProjectDetails
    {
        XElement SaveToXML();
    }

    public interface IFailureModeCode
    {
    }

    public interface IFailureModeCodeCollection
    {
        string GetModeDescription(string strCode);
    }

    public interface IActivityReferenceCode
    {
    }

    public interface IActivityReferenceCodeCollection
    {
        string GetModeDescription(string strCode);
    }

    public interface IFailureDistribution
    {
    }

    public interface IRepairDistribution
    {
    }
}
