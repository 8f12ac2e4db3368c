/*
 * Base business entity that gives each derived object a tag number, a class name for dynamic
 * creation, a stock-object marker and an item GUID. It persists these four as attributes of an XML
 * element. Property setters raise a change notification only when the value changes. LoadFromXML
 * and SaveToXML are virtual, and the derived classes shown call them before handling their own
 * attributes on the same node.
 */
namespace ConditionalGrid.Model {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Forms;
    using System.Xml;
    using OBBEBEX.Shared;
    using OBBEBEX.Shared.EquipmentGrid;

    public class TaggedObject : BusinessEntity {
        //
        // XML defaults
        //
        public const string DESCDATA_TAGGEDOBJECT_DYNCREATE = "_DYNCREATE";
        public const string DESCDATA_TAGGEDOBJECT_DOCTAG = "DocTag";
        public const string DESCDATA_TAGGEDOBJECT_ISSTOCKOBJECT = "IsStockObject";
        public const string DESCDATA_TAGGEDOBJECT_ITEMGUID = "ItemGUID";

        [Browsable(false)]
        public int Tag {
            get {
                return this.m_tag;
            }
            set {
                if (value != this.Tag) {
                    this.m_tag = value;
                    this.OnNotifyPropertyChanged("Tag", true);
                }
            }
        }

        [Browsable(false)]
        public string Dyncreate {
            get {
                return this.m_strDyncreate;
            }
            set {
                if (value != this.Dyncreate) {
                    this.m_strDyncreate = value;
                    this.OnNotifyPropertyChanged("Dyncreate", true);
                }
            }
        }

        [Browsable(false)]
        public string StockObject {
            get {
                return this.m_strStockObject;
            }
            set {
                if (value != this.StockObject) {
                    this.m_strStockObject = value;
                    this.OnNotifyPropertyChanged("StockObject", true);
                }
            }
        }

        [Browsable(false)]
        public string ItemGuid {
            get {
                return this.m_strItemGuid;
            }
            set {
                if (value != this.ItemGuid) {
                    this.m_strItemGuid = value;
                    this.OnNotifyPropertyChanged("ItemGuid", true);
                }
            }
        }

        /// <summary>
        /// The strings start empty, not null, and the constructor then sets a GUID and "0".
        /// </summary>
        protected int m_tag;
        protected string m_strDyncreate = "";
        protected string m_strStockObject = "";
        protected string m_strItemGuid = "";

        //	 Constructor...
        public TaggedObject() {
            // Each new object gets its own GUID string and the stock marker "0"; derived
            // constructors run after this and may overwrite both.
            this.m_strItemGuid = Guid.NewGuid().ToString();
            this.m_strStockObject = "0";
        }

        //	 Load from XML stream...
        //
        public virtual void LoadFromXML(XmlNode node) {
            try {
                // Writes straight into the fields, so loading raises no notifications. The
                // fallbacks passed here are "" and 0, not the constructor's GUID and "0". What a
                // node lacking ItemGUID or IsStockObject leaves behind therefore depends on
                // XMLUtils.GetAttributeValue.
                XMLUtils.GetAttributeValue(node, DESCDATA_TAGGEDOBJECT_DYNCREATE, ref this.m_strDyncreate, "");
                XMLUtils.GetAttributeValue(node, DESCDATA_TAGGEDOBJECT_DOCTAG, ref this.m_tag, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_TAGGEDOBJECT_ISSTOCKOBJECT, ref this.m_strStockObject, "");
                XMLUtils.GetAttributeValue(node, DESCDATA_TAGGEDOBJECT_ITEMGUID, ref this.m_strItemGuid, "");
            } catch (Exception e) {
                // The error is traced and shown but not rethrown, so a derived override that
                // called this goes on to read its own attributes.
                Trace.WriteLine(e.Message + e.StackTrace);
                MessageBox.Show(e.Message, ConditionalGridCtrl.ProductName);
            }
        }

        // Save this object to xml stream passed in
        //
        public virtual void SaveToXML(ref XmlNode node) {
            try {
                // Uses the same four names LoadFromXML reads, so the two methods must change
                // together.
                XMLUtils.SetAttributeValue(node, DESCDATA_TAGGEDOBJECT_DYNCREATE, this.m_strDyncreate);
                XMLUtils.SetAttributeValue(node, DESCDATA_TAGGEDOBJECT_DOCTAG, this.m_tag);
                XMLUtils.SetAttributeValue(node, DESCDATA_TAGGEDOBJECT_ISSTOCKOBJECT, this.m_strStockObject);
                XMLUtils.SetAttributeValue(node, DESCDATA_TAGGEDOBJECT_ITEMGUID, this.m_strItemGuid);
            } catch (Exception e) {
                Trace.WriteLine(e.Message + e.StackTrace);
                MessageBox.Show(e.Message, ConditionalGridCtrl.ProductName);
            }
        }
    }
}
