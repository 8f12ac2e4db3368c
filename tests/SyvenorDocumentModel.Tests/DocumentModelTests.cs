/*
 * Checks the document model against a sample project file read from the test output folder,
 * building the model either through MEF from the DocumentModelPCL assemblies or directly with an
 * optional type factory. Most tests edit the sample as XML, load it, and often save and reload it
 * to compare values. A derived factory swaps in a crew subclass to show that items are built
 * through the factory. One test changes the thread culture and puts it back in a finally block.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DocumentModel.Interfaces.Enums;
using Syvenor.DocumentModel;
using Syvenor.DocumentModel.Interfaces;
using Xunit;
using Model = Syvenor.DocumentModel.DocumentModel;

namespace SyvenorDocumentModel.Tests
{
    public class DocumentModelTests
    {
        /// <summary>
        /// Read once for the class. Tests that change the document parse it into a fresh XElement,
        /// so this shared text stays as read.
        /// </summary>
        private static readonly string SampleXml = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleProject.xml"));

        /// <summary>Imports the model the way the resource grid's IocConfiguration does.</summary>
        private class Importer
        {
            /// <summary>
            /// Set by ComposeParts; with DisableSilentRejection, composition throws rather than
            /// leaving this null when no matching export is found.
            /// </summary>
            [Import]
            public IDocumentModel DocumentModel { get; set; }
        }

        /// <summary>Substitutes item types the way the resource grid's factory does.</summary>
        private class GridFactory : DocumentModelTypeFactory
        {
            public override Type GetFactoryType(Type typeBase)
            {
                // Only Crew is replaced. Every other base type goes to the default factory, so
                // Crews hold GridCrew while the other collections keep their usual types.
                return typeBase == typeof(Crew) ? typeof(GridCrew) : base.GetFactoryType(typeBase);
            }
        }

        private class GridCrew : Crew
        {
            /// <summary>
            /// Passes the element straight to the base, so the subclass loads exactly as Crew does.
            /// </summary>
            public GridCrew(IDocumentModel doc, XElement xmlElement) : base(doc, xmlElement) { }
        }

        /// <summary>
        /// The default null factory is passed to the model constructor unchanged.
        /// </summary>
        private static Model Load(string strXml, IDocumentModelTypeFactory factory = null)
        {
            var doc = new Model(factory);
            doc.LoadFromXML(strXml);
            return doc;
        }

        [Fact]
        public void LoadThroughMefFillsEveryCollectionAndLinksTheTree()
        {
            var importer = new Importer();
            // The container is disposed once composition is done, and the test goes on to use the
            // imported model after that.
            using (var catalog = new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, "DocumentModelPCL*.dll"))
            using (var container = new CompositionContainer(catalog, CompositionOptions.DisableSilentRejection))
            {
                container.ComposeParts(importer);
            }
            IDocumentModel doc = importer.DocumentModel;
            doc.LoadFromXML(SampleXml);

            Assert.Equal(new DateTime(2020, 1, 1), doc.SystemStartDate);
            Assert.Equal("USD (x1000)", doc.CurrencyUnits);
            Assert.Equal(new[] { "Rotating", "Static" }, doc.Categories);
            // Seventeen collections are checked, and the sample holds exactly one item in each.
            Assert.All(new System.Collections.ICollection[] { doc.Nodes, doc.Branches, doc.UnscheduledElements, doc.FailureModes,
                doc.ScheduledElements, doc.ScheduledActivities, doc.CondEvents, doc.ParallelBlocks, doc.ParallelUnits, doc.Locations,
                doc.Crews, doc.Spares, doc.Vessels, doc.Accessories, doc.SafetyItems, doc.MaintenanceProfiles, doc.DistributionTables },
                c => Assert.Single(c));
            Assert.NotNull(doc.CapitalExpenditureData);
            Assert.NotNull(doc.ProjectDetailsData);

            Assert.Equal("Plant", doc.HierarchyRoot.Description);
            Assert.Equal(HierTypeConstants.kNode, doc.HierarchyRoot.TypeID);
            var failureMode = (FailureMode)doc.FailureModes[0];
            // Same checks reference identity, so the failure mode's Parent is the loaded element
            // object itself, not an equal copy.
            Assert.Same(doc.UnscheduledElements[0], failureMode.Parent);
            Assert.Equal("Compressor", failureMode.Element);
            Assert.Equal("K-101", failureMode.TagString);
            Assert.Equal("Exponential", failureMode.FailureTypeString);
            Assert.Equal("Log-Normal", failureMode.RepairTypeString);
            Assert.Equal(new DateTime(2020, 6, 1, 8, 0, 0), ((ScheduledActivity)doc.ScheduledActivities[0]).StartDate);
            Assert.Equal("Compressor overhaul", ((ScheduledActivity)doc.ScheduledActivities[0]).Element);
            Assert.Single(((ParallelBlock)doc.ParallelBlocks[0]).ChildUnits);
            Assert.Equal("Platform A", ((Crew)doc.Crews[0]).Location);
            Assert.True(doc.Crews[0].HasAncestor(doc.HierarchyRoot.Tag));
            Assert.Equal(2, doc.DistributionTables[0].Rows.Count);
        }

        [Fact]
        public void SaveThenReloadGivesTheSameModel()
        {
            Model doc = Load(SampleXml);
            // Comparing two saves, rather than the sample with a save, tests only text the model
            // writes itself.
            string strSaved = doc.SaveToXML();
            Model reloaded = Load(strSaved);

            // Writing the reloaded model again gives the same text, so nothing was lost on the way.
            Assert.Equal(strSaved, reloaded.SaveToXML());
            Assert.Equal(doc.SystemStartDate, reloaded.SystemStartDate);
            Assert.Equal(doc.RepairDataUnits, reloaded.RepairDataUnits);
            Assert.Equal(doc.TagToItemDictionary.Keys.OrderBy(t => t), reloaded.TagToItemDictionary.Keys.OrderBy(t => t));
            // Only items with a parent are compared, because other.Parent.Tag would fail for the
            // root or for an unparented item.
            foreach (var item in doc.TagToItemDictionary.Values.OfType<HierObject>().Where(h => h.Parent != null))
            {
                var other = (HierObject)reloaded.GetObjectByTag(item.Tag);
                Assert.Equal(item.GetType(), other.GetType());
                Assert.Equal(item.TypeID, other.TypeID);
                Assert.Equal(item.Parent.Tag, other.Parent.Tag);
            }
            Assert.Equal("Plant", reloaded.HierarchyRoot.Description);
            Assert.Equal("Overhaul", reloaded.ScheduledActivities[0].Description);
            Assert.Equal(new[] { 0.5, 1.0 }, reloaded.DistributionTables[0].Rows.Select(r => r.Probability));
            Assert.Equal(95, ((Crew)reloaded.Crews[0]).SkillsCollection[0].HourlyRateOverride);
            Assert.True(reloaded.Vessels[0].Availability_Seasonal_Defined);
        }

        [Fact]
        public void ResourceLookupsLabelsAndValidationForTheGrid()
        {
            Model doc = Load(SampleXml, new GridFactory());
            var crew = Assert.IsType<GridCrew>(doc.Crews[0]);

            // The grid lists the resources under its root tag, here the resource folder.
            var resources = doc.Crews.Cast<IResourceItem>().Concat(doc.Spares).Concat(doc.Vessels).Concat(doc.Accessories).Concat(doc.SafetyItems);
            // Tag 11 is the resource folder. The order is fixed by the concatenation, so the
            // single crew is 12, the spare 13, then vessel, accessory and safety item.
            Assert.Equal(new[] { 12, 13, 14, 15, 16 }, resources.Where(r => r.HasAncestor(11)).Select(r => r.Tag));
            Assert.False(doc.Branches[0].HasAncestor(11));
            Assert.Same(crew, doc.GetObjectByTag(12));
            // An unknown tag gives null here and an empty name below, not an exception.
            Assert.Null(doc.GetObjectByTag(99));
            Assert.Equal("Repair times", doc.GetDistributionTableName(18));
            Assert.Equal("", doc.GetDistributionTableName(99));
            Assert.Equal("Crew", Model.GetHierTypeLabel(crew.TypeID));
            Assert.Equal("Scheduled Activity", Model.GetHierTypeLabel(doc.ScheduledActivities[0].TypeID));
            Assert.Equal("/DocumentModel.UI;component/Resources/TYPE_UF.bmp", HierObject.GetIconSrcFromTypeID(doc.FailureModes[0].TypeID));
            Assert.Equal("Bulk Transport", Model.GetNodeSubTypeString(Model.NodeSubType.BulkTransport));
            // Both outcomes are pinned, but the two inputs differ in both path and extension case,
            // so this alone does not show which one decides.
            Assert.True(Model.GetIsUpstreamModel(@"c:\p\a.dmsp"));
            Assert.False(Model.GetIsUpstreamModel("a.DMSP"));
            // The sample crew's low and high values of 1 and 3 give the text "1-3 days".
            Assert.Equal("1-3 days", ResourceItem.GetMobilizationTimeString(crew.HasMobilizationTime, crew.MobilizationTimeLow, crew.MobilizationTimeHigh));

            // A low of 5 above the high of 3 is reported on the high field too, so the rule is
            // checked across both fields. Resetting it to 1 clears every entity error.
            crew.MobilizationTimeLow = 5;
            Assert.Contains("mobilization time low", crew.GetCombinedFieldError("MobilizationTimeHigh"));
            crew.MobilizationTimeLow = 1;
            Assert.Equal("", crew.GetCombinedEntityErrors());

            // Setting the seasonal start is reported on the hourly shift field. It is cleared
            // afterwards so later checks see no such error.
            crew.Availability_Seasonal_StartDateString = "April 01";
            Assert.Contains("mutually exlusive", crew.GetCombinedFieldError("Availability_HourlyShift_Start"));
            crew.Availability_Seasonal_StartDateString = "";

            var skill = crew.Skills[0];
            // The new skill repeats the existing description, which gives the duplicate error. Its
            // Count of 0 gives the greater-than-zero error.
            var added = new CrewSkill { Description = "Mechanic", Count = 1 };
            crew.SkillsCollection.Add(added);
            // An edit of a skill revalidates its crew.
            added.Count = 0;
            Assert.Contains("defined more than once 'Mechanic'", crew.GetCombinedFieldError("SkillsCollection"));
            Assert.Contains("greater than zero", crew.GetCombinedEntityErrors());
            crew.DeleteSkill(skill);
            // After the first delete, Skills[0] is the added skill, so both are gone, and
            // HasErrors turning false shows deletes recompute the errors.
            crew.DeleteSkill(crew.Skills[0]);
            Assert.Empty(crew.Skills);
            Assert.False(crew.HasErrors);
        }

        [Fact]
        public void RoutineNumberAndMaxVolumeSurviveASaveAndReload()
        {
            XElement xml = XElement.Parse(SampleXml);
            // The Activity attribute is read into RoutineNumber, and the text "0.1" must come back
            // as the double 0.1.
            xml.Descendants("ScheduledElement").Single().SetAttributeValue("Activity", "R-7");
            xml.Descendants("Node").Single().SetAttributeValue("StorageInitLevel", 0);
            xml.Descendants("Node").Single().SetAttributeValue("StorageMaxVolume", "0.1");

            // Loads the edited text, saves it, and loads that output, so both values must pass
            // through the model's own writer.
            Model reloaded = Load(Load(xml.ToString()).SaveToXML());
            Assert.Equal("R-7", reloaded.ScheduledElements[0].RoutineNumber);
            Assert.Equal(0.1, ((Node)reloaded.Nodes[0]).StorageMaxVolume);
        }

        [Fact]
        public void ElementDisableIsNotSavedAsTheItemsOwn()
        {
            // Only the element-level disable is set before saving.
            Model doc = Load(SampleXml);
            ((FailureMode)doc.FailureModes[0]).ElementDirectlyDisabled = true;
            ((ScheduledActivity)doc.ScheduledActivities[0]).ElementDirectlyDisabled = true;

            Model reloaded = Load(doc.SaveToXML());
            var failureMode = (FailureMode)reloaded.FailureModes[0];
            // If the save had stored the element disable as the item's own flag, clearing the
            // element flag here would still leave the item effectively disabled.
            failureMode.ElementDirectlyDisabled = true;
            failureMode.ElementDirectlyDisabled = false;
            Assert.False(failureMode.FailureModeEffectivelyDisabled);
            var activity = (ScheduledActivity)reloaded.ScheduledActivities[0];
            activity.ElementDirectlyDisabled = true;
            activity.ElementDirectlyDisabled = false;
            Assert.False(activity.ActivityEffectivelyDisabled);
        }

        [Fact]
        public void LoadAndSeasonalTextWorkUnderACommaDecimalCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma decimal separator, so reading 12.5 and 0.5 correctly shows the
            // load does not parse numbers with the thread culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Model doc = Load(SampleXml);
                Assert.Equal(12.5, ((Spare)doc.Spares[0]).UnitCost);
                Assert.Equal(0.5, doc.DistributionTables[0].Rows[0].Probability);

                // The shown text, written back unchanged, parses again.
                var vessel = (Vessel)doc.Vessels[0];
                vessel.Availability_Seasonal_StartDate = new DateTime(2032, 5, 1);
                // Writing the displayed text back checks that the string the property shows under
                // this culture parses to the same date.
                vessel.Availability_Seasonal_StartDateString = vessel.Availability_Seasonal_StartDateString;
                Assert.Equal(new DateTime(2032, 5, 1), vessel.Availability_Seasonal_StartDate);
            }
            finally
            {
                // The culture belongs to the thread, so it is restored even when an assertion
                // fails.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void RetrofitAddsCategoriesToAnOldDocument()
        {
            XElement xml = XElement.Parse(SampleXml);
            // Dropping Categories makes the sample look like an older document for the retrofit to
            // repair.
            xml.Element("Categories").Remove();
            string strXml = xml.ToString();
            // The XML string is passed by ref and replaced with the retrofitted text, which then
            // loads with the given list.
            Model.RetrofitMissingNodes(new List<string> { "Mechanical" }, ref strXml);
            Assert.Equal(new[] { "Mechanical" }, Load(strXml).Categories);
        }

        [Theory]
        [InlineData("duplicate tag")]
        [InlineData("zero start year")]
        public void LoadRefusesABrokenDocument(string strFault)
        {
            XElement xml = XElement.Parse(SampleXml);
            // DocTag 12 is the crew's tag, so the spare would duplicate it. The other case zeroes
            // the start year instead.
            if (strFault == "duplicate tag")
                xml.Descendants("Spare").Single().SetAttributeValue("DocTag", 12);
            else
                xml.SetAttributeValue("SystemStartYear", 0);

            // Both faults surface as a plain Exception whose message carries the LoadFromXML
            // prefix.
            var ex = Assert.Throws<Exception>(() => Load(xml.ToString()));
            Assert.StartsWith("DocumentModel.LoadFromXML - ", ex.Message);
        }

        [Fact]
        public void ItemWithZeroTagLoadsButIsNotRegistered()
        {
            XElement xml = XElement.Parse(SampleXml);
            xml.Descendants("Spare").Single().SetAttributeValue("DocTag", 0);
            // 13 is the spare's tag before the change. Removing that Item entry leaves the spare
            // with no place in the hierarchy.
            xml.Descendants("Item").Single(i => (int)i.Attribute("Tag") == 13).Remove();

            Model doc = Load(xml.ToString());
            Assert.Single(doc.Spares);
            Assert.Null(doc.Spares[0].Parent);
            // The zero-tag spare is still listed in Spares but is absent from the tag dictionary.
            Assert.DoesNotContain((TaggedObject)doc.Spares[0], doc.TagToItemDictionary.Values);
        }
    }
}
