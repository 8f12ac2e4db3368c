/*
 * Holds one editable row of a delivery schedule grid. Each referenced entity (supplier, customer,
 * fleet, inbound and outbound route, lost cargo tank, cargo acceptance policy) is kept as a
 * numeric tag, a display text and a resolved object. Text typed into a column is resolved against
 * the shared DeliveryScheduleCollection singleton by the Match methods, which cascade downward: a
 * supplier change re-resolves customer and lost cargo tank, and a customer change re-resolves
 * fleet. LoadFromXML and SaveToXML move the row to and from XML attributes, and loading resolves
 * by tag first and description second. GetColumnErrorString supplies validation text for each
 * column, and the IEditableObject members snapshot the row and restore it when a grid edit is
 * cancelled.
 */
using System;
using System.Linq;
using System.Xml;
using Infragistics.Win.UltraWinGrid;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;

namespace DeliveryScheduleCtrl
{
    /// <summary>
    /// DeliverySchedule object holding information on each row in delivery schedule
    /// </summary>
    public class DeliverySchedule : BusinessEntity, System.ComponentModel.IEditableObject
    {
        #region Public static variables

        /// <summary>
        /// The entry-level element name is public; the attribute names below are private to the XML
        /// load and save methods.
        /// </summary>
        public const string DESCDATA_DELIVERYSCHEDULEENTRY = "DeliveryScheduleEntry";

        private const string DESCDATA_DELIVERYSCHEDULEENTRY_CARGOID = "CargoID";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_SUPPLIERTAG = "SupplierTag";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_SUPPLIER = "Supplier";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_CUSTOMERTAG = "CustomerTag";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_CUSTOMER = "Customer";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_LOADDOCK = "LoadDock";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_UNLOADDOCK = "UnloadDock";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_INBOUNDROUTETAG = "InboundRouteTag";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_INBOUNDROUTE = "InboundRoute";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_OUTBOUNDROUTETAG = "OutboundRouteTag";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_OUTBOUNDROUTE = "OutboundRoute";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_CANDIDATEFLEETTAG = "CandidateFleetTag";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_CANDIDATEFLEET = "CandidateFleet";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_EARLIESTARRIVALATSUPPLIER = "EarliestArrivalAtSupplier";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_LATESTARRIVALATSUPPLIER = "LatestArrivalAtSupplier";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_EARLIESTARRIVALATCUSTOMER = "EarliestArrivalAtCustomer";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_LATESTARRIVALATCUSTOMER = "LatestArrivalAtCustomer";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_UNLOADWINDOW = "UnloadWindow";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_EXPECTEDCARGOSIZE = "ExpectedCargoSize";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_LOSTCARGOTANKTAG = "LostCargoTankTag";
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_LOSTCARGOTANK = "LostCargoTank";
        /// <summary>
        /// There is no policy description attribute, so the policy is persisted by tag only.
        /// </summary>
        private const string DESCDATA_DELIVERYSCHEDULEENTRY_CARGOACCEPTANCEPOLICYTAG = "CargoAcceptancePolicyTag";

        #endregion

        #region Other protected internal/non-exposed variables
        /// <summary>
        /// Both constructors set this to DeliveryScheduleCollection.Instance. Every lookup of
        /// suppliers, routes and policies goes through it, and so does the search for an earlier
        /// row to copy defaults from.
        /// </summary>
        protected DeliveryScheduleCollection m_ownerCollection = null;
        /// <summary>
        /// BeginEdit takes this shallow copy, CancelEdit reads from it, and EndEdit drops it.
        /// Reference fields such as m_supplier are shared with the live row, not duplicated.
        /// </summary>
        private DeliverySchedule m_IEditableObjectBackup = null;
        /// <summary>
        /// True between the first BeginEdit and the matching EndEdit or CancelEdit; further
        /// BeginEdit calls while it is true keep the first snapshot.
        /// </summary>
        protected bool m_bIEditableObjectEditing = false;
        /// <summary>
        /// Policy text from before the latest change. The CargoAcceptancePolicyString setter saves
        /// it so that a cancelled create-policy dialog can put it back.
        /// </summary>
        protected string m_strOldCargoAcceptancePolicy = "";
        #endregion

        #region Protected internal variables corresponding to exposed properties
        /// <summary>
        /// Gates supplier-driven defaulting: setting Supplier copies the other cells from an
        /// earlier row only while this is true. Only the constructors assign it.
        /// </summary>
        protected bool m_bIsNewRow = true;
        protected int m_nCargoID;
        /// <summary>
        /// Each referenced entity is held three ways: tag, display string and resolved object. The
        /// Match methods keep the tag and the object in step with the string, and the null-tag
        /// constant marks a tag that did not resolve.
        /// </summary>
        protected int m_tagSupplier;
        protected string m_strSupplier = "";
        protected Supplier m_supplier;
        protected int m_tagCustomer;
        protected string m_strCustomer = "";
        protected Customer m_customer;
        protected int m_tagFleet;
        protected string m_strFleet = "";
        protected Fleet m_fleet;
        protected string m_strLoadDock = "";
        protected string m_strUnloadDock = "";
        protected int m_tagInboundRoute;
        protected string m_strInboundRoute = "";
        protected Route m_routeInbound;
        protected int m_tagOutboundRoute;
        protected string m_strOutboundRoute = "";
        protected Route m_routeOutbound;
        /// <summary>
        /// Nullable, so an empty date cell is distinct from any real time; the validation helpers
        /// skip their checks when either side is null.
        /// </summary>
        protected DateTime? m_dtEarliestArriveSupplier = null;
        protected DateTime? m_dtLatestArriveSupplier = null;
        protected DateTime? m_dtEarliestArriveCustomer = null;
        protected DateTime? m_dtLatestArriveCustomer = null;
        protected float m_fUnloadWindow;
        protected float m_fExpectedCargoSize;
        protected int m_tagLostCargoTank;
        protected string m_strLostCargoTank = "";
        /// <summary>
        /// The lost cargo tank is typed as Customer and is resolved from the current supplier's
        /// customer list, the same list used for Customer.
        /// </summary>
        protected Customer m_lostCargoTank;
        protected int m_tagCargoAcceptancePolicy;
        protected CargoAcceptancePolicy m_cargoAcceptancePolicy;
        protected string m_strCargoAcceptancePolicy = "";
        #endregion

        #region Public properties

        //////////////////////////////////////
        //Cargo ID
        [Browsable(false)]
        public int CargoID
        {
            get { return m_nCargoID; }
            set
            {
                // Every setter below follows this shape. It does nothing when the value is
                // unchanged; otherwise it stores the value and raises OnPropertyChanged with the
                // matching name constant, so the grid refreshes only on real changes.
                if (value != this.CargoID)
                {
                    this.m_nCargoID = value;
                    this.OnPropertyChanged(CargoIDProperty);
                }
            }
        }

        /// <summary>
        /// Name constants like this are passed to OnPropertyChanged and compared against the column
        /// name in GetColumnErrorString.
        /// </summary>
        public const string CargoIDProperty = "CargoID";

