using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Linq;
using Syvenor.DocumentModel.Extensions;
using Syvenor.DocumentModel.Interfaces;
using System.Collections.ObjectModel;
using DocumentModelPCL.Services;
using Extensions;

namespace Syvenor.DocumentModel
{
    /// <summary>
    /// This class is the primary generator for Vessels.
    /// </summary>
    public class Vessel : ResourceItem, IVessel
    {
        // String constants for Attribute names
        public const string kstrElementVessels = "Vessels";
        public const string kstrElementVessel = "Vessel";
        public const string kstrAttributeDailyRate = "DayRates";

        private double? _fDailyRate;

        /// <summary>
        /// A rate of -1 is the sentinel for "no rate", so both null and -1 count as absent.
        /// </summary>
        public bool HasDailyRate { get { return DailyRate != null && kNotSet != (double)DailyRate; } }

        public double? DailyRate
        {
            get
            {
                return _fDailyRate;
            }
            set
            {
                _fDailyRate = value;
                NotifyOfPropertyChange(() => DailyRate);
            }
        }

        /// <summary>
        /// This constructor sets up a vessel based upon an input XML Element containing it's definition.
        /// </summary>
        /// <param name="doc">The Document Model that this vessel is connected to.</param>
        /// <param name="xmlElement">The XML element containing the object definition</param>
        public Vessel(IDocumentModel doc, XElement xmlElement)
            : base(doc)
        {
            LoadFromXML(xmlElement);
        }

        #region Static Methods

        /// <summary>
        /// This method generates an Vessels based upon the input XML object.
        /// </summary>
        /// <param name="doc">The model document connected to this resource</param>
        /// <param name="xmlDocument">The XML structure defining the Vessels.</param>
        /// <returns>A list containing all of the Vessels.</returns>
        public static ObservableCollection<IVessel> LoadVessels(IDocumentModel doc, XElement xmlDocument)
        {
            ObservableCollection<IVessel> vessels = new ObservableCollection<IVessel>();

            // Only the first "Vessels" container is read; with none present an empty collection is
            // returned.
            XElement vesselsElement = xmlDocument.Descendants(kstrElementVessels).FirstOrDefault();

            if (vesselsElement != null)
            {
                // The concrete type comes from the document factory so a registered subclass of
                // Vessel can be created instead; that type must expose a constructor taking
                // (IDocumentModel, XElement), or CreateInstance throws.
                var elementType = doc.Factory.GetFactoryType(typeof (Vessel));
                vesselsElement.Descendants(kstrElementVessel).Select(e => (IVessel)System.Activator.CreateInstance(elementType, doc, e)).Apply(i => vessels.Add(i));
            }

            return vessels;
        }

        public static XElement SaveVessels(ObservableCollection<IVessel> Vessels)
        {
            XElement vesselsElement = new XElement(kstrElementVessels);

            foreach (IVessel item in Vessels)
            {
                vesselsElement.Add(item.SaveToXML());
            }

            return vesselsElement;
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

            // The default passed here is -1, matching the sentinel HasDailyRate checks and
            // SaveToXML writes.
            DailyRate = xmlElement.GetAttributeDoubleNullableWithNoSetValue(kstrAttributeDailyRate, kNotSet);
        }

        public override XElement SaveToXML()
        {
            // Create the new XML element for this object
            XElement outXElement = new XElement(kstrElementVessel);

            // Fill in the attributes
            base.SaveToXML(ref outXElement);
            // A null rate is written as -1 so the attribute is always present; on reload it comes
            // back through the same -1 default.
            outXElement.Add(new XAttribute(kstrAttributeDailyRate, DailyRate ?? kNotSet));

            return outXElement;
        }

        #endregion

        #region Private Methods

        protected override bool ValidateObject(ValidationContext validationContext, List<ValidationResult> validationResults, bool validateAllProperties)
        {
            bool value = base.ValidateObject(validationContext, validationResults, validateAllProperties);

            // Each rule runs either on a full validation or when the property being validated is
            // the one the rule concerns, so a single-field edit only reports its own errors.
            if (validateAllProperties || validationContext.MemberName == Utils.PropertyName<Vessel>(s => s.NumAvailable))
            {
                // Null is allowed and passes; only an explicit zero or negative count is rejected.
                if (NumAvailable != null && NumAvailable <= 0)
                {
                    validationResults.Add(new ValidationResult("The number available must be greater than zero.", new[] { Utils.PropertyName<Vessel>(s => s.NumAvailable) }));
                    value = false;
                }
            }

            // Either bound changing triggers the range check, and the result is attached to both
            // properties so both fields show the error.
            if (validateAllProperties || validationContext.MemberName == Utils.PropertyName<Vessel>(c => c.MobilizationTimeLow) ||
                validationContext.MemberName == Utils.PropertyName<Vessel>(c => c.MobilizationTimeHigh))
            {
                // The check only runs when both bounds are set; equal values pass.
                if (MobilizationTimeLow != null && MobilizationTimeHigh != null && MobilizationTimeLow > MobilizationTimeHigh)
                {
                    validationResults.Add(new ValidationResult("The mobilization time low must be less than the mobilization time high.", new[] { Utils.PropertyName<Vessel>(c => c.MobilizationTimeLow), Utils.PropertyName<Vessel>(c => c.MobilizationTimeHigh) }));
                    value = false;
                }
            }

            // The base result is carried through, so a base failure keeps this false even when the
            // vessel rules pass.
            return value;
        }

        #endregion
    }
}
