/*
 * Represents a supplier that owns a list of Customer objects, loaded from an XML node and kept
 * ordered by description. LoadFromXML reads the supplier's own attributes, then builds one
 * Customer per "Customer" child node. CustomersUG turns the current list into a fresh Infragistics
 * ValueList on each read.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using System.Xml;

using Infragistics.Win;

namespace DeliveryScheduleCtrl
{
	public class Supplier : HierObject, IComparable
	{
		#region Constants
		public const string DESCDATA_SUPPLIERS = "Suppliers";
		#endregion

		#region Properties
		public List<Customer> Customers
		{
			get { return m_listCustomers; }
			set { m_listCustomers = value; }
		}
		public ValueList CustomersUG { get { return GetCustomersUG(); } }
		#endregion
		#region Members
		protected List<Customer> m_listCustomers = new List<Customer>();
		#endregion

		#region Construction
		public Supplier()
		{
		}
		#endregion

		#region Utility methods
		/// <summary>
		/// Builds a new ValueList on every call, so list changes appear on the next read; a null
		/// list, possible through the Customers setter, yields an empty ValueList.
		/// </summary>
		public ValueList GetCustomersUG()
		{
			ValueList vlCustomers = new ValueList();
			if (m_listCustomers != null)
			{
				foreach (Customer hoCustomer in m_listCustomers)
				{
					vlCustomers.ValueListItems.Add(hoCustomer);
				}
			}
			return vlCustomers;
		}
		#endregion
		#region Implementation
		#region HO object persist methods
		public override void LoadFromXML(XmlNode node)
		{
			try
			{
				XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_DESCRIPTION, ref m_strDescription, "");
				XMLUtils.GetAttributeValue(node, DESCDATA_TAGGEDOBJECT_DOCTAG, ref m_tag, 0);
				XmlNodeList childNodes = node.SelectNodes("Customer");
				if (childNodes != null)
				{
					foreach (XmlNode childNode in childNodes)
					{
						Customer hoCustomer = new Customer();
						hoCustomer.LoadFromXML(childNode);
						m_listCustomers.Add(hoCustomer);
						// Re-sorts by Description after each add, replacing the list with a new
						// one.
						m_listCustomers = m_listCustomers.OrderBy(x => x.Description).ToList();
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are traced and shown, not rethrown, so customers added before the failure
				// stay loaded.
				System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.Forms.MessageBox.Show(ex.Message, DeliveryScheduleCtrl.ProductName);
			}
		}
		public override void SaveToXML(ref XmlNode node)
		{
		}
		#endregion
		#endregion

		#region IComparable implementation
		int IComparable.CompareTo(object obj)
		{
			// A null obj fails this test and so also throws.
			if (obj is Supplier)
			{
				Supplier that = obj as Supplier;
				return Description.CompareTo(that.Description);
			}
			else
				throw new ArgumentException("Supplier.IComparable.CompareTo Object is not a Supplier");
		}
		#endregion
	}
}
