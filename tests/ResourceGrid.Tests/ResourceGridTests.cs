/*
 * The model side of the resource grid under Mono. IocConfiguration cannot load here (its
 * RegistrationBuilder needs System.ComponentModel.Composition.Registration, which Mono lacks), so the
 * first test composes the model exactly as IocConfiguration.Register/Resolve do, and the tests then
 * go through the grid's own type factory and IDataErrorInfo wrappers. ResourceGridViewModel loads
 * with the WPF types of stubs/WpfTypes; the grid and its views need WPF itself, so the skill rows'
 * delete is driven from the view model call the view makes for them.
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

        [Fact]
        public void DeletingASkillRowRemovesTheSkillFromItsCrewAndTheSkillsCombo()
        {
            var doc = new Syvenor.DocumentModel.DocumentModel(new ResourceGridDocumentModelTypeFactory());
            doc.LoadFromXML(SampleXml);
            // As SetData does, for the Available Resources folder (tag 11); no owner control here.
            var vm = new ResourceGridViewModel(null, doc, 11);
            var crew = (Crew)vm.Resources.OfType<ICrew>().Single();
            // The data item of the crew's skill child record.
            ICrewSkill skill = crew.Skills.Single();
            Assert.Equal(new[] { "Mechanic" }, vm.SkillsCollection);
            Assert.Same(crew, vm.GetCrewFromSkill(skill));

            // What ResourceGridView.DeleteSelectedRows calls for a selected skill record.
            vm.DeleteSkill(skill);

            Assert.Empty(crew.Skills);
            Assert.Empty(vm.SkillsCollection);
            Assert.Null(vm.GetCrewFromSkill(skill));
        }
    }
}
