/*
 * Represents a conditional event as a hierarchy object with an extra Category string, and converts
 * collections of them to and from a ConditionalEvents element holding ConditionalElement children.
 * LoadCondEvents builds one event per child element. Each event's constructor calls LoadFromXML,
 * which lets the base class read its shared data before the Category attribute is read. Saving
 * mirrors this: SaveCondEvents asks each event for its own element, and SaveToXML lets the base
 * class fill the new element before appending Category.
 */
using Extensions;
using Syvenor.DocumentModel.Extensions;
using Syvenor.DocumentModel.Interfaces;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace Syvenor.DocumentModel
{
#region ConditionalEvent
    /// <summary>
    /// Represents a conditional event
    /// </summary>
    public class CondEvent : HierObject,ICondEvent
    {


        public const string kstrElementConEvents = "ConditionalEvents";
        public const string kstrElementConEvent = "ConditionalElement";
        public const string kstrAttributeCategory = "Category";
       


        public string Category
        {
            get { return _strCategory; }
            set
            {
                // Notification is raised on every set, even when the value is unchanged.
                _strCategory = value;
                NotifyOfPropertyChange(() => Category);

            }
        }
        private string _strCategory = "";

        public CondEvent(IDocumentModel doc, XElement xmlElement)
            : base(doc)
        {
            // Loading happens during construction, after the base constructor has run with doc.
            LoadFromXML(xmlElement);
        }


        #region Load/Save to XML
        /// <summary>
        /// Load the events.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xmlDocument"></param>
        /// <returns>the events.</returns>
        public static ObservableCollection<ICondEvent> LoadCondEvents(IDocumentModel doc, XElement xmlDocument)
        {
            var events = new ObservableCollection<ICondEvent>();
            // Only the first ConditionalEvents element is read; when there is none, the returned
            // collection is empty rather than null.
            XElement eventsElement = xmlDocument.Descendants(kstrElementConEvents).FirstOrDefault();

            if (eventsElement != null)
                eventsElement.Descendants(kstrElementConEvent)
                    .Select(e => new CondEvent(doc, e))
                    .Apply(i => events.Add(i));
                

            return events;
        }

        /// <summary>
        /// Save the events.
        /// </summary>
        /// <param name="elements"></param>
        /// <returns></returns>
        public static XElement SaveCondEvents(ObservableCollection<ICondEvent> elements)
        {
            var currentElement = new XElement(kstrElementConEvents);
            // Output order follows the collection order, so a save followed by a load keeps the
            // events in the same sequence.
            foreach (var e in elements)
            {
                currentElement.Add(e.SaveToXML());
            }

            return currentElement;
        }

        /// <summary>
        /// Load the data from xml.
        /// </summary>
        /// <param name="xmlElement"></param>
        public override void LoadFromXML(XElement xmlElement)
        {
            // The base class reads its data first, and only then is Category taken from the same
            // element.
            base.LoadFromXML(xmlElement);
            Category = xmlElement.GetAttributeStringValue(kstrAttributeCategory, true);

        }

        /// <summary>
        /// Save the data to xml.
        /// </summary>
        /// <returns></returns>
        public override XElement SaveToXML()
        {
            var currentElement = new XElement(kstrElementConEvent);

            // Save all the values in each of the objects
            base.SaveToXML(ref currentElement);

            currentElement.Add(new XAttribute(kstrAttributeCategory, Category));

            return currentElement;
        }

        #endregion 



    }

    #endregion
}
