/*
 * Holds a single initial capital expenditure figure and moves it to and from a CAPEX XML element
 * with an Initial attribute. The static loader finds that element in a document, and the
 * constructor fills the value from it. SaveToXML writes the same element and attribute names back,
 * so a saved element can be read again by LoadFromXML. IsTheBaseDefaultValue is a change-notifying
 * flag kept alongside the value.
 */
using Caliburn.Micro;
using Extensions;
using Syvenor.DocumentModel.Interfaces;
using System.Linq;
using System.Xml.Linq;

namespace Syvenor.DocumentModel
{
    public class CapitalExpenditure : PropertyChangedBase, ICapitalExpenditure, IHasBaseDefaultValue
    {
        public const string kstrCAPEXElement = "CAPEX";

        public const string kstrAttributeInitial = "Initial";

        public double InitialCapex { get; set; }

        private bool _bIsTheBaseDefaultValue;

        public bool IsTheBaseDefaultValue
        {
            get { return _bIsTheBaseDefaultValue; }
            set
            {
                // Notification is raised only when the flag actually changes, so setting the same
                // value twice raises nothing the second time.
                if (value != _bIsTheBaseDefaultValue)
                {
                    _bIsTheBaseDefaultValue = value;
                    NotifyOfPropertyChange(() => IsTheBaseDefaultValue);
                }
            }
        }

        public CapitalExpenditure(IDocumentModel doc, XElement xmlElement)
        {
            // With a null element the figure stays at its default of 0.
            if (xmlElement != null)
            {
                LoadFromXML(xmlElement);
            }
        }

        public void LoadFromXML(XElement xmlElement)
        {
            // 0 is passed as the fallback value for the Initial attribute.
            InitialCapex = xmlElement.GetAttributeFloatValue(kstrAttributeInitial, 0);
        }

        public XElement SaveToXML()
        {
            var xmlElement = new XElement(kstrCAPEXElement);
            xmlElement.Add( new XAttribute(kstrAttributeInitial, InitialCapex));
            return xmlElement;
        }

        /// <summary>
        /// Load the capital expenditure xml.
        /// </summary>
        /// <param name="documentModel"></param>
        /// <param name="xmlDocument"></param>
        /// <returns>the capital expenditure, or null if none is defined</returns>
        public static ICapitalExpenditure LoadCapitalExpenditure(DocumentModel documentModel, XElement xmlDocument)
        {
            ICapitalExpenditure capitalExpenditure = null;
            // Only the first CAPEX element found at any depth below xmlDocument is used; any later
            // ones are ignored.
            XElement capitalExpenditureElement =
                xmlDocument.Descendants(kstrCAPEXElement)
                    .FirstOrDefault();

            if (capitalExpenditureElement != null)
            {
                capitalExpenditure = new CapitalExpenditure(documentModel, capitalExpenditureElement);
            }
            return capitalExpenditure;
        }
    }
}
