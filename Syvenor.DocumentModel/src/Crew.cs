/*
 * Represents a crew resource with an optional hourly rate and a collection of crew skills, and
 * handles its XML form, its validation rules and change notification for the skills. LoadCrews
 * creates each crew through the document factory, and each crew's constructor loads its XML before
 * hooking skill events. Every skill in SkillsCollection is subscribed to two handlers, so an edit
 * inside any skill is raised again as a change of Skills and of SkillsCollection. ValidateObject
 * adds crew checks after the base checks, and loading runs with validation suspended.
 */
using Caliburn.Micro;
using Extensions;
using Syvenor.DocumentModel.Interfaces;
using DocumentModelPCL.Services;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using System.ComponentModel.DataAnnotations;
using System.Collections.Specialized;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Syvenor.DocumentModel
{
    public class Crew : ResourceItem, ICrew
    {
        #region Element Names

        /// <summary>
        /// Name of the element that represents all the objects stored
        /// </summary>
        public const string kstrElementCrews = "Crews";
        /// <summary>
        /// Name of the element that represents one of the stored objects
        /// </summary>
        public const string kstrElementCrew = "Crew";
        /// <summary>
        /// Name of the element that represents a complex attributes collection of crew skills
        /// </summary>
        public const string kstrElementCrewSkillCollection = "CrewSkillsCollection";
        #endregion

        public bool HasHourlyRate
        {
            // Both null and the kNotSet marker count as having no rate.
            get { return (HourlyRate != null && HourlyRate != kNotSet); }
        }
        
        # region Attribute Names
        public const string kstrAttributeHourlyRate = "DefaultHourlyRate";

        private double? _fHourlyRate = null;

        public double? HourlyRate
        {
            get { return _fHourlyRate; }
            set { _fHourlyRate = value;
                NotifyOfPropertyChange(() => HourlyRate);
            }
        }

        public ObservableCollection<ICrewSkill> Skills
        {
            // Each read returns a new copy, so adding to or removing from the result leaves
            // SkillsCollection untouched, although the skill objects themselves are shared.
            get { return new ObservableCollection<ICrewSkill>(SkillsCollection); }
        }

        public ObservableCollection<CrewSkill> SkillsCollection { get; } = new ObservableCollection<CrewSkill>();
        #endregion


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="xmlElement"></param>
        public Crew(IDocumentModel doc, XElement xmlElement)
            : base(doc)
        {
            // Skills loaded here are added before the CollectionChanged handler exists, so
            // MonitorSkillsCollection must run next to hook them; the handler attached afterwards
            // covers later changes.
            LoadFromXML(xmlElement);
            MonitorSkillsCollection();
            SkillsCollection.CollectionChanged += SkillsCollection_CollectionChanged;
        }

        private void MonitorSkillsCollection()
        {
            // Each handler is removed before it is added, which keeps every skill subscribed
            // exactly once however often this runs, since removing an absent handler does nothing.
            foreach (CrewSkill s in SkillsCollection)
            {
                s.PropertyChanged -= CrewSkillPropertyChanged;
                s.PropertyChanged -= CrewSkillPropertyChangedSkillsCollection;
                s.PropertyChanged += CrewSkillPropertyChanged;
                s.PropertyChanged += CrewSkillPropertyChangedSkillsCollection;
            }
        }

        private void SkillsCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                // Removed skills are unhooked so they stop raising crew notifications; the rescan
                // below then hooks any newly added ones.
                foreach (CrewSkill s in e.OldItems)
                {
                    s.PropertyChanged -= CrewSkillPropertyChanged;
                    s.PropertyChanged -= CrewSkillPropertyChangedSkillsCollection;
                }
            }
            MonitorSkillsCollection();
        }

        /// <summary>
        /// Load the crews.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xmlDocument"></param>
        /// <returns>the crews.</returns>
        public static ObservableCollection<ICrew> LoadCrews(IDocumentModel doc, XElement xmlDocument)
        {
            var crews = new ObservableCollection<ICrew>();
            var crewsElement = xmlDocument.Descendants(kstrElementCrews).FirstOrDefault();

            if (crewsElement != null)
            {
                // The factory may map Crew to another type, which needs a constructor taking the
                // document and an XElement, because Activator.CreateInstance passes exactly those
                // two.
                var typeCrew = doc.Factory.GetFactoryType(typeof (Crew));

                // Crew elements at any depth below the first Crews element are read; when there is
                // no Crews element, an empty collection is returned.
                crewsElement.Descendants(kstrElementCrew).Select(e => (ICrew) Activator.CreateInstance(typeCrew, doc, e))
                    .Apply(crews.Add);
            }
            return crews;
        }

        public void DeleteSkill(ICrewSkill skillDelete)
        {
            // The argument is cast to CrewSkill, so another ICrewSkill implementation throws
            // InvalidCastException; the notification is raised even when nothing is removed.
            SkillsCollection.Remove((CrewSkill) skillDelete);
            NotifyOfPropertyChange(() => SkillsCollection);
        }

        /// <summary>
        /// Save the crews.
        /// </summary>
        /// <param name="Crews"></param>
        /// <returns>A new XElement</returns>
        public static XElement SaveCrews(ObservableCollection<ICrew> Crews)
        {
            var CrewsElement = new XElement(kstrElementCrews);
            foreach (var s in Crews)
                CrewsElement.Add( s.SaveToXML() );
            
            return CrewsElement;
        }

        #region Xml Methods
        public override void LoadFromXML(XElement xmlElement)
        {
            try
            {
                // Validation stays off while the base data, rate and skills are set piece by
                // piece, and the finally block turns it back on even if loading throws.
                SuspendValidation = true;

                base.LoadFromXML(xmlElement);

                var newHourlyRate = xmlElement.GetAttributeDoubleNullableWithNoSetValue(Crew.kstrAttributeHourlyRate, kNotSet);
                HourlyRate = newHourlyRate;


                // Skills are built through the factory type with a constructor taking only the
                // XElement, and they are appended to what SkillsCollection already holds.
                // CrewSkill elements at any depth are read, which includes those inside the folder
                // written by SaveToXML.
                var typeSkill = Document.Factory.GetFactoryType(typeof(CrewSkill));
                xmlElement.Descendants("CrewSkill").Select(e => (CrewSkill) Activator.CreateInstance(typeSkill, e))
                    .Apply(s => SkillsCollection.Add(s));

            }
            finally
            {
                SuspendValidation = false;
            }
        }

        /// <summary>
        /// Save to xml.
        /// </summary>
        /// <returns></returns>
        public override XElement SaveToXML()
        {
            var currentElement = new XElement(kstrElementCrew);

            // A null rate is written as kNotSet, so the attribute is always present.
            currentElement.Add(new XAttribute(kstrAttributeHourlyRate,HourlyRate==null? kNotSet : (double)HourlyRate));

            // Now create the folders for the skill collection
            var topFolder = currentElement.CreateElementWithinComplexAttributeFolder(kstrElementCrewSkillCollection)
                .CreateComplexAttributeFolder();

            // Each skill's element goes into the folder built above rather than directly under the
            // crew element.
            foreach (ICrewSkill skill in SkillsCollection)
                topFolder.Add(skill.SaveToXML());
            

            // Save all the values in the base class
            base.SaveToXML(ref currentElement);

            return currentElement;
        }

        #endregion

        #region IDataErrorInfoImplementation

        /// <summary>
        /// Checks the validation of the crew
        /// </summary>
        /// <param name="validationContext">the context of the validation</param>
        /// <param name="validationResults">the list the validation errors are added to</param>
        /// <param name="validateAllProperties">true to validate all the properties</param>
        /// <returns>true if the info is valid</returns>
        protected override bool ValidateObject(ValidationContext validationContext, List<ValidationResult> validationResults, bool validateAllProperties)
        {
            bool bReturnValue = base.ValidateObject(validationContext, validationResults, validateAllProperties);

            ValidateAvailabilityFields(validationContext, validationResults, validateAllProperties, ref bReturnValue);

            // Runs on a full validation or when either mobilization time is being validated. It
            // fails only when both times are set and low exceeds high, for example low 5 with high
            // 3; 3 with 3 passes.
            if (validateAllProperties || 
                validationContext.MemberName == Utils.PropertyName<Crew>(c => c.MobilizationTimeLow) ||
                validationContext.MemberName == Utils.PropertyName<Crew>(c => c.MobilizationTimeHigh))
            {
                // Check that mobilization time low must be less than mobilization time high ( if both defined )
                if (MobilizationTimeLow != null && MobilizationTimeHigh != null &&
                    (MobilizationTimeLow.GetValueOrDefault() > MobilizationTimeHigh.GetValueOrDefault()))
                {
                    var strMsg = "The mobilization time low must be less than the mobilization time high.";
                    validationResults.Add(new ValidationResult(strMsg,
                        new[] { Utils.PropertyName<Crew>(c => c.MobilizationTimeLow),
                                Utils.PropertyName<Crew>(c => c.MobilizationTimeHigh) }));
                    bReturnValue = false;
                }
            }

            if (validateAllProperties
                || validationContext.MemberName == Utils.PropertyName<Crew>(c => c.SkillsCollection))
            {
                // Check for duplicate skill definitions
                var duplicateDescriptions = (from s in SkillsCollection
                    group s by s.Description into grp
                    where grp.Count() > 1
                    select grp.Key).ToList();
                if (duplicateDescriptions.Count > 0)
                {
                    var strMsg = string.Format("The following skills are defined more than once '{0}'.",
                        string.Join(",", duplicateDescriptions));
                    validationResults.Add(new ValidationResult(strMsg,
                        new[] { Utils.PropertyName<Crew>(c => c.SkillsCollection) }));
                    bReturnValue = false;
                }

                // Check for 0 counts in any skills
                if (SkillsCollection.Any(s => s.Count <= 0))
                {
                    var strMsg = "The count of each skill must be greater than zero";
                    validationResults.Add(new ValidationResult(strMsg,
                        new[] { Utils.PropertyName<Crew>(c => c.SkillsCollection) }));
                    bReturnValue = false;
                }
            }

            // Failures accumulate, so a false from any check, including the base or availability
            // checks, makes the whole result false.
            return bReturnValue;
        }

        /// <summary>
        /// Listeners re-reading Skills after this notification receive a fresh copy.
        /// </summary>
        private void CrewSkillPropertyChanged(object o, PropertyChangedEventArgs args)
        {
            NotifyOfPropertyChange(() => Skills);
        }
        private void CrewSkillPropertyChangedSkillsCollection(object o, PropertyChangedEventArgs args)
        {
            NotifyOfPropertyChange(() => SkillsCollection);
        }


        #endregion

    }
}
