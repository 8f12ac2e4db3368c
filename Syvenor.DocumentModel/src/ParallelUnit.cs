/*
 * Holds one parallel block unit's mode, rate and rate format, and moves them to and from XML.
 * LoadParallelUnits finds the ParallelUnits container and builds one ParallelUnit per unit
 * element, and each constructor reads its own attributes through LoadFromXML. SaveParallelUnits
 * does the reverse by wrapping each unit's SaveToXML output in a new container. HierObject base
 * data is read and written before this class's attributes.
 */
using Syvenor.DocumentModel.Interfaces;
using Syvenor.DocumentModel.Extensions;
using Extensions;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace Syvenor.DocumentModel
{
    public class ParallelUnit : HierObject, IParallelUnit
    {
        public const string kstrElementParallelUnits = "ParallelUnits";
        public const string kstrElementParallelUnit = "ParallelBlockUnit";
        public const string kstrAttributeUnitMode = "Mode";
        public const string kstrAttributeRate = "Rate";
        public const string kstrAttributeRateFormat = "RateFormat";

        private UnitModeType _unitMode = UnitModeType.HardMass;
        private double _rate;
        private RateFormatType _rateFormat = RateFormatType.Default;

        public ParallelUnit(IDocumentModel doc, XElement xmlElement) : base(doc)
        {
            // LoadFromXML is virtual and runs after the base constructor, so every setter raises a
            // change notification during construction.
            this.LoadFromXML(xmlElement);
        }

        public UnitModeType UnitMode
        {
            get
            {
                return this._unitMode;
            }
            set
            {
                this._unitMode = value;
                NotifyOfPropertyChange(() => this.UnitMode);
            }
        }

        public double Rate
        {
            get
            {
                return this._rate;
            }
            set
            {
                this._rate = value;
                NotifyOfPropertyChange(() => this.Rate);
            }
        }

        public RateFormatType RateFormat
        {
            get
            {
                return this._rateFormat;
            }
            set
            {
                this._rateFormat = value;
                NotifyOfPropertyChange(() => this.RateFormat);
            }
        }

        public static ObservableCollection<IParallelUnit> LoadParallelUnits(IDocumentModel doc, XElement xmlDocument)
        {
            var parallelUnits = new ObservableCollection<IParallelUnit>();

            // Descendants searches the whole tree, so the container may sit at any depth. Only the
            // first one in document order is used, and a missing container yields an empty
            // collection.
            var elemUnits = xmlDocument.Descendants(ParallelUnit.kstrElementParallelUnits).FirstOrDefault();

            if (elemUnits != null)
            {
                // Descendants rather than Elements, so unit elements nested deeper inside the
                // container are loaded too, in document order.
                elemUnits.Descendants(ParallelUnit.kstrElementParallelUnit).Select(e => new ParallelUnit(doc, e)).Apply(i => parallelUnits.Add(i));
            }

            return parallelUnits;
        }

        public static XElement SaveParallelUnits(ObservableCollection<IParallelUnit> elements)
        {
            var root = new XElement(ParallelUnit.kstrElementParallelUnits);

            // The container gets one child per entry, in collection order; an empty collection
            // gives an empty container.
            foreach (var element in elements)
            {
                root.Add(element.SaveToXML());
            }

            return root;
        }

        public override void LoadFromXML(XElement xmlElement)
        {
            // Base data is loaded first; the three attributes below fall back to the same defaults
            // as the field initialisers when absent.
            base.LoadFromXML(xmlElement);

            // Stored integers are cast straight to the enums, so a number with no matching enum
            // member is kept as it is rather than rejected.
            this.RateFormat = (RateFormatType)xmlElement.GetAttributeIntValue(kstrAttributeRateFormat, (int)RateFormatType.Default);
            this.UnitMode = (UnitModeType)xmlElement.GetAttributeIntValue(kstrAttributeUnitMode, (int)UnitModeType.HardMass);
            this.Rate = xmlElement.GetAttributeDoubleValue(kstrAttributeRate, 0.0);
        }

        public override XElement SaveToXML()
        {
            var xmlElement = new XElement(kstrElementParallelUnit);

            // Passed by ref so the base can fill in or replace the element before this class's
            // attributes are appended.
            base.SaveToXML(ref xmlElement);

            xmlElement.Add(new XAttribute(kstrAttributeRateFormat, (int)this.RateFormat));
            xmlElement.Add(new XAttribute(kstrAttributeUnitMode, (int)this.UnitMode));
            xmlElement.Add(new XAttribute(kstrAttributeRate, this.Rate));

            return xmlElement;
        }
    }
}
