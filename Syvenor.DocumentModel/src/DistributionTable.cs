/*
 * Represents a named table of probability/duration points, stored as a DistributionTable element
 * whose Row children carry Prob and Dur attributes. A static loader finds the first
 * DistributionTables element in a document and builds one table per DistributionTable element
 * beneath it, each constructed with the same document model. The entry type separates a real table
 * from a "none" entry, which shows an empty description and sorts ahead of every real table.
 * SaveToXML writes rows in the same form LoadFromXML reads them.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using Syvenor.DocumentModel.Interfaces;
using Extensions;

namespace Syvenor.DocumentModel
{
    public class DistributionTable : TaggedObject, IDistributionTable
    {
        #region Static data
        public const string kstrDistributionTables = "DistributionTables";
        public const string kstrDistributionTable = "DistributionTable";
        public const string kstrDistributionTableRow = "Row";
        public const string kstrProb = "Prob";
        public const string kstrDur = "Dur";
        public const string kstrDescription = "Description";
        public const string kstrDoNotInterpolate = "DoNotInterpolate";

        #endregion
        public enum EntryType
        {
            eDistributionTable = 0,
            /// <summary>
            /// Implicitly 1.
            /// </summary>
            eNoneEntry,
        }

        #region Variables
        /// <summary>
        /// Starts as eDistributionTable (0); neither the constructor nor LoadFromXML sets it, so
        /// only EntryTypeProp changes it.
        /// </summary>
        protected EntryType _entryType;

        protected bool _bDoNotInterpolateBetweenPoints;
        #endregion

        #region Properties
        public EntryType EntryTypeProp
        {
            get
            {
                return _entryType;
            }
            set
            {
                _entryType = value;
            }
        }

        public string Description
        {
            get
            {
                // A none entry reads as "" even though the stored description is kept.
                return GetDescription();
            }
            set
            {
                // Stores the text whatever the entry type; on a none entry it reads back as "".
                SetDescription(value);
            }
        }

        public bool DoNotInterpolateBetweenPoints
        {
            get { return _bDoNotInterpolateBetweenPoints; }
            set { _bDoNotInterpolateBetweenPoints = value; }
        }

        /// <summary>
        /// Stays null when the constructor gets no XML; SaveToXML then writes no Row elements.
        /// </summary>
        public ObservableCollection<IDistributionTableRow> Rows { get; set; } = null;
        #endregion
        protected string _strDescription = "";


        public DistributionTable(IDocumentModel doc, XElement xmlElement)
            : base(doc)
        {
            // These base fields are assigned before loading, so anything base.LoadFromXML reads
            // into them takes precedence; each new table otherwise gets a fresh GUID string.
            _strDyncreate = "CDistributionTable";
            _strItemGuid = Guid.NewGuid().ToString();
            _strStockObject = "0";

            if (xmlElement != null)
            {
                LoadFromXML(xmlElement);
            }
        }

        public IDistributionTable ShallowCopy()
        {
            // The copy shares the same Rows collection instance, so adding or removing a row in
            // one shows in the other.
            return (IDistributionTable)this.MemberwiseClone();
        }
        #region Overrides
        public override string ToString()
        {
            // A none entry displays as an empty string.
            return Description;
        }
        #endregion
        #region Methods
        public string GetDescription()
        {
            if (EntryType.eNoneEntry == _entryType)
                return "";
            else
                return _strDescription;
        }

        public void SetDescription(string strDesc)
        {
            _strDescription = strDesc;
        }

        public static ObservableCollection<IDistributionTable> LoadDistributionTables(IDocumentModel doc, XElement xmlDocument)
        {
            ObservableCollection<IDistributionTable> tables = new ObservableCollection<IDistributionTable>();
            // Searches the whole document but uses only the first DistributionTables element; if
            // there is none, the result is an empty collection.
            XElement xmlTables = xmlDocument.Descendants(kstrDistributionTables).FirstOrDefault();
            if (xmlTables != null)
            {
                // Descendants, not Elements, so DistributionTable elements nested at any depth
                // under the container each become a table.
                var tableElements = xmlTables.Descendants(kstrDistributionTable).ToList();

                foreach (var xmlTable in tableElements)
                {
                    IDistributionTable tbl = new DistributionTable(doc, xmlTable);
                    tables.Add(tbl);
                }
            }
            return tables;
        }

        public override void LoadFromXML(System.Xml.Linq.XElement xmlElement)
        {
            base.LoadFromXML(xmlElement);

            Description = xmlElement.GetAttributeStringValue(kstrDescription);
            DoNotInterpolateBetweenPoints = xmlElement.GetAttributeBoolValue(kstrDoNotInterpolate);

            // A new collection on every load, so reloading discards earlier rows and anyone
            // holding the old collection no longer sees this table's rows.
            Rows = new ObservableCollection<IDistributionTableRow>();

            // Rows keep document order and are not sorted by probability; Row elements at any
            // depth are picked up.
            var xmlRows = xmlElement.Descendants(kstrDistributionTableRow).ToList();
            foreach (var xmlRow in xmlRows)
            {
                double fProb = xmlRow.GetAttributeDoubleValue(kstrProb);
                double fTime = xmlRow.GetAttributeDoubleValue(kstrDur);
                // Prob maps to Probability and Dur maps to Time.
                var row = new DistributionTableRow() {Probability = fProb, Time = fTime};
                Rows.Add(row);
            }
        }

        public override XElement SaveToXML()
        {
            XElement xmlElement = new XElement(kstrDistributionTable);

            // The base writes its data into this same element first, and the table's own
            // attributes follow.
            base.SaveToXML(ref xmlElement);

            xmlElement.Add(new XAttribute(kstrDescription, Description));
            // A bool attribute is written as "true" or "false".
            xmlElement.Add(new XAttribute(kstrDoNotInterpolate, DoNotInterpolateBetweenPoints));
            // One Row per point, in the form LoadFromXML reads; a table with no row collection
            // writes none.
            xmlElement.Add(Rows?.Select(r => new XElement(kstrDistributionTableRow, new XAttribute(kstrProb, r.Probability), new XAttribute(kstrDur, r.Time))));
            return xmlElement;
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through an IComparable reference.
        /// </summary>
        int IComparable.CompareTo(Object obj)
        {
            DistributionTable dist = obj as DistributionTable;
            if (dist != null)
            {
                // A none entry sorts before any other table; two none entries compare equal.
                if (this.EntryTypeProp == EntryType.eNoneEntry)
                    return dist.EntryTypeProp == EntryType.eNoneEntry ? 0 : -1;
                if (dist.EntryTypeProp == EntryType.eNoneEntry)
                    return 1;

                // Real tables are ordered by description, for example "Alpha" before "Beta".
                return Description.CompareTo(dist.Description);
            }
            else
            {
                // Also reached when obj is null, because the as-cast yields null.
                throw new ArgumentException("DistributionTable.IComparable.CompareTo Object is not a DistributionTable");
            }
        }
        #endregion
    }
}