        //////////////////////////////////////
        //Supplier

        [DisplayName("Supplier")]
        public string Supplier
        {
            get { return m_strSupplier; }
            set
            {
                if (value != this.Supplier)
                {
                    this.m_strSupplier = value;
                    // Must run before defaulting, because it refreshes m_supplier, and the
                    // fallback branch of DefaultCellsBasedOnSupplierColumn reads that object's
                    // customer list.
                    this.MatchSupplierNameToObject();

                    // Only new rows get defaults. A row constructed with false keeps its other
                    // cells when its supplier text changes.
                    if (this.m_bIsNewRow)
                    {
                        this.DefaultCellsBasedOnSupplierColumn();
                    }

                    this.OnPropertyChanged(SupplierProperty);
                }
            }
        }

        [Browsable(false)]
        public int SupplierTag
        {
            get { return m_tagSupplier; }
            set
            {
                // Tag setters raise no change notification and run no matching; they store raw
                // state as given.
                m_tagSupplier = value;
            }
        }

        [Browsable(false)]
        public Supplier SupplierProp
        {
            get { return m_supplier; }
            set
            {
                if (value != this.SupplierProp)
                {
                    this.m_supplier = value;
                    // Raises the same name as the Supplier text column, so a bound grid
                    // revalidates that visible column when the object changes.
                    this.OnPropertyChanged(SupplierProperty);
                }
            }
        }
        
        public const string SupplierProperty = "Supplier";

        //////////////////////////////////////
        //Customer

        [DisplayName("Customer")]
        public string Customer
        {
            get { return m_strCustomer; }
            set
            {
                if (value != this.Customer)
                {
                    this.m_strCustomer = value;
                    // Re-resolves the customer within the current supplier, then the fleet within
                    // that customer. A customer name not found under the current supplier leaves
                    // both the tag and the object unresolved.
                    this.MatchCustomerNameToObject();

                    this.OnPropertyChanged(CustomerProperty);
                }
            }
        }

        [Browsable(false)]
        public int CustomerTag
        {
            get { return m_tagCustomer; }
            set
            {
                m_tagCustomer = value;
            }
        }

        [Browsable(false)]
        public Customer CustomerProp
        {
            get { return m_customer; }
            set
            {
                if (value != this.CustomerProp)
                {
                    this.m_customer = value;
                    this.OnPropertyChanged(CustomerProperty);
                }
            }
        }
        
        public const string CustomerProperty = "Customer";

        //////////////////////////////////////
        //Fleet

        [Browsable(false)]
        public int FleetTag
        {
            get { return m_tagFleet; }
            set
            {
                m_tagFleet = value;
            }
        }

        [DisplayName("Candidate Fleet")]
        public string Fleet
        {
            get { return m_strFleet; }
            set
            {
                if (value != this.Fleet)
                {
                    this.m_strFleet = value;
                    // Fleet resolution needs m_customer; with no customer the fleet tag becomes
                    // the null tag, even if the name exists under some other customer.
                    this.MatchFleetNameToObject();

                    this.OnPropertyChanged(FleetProperty);
                }
            }
        }

        [Browsable(false)]
        public Fleet FleetProp
        {
            get { return m_fleet; }
            set
            {
                if (value != this.FleetProp)
                {
                    this.m_fleet = value;
                    this.OnPropertyChanged(FleetProperty);
                }
            }
        }

        public const string FleetProperty = "Fleet";
        
        //Load Dock

        [DisplayName("Load Dock")]
        public string LoadDock
        {
            get { return m_strLoadDock; }
            set
            {
                if (value != this.LoadDock)
                {
                    this.m_strLoadDock = value;
                    // Dock names are plain strings with no object lookup; GetColumnErrorString
                    // checks them against the resolved fleet's dock lists.
                    this.OnPropertyChanged("LoadDock");
                }
            }
        }

        public const string LoadDockProperty = "LoadDock";

        //////////////////////////////////////
        //Unload Dock

        [DisplayName("Unload Dock")]
        public string UnloadDock
        {
            get { return m_strUnloadDock; }
            set
            {
                if (value != this.UnloadDock)
                {
                    this.m_strUnloadDock = value;
                    this.OnPropertyChanged("UnloadDock");
                }
            }
        }

        public const string UnloadDockProperty = "UnloadDock";

        //////////////////////////////////////
        //Outbound Route

        [Browsable(false)]
        public int OutboundRouteTag
        {
            get { return m_tagOutboundRoute; }
            set
            {
                m_tagOutboundRoute = value;
            }
        }

        [DisplayName("Outbound Route")]
        public string OutboundRoute
        {
            get { return m_strOutboundRoute; }
            set
            {
                if (value != this.OutboundRoute)
                {
                    this.m_strOutboundRoute = value;
                    // Routes are matched in the collection-wide Routes list, not under the
                    // supplier or customer.
                    this.MatchOutboundRouteToObject();

                    this.OnPropertyChanged(OutboundRouteProperty);
                }
            }
        }

        [Browsable(false)]
        public Route OutboundRouteProp
        {
            get { return m_routeOutbound; }
            set
            {
                if (value != this.OutboundRouteProp)
                {
                    this.m_routeOutbound = value;
                    this.OnPropertyChanged(OutboundRouteProperty);
                }
            }
        }

        public const string OutboundRouteProperty = "OutboundRoute";
        
        //////////////////////////////////////
        //Inbound Route 

        [Browsable(false)]
        public int InboundRouteTag
        {
            get { return m_tagInboundRoute; }
            set
            {
                m_tagInboundRoute = value;
            }
        }

        [DisplayName("Inbound Route")]
        public string InboundRoute
        {
            get { return m_strInboundRoute; }
            set
            {
                if (value != this.InboundRoute)
                {
                    m_strInboundRoute = value;
                    this.MatchInboundRouteToObject();

                    this.OnPropertyChanged(InboundRouteProperty);
                }
            }
        }

        [Browsable(false)]
        public Route InboundRouteProp
        {
            get { return m_routeInbound; }
            set
            {
                if (value != this.InboundRouteProp)
                {
                    this.m_routeInbound = value;
                    this.OnPropertyChanged(InboundRouteProperty);
                }
            }
        }

        public const string InboundRouteProperty = "InboundRoute";
        
        //////////////////////////////////////
        //Earliest Arrival Time Supplier

        [DisplayName("Earliest Arrival Time Supplier")]
        public DateTime? EarliestArriveSupplier
        {
            get { return m_dtEarliestArriveSupplier; }
            set
            {
                if (value != this.EarliestArriveSupplier)
                {
                    this.m_dtEarliestArriveSupplier = value;

                    // Changing a date does not revalidate the related dates here; each column's
                    // error text is computed later by GetColumnErrorString.
                    this.OnPropertyChanged(EarliestArriveSupplierProperty);
                }
            }
        }

        public const string EarliestArriveSupplierProperty = "EarliestArriveSupplier";
        
