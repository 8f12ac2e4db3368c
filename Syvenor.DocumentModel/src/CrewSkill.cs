/*
 * Holds one crew skill: a description, a count and an optional hourly-rate override, which it
 * reads from and writes to the attributes of a CrewSkill XML element. Loading assigns through the
 * property setters, so each value goes through the same change notification as an edit would. The
 * override is stored as a nullable rate but saved as a 1/0 flag plus a rate. On load, the rate is
 * read only when the flag is 1. Validation adds one rule to the base checks: the count must be
 * above zero.
 */
using Syvenor.DocumentModel.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Extensions;
using DocumentModelPCL.Services;

namespace Syvenor.DocumentModel
{
    public class CrewSkill : NotifyDataErrorInfoModelBase, ICrewSkill
    {
        #region Static data
        public const string kstrElementCrewSkill = "CrewSkill";
        public const string kstrAttributeDescription = "Description";
        public const string kstrAttributeCount = "Count";
        public const string kstrAttributeHasCostOverride = "HasCostOverride";
        public const string kstrAttributeHourlyRate = "HourlyRate";
        #endregion

        #region Variables
        private string _strDescription = "";
        private int _nCount;
        private double? _fHourlyRateOverride = null;
        #endregion

        #region Properties
        public string Description
        {
            get { return _strDescription; }

            set 
            {
                // No equality check, so assigning the current value still calls
                // NotifyOfPropertyChange.
                _strDescription = value;
                NotifyOfPropertyChange<string>(() => Description); 
            }
        }

        public int Count
        {
            get 
            {
 	            return _nCount; 
            }

            set 
            {
                _nCount = value;
                NotifyOfPropertyChange<int>(() => Count); 
            }
        }

        public bool HasCostOverride
        {
            // Derived, with no field of its own: setting HourlyRateOverride to null is the only
            // way to clear it.
            get { return HourlyRateOverride.HasValue; }
        }

        public double? HourlyRateOverride
        {
            get { return _fHourlyRateOverride; }

            set 
            { 
                _fHourlyRateOverride = value;
                NotifyOfPropertyChange<double?>(() => HourlyRateOverride); 
            }
        }
        #endregion

        #region Constructor
        public CrewSkill()
        {
        }

        public CrewSkill(System.Xml.Linq.XElement xmlElement)
        {
            LoadFromXML(xmlElement);
        }

        public void LoadFromXML(System.Xml.Linq.XElement xmlElement)
        {
            Description = xmlElement.GetAttributeStringValue(kstrAttributeDescription);
            Count = xmlElement.GetAttributeIntValue(kstrAttributeCount);
            // Only the exact value 1 turns the override on; any other flag value leaves
            // HourlyRateOverride null, whatever the HourlyRate attribute holds.
            bool bOverride = xmlElement.GetAttributeIntValue(kstrAttributeHasCostOverride) == 1;
            HourlyRateOverride = bOverride ? xmlElement.GetAttributeDoubleNullableWithNoSetValue(kstrAttributeHourlyRate) : null;
        }

        public System.Xml.Linq.XElement SaveToXML()
        {
            System.Xml.Linq.XElement xmlElement = new System.Xml.Linq.XElement(kstrElementCrewSkill);

            xmlElement.Add(new System.Xml.Linq.XAttribute(kstrAttributeDescription, Description));
            xmlElement.Add(new System.Xml.Linq.XAttribute(kstrAttributeCount, Count));
            xmlElement.Add(new System.Xml.Linq.XAttribute(kstrAttributeHasCostOverride, HourlyRateOverride.HasValue ? 1 : 0));
            // The rate attribute is always written, as 0.0 when there is no override. For example,
            // an override of 45.5 saves HasCostOverride="1" HourlyRate="45.5", and null saves "0"
            // and "0". On reload the 0.0 is ignored because the flag is 0.
            xmlElement.Add(new System.Xml.Linq.XAttribute(kstrAttributeHourlyRate, HourlyRateOverride.HasValue ? HourlyRateOverride.GetValueOrDefault() : 0.0));
            return xmlElement;
        }

        #endregion
        #region Methods
        public ICrewSkill ShallowCopy()
        {
            // Copies every field, base-class fields included, without going through the setters,
            // so no change notification is raised for the copy.
            return (ICrewSkill)this.MemberwiseClone();
        }
        protected override bool ValidateObject(ValidationContext validationContext, List<ValidationResult> validationResults, bool validateAllProperties)
        {
            // Starts from the base result, and the code below can only lower it to false, so base
            // failures are kept.
            var res = base.ValidateObject(validationContext, validationResults, validateAllProperties);

            // Runs the count rule when validating everything or when the member being validated is
            // Count; other member names skip it.
            if (validateAllProperties || validationContext.MemberName == Utils.PropertyName<CrewSkill>(c => c.Count))
            {
                // Zero and negative counts both fail. For example, Count = 0 adds the message
                // against Count and returns false.
                if (this.Count <= 0)
                {
                    var strMess = @"The skill count must be greater than zero";
                    validationResults.Add(new ValidationResult(strMess, new[] { Utils.PropertyName<CrewSkill>(c => c.Count) }));
                    res = false;
                }
            }
            return res;
        }
        #endregion

    }
}
