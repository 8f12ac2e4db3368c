/*
 * The model side of the resource grid under Mono. ResourceGridViewModel cannot load here (its field
 * of type ResourceGridCtrl needs PresentationFramework) and IocConfiguration cannot either (its
 * RegistrationBuilder needs System.ComponentModel.Composition.Registration, which Mono lacks), so the
 * first test composes the model exactly as IocConfiguration.Register/Resolve do, and both tests then
 * go through the grid's own type factory and IDataErrorInfo wrappers.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using ResourceGrid.ViewModel;
using Syvenor.DocumentModel;
using Syvenor.DocumentModel.Interfaces;
using Xunit;

namespace ResourceGrid.Tests
{
    public class ResourceGridTests
    {
        private static readonly string SampleXml = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleProject.xml"));

        private class Importer
        {
            [Import]
            public IDocumentModel DocumentModel { get; set; }
        }

        [Fact]
        public void MefModelTakesTheGridFactoryAndBuildsItsWrappers()
        {
            // IocConfiguration's catalog is DocumentModelPCL*.dll in the working directory.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var importer = new Importer();
            using (var catalog = new AggregateCatalog(new DirectoryCatalog(".", "DocumentModelPCL*.dll")))
            using (var container = new CompositionContainer(catalog, CompositionOptions.DisableSilentRejection | CompositionOptions.IsThreadSafe))
            {
                container.ComposeExportedValue<IDocumentModelTypeFactory>(new ResourceGridDocumentModelTypeFactory());
                container.ComposeParts(importer);
            }
            IDocumentModel doc = importer.DocumentModel;
            doc.LoadFromXML(SampleXml);

            var crew = Assert.IsType<CrewWrapper>(Assert.Single(doc.Crews));
            Assert.IsType<CrewSkillWrapper>(Assert.Single(crew.Skills));
            Assert.IsType<SpareWrapper>(Assert.Single(doc.Spares));
            Assert.IsType<VesselWrapper>(Assert.Single(doc.Vessels));
            Assert.IsType<AccessoryWrapper>(Assert.Single(doc.Accessories));
            Assert.IsType<SafetyWrapper>(Assert.Single(doc.SafetyItems));
            Assert.IsType<Node>(Assert.Single(doc.Nodes));
        }

        [Fact]
        public void WrappersShowTheModelValidationPerFieldAndPerRow()
        {
            var doc = new Syvenor.DocumentModel.DocumentModel(new ResourceGridDocumentModelTypeFactory());
            doc.LoadFromXML(SampleXml);
            var crew = (CrewWrapper)doc.Crews[0];
            IDataErrorInfo crewErrors = crew;
            Assert.Equal("", crewErrors["MobilizationTimeLow"]);
            Assert.Equal("", crewErrors.Error);

            crew.MobilizationTimeLow = 5;
            Assert.Contains("mobilization time low", crewErrors["MobilizationTimeLow"]);
            Assert.Contains("mobilization time low", crewErrors["MobilizationTimeHigh"]);
            Assert.StartsWith("Errors: ", crewErrors.Error);
            crew.MobilizationTimeLow = 1;
            Assert.Equal("", crewErrors.Error);

            var skill = (CrewSkillWrapper)crew.Skills.Single();
            skill.Count = 0;
            Assert.Contains("greater than zero", ((IDataErrorInfo)skill)["Count"]);
            Assert.Contains("greater than zero", crewErrors["SkillsCollection"]);
        }
    }
}
