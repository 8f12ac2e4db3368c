/*
 * Models a parallel block with a ProductUnits string that round-trips through XML.
 * LoadParallelBlocks builds blocks from the first ParallelBlocks container, and SaveParallelBlocks
 * writes them under a new one. ChildUnits exposes the block's children that are parallel units,
 * taken from the inherited ChildCollection.
 */
using System.Linq;


using System.Xml.Linq;
using System.Collections.ObjectModel;

using Syvenor.DocumentModel.Interfaces;
using Extensions;
using Syvenor.DocumentModel.Extensions;

namespace Syvenor.DocumentModel
{
    public class ParallelBlock : HierObject, Interfaces.IParallelBlock
    {
        public const string kstrElementParallelBlocks = "ParallelBlocks";
        public const string kstrElementParallelBlock = "ParallelBlock";

        public const string kstrAttributeProductUnits = "ProductUnits";
        
        
        /// <summary>
        /// Assigning this field directly skips the change notification that the ProductUnits setter
        /// raises.
        /// </summary>
        public string _strProductUnits = "";
        public string ProductUnits
        {
            get
            {
                return this._strProductUnits;
            }
            set
            {
                this._strProductUnits = value;
                this.NotifyOfPropertyChange(() => ProductUnits);
            }
        }

        /// <summary>
        /// A new collection is built on every read. Adding to or removing from it does not change
        /// the block's children, and the returned collection does not reflect later changes to
        /// them.
        /// </summary>
        public ObservableCollection<IParallelUnit> ChildUnits
        {
            get
            {
                return GetChildUnits();
            }
        }

        public ParallelBlock(IDocumentModel doc, XElement xmlElement)
            : base(doc)
        {
            LoadFromXML(xmlElement);
        }

        /// <summary>
        /// Uses only the first ParallelBlocks container and takes blocks at any depth below it.
        /// Returns an empty collection when the container is absent.
        /// </summary>
        public static ObservableCollection<IParallelBlock> LoadParallelBlocks(IDocumentModel doc, XElement xmlDocument)
        {
            ObservableCollection<IParallelBlock> items = new ObservableCollection<IParallelBlock>();
            XElement xBlocks = null;
            xBlocks = xmlDocument.Descendants(kstrElementParallelBlocks).FirstOrDefault();
            if (xBlocks != null)
            {
                var blocks = xBlocks.Descendants(kstrElementParallelBlock).Select(e => new ParallelBlock(doc, e));
                blocks.Apply(i => items.Add(i));
            }
            return (items);
        }

        public static XElement SaveParallelBlocks(ObservableCollection<IParallelBlock> elements)
        {
            XElement xblocks = new XElement(kstrElementParallelBlocks);

            foreach (var n in elements)
            {
                xblocks.Add(n.SaveToXML());
            }
            return xblocks;

        }
        
        public override void LoadFromXML(XElement xmlElement)
        {
            base.LoadFromXML(xmlElement);
            this.ProductUnits = xmlElement.GetAttributeStringValue(kstrAttributeProductUnits, true);
        }

        public override XElement SaveToXML()
        {
            XElement x = new XElement(kstrElementParallelBlock);
            base.SaveToXML(ref x);
            // ProductUnits is written on every save, even when it is empty.
            x.Add(new XAttribute(kstrAttributeProductUnits, this.ProductUnits));
            return x;
        }

        protected ObservableCollection<IParallelUnit> GetChildUnits()
        {
            ObservableCollection<IParallelUnit> lRet = new ObservableCollection<IParallelUnit>();
            // Keeps ChildCollection order and drops each child that is not an IParallelUnit, so
            // the cast in the foreach cannot fail.
            var children = from c in this.ChildCollection
                           where c is IParallelUnit
                           select c;
            foreach (IParallelUnit i in children)
            {
                lRet.Add(i);
            }
            return lRet;
        }
    }

}
