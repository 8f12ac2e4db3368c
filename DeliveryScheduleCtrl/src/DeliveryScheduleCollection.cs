/*
 * Turns an XML delivery package into a bindable list of delivery schedule entries, along with
 * lookup lists of routes, suppliers and cargo acceptance policies. Those lookup lists are also
 * exposed as Infragistics ValueLists for dropdowns. LoadFromXML rebuilds all of this state on each
 * call, and the constructor runs it straight away. SaveToXML writes back only the schedule header
 * attributes and the entries; routes, suppliers, policies and the start year are read but never
 * written. A static Instance field points at the most recently constructed collection so other
 * code can reach it.
 */
namespace DeliveryScheduleCtrl
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Data;
    using System.Windows.Forms;
    using System.Xml;
    using Infragistics.Win;

    /// <summary>
    /// Deriving from BindingList means Clear and Add during a load raise ListChanged, so any bound
    /// control refreshes as entries are replaced.
    /// </summary>
    public class DeliveryScheduleCollection : BindingList<DeliverySchedule>
    {
        /// <summary>
        /// Element and attribute names used to build the XPath queries in LoadFromXML and the root
        /// element name in SaveToXML.
        /// </summary>
        public const string DESCDATA_DELIVERYPACKAGE = "DeliveryPackage";
        public const string DESCDATA_DELIVERYSCHEDULECOLLECTION = "CTransportDeliverySchedule";
        public const string DESCDATA_SYSTEMSTARTYEAR = "SystemStartYear";
        
        /// <summary>
        /// Reassigned by every constructor call, so it holds the last collection built, and stays
        /// null until one is built.
        /// </summary>
        protected static DeliveryScheduleCollection s_instance = null;
        /// <summary>
        /// Set only when a DeliveryPackage node exists; if a reload's XML has no such node, the
        /// value from the previous load stays.
        /// </summary>
        protected int m_nSystemStartYear = 0;
        protected List<Supplier> m_listSuppliers = null;
        protected List<CargoAcceptancePolicy> m_listCargoAcceptancePolicies = null;
        protected List<Route> m_listRoutes = null;

        /// <summary>
        /// Header attributes copied from the CTransportDeliverySchedule node on load and written
        /// back unchanged on save.
        /// </summary>
        protected string m_strDyncreate = "";
        protected string m_strStockObject = "";
        protected int m_tag = 0;
        protected string m_strItemGuid = "";

        public static DeliveryScheduleCollection Instance
        {
            get
            {
                return s_instance;
            }
        }

        public int SystemStartYear
        {
            get
            {
                return m_nSystemStartYear; 
            }
        }

        /// <summary>
        /// Unlike Routes and CargoAcceptancePolicies, this never returns null, because GetSuppliers
        /// creates an empty list on demand.
        /// </summary>
        public List<Supplier> Suppliers
        {
            get
            {
                return GetSuppliers();
            }
        }

        /// <summary>
        /// Builds a new ValueList on every read, so edits to the returned list don't reach the
        /// stored suppliers.
        /// </summary>
        public ValueList SuppliersUG
        {
            get
            {
                return GetSuppliersUG();
            }
        }

        /// <summary>
        /// Null only if LoadFromXML failed before it rebuilt the route list, for example when the
        /// string is not well-formed XML.
        /// </summary>
        public List<Route> Routes
        {
            get
            {
                return m_listRoutes;
            }
        }

        public ValueList RoutesUG
        {
            get
            {
                return GetRoutesUG();
            }
        }

        public List<CargoAcceptancePolicy> CargoAcceptancePolicies
        {
            get
            {
                return GetCargoAcceptancePolicies();
            }
        }

        public ValueList CargoAcceptancePoliciesUG
        {
            get
            {
                return GetCargoAcceptancePoliciesUG();
            }
        }

        /// <summary>
        /// The instance is published before loading, so Instance already refers to this collection
        /// while the routes, suppliers and entries load.
        /// </summary>
        public DeliveryScheduleCollection( string strXML)
            : base()
        {
            s_instance = this;
            LoadFromXML(strXML);
        }

        /// <summary>
        /// Parses the string, then fills state in a fixed order: start year, routes, suppliers,
        /// policies, header attributes, then entries. Any exception is traced and shown in a
        /// message box and not rethrown, so a bad document leaves a partly loaded collection.
        /// </summary>
        public void LoadFromXML(String strXML)
        {
            XmlDocument docXML = null;
            XmlNamespaceManager nsmgr = null;
            XmlNode xmlnodeRoot = null;
            XmlNode xmlnodeDeliverySchedule = null;
            XmlNode xmlnodeJourneys = null;
            XmlNode xmlnodeSuppliers = null;

            try
            {
                // Clears entries so a reload replaces rather than appends. Routes, suppliers and
                // policies are also rebuilt below, and the schedule header attributes are reset
                // when the new XML lacks the matching node.
                this.Clear(); //make sure the collection is emtpy
            
                docXML = new XmlDocument();
                // With no resolver, external references such as a DTD are not fetched while
                // parsing.
                docXML.XmlResolver = null;
                docXML.Load(new StringReader(strXML));
                // No namespaces are registered, so the queries below match only unprefixed element
                // names.
                nsmgr = new XmlNamespaceManager(docXML.NameTable);

                //get the delivery schedule attributes associated with the package itself
                xmlnodeRoot = docXML.SelectSingleNode("//" + DESCDATA_DELIVERYPACKAGE);
                if (xmlnodeRoot != null)
                {
                    XMLUtils.GetAttributeValue(xmlnodeRoot, DESCDATA_SYSTEMSTARTYEAR, ref m_nSystemStartYear, 0); 
                }
                
                //get the route information associated with the package
                m_listRoutes = new List<Route>();
                xmlnodeJourneys = docXML.SelectSingleNode("//" + DESCDATA_DELIVERYPACKAGE + "/Journeys");
                if (xmlnodeJourneys != null)
                {
                    // Each child node of Journeys, whatever its kind or name, becomes one Route,
                    // in document order.
                    foreach (XmlNode xmlnodeJourney in xmlnodeJourneys)
                    {
                        Route journey = new Route();
                        journey.LoadFromXML(xmlnodeJourney);
                        m_listRoutes.Add(journey);
                    }                    
                }

                //get the supplier information associated with the package
                m_listSuppliers = new List<Supplier>();
                xmlnodeSuppliers = docXML.SelectSingleNode("//" + DESCDATA_DELIVERYPACKAGE + "/Suppliers");
                if (xmlnodeSuppliers != null)
                {
                    foreach (XmlNode xmlnodeSupplier in xmlnodeSuppliers)
                    {
                        Supplier supplier = new Supplier();
                        supplier.LoadFromXML(xmlnodeSupplier);
                        m_listSuppliers.Add(supplier);
                    }

                    //sort the suppliers in order by description
                    m_listSuppliers = (from supplier in m_listSuppliers orderby supplier.Description select supplier).ToList<Supplier>();
                }

                //get the cargo acceptance policies associated with the package
                LoadCargoAcceptancePoliciesFromXML(docXML);

                //Delivery Schedule base level attributes
                xmlnodeDeliverySchedule = docXML.SelectSingleNode("//" + DESCDATA_DELIVERYPACKAGE + "/" + DESCDATA_DELIVERYSCHEDULECOLLECTION);
                if (xmlnodeDeliverySchedule != null)
                {
                    XMLUtils.GetAttributeValue(xmlnodeDeliverySchedule, "_DYNCREATE", ref m_strDyncreate, "");
                    XMLUtils.GetAttributeValue(xmlnodeDeliverySchedule, "DocTag", ref m_tag, 0);
                    XMLUtils.GetAttributeValue(xmlnodeDeliverySchedule, "IsStockObject", ref m_strStockObject, "");
                    XMLUtils.GetAttributeValue(xmlnodeDeliverySchedule, "ItemGUID", ref m_strItemGuid, "");
                }
                else
                {
                    m_strDyncreate = "";
                    m_tag = 0;
                    m_strStockObject = "";
                    m_strItemGuid = "";
                }

                //create the delivery schedule entries
                foreach (XmlNode xmlnodeEntry in docXML.SelectNodes("//" + DESCDATA_DELIVERYSCHEDULECOLLECTION + "/DeliveryScheduleEntry", nsmgr))
                {
                    DeliverySchedule deliverySchedule = new DeliverySchedule(false);
                    deliverySchedule.LoadFromXML(xmlnodeEntry);
                    this.Add(deliverySchedule);
                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, DeliveryScheduleCtrl.ProductName);
            }
        }

        /// <summary>
        /// Builds a document whose root is CTransportDeliverySchedule, not DeliveryPackage. Loading
        /// this output again restores the entries but resets the header fields, because their query
        /// requires a DeliveryPackage parent.
        /// </summary>
        public string SaveToXML()
        {
            string strResult = "";

            XmlDocument docXML = null;
            XmlNode xmlnodeDeliverySchedule = null;
            XmlNode xmlnodeEntry = null;
            
            try
            {
                docXML = new XmlDocument();
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(docXML.NameTable);
                // The declaration has version 1.0 and omits the encoding and standalone parts.
                docXML.AppendChild(docXML.CreateXmlDeclaration("1.0", null, null));

                //Delivery schedule base level
                xmlnodeDeliverySchedule = docXML.CreateElement(DESCDATA_DELIVERYSCHEDULECOLLECTION);
                XMLUtils.SetAttributeValue(xmlnodeDeliverySchedule, "_DYNCREATE", m_strDyncreate);
                XMLUtils.SetAttributeValue(xmlnodeDeliverySchedule, "DocTag", m_tag);
                XMLUtils.SetAttributeValue(xmlnodeDeliverySchedule, "IsStockObject", m_strStockObject);
                XMLUtils.SetAttributeValue(xmlnodeDeliverySchedule, "ItemGUID", m_strItemGuid);
                docXML.AppendChild(xmlnodeDeliverySchedule);

                //entries
                foreach (DeliverySchedule deliverySchedule in this)
                {
                    xmlnodeEntry = docXML.CreateElement("DeliveryScheduleEntry");
                    if (xmlnodeEntry != null)
                    {
                        // Each entry fills its own element, which is then attached under the
                        // header node, so entries are written in list order.
                        deliverySchedule.SaveToXML(ref xmlnodeEntry);
                        xmlnodeDeliverySchedule.AppendChild(xmlnodeEntry);
                    }
                }

                //get the xml in the proper format for a multiple item environment
                strResult = XMLUtils.GetXMLFromDocument(docXML, false, false);

                //should we dump the xml to disk?
                if (DeliveryScheduleCtrl.LocalUserRegistry != null && 1 == (int)DeliveryScheduleCtrl.LocalUserRegistry.GetValue("DebugDumpXMLDataToDisk", 0))
                {
                    string strFileName = "c:\\Updated.xml";
                    // Any earlier dump is deleted before the new text is written.
                    if (File.Exists(strFileName))
                    {
                        File.Delete(strFileName);
                    }

                    using (StreamWriter sw = File.CreateText(strFileName))
                    {
                        sw.WriteLine(strResult);
                    }
                }

            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                // A failed build goes to the caller, which shows it; a failed debug dump keeps the XML.
                if (strResult == "") throw;
                MessageBox.Show(ex.Message, DeliveryScheduleCtrl.ProductName);
            }

            return strResult;
        }
     
        /// <summary>
        /// Lazily creates the list so the Suppliers property never hands back null, even before any
        /// load.
        /// </summary>
        protected List<Supplier> GetSuppliers()
        {
            if (m_listSuppliers == null)
            {
                m_listSuppliers = new List<Supplier>();
            }
            return m_listSuppliers;
        }

        protected ValueList GetSuppliersUG()
        {
            ValueList valuelistResult = new ValueList();

            if (m_listSuppliers != null)
            {
                foreach (Supplier supplier in m_listSuppliers)
                {
                    valuelistResult.ValueListItems.Add(supplier);
                }
            }

            return valuelistResult;
        }

        /// <summary>
        /// Returns null until LoadCargoAcceptancePoliciesFromXML has run at least once.
        /// </summary>
        protected List<CargoAcceptancePolicy> GetCargoAcceptancePolicies()
        {
            return m_listCargoAcceptancePolicies;
        }

        /// <summary>
        /// This method is public, so policies can be refreshed from another document without
        /// touching the entries, routes or suppliers.
        /// </summary>
        public void LoadCargoAcceptancePoliciesFromXML(XmlDocument docXML)
        {
            XmlNodeList xmlnodelistCargoAcceptancePolicy = null;
            CargoAcceptancePolicy cargoAcceptancePolicy = null;

            try
            {
                // A new list on each call stops the two built-in entries from piling up across
                // reloads.
                m_listCargoAcceptancePolicies = new List<CargoAcceptancePolicy>();

                //the "None" entry type
                cargoAcceptancePolicy = new CargoAcceptancePolicy();
                cargoAcceptancePolicy.EntryTypeProp = CargoAcceptancePolicy.EntryType.eNoneEntry;
                m_listCargoAcceptancePolicies.Add(cargoAcceptancePolicy);

                //the "Create" entry type
                cargoAcceptancePolicy = new CargoAcceptancePolicy();
                cargoAcceptancePolicy.EntryTypeProp = CargoAcceptancePolicy.EntryType.eCreateEntry;
                m_listCargoAcceptancePolicies.Add(cargoAcceptancePolicy);

                // SelectNodes returns a list that may be empty, so a package without policies
                // still ends with the None and Create entries.
                xmlnodelistCargoAcceptancePolicy = docXML.SelectNodes("//" + DESCDATA_DELIVERYPACKAGE + "/CargoAcceptancePolicyCollection/_ComplexAttribFolder/CargoAcceptancePolicy");
                if (xmlnodelistCargoAcceptancePolicy != null)
                {
                    foreach (XmlNode xmlnodeCargoAcceptancePolicy in xmlnodelistCargoAcceptancePolicy)
                    {
                        cargoAcceptancePolicy = new CargoAcceptancePolicy();
                        cargoAcceptancePolicy.LoadFromXML(xmlnodeCargoAcceptancePolicy);
                        m_listCargoAcceptancePolicies.Add(cargoAcceptancePolicy);
                    }

                    //sort the cargo acceptance policies
                    m_listCargoAcceptancePolicies.Sort();
                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, DeliveryScheduleCtrl.ProductName);
            }
        }

        /// <summary>
        /// Like the other UG getters, this copies the current policy objects into a new ValueList
        /// on each call.
        /// </summary>
        protected ValueList GetCargoAcceptancePoliciesUG()
        {
            ValueList valuelistResult = new ValueList();

            if (m_listCargoAcceptancePolicies != null)
            {
                foreach (CargoAcceptancePolicy cargoAcceptancePolicy in m_listCargoAcceptancePolicies)
                {
                    valuelistResult.ValueListItems.Add(cargoAcceptancePolicy);
                }
            }

            return valuelistResult;
        }
        
        /// <summary>
        /// Returns an empty ValueList when routes were never loaded.
        /// </summary>
        protected ValueList GetRoutesUG()
        {
            ValueList valuelistResult = new ValueList();

            if (m_listRoutes != null)
            {
                foreach (Route route in m_listRoutes)
                {
                    valuelistResult.ValueListItems.Add(route);
                }
            }

            return valuelistResult;
        }

        /// <summary>
        /// Scans backwards and returns the last entry whose Supplier matches and whose Customer is
        /// non-empty, or null if none does. For example, with entries [A with customer X, B with
        /// customer Y, A with empty customer], searching A skips index 2 (empty customer) and index
        /// 1 (supplier B), and returns index 0.
        /// </summary>
        public DeliverySchedule FindLastMatch(string strSupplier)
        {
            DeliverySchedule lastmatch = null;
            DeliverySchedule curritem = null;
            int count = 0;

            for (count = Count - 1; count >= 0; --count)
            {
                curritem = this[count];
                if ( curritem != null )
                {
                    if (curritem.Supplier.Equals(strSupplier) && curritem.Customer.Length > 0)
                    {
                        lastmatch = curritem;
                        break;
                    }
                }
            }

            return lastmatch;
        }
    }
}