        //////////////////////////////////////
        //Latest Arrival Time Supplier

        [DisplayName("Latest Arrival Time Supplier")]
        public DateTime? LatestArriveSupplier
        {
            get { return m_dtLatestArriveSupplier; }
            set
            {
                if (value != this.LatestArriveSupplier)
                {
                    this.m_dtLatestArriveSupplier = value;

                    this.OnPropertyChanged(LatestArriveSupplierProperty);
                }
            }
        }

        public const string LatestArriveSupplierProperty = "LatestArriveSupplier";

        //////////////////////////////////////
        //Earliest Arrival Time Customer

        [DisplayName("Earliest Arrival Time Customer")]
        public DateTime? EarliestArriveCustomer
        {
            get { return m_dtEarliestArriveCustomer; }
            set
            {
                if (value != this.EarliestArriveCustomer)
                {
                    this.m_dtEarliestArriveCustomer = value;

                    this.OnPropertyChanged(EarliestArriveCustomerProperty);
                }
            }
        }
        
        public const string EarliestArriveCustomerProperty = "EarliestArriveCustomer";

        //////////////////////////////////////
        //Latest Arrival Time Customer

        [DisplayName("Latest Arrival Time Customer")]
        public DateTime? LatestArriveCustomer
        {
            get { return m_dtLatestArriveCustomer; }
            set
            {
                if (value != this.LatestArriveCustomer)
                {
                    this.m_dtLatestArriveCustomer = value;

                    this.OnPropertyChanged(LatestArriveCustomerProperty);
                }
            }
        }

        public const string LatestArriveCustomerProperty = "LatestArriveCustomer";

        //////////////////////////////////////
        //Unload Window

        [DisplayName("Unload Window (hrs)")]
        public float UnloadWindowInHours
        {
            get { return m_fUnloadWindow; }
            set
            {
                if (value != this.UnloadWindowInHours)
                {
                    this.m_fUnloadWindow = value;

                    this.OnPropertyChanged(UnloadWindowProperty);
                }
            }
        }

        /// <summary>
        /// The constant is the member name UnloadWindowInHours, not the XML attribute name
        /// UnloadWindow, because it names the bound property.
        /// </summary>
        public const string UnloadWindowProperty = "UnloadWindowInHours";
        
        //////////////////////////////////////
        //Cargo Size

        [DisplayName("Cargo Size")]
        public float ExpectedCargoSize
        {
            get { return m_fExpectedCargoSize; }
            set
            {
                if (value != this.ExpectedCargoSize)
                {
                    this.m_fExpectedCargoSize = value;
                    this.OnPropertyChanged(CargoSizeProperty);
                }
            }
        }

        public const string CargoSizeProperty = "ExpectedCargoSize";

        //////////////////////////////////////
        //Cargo Tank

        [DisplayName("Lost Cargo Tank")]
        public string LostCargoTank
        {
            get { return m_strLostCargoTank; }
            set
            {
                if (value != this.LostCargoTank)
                {
                    this.m_strLostCargoTank = value;
                    // Resolved against the supplier's customers, so whether this name still
                    // resolves depends on the current supplier.
                    this.MatchLostCargoTankNameToObject();
                    this.OnPropertyChanged(LostCargoTankProperty);
                }
            }
        }

        [Browsable(false)]
        public int LostCargoTankTag
        {
            get { return m_tagLostCargoTank; }
            set
            {
                m_tagLostCargoTank = value;
            }
        }

        [Browsable(false)]
        public Customer LostCargoTankProp
        {
            get { return m_lostCargoTank; }
            set
            {
                if (value != this.LostCargoTankProp)
                {
                    this.m_lostCargoTank = value;
                    this.OnPropertyChanged(LostCargoTankProperty);
                }
            }
        }

        public const string LostCargoTankProperty = "LostCargoTank";
        
        //////////////////////////////////////
        //Cargo Acceptance Policy

        [DisplayName("Cargo Acceptance Policy")]
        public string CargoAcceptancePolicyString
        {
            get { return m_strCargoAcceptancePolicy; }
            set
            {
                if (value != this.CargoAcceptancePolicyString)
                {
                    // Captured before the new text is stored and before matching runs, so
                    // MatchCargoAcceptancePolicyToObject can roll back to it if the create dialog
                    // is cancelled.
                    m_strOldCargoAcceptancePolicy = m_strCargoAcceptancePolicy;
                    m_strCargoAcceptancePolicy = value;
                    // May open a modal dialog and re-enter this setter; see
                    // MatchCargoAcceptancePolicyToObject.
                    this.MatchCargoAcceptancePolicyToObject();
                    this.OnPropertyChanged(CargoAcceptancePolicyProperty);
                }
            }
        }

        [Browsable(false)]
        public int CargoAcceptancePolicyTag
        {
            get { return m_tagCargoAcceptancePolicy; }
            set
            {
                m_tagCargoAcceptancePolicy = value;
            }
        }

        [Browsable(false)]
        public CargoAcceptancePolicy CargoAcceptancePolicyProp
        {
            get { return m_cargoAcceptancePolicy; }
            set
            {
                if (value != this.CargoAcceptancePolicyProp)
                {
                    this.m_cargoAcceptancePolicy = value;
                    this.OnPropertyChanged(CargoAcceptancePolicyProperty);
                }
            }
        }

        /// <summary>
        /// Points at the string property, so both the object setter and the text setter notify the
        /// visible policy column, and GetColumnErrorString keys on that column name.
        /// </summary>
        public const string CargoAcceptancePolicyProperty = "CargoAcceptancePolicyString";

