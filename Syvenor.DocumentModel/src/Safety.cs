/*
 * Reads and writes safety resource items as XML and checks their values. LoadSafetyItems finds the
 * first SafetyItems element and builds one item for each Safety element under it, using the type
 * the factory supplies; that type's constructor calls LoadFromXML. SaveSafetyItems wraps the
 * SaveToXML output of each item in a new SafetyItems element. Each item adds an optional daily
 * rate to what the base ResourceItem loads and saves, and ValidateObject adds number-available and
 * mobilization-time checks after the base checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using DocumentModelPCL.Services;
using Extensions;
using Syvenor.DocumentModel.Extensions;
using Syvenor.DocumentModel.Interfaces;

namespace Syvenor.DocumentModel
{
    public class Safety : ResourceItem, ISafety
    {
        #region Static Methods

        /// <summary>
        /// This method uses the XML document to create the objects
        /// </summary>
        /// <param name="doc">Document model that owns the items</param>
        /// <param name="xmlDocument">XmlDocument containing the collection of items</param>
        public static ObservableCollection<ISafety> LoadSafetyItems(IDocumentModel doc, XElement xmlDocument)
        {
            var safetyItems = new ObservableCollection<ISafety>();
            // Only the first SafetyItems element is used; if there is none, an empty collection is
            // returned.
            var xmlElement = xmlDocument.Descendants(kstrElementSafetyItems).FirstOrDefault();
            if (xmlElement == null) return safetyItems;

            // The factory may return a derived type, which must have a constructor taking the
            // document and the element or Activator.CreateInstance throws. Descendants also picks
            // up Safety elements nested deeper than direct children.
            var typeSafety = doc.Factory.GetFactoryType(typeof(Syvenor.DocumentModel.Safety));
            xmlElement.Descendants(kstrElementSafety).Select(e => (ISafety)Activator.CreateInstance(typeSafety, doc, e)).Apply(i => safetyItems.Add(i));
            return safetyItems;
        }

        /// <summary>
        /// Items are written in collection order; an empty collection yields an empty SafetyItems
        /// element.
        /// </summary>
        public static XElement SaveSafetyItems(ObservableCollection<ISafety> SafetyItems)
        {
            var elemSafetys = new XElement(kstrElementSafetyItems);
            foreach (var r in SafetyItems)
                elemSafetys.Add(r.SaveToXML());

            return elemSafetys;
        }
        #endregion

        #region Parameters
        public const string kstrElementSafetyItems = "SafetyItems";
        public const string kstrElementSafety = "Safety";
        #endregion

        #region Attributes
        public const string kstrAttributeDailyRate = @"DayRates";
        #endregion

        #region Properties
        private double? _fDailyRate;

        /// <summary>
        /// False when DailyRate is null or equals the kNotSet sentinel; a rate of 250, for example,
        /// gives true.
        /// </summary>
        public bool HasDailyRate 
        {
            get
            {
                if( DailyRate != null)
                {
                    return kNotSet != DailyRate;
                }
                else
                {
                    return false;
                }
            }
        }

        public double? DailyRate
        {
            get { return _fDailyRate; }
            // Change notification is raised on every set, even when the value is unchanged.
            set { _fDailyRate = value;  NotifyOfPropertyChange( () => DailyRate ); }
        }

        #endregion

        public Safety(IDocumentModel doc, XElement xmlElement) : base(doc)
        {
            LoadFromXML(xmlElement);
        }

        public override void LoadFromXML(XElement xmlElement)
        {
            // Let's the base class get its stuff before doing our own stuff
            base.LoadFromXML(xmlElement);
            DailyRate = xmlElement.GetAttributeDoubleNullableWithNoSetValue(kstrAttributeDailyRate, kNotSet);
        }

        public override XElement SaveToXML()
        {
            var r = new XElement(kstrElementSafety);

            // Let's the base class get its stuff before doing our own stuff
            base.SaveToXML(ref r);
            // A null rate is written as the kNotSet sentinel rather than by leaving the attribute
            // out.
            r.Add(new XAttribute(kstrAttributeDailyRate, DailyRate ?? kNotSet));
            return r;
        }

        protected override bool ValidateObject(
            System.ComponentModel.DataAnnotations.ValidationContext validationContext, 
            List<System.ComponentModel.DataAnnotations.ValidationResult> validationResults,
            bool validateAllProperties)
        {
            var bAllGood = base.ValidateObject(validationContext, validationResults, validateAllProperties);

            // Runs when validating all properties or only NumAvailable; a null count passes, while
            // 0 or -1 fails.
            if (validateAllProperties || validationContext.MemberName == Utils.PropertyName<Safety>( s => s.NumAvailable))
            {
                if (this.NumAvailable != null && 
                    (this.NumAvailable <= 0))
                {
                    string strErrorMessage = "The number available must be greater than zero.";
                    validationResults.Add(
                        new System.ComponentModel.DataAnnotations.ValidationResult(strErrorMessage, new[] { Utils.PropertyName<Safety>(s => s.NumAvailable) }));
                    bAllGood = false;
                }
            }

            if (validateAllProperties ||
                validationContext.MemberName == Utils.PropertyName<Safety>(c => c.MobilizationTimeLow) || validationContext.MemberName == Utils.PropertyName<Safety>(c => c.MobilizationTimeHigh))
            {
                // The check needs both bounds set, and equal values pass; for example, low 5 with
                // high 3 fails, and the error is attached to both properties.
                if (MobilizationTimeLow != null && MobilizationTimeHigh != null)
                {
                    if (MobilizationTimeLow > MobilizationTimeHigh
                        )
                    {
                        string strErrorMessage = "The mobilization time low must be less than the mobilization time high.";
                        validationResults.Add(
                           new System.ComponentModel.DataAnnotations.ValidationResult(strErrorMessage, new[] { Utils.PropertyName<Safety>(c => c.MobilizationTimeLow), Utils.PropertyName<Safety>(c => c.MobilizationTimeHigh) }));
                        bAllGood = false;
                    }
                }
            }

            // False if the base check or either check here failed; all errors have been appended
            // to validationResults.
            return bAllGood;


        }
    }
}
