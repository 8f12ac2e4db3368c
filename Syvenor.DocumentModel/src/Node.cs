/*
 * Models a node with an optional capacity and units, and optional storage volumes, each property
 * raising a change notification when set. LoadNodes builds nodes from the first Nodes container,
 * and SaveNodes writes them back under a new one. LoadFromXML reads the base attributes and then
 * this class's own. IsStorageNode is never saved: it is derived on load from whether the
 * StorageInitLevel attribute is present.
 */
using System;
using System.Linq;


using System.Xml.Linq;
using System.Collections.ObjectModel;

using Syvenor.DocumentModel.Interfaces;
using Extensions;
using Syvenor.DocumentModel.Extensions;

namespace Syvenor.DocumentModel
{
    public class Node : HierObject, Interfaces.INode
    {
        public const string DESCDATA_ELEMENTNODES = "Nodes";
        public const string DESCDATA_ELEMENTNODE = "Node";

        public const string kstrAttributeCapacity = "Capacity";
        public const string kstrAttributeUnits = "CapacityUnits";

        public const string kstrAttributeStorageInitialVolume = "StorageInitLevel";
        public const string kstrAttributeStorageMaxVolume = "StorageMaxVolume";

        /// <summary>
        /// A null value means no capacity is set, and SaveToXML then leaves out the Capacity
        /// attribute.
        /// </summary>
        private double? _fCapacity;
        public double? Capacity
        {
            get
            {
                return this._fCapacity;
            }
            set
            {
                this._fCapacity = value;
                this.NotifyOfPropertyChange(() => Capacity);
            }
        }

        string _strUnits = "";
        public string Units
        {
            get
            {
                return this._strUnits;
            }
            set
            {
                this._strUnits = value;
                this.NotifyOfPropertyChange(() => Units);
            }
        }

        /// <summary>
        /// This value is not written to XML. LoadFromXML derives it from the StorageInitLevel
        /// attribute.
        /// </summary>
        private bool _bIsStorageNode = false;
        public bool IsStorageNode
        {
            get
            {
                return this._bIsStorageNode;
            }
            set
            {
                this._bIsStorageNode = value;
                this.NotifyOfPropertyChange(() => IsStorageNode);
            }
        }

        private double? _fInitialVolume;
        public double? StorageInitialVolume
        {
            get
            {
                return this._fInitialVolume;
            }
            set
            {
                this._fInitialVolume = value;
                this.NotifyOfPropertyChange(() => StorageInitialVolume);
            }
        }

        private double? _fMaxVolume;
        public double? StorageMaxVolume
        {
            get
            {
                return this._fMaxVolume;
            }
            set
            {
                this._fMaxVolume = value;
                this.NotifyOfPropertyChange(() => StorageMaxVolume);
            }
        }
        /// <summary>
        /// xmlElement is passed to LoadFromXML without a check, and that method calls
        /// xmlElement.Attribute, so a null element is not supported.
        /// </summary>
        public Node(IDocumentModel doc, XElement xmlElement)
            : base(doc)
        {
            LoadFromXML(xmlElement);
        }

        public static ObservableCollection<INode> LoadNodes(IDocumentModel doc, XElement xmlDocument)
        {
            ObservableCollection<INode> items = new ObservableCollection<INode>();
            XElement xNodes = null;
            xNodes = xmlDocument.Descendants(DESCDATA_ELEMENTNODES).FirstOrDefault();
            if (xNodes != null)
            {
                // Select is deferred, so each Node is constructed only as Apply enumerates the
                // query. Descendants finds Node elements at any depth under the first Nodes
                // container.
                var nodes = xNodes.Descendants(DESCDATA_ELEMENTNODE).Select(e => new Node(doc, e));
                nodes.Apply(i => items.Add(i));
            }
            return (items);
        }

        /// <summary>
        /// Reverses LoadNodes by writing one child element per node, in collection order. An empty
        /// collection yields an empty Nodes element.
        /// </summary>
        public static XElement SaveNodes(ObservableCollection<INode> nodes)
        {
            XElement xNodes = new XElement(DESCDATA_ELEMENTNODES);

            foreach (var n in nodes)
            {
                xNodes.Add(n.SaveToXML());
            }
            return xNodes;

        }
        
        public override void LoadFromXML(XElement xmlElement)
        {
            base.LoadFromXML(xmlElement);
            // Every assignment here goes through a property setter, so loading raises one change
            // notification per property.
            this.Capacity = xmlElement.GetAttributeDoubleNullableValue(kstrAttributeCapacity);
            this.Units = xmlElement.GetAttributeStringValue(kstrAttributeUnits, true);

            this.StorageInitialVolume = xmlElement.GetAttributeDoubleNullableValue(kstrAttributeStorageInitialVolume);
            // The maximum volume is read as a double, so it keeps full double precision.
            this.StorageMaxVolume = xmlElement.GetAttributeDoubleNullableValue(kstrAttributeStorageMaxVolume);


            // A node counts as storage when the StorageInitLevel attribute is present, whatever
            // its value. StorageMaxVolume on its own does not make a node a storage node.
            this.IsStorageNode = (null != xmlElement.Attribute(kstrAttributeStorageInitialVolume));
        }

        public override XElement SaveToXML()
        {
            XElement x = new XElement(DESCDATA_ELEMENTNODE);
            base.SaveToXML(ref x);

            // Null optional values are left out rather than written as empty attributes.
            if (this.Capacity != null)
            {
                x.Add(new XAttribute(kstrAttributeCapacity, this.Capacity));
            }
            // Units is written on every save, so an empty string produces CapacityUnits="".
            x.Add(new XAttribute(kstrAttributeUnits, this.Units));

            // Because IsStorageNode is not saved, a node saved with IsStorageNode true but a null
            // StorageInitialVolume reloads as a non-storage node: the attribute it is derived from
            // is missing.
            if (this.StorageInitialVolume != null)
            {
                x.Add(new XAttribute(kstrAttributeStorageInitialVolume, this.StorageInitialVolume));
            }
            if (this.StorageMaxVolume != null)
            {
                x.Add(new XAttribute(kstrAttributeStorageMaxVolume, this.StorageMaxVolume));
            }


            return x;
        }
    }
}