        [Browsable(false)]
        public bool IsNewRow
        {
            // Read-only; only the constructors set the backing field.
            get { return m_bIsNewRow; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Parameterless construction marks the row as new, so the first Supplier entry triggers
        /// defaulting.
        /// </summary>
        public DeliverySchedule()
            : base()
        {
            m_bIsNewRow = true;
            m_ownerCollection = DeliveryScheduleCollection.Instance;
        }

        /// <summary>
        /// Lets the creator mark a row as existing (false), so that setting Supplier does not
        /// overwrite the other cells.
        /// </summary>
        public DeliverySchedule (bool bIsNewRow)
            : base()
        {
            m_bIsNewRow = bIsNewRow;
            m_ownerCollection = DeliveryScheduleCollection.Instance;
        }

        #endregion

        #region Public methods        
        /// <summary>
        /// Fields are written directly, bypassing the setters: no PropertyChanged, no cascading
        /// re-match and no defaulting. Each lookup tries the stored tag first and the stored
        /// description second, and rewrites the tag when the description lookup hits. Lookups
        /// cascade: customer and lost cargo tank need a resolved supplier, and fleet needs a
        /// resolved customer. Any exception is traced and shown in a message box, and the fields
        /// read before it stay in place.
        /// </summary>
        public void LoadFromXML(XmlNode node)
        {
            try
            {
                // Each call fills its field by ref and passes a fallback (0, empty string, null or
                // 0.0f) as the last argument.
                XMLUtils.GetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_CARGOID, ref m_nCargoID, 0);
                XMLUtils.GetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_SUPPLIERTAG, ref m_tagSupplier, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_SUPPLIER, ref m_strSupplier, "");

                // A supplier with the null tag skips the tag search and goes straight to the
                // description search below.
                if (m_tagSupplier != GUI32.kNULLTAG)
                {
                    m_supplier = m_ownerCollection.Suppliers.Find(delegate(Supplier s) { return s.Tag.Equals(m_tagSupplier); });
                }

                // fallback incase tag couldn't be found (eg if admin changed Tags in both DataCentre XML files)
                if (m_supplier == null)
                {
                    // Example: the stored tag 7 no longer exists, but the description matches a
                    // supplier with tag 12. m_supplier becomes that supplier and m_tagSupplier is
                    // rewritten to 12, so the next SaveToXML writes 12.
                    m_supplier = m_ownerCollection.Suppliers.Find(delegate(Supplier s) { return s.Description.Equals(m_strSupplier); });

                    // sync the tags too
                    if (m_supplier != null)
                        m_tagSupplier = m_supplier.Tag;
                }



                XMLUtils.GetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_CUSTOMERTAG, ref m_tagCustomer, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_CUSTOMER, ref m_strCustomer, "");

                // Without a resolved supplier, the customer object stays null, but the tag and
                // text read from XML are kept.
                if (m_supplier != null)
                {
                    // Unlike the supplier and route lookups, this tag search runs even when the
                    // tag is the null tag.
                    m_customer = m_supplier.Customers.Find(delegate(Customer c) { return c.Tag.Equals(m_tagCustomer); });

                    // fallback incase tag couldn't be found (eg if admin changed Tags in both DataCentre XML files)
                    if (m_customer == null)
                    {
                        m_customer = m_supplier.Customers.Find(delegate(Customer c) { return c.Description.Equals(m_strCustomer); });

                        // sync the tags too
                        if (m_customer != null)
                            m_tagCustomer = m_customer.Tag;
                    }
                }

                XMLUtils.GetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_CANDIDATEFLEETTAG, ref m_tagFleet, 0);
                XMLUtils.GetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_CANDIDATEFLEET, ref m_strFleet, "");

                // Fleet depends on the customer just resolved; an unresolved customer leaves
                // m_fleet null.
                if (m_customer != null)
                {
                    m_fleet = m_customer.Fleets.Find(delegate(Fleet f) { return f.Tag.Equals(m_tagFleet); });

                    // fallback incase tag couldn't be found (eg if admin changed Tags in both DataCentre XML files)
                    if (m_fleet == null)
                    {
                        m_fleet = m_customer.Fleets.Find(delegate(Fleet f) { return f.Description.Equals(m_strFleet); });

                        // sync the tags too
                        if (m_fleet != null)
                            m_tagFleet = m_fleet.Tag;
                    }
                }
                
