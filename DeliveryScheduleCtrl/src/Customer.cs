/*
 * Represents one customer and the fleets under it, read from XML. LoadFromXML reads the
 * description and tag attributes and builds one Fleet per "Fleet" child element through
 * Fleet.LoadFromXML. It keeps the list ordered by description, and GetFleetsUG turns that list
 * into a fresh Infragistics ValueList for a grid. SaveToXML writes nothing, and customers compare
 * by description.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System;
using System.Diagnostics;
using Infragistics.Win;

namespace DeliveryScheduleCtrl
{
    public class Customer : HierObject, IComparable
    {
        #region Description Constants
        public const string DESCDATA_CUSTOMER = "Customer";
        #endregion

        public Customer()
        {
        }

        // Properties
        public List<Fleet> Fleets
        {
            get { return m_listFleets; }
            // The setter replaces the list that GetFleetsUG and LoadFromXML use; a null list makes
            // GetFleetsUG return an empty ValueList.
            set { m_listFleets = value; }
        }
        public ValueList FleetsUG
        {
            get { return GetFleetsUG(); }
        }

        // Member variables
        protected List<Fleet> m_listFleets = new List<Fleet>();

        // Object Member Functions 
        public ValueList GetFleetsUG()
        {
            // A new ValueList is built on each call, so FleetsUG rebuilds it every time it is
            // read; the Fleet objects themselves are added as items.
            ValueList valueList = new ValueList();
            if (m_listFleets != null)
            {
                foreach (Fleet fleet in m_listFleets)
                {
                    valueList.ValueListItems.Add(fleet);
                }
            }
            return valueList;
        }

        public override void LoadFromXML(XmlNode node)
        {
            try
            {
                // Reads these attributes directly and does not call the base LoadFromXML.
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_DESCRIPTION, ref m_strDescription, "");
                XMLUtils.GetAttributeValue(node, DESCDATA_TAGGEDOBJECT_DOCTAG, ref m_tag, 0);

                XmlNodeList nodelist = node.SelectNodes(Fleet.DESCDATA_FLEET);
                if (nodelist != null)
                {
                    foreach (XmlNode childnode in nodelist)
                    {
                        Fleet fleet = new Fleet();
                        fleet.LoadFromXML(childnode);
                        // Appends to any fleets already held, because the list is not cleared
                        // first.
                        this.m_listFleets.Add(fleet);

                        // keep sorted
                        m_listFleets = m_listFleets.OrderBy(x => x.Description).ToList();
                    }
                }
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, DeliveryScheduleCtrl.ProductName);
            }
        }
        public override void SaveToXML(ref XmlNode node)
        {
        }
        // implements IComparable
        int IComparable.CompareTo(object obj)
        {
            Customer objOther = obj as Customer;
            if (objOther != null)
            {
                return (this.Description.CompareTo(objOther.Description));
            }
            else
            {
                throw new ArgumentException("Customer.IComparable.CompareTo Object is not a Customer");
            }
        }
    }
}
