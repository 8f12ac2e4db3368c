/*
 * The scheduled activity model under Mono. ScheduledGridCtrl cannot be constructed here (its XAML needs
 * WPF), but the view model it makes in SetData loads with the WPF stand-ins (stubs/WpfTypes) beside
 * the tests, so the test does what SetData and SetStaggerAlignUpdate hand to it, with no owner control.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using ScheduledGrid.Model;
using Xunit;

namespace ScheduledGrid.Tests
{
    /// <summary>
    /// No overview here; each test builds model objects directly, with no owner control.
    /// </summary>
    public class ScheduledGridTests
    {
        /// <summary>
        /// Sample files are read by name from the test binaries folder.
        /// </summary>
        private static string ReadSample(string strName)
        {
            return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strName));
        }

        [Fact]
        public void StaggerAlignUpdateKeepsTheActivityTriggers()
        {
            // As SetData: the model is built from the XML, then initialized after the load.
            ScheduledGridViewModel viewModel = new ScheduledGridViewModel(null, ReadSample("ScheduledActivities.xml"), "");
            // Must run before SetStaggerAlignUpdate.
            viewModel.PerformPostDataLoadInitialization();
            // As SetStaggerAlignUpdate: the host's update of activity 103 moves its start date.
            viewModel.SetStaggerAlignUpdate(ReadSample("StaggerAlignUpdate.xml"));

            // Single fails if tag 103 is missing or repeated.
            ScheduledActivity activity = viewModel.Single(a => 103 == a.Tag);
            Assert.Equal(new DateTime(2024, 9, 1, 1, 0, 0), activity.StartDate);
            // The update must leave the activity's one trigger, tag 501, in place.
            Assert.Equal(501, Assert.Single(activity.Triggers.Triggers).Tag);
        }

        [Fact]
        public void PlaceholderEntriesCompareEqualToTheirOwnKind()
        {
            // Placeholder entries carry only their entry type and no other data.
            IComparable[] placeholders =
            {
                new MaintenanceProfile { EntryTypeProp = MaintenanceProfile.EntryType.eNoneEntry },
                new MaintenanceProfile { EntryTypeProp = MaintenanceProfile.EntryType.eCreateEntry },
                new DistributionTable { EntryTypeProp = DistributionTable.EntryType.eNoneEntry },
                new Category { EntryTypeProp = Category.EntryType.eNoneEntry },
                new Category { EntryTypeProp = Category.EntryType.eCreateEntry },
                new ActivityReferenceCode { EntryTypeProp = ActivityReferenceCode.EntryType.eNoneEntry },
                new ActivityReferenceCode { EntryTypeProp = ActivityReferenceCode.EntryType.eCreateEntry },
            };
            foreach (IComparable placeholder in placeholders)
            {
                // Comparing a placeholder with itself must give 0.
                Assert.Equal(0, placeholder.CompareTo(placeholder));
            }
        }

        [Fact]
        public void SavedTablesAndProfilesLoadBackWithTheirDescription()
        {
            // The description is set through SetDescription and read back after a
            // SaveToXML/LoadFromXML round trip into a fresh object.
            DistributionTable table = new DistributionTable();
            table.SetDescription("Overhaul durations");
            DistributionTable tableLoaded = new DistributionTable();
            // SaveToXML returns a string; Root parses it and hands over the root element that
            // LoadFromXML takes.
            tableLoaded.LoadFromXML(Root(table.SaveToXML()));
            Assert.Equal("Overhaul durations", tableLoaded.Description);

            MaintenanceProfile profile = new MaintenanceProfile();
            profile.SetDescription("Day shift crew");
            MaintenanceProfile profileLoaded = new MaintenanceProfile();
            profileLoaded.LoadFromXML(Root(profile.SaveToXML()));
            Assert.Equal("Day shift crew", profileLoaded.Description);
        }

        [Fact]
        public void SettingsKeyOpenedWithoutCreateTakesWrites()
        {
            const string strCompany = "ScheduledGridTestsCompany";
            try
            {
                // Opens with create and writes first, so the key exists for the next object.
                new RegistryAccess(false, strCompany, "App", true).SetValue("Value", 1);
                // Last argument false: opens the existing key without creating it.
                RegistryAccess registryOpened = new RegistryAccess(false, strCompany, "App", false);
                registryOpened.SetValue("Value", 2);
                // The value written through the opened key must be readable as 2.
                Assert.Equal(2, registryOpened.GetValue("Value"));
            }
            finally
            {
                // Removes the test company key under HKCU\software even if the test fails; false
                // means no error when the key is already gone.
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"software\" + strCompany, false);
            }
        }

        /// <summary>
        /// Parses an XML string and returns its root element.
        /// </summary>
        private static XmlNode Root(string strXml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strXml);
            return doc.DocumentElement;
        }
    }
}
