/*
 * Reads and writes hierarchy objects stored as "Installation" elements under a "Locations"
 * element. LoadLocations turns each Installation element found there into a Location, whose
 * constructor reads the shared attributes. SaveToXML produces an element of the same name, so
 * saved locations can be read back the same way.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Syvenor.DocumentModel.Interfaces;
using Syvenor.DocumentModel.Extensions;

namespace Syvenor.DocumentModel
{
    public class Location : HierObject, ILocation
    {
        public const string DESCDATA_ELEMENTLOCATIONS = "Locations";
        public const string DESCDATA_ELEMENTLOCATION = "Installation";

        public Location(IDocumentModel doc, XElement xmlElement) : base(doc)
        {
            LoadFromXML(xmlElement);
        }

        public static ObservableCollection<ILocation> LoadLocations(IDocumentModel doc, XElement xmlDocument)
        {
            ObservableCollection<ILocation> locations = new ObservableCollection<ILocation>();
            // Only the first Locations element in document order is used; if there is none, the
            // collection comes back empty.
            var xmlLocations = xmlDocument.Descendants(DESCDATA_ELEMENTLOCATIONS).FirstOrDefault();
            if (xmlLocations != null)
            {
                // Descendants also picks up Installation elements nested at any depth below it,
                // and each is loaded through the constructor.
                xmlLocations.Descendants(DESCDATA_ELEMENTLOCATION)
                    .Select(e => new Location(doc, e))
                .Apply(i => locations.Add(i));
            }
            return locations;
        }

        public override void LoadFromXML(XElement xmlElement)
        {
            base.LoadFromXML(xmlElement);
        }

        /// <summary>
        /// Holds no data of its own, so only the shared attributes are written.
        /// </summary>
        public override XElement SaveToXML()
        {
            // The element name matches what LoadLocations searches for; placing the returned
            // element under a Locations element is left to the caller.
            XElement xmlElement = new XElement(DESCDATA_ELEMENTLOCATION);
            base.SaveToXML(ref xmlElement);
            return xmlElement;
        }
    }
}