                // Docks have no tag and need no lookup.
                XMLUtils.GetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_LOADDOCK, ref m_strLoadDock, "");
                XMLUtils.GetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_UNLOADDOCK, ref m_strUnloadDock, "");


                XMLUtils.GetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_INBOUNDROUTETAG, ref m_tagInboundRoute, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_INBOUNDROUTE, ref m_strInboundRoute, "");

                // Routes resolve against the collection-wide list, independently of supplier and
                // customer.
                if (m_tagInboundRoute != GUI32.kNULLTAG)
                {
                    m_routeInbound = m_ownerCollection.Routes.Find(delegate(Route r) { return r.Tag.Equals(m_tagInboundRoute); });
                }

                // fallback incase tag couldn't be found (eg if admin changed Tags in the DataCentre XML files)
                if (m_routeInbound == null)
                {
                    m_routeInbound = m_ownerCollection.Routes.Find(delegate(Route r) { return r.Description.Equals(m_strInboundRoute); });

                    // sync the tags too
                    if (m_routeInbound != null)
                        m_tagInboundRoute = m_routeInbound.Tag;
                }

                XMLUtils.GetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_OUTBOUNDROUTETAG, ref m_tagOutboundRoute, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_OUTBOUNDROUTE, ref m_strOutboundRoute, "");

                if (m_tagOutboundRoute != GUI32.kNULLTAG)
                {
                    m_routeOutbound = m_ownerCollection.Routes.Find(delegate(Route r) { return r.Tag.Equals(m_tagOutboundRoute); });
                }

                // fallback incase tag couldn't be found (eg if admin changed Tags in the DataCentre XML files)
                if (m_routeOutbound == null)
                {
                    m_routeOutbound = m_ownerCollection.Routes.Find(delegate(Route r) { return r.Description.Equals(m_strOutboundRoute); });

                    // sync the tags too
                    if (m_routeOutbound != null)
                        m_tagOutboundRoute = m_routeOutbound.Tag;
                }



                // Passes null as the fallback so these stay nullable, which matches how
                // ValidateLoadingWindow skips its checks on null.
                XMLUtils.GetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_EARLIESTARRIVALATSUPPLIER, ref m_dtEarliestArriveSupplier,  null);
                XMLUtils.GetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_LATESTARRIVALATSUPPLIER, ref m_dtLatestArriveSupplier,  null);
                XMLUtils.GetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_EARLIESTARRIVALATCUSTOMER, ref m_dtEarliestArriveCustomer,  null);
                XMLUtils.GetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_LATESTARRIVALATCUSTOMER, ref m_dtLatestArriveCustomer,  null);


                XMLUtils.GetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_UNLOADWINDOW, ref m_fUnloadWindow, 0.0f);

                XMLUtils.GetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_EXPECTEDCARGOSIZE, ref m_fExpectedCargoSize, 0.0f);


                XMLUtils.GetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_LOSTCARGOTANKTAG, ref m_tagLostCargoTank, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_LOSTCARGOTANK, ref this.m_strLostCargoTank, "");
                // The lost cargo tank uses the supplier's customer list, in the same
                // tag-then-description order as Customer.
                if (m_supplier != null)
                {
                    m_lostCargoTank = m_supplier.Customers.Find(delegate(Customer c) { return c.Tag.Equals(m_tagLostCargoTank); });

                    // fallback incase tag couldn't be found (eg if admin changed Tags in both DataCentre XML files)
                    if (m_lostCargoTank == null)
                    {
                        m_lostCargoTank = m_supplier.Customers.Find(delegate(Customer c) { return c.Description.Equals(m_strLostCargoTank); });

                        // sync the tags too
                        if (m_lostCargoTank != null)
                            m_tagLostCargoTank = m_lostCargoTank.Tag;
                    }
                }


                // Only the policy tag is read; the display text is rebuilt from the matched policy
                // below.
                XMLUtils.GetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_CARGOACCEPTANCEPOLICYTAG, ref m_tagCargoAcceptancePolicy, 0);

                // Tag-only lookup with no description fallback. If it fails, the object is null
                // and the text is left as it was, and GetColumnErrorString reports an unknown
                // policy.
                m_cargoAcceptancePolicy = m_ownerCollection.CargoAcceptancePolicies.Find(delegate(CargoAcceptancePolicy p) { return p.Tag.Equals(m_tagCargoAcceptancePolicy); });
                if (m_cargoAcceptancePolicy != null)
                    m_strCargoAcceptancePolicy = m_cargoAcceptancePolicy.Description;
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                // Errors are shown to the user and not rethrown, so the caller continues with
                // whatever was loaded.
                MessageBox.Show(exc.Message, DeliveryScheduleCtrl.ProductName);
            }
        }

        /// <summary>
        /// Writes every field as an attribute on the given node, with the tag before the text for
        /// each entity. The node is passed by ref but not reassigned here.
        /// </summary>
        public void SaveToXML(ref XmlNode node)
        {
            try
            {


                XMLUtils.SetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_CARGOID, m_nCargoID);

                // Both tag and description are written, so LoadFromXML can fall back to the
                // description if the tag no longer resolves.
                XMLUtils.SetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_SUPPLIERTAG, m_tagSupplier);
                XMLUtils.SetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_SUPPLIER, m_strSupplier);


                XMLUtils.SetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_CUSTOMERTAG, m_tagCustomer);
                XMLUtils.SetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_CUSTOMER, m_strCustomer);


                XMLUtils.SetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_LOADDOCK, m_strLoadDock);
                XMLUtils.SetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_UNLOADDOCK, m_strUnloadDock);

                XMLUtils.SetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_INBOUNDROUTETAG, m_tagInboundRoute);
                XMLUtils.SetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_INBOUNDROUTE, m_strInboundRoute);

                XMLUtils.SetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_OUTBOUNDROUTETAG, m_tagOutboundRoute);
                XMLUtils.SetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_OUTBOUNDROUTE, m_strOutboundRoute);


                XMLUtils.SetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_CANDIDATEFLEETTAG, m_tagFleet);
                XMLUtils.SetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_CANDIDATEFLEET, m_strFleet);


                XMLUtils.SetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_EARLIESTARRIVALATSUPPLIER, (m_dtEarliestArriveSupplier ?? System.DateTime.Now).ToString("dd/MM/yyyy H:mm:ss tt"));
                XMLUtils.SetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_LATESTARRIVALATSUPPLIER, (m_dtLatestArriveSupplier ?? System.DateTime.Now).ToString("dd/MM/yyyy H:mm:ss tt"));
                XMLUtils.SetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_EARLIESTARRIVALATCUSTOMER, (m_dtEarliestArriveCustomer ?? System.DateTime.Now).ToString("dd/MM/yyyy H:mm:ss tt"));
                XMLUtils.SetAttributeValue(node, DeliverySchedule.DESCDATA_DELIVERYSCHEDULEENTRY_LATESTARRIVALATCUSTOMER, (m_dtLatestArriveCustomer ?? System.DateTime.Now).ToString("dd/MM/yyyy H:mm:ss tt"));

                XMLUtils.SetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_UNLOADWINDOW, m_fUnloadWindow);

                XMLUtils.SetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_EXPECTEDCARGOSIZE, m_fExpectedCargoSize);

                XMLUtils.SetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_LOSTCARGOTANKTAG, m_tagLostCargoTank);
                XMLUtils.SetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_LOSTCARGOTANK, m_strLostCargoTank);

                // The policy is written as a tag only; LoadFromXML rebuilds the text from the
                // matching policy's Description.
                XMLUtils.SetAttributeValue(node, DESCDATA_DELIVERYSCHEDULEENTRY_CARGOACCEPTANCEPOLICYTAG, m_tagCargoAcceptancePolicy);
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, DeliveryScheduleCtrl.ProductName);
            }
        }
        /// <summary>
        /// Does anything only while both the customer tag and the customer text are empty, so it
        /// never overwrites a customer the user already chose. First choice: copy every cell from
        /// the last row in the collection that has the same supplier text and a non-empty customer.
        /// Otherwise it picks the supplier's first customer and that customer's first fleet.
        /// </summary>
        public void DefaultCellsBasedOnSupplierColumn()
        {
            try
            {
                if (m_tagCustomer == GUI32.kNULLTAG && string.IsNullOrEmpty(m_strCustomer))
                {
                    // Firstly, look for the Customer with same supplier entered in the last row.

                    DeliverySchedule d = null;

                    try
                    {
                        // Enumerable.Last with a predicate throws InvalidOperationException when
                        // nothing matches; the catch below leaves d null in that case. This row
                        // cannot match itself, because the guard above requires its own Customer
                        // to be empty.
                        d = m_ownerCollection.Last(dlvry => { return dlvry.Supplier.Equals(m_strSupplier) && dlvry.Customer.Length > 0; });
                    }
                    catch (InvalidOperationException) { };

                    if (d != null)
                    {
                        // Fields are copied directly, not through setters, so no PropertyChanged
                        // fires and no re-matching clears the copied fleet or tank.
                        m_tagCustomer = d.CustomerTag;
                        m_strCustomer = d.Customer;
                        m_customer = d.CustomerProp;

                        m_tagFleet = d.FleetTag;
                        m_strFleet = d.Fleet;
                        m_fleet = d.FleetProp;

                        m_strLoadDock = d.LoadDock;
                        m_strUnloadDock = d.UnloadDock;

                        m_tagInboundRoute = d.InboundRouteTag;
                        m_strInboundRoute = d.InboundRoute;
                        m_routeInbound = d.InboundRouteProp;

                        m_tagOutboundRoute = d.OutboundRouteTag;
                        m_strOutboundRoute = d.OutboundRoute;
                        m_routeOutbound = d.OutboundRouteProp;

                        // Each copied date moves one day later. Example: if the previous row's
                        // earliest supplier arrival is 10:00 on the 3rd, this row gets 10:00 on
                        // the 4th. A null date stays null.
                        m_dtEarliestArriveSupplier = d.EarliestArriveSupplier==null? null : d.EarliestArriveSupplier + new TimeSpan(24, 0, 0);
                        m_dtLatestArriveSupplier = d.LatestArriveSupplier == null? null : d.LatestArriveSupplier + new TimeSpan(24, 0, 0);
                        m_dtEarliestArriveCustomer = d.EarliestArriveCustomer == null? null : d.EarliestArriveCustomer + new TimeSpan(24, 0, 0);
                        m_dtLatestArriveCustomer = d.LatestArriveCustomer == null? null : d.LatestArriveCustomer + new TimeSpan(24, 0, 0);

                        m_fUnloadWindow = d.UnloadWindowInHours;
                        m_fExpectedCargoSize = d.ExpectedCargoSize;

                        m_tagLostCargoTank = d.LostCargoTankTag;
                        m_strLostCargoTank = d.LostCargoTank;
                        m_lostCargoTank = d.LostCargoTankProp;

                        m_tagCargoAcceptancePolicy = d.CargoAcceptancePolicyTag;
                        m_cargoAcceptancePolicy = d.CargoAcceptancePolicyProp;
                        m_strCargoAcceptancePolicy = d.CargoAcceptancePolicyString;
                    }
                    // Customer same as supplier entered in the last row couldn't be found.
                    //Populate the fields with the Customer in the supplier's custmer collection.
                    
                    else if(m_supplier != null && m_supplier.Customers.Count > 0)
                    {
                        // The supplier's first customer becomes the default; the Count check above
                        // ensures an element exists.
                        m_customer = m_supplier.Customers[0];

                        if (m_customer != null)
                        {
                            // Setting through the Customer property runs
                            // MatchCustomerNameToObject, which sets the tag from the chosen
                            // customer, clears and re-resolves the fleet, and raises a change
                            // notification.
                            this.Customer = m_customer.Description;

                            // m_tagFleet has just been re-derived by the Customer setter. The
                            // first fleet is therefore picked unless the existing fleet text
                            // already matched one of the new customer's fleets.
                            if (m_customer.Fleets.Count > 0 && m_tagFleet == GUI32.kNULLTAG)
                            {
                                m_fleet = m_customer.Fleets[0];

                                if (m_fleet != null)
                                {
                                    // Setting through the Fleet property resolves m_tagFleet from
                                    // the fleet's description and notifies the grid.
                                    this.Fleet = m_fleet.Description;
                                }
                                
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, DeliveryScheduleCtrl.ProductName);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Resolves the supplier text against the collection's suppliers by exact description match
        /// with string.Equals. It then nulls the customer and lost cargo tank objects and
        /// re-resolves both from their current text under the new supplier. A name that also exists
        /// under the new supplier therefore survives the change. Returns true when the supplier tag
        /// is not the null tag.
        /// </summary>
        public bool MatchSupplierNameToObject()
        {
            bool bMatched = false;

            m_supplier = m_ownerCollection.Suppliers.Find(delegate(Supplier s) { return s.Description.Equals(m_strSupplier); });
            if (m_supplier != null)
            {
                m_tagSupplier = m_supplier.Tag;
                bMatched = true;
            }

            // if no supplier yet matched.... set this tag value to 0
            if (!bMatched)
                m_tagSupplier = GUI32.kNULLTAG;

            // when supplier column changes, always clear down the Customer and Lost Cargo Tank columns
            this.m_customer = null;
            this.m_lostCargoTank = null;

            MatchCustomerNameToObject();
            MatchLostCargoTankNameToObject();

            // The result reflects only the supplier; the customer and tank outcomes are not folded
            // in.
            return m_tagSupplier != GUI32.kNULLTAG;
        }

        /// <summary>
        /// Needs m_supplier. With none, the customer tag becomes the null tag and the fleet then
        /// fails to resolve too, since fleet matching needs a customer.
        /// </summary>
        public bool MatchCustomerNameToObject()
        {
            bool bMatched = false;

            if (m_supplier != null)
            {
                m_customer = m_supplier.Customers.Find(delegate(Customer c) { return c.Description.Equals(m_strCustomer); });
                if (m_customer != null)
                {
                    m_tagCustomer = m_customer.Tag;
                    bMatched = true;
                }
            }

            // if no customer yet matched.... set this tag value to 0
            if (!bMatched)
                m_tagCustomer = GUI32.kNULLTAG;

            // Clears the fleet before re-matching, so a fleet from the previous customer cannot
            // linger when the new customer has no fleet of that name.
            m_fleet = null;
            MatchFleetNameToObject();
            
            return m_tagCustomer != GUI32.kNULLTAG;
        }

        public bool MatchFleetNameToObject()
        {
            bool bMatched = false;

            if (m_customer != null)
            {
                // Exact description match within this customer's fleets only.
                m_fleet = m_customer.Fleets.Find(delegate(Fleet f) { return f.Description.Equals(m_strFleet); });
                if (m_fleet != null)
                {
                    m_tagFleet = m_fleet.Tag;
                    bMatched = true;
                }
            }

            // if no fleet yet matched.... set this tag value to 0
            if (!bMatched)
                m_tagFleet = GUI32.kNULLTAG;

            return m_tagFleet != GUI32.kNULLTAG;
        }

        /// <summary>
        /// Same pattern as customer matching, over the supplier's customers for the lost cargo
        /// tank, with no further cascade.
        /// </summary>
        public bool MatchLostCargoTankNameToObject()
        {
            bool bMatched = false;

            if (m_supplier != null)
            {
                m_lostCargoTank = m_supplier.Customers.Find(delegate(Customer c) { return c.Description.Equals(m_strLostCargoTank); });
                if (m_lostCargoTank != null)
                {
                    m_tagLostCargoTank = m_lostCargoTank.Tag;
                    bMatched = true;
                }
            }

            // if no tank yet matched.... set this tag value to 0
            if (!bMatched)
                m_tagLostCargoTank = GUI32.kNULLTAG;

            return m_tagLostCargoTank != GUI32.kNULLTAG;
        }

        /// <summary>
        /// Resolves the text to a policy by description and sets the tag. If the matched policy's
        /// entry type is eCreateEntry, a modal dialog opens to define a new policy. On OK with a
        /// control present, the new policy gets its tag from the control and joins the collection.
        /// Its description is then pushed through CargoAcceptancePolicyString, which re-enters this
        /// method and resolves the new entry. On cancel, the previous text is restored the same
        /// way.
        /// </summary>
        public bool MatchCargoAcceptancePolicyToObject()
        {
            m_cargoAcceptancePolicy = m_ownerCollection.CargoAcceptancePolicies.Find(delegate(CargoAcceptancePolicy p) { return p.Description.Equals(this.m_strCargoAcceptancePolicy); });
            if (m_cargoAcceptancePolicy != null)
            {
                m_tagCargoAcceptancePolicy = m_cargoAcceptancePolicy.Tag;
            }
            else
            {
                // if no policy yet matched.... set this tag value to 0
                m_tagCargoAcceptancePolicy = GUI32.kNULLTAG;
            }

            // Runs after the tag has been set from the plain match, so the tag already reflects
            // the create-entry policy when the dialog opens.
            if(m_cargoAcceptancePolicy != null && CargoAcceptancePolicy.EntryType.eCreateEntry == m_cargoAcceptancePolicy.EntryTypeProp)
            {
                DlgAcceptingCargoPolicy dlg = new DlgAcceptingCargoPolicy(m_ownerCollection, null);

                if(DialogResult.OK == dlg.ShowDialog())
                {
                    m_cargoAcceptancePolicy = dlg.Policy;

                    // The new policy is added to the collection only when a control is present,
                    // because its tag comes from that control.
                    if(DeliveryScheduleCtrl.Ctrl != null)
                    {
                        m_cargoAcceptancePolicy.Tag = DeliveryScheduleCtrl.Ctrl.OnUpdateCargoAcceptancePolicy(m_cargoAcceptancePolicy, DeliveryScheduleCtrl.UpdateCargoAcceptancePolicyEventArgs.ActionType.eCreating);
                        // Must be added before the text is set on the next line; otherwise the
                        // re-entrant match by description would not find it.
                        m_ownerCollection.CargoAcceptancePolicies.Add(m_cargoAcceptancePolicy);
                        this.CargoAcceptancePolicyString = m_cargoAcceptancePolicy.Description;
                    }
                }
                else
                {
                    // Rolls the cell back through the setter, which re-matches the old text and
                    // notifies the grid.
                    this.CargoAcceptancePolicyString = m_strOldCargoAcceptancePolicy;
                }
            }

            // Read after any re-entrant call, so it reflects the final policy resolution.
            return m_tagCargoAcceptancePolicy != GUI32.kNULLTAG;
        }

        /// <summary>
        /// Unlike customer and fleet, route matching has no cascade and does not depend on other
        /// columns.
        /// </summary>
        public bool MatchOutboundRouteToObject()
        {
            m_routeOutbound = m_ownerCollection.Routes.Find(delegate(Route r) { return r.Description.Equals(m_strOutboundRoute); });
            if (m_routeOutbound != null)
            {
                m_tagOutboundRoute = m_routeOutbound.Tag;
            }
            else
            {
                // if no route yet matched.... set this tag value to 0
                m_tagOutboundRoute = GUI32.kNULLTAG;
            }

            return m_tagOutboundRoute != GUI32.kNULLTAG;
        }

        public bool MatchInboundRouteToObject()
        {
            m_routeInbound = m_ownerCollection.Routes.Find(delegate(Route r) { return r.Description.Equals(m_strInboundRoute); });
            if (m_routeInbound != null)
            {
                m_tagInboundRoute = m_routeInbound.Tag;
            }
            else
            {
                // if no route yet matched.... set this tag value to 0
                m_tagInboundRoute = GUI32.kNULLTAG;
            }

            return m_tagInboundRoute != GUI32.kNULLTAG;
        }

        #region override

        /// <summary>
        /// Returns an empty string when the named column is valid and a message otherwise; column
        /// names not listed here return empty. Column names are the property-name constants above.
        /// Date columns check in this order: leap day, then that side's window, then
        /// supplier-before-customer for the two earliest columns. Each later check runs only while
        /// the text is still blank.
        /// </summary>
        public override string GetColumnErrorString(string strColumnName)
        {
            string strErrorText = "";
            if (SupplierProperty == strColumnName)
            {
                if (m_supplier == null)
                    strErrorText = "Unrecognized Supplier";
            }
            else if (CustomerProperty == strColumnName)
            {
                // Contains catches a customer object that is not under the current supplier, for
                // example after SupplierProp was assigned directly, since that setter does no
                // re-matching.
                if (m_customer == null)
                    strErrorText = "Invalid customer for supplier.";
                else if (m_supplier != null)
                    if (!m_supplier.Customers.Contains(m_customer))
                        strErrorText = "Invalid customer for supplier.";
            }
            else if (FleetProperty == strColumnName)
            {
                if (m_fleet == null)
                    strErrorText = "Invalid fleet for customer/supplier.";
                else if (m_customer != null)
                    if (!m_customer.Fleets.Contains(m_fleet))
                        strErrorText = "Invalid fleet for customer/supplier.";
            }
            else if (LoadDockProperty == strColumnName)
            {
                // Dock validity depends on the resolved fleet: without a fleet, every dock is
                // reported as unrecognized.
                if ((m_fleet == null) || (!m_fleet.LoadDocks.Contains(this.LoadDock)))
                    strErrorText = "Unrecognized load dock for customer/supplier/fleet.";
            }
            else if (UnloadDockProperty == strColumnName)
            {
                if ((m_fleet == null) || (!m_fleet.UnloadDocks.Contains(this.UnloadDock)))
                    strErrorText = "Unrecognized unload dock for customer/supplier/fleet.";
            }
            else if (InboundRouteProperty == strColumnName)
            {
                if (this.m_routeInbound == null)
                    strErrorText = "Invalid Inbound Route";
            }
            else if (OutboundRouteProperty == strColumnName)
            {
                if (this.m_routeOutbound == null)
                    strErrorText = "Invalid Outbound Route";
            }
            else if (EarliestArriveSupplierProperty == strColumnName)
            {
                // Utils.IsLeapDay is checked first; the window checks run only when there is no
                // leap-day error.
                if(m_dtEarliestArriveSupplier.HasValue && Utils.IsLeapDay(m_dtEarliestArriveSupplier.Value))
                {
                    strErrorText = "TARO does not handle leap years, so 29th February is not an acceptable date.";
                }

                if(string.IsNullOrWhiteSpace(strErrorText))
                {
                    strErrorText = DeliverySchedule.ValidateLoadingWindow(this.m_dtEarliestArriveSupplier, this.m_dtLatestArriveSupplier, "Supplier");
                }

                if (string.IsNullOrWhiteSpace(strErrorText))
                {
                    // Validating the earliest supplier time also checks it against the earliest
                    // customer time, so a misordered pair is flagged from either earliest column.
                    strErrorText = DeliverySchedule.ValidateArrivalAtSupplierBeforeCustomer(this.m_dtEarliestArriveSupplier, this.m_dtEarliestArriveCustomer);
                }
            }
            else if (LatestArriveSupplierProperty == strColumnName)
            {
                // The latest columns check only their own window, not the supplier-before-customer
                // rule.
                if (m_dtLatestArriveSupplier.HasValue && Utils.IsLeapDay(m_dtLatestArriveSupplier.Value))
                {
                    strErrorText = "TARO does not handle leap years, so 29th February is not an acceptable date.";
                }

                if (string.IsNullOrWhiteSpace(strErrorText))
                {
                    strErrorText = DeliverySchedule.ValidateLoadingWindow(this.m_dtEarliestArriveSupplier, this.m_dtLatestArriveSupplier, "Supplier");
                }
            }
            else if (EarliestArriveCustomerProperty == strColumnName)
            {
                if (m_dtEarliestArriveCustomer.HasValue && Utils.IsLeapDay(m_dtEarliestArriveCustomer.Value))
                {
                    strErrorText = "TARO does not handle leap years, so 29th February is not an acceptable date.";
                }

                if(string.IsNullOrWhiteSpace(strErrorText))
                {
                    strErrorText = DeliverySchedule.ValidateLoadingWindow(this.m_dtEarliestArriveCustomer, this.m_dtLatestArriveCustomer, "Customer");
                }

                if (string.IsNullOrWhiteSpace(strErrorText))
                {
                    strErrorText = DeliverySchedule.ValidateArrivalAtSupplierBeforeCustomer(this.m_dtEarliestArriveSupplier, this.m_dtEarliestArriveCustomer);
                }
            }
            else if (LatestArriveCustomerProperty == strColumnName)
            {
                if (m_dtLatestArriveCustomer.HasValue && Utils.IsLeapDay(m_dtLatestArriveCustomer.Value))
                {
                    strErrorText = "TARO does not handle leap years, so 29th February is not an acceptable date.";
                }

                if (string.IsNullOrWhiteSpace(strErrorText))
                {
                    strErrorText = DeliverySchedule.ValidateLoadingWindow(this.m_dtEarliestArriveCustomer, this.m_dtLatestArriveCustomer, "Customer");
                }
            }
            else if (LostCargoTankProperty == strColumnName)
            {
                // Same validity rule as Customer, applied to the lost cargo tank against the
                // supplier's customers.
                if (m_lostCargoTank == null)
                    strErrorText = "Invalid Lost Cargo Tank for supplier.";
                else if (m_supplier != null)
                    if (!m_supplier.Customers.Contains(m_lostCargoTank))
                        strErrorText = "Invalid Lost Cargo Tank for supplier.";
            }
            else if (CargoAcceptancePolicyProperty == strColumnName)
            {
                // Policy text that matched nothing leaves the object null, which is reported here.
                if (this.m_cargoAcceptancePolicy == null)
                    strErrorText = "Unknown cargo acceptance policy.";
            }

            return strErrorText;
        }


        /// <summary>
        /// Both values must be present; a null on either side returns empty. Examples: early 09:00
        /// with late 08:00, or equal times, give the first message. Early 08:00 with late 08:30 is
        /// a 30-minute gap, under one hour, and gives the second message. Early 08:00 with late
        /// 09:00 is exactly one hour and passes.
        /// </summary>
        public static string ValidateLoadingWindow(DateTime? dtEarly, DateTime? dtLate, string client)
        {
            string strErrorText = "";
            if (dtEarly.HasValue && dtLate.HasValue)
            {
                DateTime dtEarlyCached = dtEarly.Value;
                DateTime dtLateCached = dtLate.Value;

                if (dtEarlyCached >= dtLateCached)
                {
                    strErrorText = String.Format("The Earliest Arrival Time at {0} must be before the Latest Arrival Time at {1}", client, client);
                }
                else if ((dtLateCached - dtEarlyCached) < new TimeSpan(0, 1, 0, 0))
                {
                    strErrorText = String.Format("The Latest Arrival Time at {0} must be at least one hour after the Earliest Arrival Time at {1}", client, client);
                }
            }

            return strErrorText;
        }


        /// <summary>
        /// Only a customer time strictly before the supplier time fails; equal earliest times pass.
        /// A null on either side returns empty.
        /// </summary>
        public static string ValidateArrivalAtSupplierBeforeCustomer(DateTime? dtEarliestArriveSupplier, DateTime? dtEarliestArriveCustomer)
        {
            string strErrorText = "";
            if (dtEarliestArriveSupplier.HasValue && dtEarliestArriveCustomer.HasValue)
            {
                DateTime dtEarliestArriveSupplierCached = dtEarliestArriveSupplier.Value;
                DateTime dtEarliestArriveCustomerCached = dtEarliestArriveCustomer.Value;

                if (dtEarliestArriveCustomerCached < dtEarliestArriveSupplierCached)
                {
                    strErrorText = "The Earliest Arrival Time at Customer cannot happen before the Earliest Arrival Time at Supplier";
                }
            }

            return strErrorText;
        }
        #endregion // override

        #endregion

        #region IEditableObject members

        /// <summary>
        /// Repeated calls during one edit keep the first snapshot.
        /// </summary>
        void IEditableObject.BeginEdit()
        {
            if (!m_bIEditableObjectEditing)
            {
                m_bIEditableObjectEditing = true;
                // MemberwiseClone copies fields shallowly, so entity objects are shared with the
                // backup; restoring reassigns references and does not copy object contents.
                m_IEditableObjectBackup = this.MemberwiseClone() as DeliverySchedule;
            }
        }

        /// <summary>
        /// Restores through the public setters, so PropertyChanged fires for changed columns.
        /// Setters with matching logic re-derive tags and objects from the restored text as they
        /// go, and restoring the policy text can open its create-entry dialog. The backup itself is
        /// not cleared here.
        /// </summary>
        void IEditableObject.CancelEdit()
        {
            if (m_bIEditableObjectEditing && m_IEditableObjectBackup != null)
            {
                this.CargoID = m_IEditableObjectBackup.CargoID;
                this.SupplierTag = m_IEditableObjectBackup.SupplierTag;
                // Tag and object setters restore raw state without re-matching, unlike the string
                // setters further down.
                this.SupplierProp = m_IEditableObjectBackup.SupplierProp;
                this.CustomerTag = m_IEditableObjectBackup.CustomerTag;
                this.CustomerProp = m_IEditableObjectBackup.CustomerProp;
                this.FleetTag = m_IEditableObjectBackup.FleetTag;
                this.Fleet = m_IEditableObjectBackup.Fleet;
                this.FleetProp = m_IEditableObjectBackup.FleetProp;
                this.LoadDock = m_IEditableObjectBackup.LoadDock;
                this.UnloadDock = m_IEditableObjectBackup.UnloadDock;
                this.OutboundRouteTag = m_IEditableObjectBackup.OutboundRouteTag;
                this.OutboundRoute = m_IEditableObjectBackup.OutboundRoute;
                this.Customer = m_IEditableObjectBackup.Customer;
                // On a new row, the Supplier setter may run defaulting, but only when the customer
                // tag and text are both empty at that point.
                this.Supplier = m_IEditableObjectBackup.Supplier;
                this.OutboundRouteProp = m_IEditableObjectBackup.OutboundRouteProp;
                this.InboundRouteTag = m_IEditableObjectBackup.InboundRouteTag;
                this.InboundRoute = m_IEditableObjectBackup.InboundRoute;
                this.InboundRouteProp = m_IEditableObjectBackup.InboundRouteProp;
                this.EarliestArriveSupplier = m_IEditableObjectBackup.EarliestArriveSupplier;
                this.LatestArriveSupplier = m_IEditableObjectBackup.LatestArriveSupplier;
                this.EarliestArriveCustomer = m_IEditableObjectBackup.EarliestArriveCustomer;
                this.LatestArriveCustomer = m_IEditableObjectBackup.LatestArriveCustomer;
                this.UnloadWindowInHours = m_IEditableObjectBackup.UnloadWindowInHours;
                this.ExpectedCargoSize = m_IEditableObjectBackup.ExpectedCargoSize;
                this.LostCargoTankTag = m_IEditableObjectBackup.LostCargoTankTag;
                this.LostCargoTank = m_IEditableObjectBackup.LostCargoTank;
                this.CargoAcceptancePolicyString = m_IEditableObjectBackup.CargoAcceptancePolicyString;

                // Resetting the flag lets the next BeginEdit take a fresh snapshot.
                m_bIEditableObjectEditing = false;                
            }
        }

        /// <summary>
        /// Commits by discarding the snapshot; the values already in the fields stay.
        /// </summary>
        void IEditableObject.EndEdit()
        {
            m_bIEditableObjectEditing = false;
            m_IEditableObjectBackup = null;
        }
        #endregion
    }
}
