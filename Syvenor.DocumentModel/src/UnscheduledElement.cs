using Syvenor.DocumentModel.Extensions;
using Syvenor.DocumentModel.Interfaces;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using DocumentModelPCL.Services;
using Extensions;

namespace Syvenor.DocumentModel
{
    /// <summary>
    /// This class is the primary generator for Unscheduled Elements.
    /// </summary>
    public class UnscheduledElement : HierObject, IUnscheduledElement
    {
        #region Constants
        // String constants for Attribute names
        public const string kstrElementUnscheduledElements = "UnscheduledElements";
        public const string kstrElementUnscheduledElement = "EquipmentItem";
        public const string kstrAttributeCategory = "Category";
        public const string kstrAttributeTagString = "TagString";

        #endregion

        #region Fields

        private string _strCategory = "";               
        private string _strTagString = "";                            

        #endregion

        #region Properties

        public string Category
        {
            get
            {
                return _strCategory;
            }
            set
            {
                _strCategory = value;
                NotifyOfPropertyChange(() => Category);
            }
        }

        public string TagString
        {
            get
            {
                return _strTagString;
            }
            set
            {
                _strTagString = value;
                NotifyOfPropertyChange(() => TagString);
            }
        }

        #endregion

        #region Constructors

        public UnscheduledElement(IDocumentModel doc, XElement xmlElement)
            : base(doc)
        {
            LoadFromXML(xmlElement);
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// This method generates an UnscheduledElements based upon the input XML object.
        /// </summary>
        /// <param name="doc">The model document connected to this resource</param>
        /// <param name="xmlDocument">The XML structure defining the Unscheduled Elements.</param>
        /// <returns>A list containing all of the Unscheduled Elements.</returns>
        public static ObservableCollection<IUnscheduledElement> LoadUnscheduledElements(IDocumentModel doc, XElement xmlDocument)
        {
            ObservableCollection<IUnscheduledElement> EquipmentItems = new ObservableCollection<IUnscheduledElement>();

            // Only the first "UnscheduledElements" container found anywhere under the document is
            // read; any later containers are ignored. With no container the result is an empty
            // collection rather than null.
            XElement equipmentItemElement = xmlDocument.Descendants(kstrElementUnscheduledElements).FirstOrDefault();

            if (equipmentItemElement != null)
            {
                // Descendants rather than Elements, so an "EquipmentItem" nested at any depth
                // inside the container is loaded, in document order.
                equipmentItemElement.Descendants(kstrElementUnscheduledElement).Select(e => new UnscheduledElement(doc, e)).Apply(i => EquipmentItems.Add(i));
            }

            return EquipmentItems;
        }

        /// <summary>
        /// Items are written in collection order into a single "UnscheduledElements" container; an
        /// empty collection still yields an empty container.
        /// </summary>
        public static XElement SaveUnscheduledElements(ObservableCollection<IUnscheduledElement> elements)
        {
            XElement equipmentItemsElement = new XElement(kstrElementUnscheduledElements);

            foreach (IUnscheduledElement item in elements)
            {
                equipmentItemsElement.Add(item.SaveToXML());
            }

            return equipmentItemsElement;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// This routine loads the resource from an XMLElement
        /// </summary>
        /// <param name="xmlElement">The XML element containing the object definition</param>
        public override void LoadFromXML(XElement xmlElement)
        {
            base.LoadFromXML(xmlElement);

            // Category and TagString are read through the same helper with the flag set to true,
            // and assigned through the properties so change notification fires during load.
            this.Category = xmlElement.GetAttributeStringValue(kstrAttributeCategory, true);
            this.TagString = xmlElement.GetAttributeStringValue(kstrAttributeTagString, true);
        }

        public override XElement SaveToXML()
        {
            // Create the new XML element for this object
            XElement outXElement = new XElement(kstrElementUnscheduledElement);

            // Fill in the attributes
            base.SaveToXML(ref outXElement);
            outXElement.Add(new XAttribute(kstrAttributeCategory, this.Category));
            outXElement.Add(new XAttribute(kstrAttributeTagString, TagString));

            return outXElement;
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
