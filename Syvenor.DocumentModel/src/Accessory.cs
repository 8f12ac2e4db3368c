/*
 * Reads and writes the accessory list of a document model as XML and validates accessory fields.
 * LoadAccessories finds the accessories container, asks the document's factory which concrete type
 * to build, and builds one per Accessory element, each constructor loading itself through
 * LoadFromXML. SaveAccessories does the reverse, appending each item's SaveToXML output to a new
 * container. An accessory adds a nullable daily rate to what ResourceItem loads and saves, and
 * stores an unset rate in XML as the kNotSet value so that loading it gives null again.
 * ValidateObject adds two rules to the base ones: a positive number available and ordered
 * mobilization times.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Syvenor.DocumentModel.Interfaces;
using Extensions;
using DocumentModelPCL.Services;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using Syvenor.DocumentModel.Extensions;

namespace Syvenor.DocumentModel
{
    public class Accessory : ResourceItem, IAccessory
    {
        public const string kstrElementAccessories = "Accessories";
        public const string kstrElementAccessory = "Accessory";
        /// <summary>
        /// Attribute that holds DailyRate; an accessory with no rate still gets this attribute,
        /// written as kNotSet.
        /// </summary>
        public const string kstrAttributeDailyRate = "DayRates";

        #region Public Static Methods
        static public ObservableCollection<IAccessory> LoadAccessories(IDocumentModel doc, XElement xmlDocument)
        {
            ObservableCollection<IAccessory> list = new ObservableCollection<IAccessory>();

            // Only the first Accessories element found at any depth is used; if there is none, the
            // returned list is empty rather than null.
            XElement xmlList = xmlDocument.Descendants(kstrElementAccessories).FirstOrDefault();
            if (xmlList != null)
            {
                // The factory may return a subtype; whatever type it gives must have a public
                // constructor taking (IDocumentModel, XElement), or CreateInstance throws.
                // Accessory elements at any depth under the container are all loaded.
                System.Type typeAccessory = doc.Factory.GetFactoryType(typeof(Accessory));
                xmlList.Descendants(kstrElementAccessory).Select(e=>(IAccessory)System.Activator.CreateInstance(typeAccessory, new object[] { doc, e })).Apply(i => list.Add(i));
            }
            return list;
        }
        static public XElement SaveAccessories(ObservableCollection<IAccessory> Accessories)
        {
            XElement eContainer = new XElement(kstrElementAccessories);
            foreach (IAccessory acc in Accessories)
                eContainer.Add(acc.SaveToXML());
            return eContainer;
        }
        #endregion

        #region DailyRate
        private double? _fDailyRate = null;
        /// <summary>
        /// False both for null and for a rate equal to kNotSet; loading already turns kNotSet into
        /// null, but the setter accepts kNotSet directly, so both cases are checked.
        /// </summary>
        public bool HasDailyRate
        {
            get 
            {
                double? fCompare = this.DailyRate;
                if (fCompare != null)
                {
                    if (kNotSet == fCompare.GetValueOrDefault())
                        return false;
                    return true;
                }
                return false;
            }
        }
        public double? DailyRate
        {
            get
            {
                return this._fDailyRate;
            }
            set
            {
                this._fDailyRate = value;
                // Raises a change notification on every set, even when the value is unchanged.
                base.NotifyOfPropertyChange(() => this.DailyRate);
            }
        }
        #endregion

        #region Constructors
        public Accessory(IDocumentModel doc, XElement xmlElement)
            :
            base(doc)
        {
            this.LoadFromXML(xmlElement);
        }
        #endregion

        #region LoadFromFile
        public override void LoadFromXML(XElement xmlElement)
        {
            base.LoadFromXML(xmlElement);

            // The base fields are loaded first; a missing, unparsable or kNotSet DayRates
            // attribute gives a null rate.
            this.DailyRate = xmlElement.GetAttributeDoubleNullableWithNoSetValue(kstrAttributeDailyRate, kNotSet);
        }
        #endregion

        #region SaveToXML
        public override XElement SaveToXML()
        {
            XElement e = new XElement(kstrElementAccessory);
            base.SaveToXML(ref e);
            // Null is written as kNotSet, so saving and reloading an accessory with no rate gives
            // null again.
            e.Add(new XAttribute(kstrAttributeDailyRate, this.DailyRate == null ? kNotSet : this.DailyRate.Value));
            return e;
        }
        #endregion 

        #region ModelValidation

        /// <summary>
        /// Model validation of the accessory's properties
        /// </summary>
        protected override bool ValidateObject(ValidationContext validationContext, List<ValidationResult> validationResults, bool validateAllProperties)
        {
            bool bRetVal = base.ValidateObject(validationContext, validationResults, validateAllProperties);

            // Runs when validating the whole object, or when the member being validated is
            // NumAvailable; the name comes from the lambda, so it follows renames.
            if (validateAllProperties || (validationContext.MemberName == Utils.PropertyName<Accessory>(s => s.NumAvailable)))
            {
                // A null count passes; only a set value of zero or less fails, for example 0 or
                // -2.
                if ((this.NumAvailable != null) && (this.NumAvailable <= 0))
                {
                    string strMsg = "The number available must be greater than zero.";
                    validationResults.Add(new ValidationResult(strMsg, new string[] { 
                        Utils.PropertyName<Accessory>(s => s.NumAvailable) }));
                    bRetVal = false;
                }
            }

            if (validateAllProperties || (validationContext.MemberName == Utils.PropertyName<Accessory>(c => c.MobilizationTimeLow)) || (validationContext.MemberName == Utils.PropertyName<Accessory>(c => c.MobilizationTimeHigh)))
            {
                // Checked only when both times are set; equal times pass, so low 3 and high 3 is
                // valid while low 5 and high 3 fails, with the error attached to both properties.
                if ((this.MobilizationTimeLow != null) && (this.MobilizationTimeHigh != null) && (this.MobilizationTimeLow.GetValueOrDefault() > this.MobilizationTimeHigh.GetValueOrDefault()))
                {
                    string strMsg = "The mobilization time low must be less than the mobilization time high.";
                    validationResults.Add(new ValidationResult(strMsg, new string[] { 
                        Utils.PropertyName<Accessory>(c => c.MobilizationTimeLow),
                        Utils.PropertyName<Accessory>(c => c.MobilizationTimeHigh) }));
                    bRetVal = false;
                }
            }
            return bRetVal;
        }
        #endregion
    }
}
