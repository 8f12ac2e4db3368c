/*
 * Example host of the document model (003): does what the resource grid does to get its model.
 * It composes the model by MEF from DocumentModelPCL*.dll in its own folder, loads a project
 * document (default: the shipped SampleProject.xml), prints what was loaded, saves it, prints the
 * saved XML and loads that into a second model to show the counts come back the same.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using Syvenor.DocumentModel.Interfaces;

namespace DocumentModelHost
{
    public static class Program
    {
        /// <summary>
        /// Returns 0 when the reloaded model matches the first one and 1 when it does not, so the
        /// exit code reports whether a save and load round trip kept the counts and the hierarchy
        /// size.
        /// </summary>
        public static int Main(string[] args)
        {
            string strFolder = AppDomain.CurrentDomain.BaseDirectory;
            string strPath = args.Length > 0 ? args[0] : Path.Combine(strFolder, "SampleProject.xml");

            // The catalog takes only assemblies in the exe's folder whose names match
            // DocumentModelPCL*.dll; the models built by the container are used only inside this
            // using block.
            using (var catalog = new DirectoryCatalog(strFolder, "DocumentModelPCL*.dll"))
            using (var container = new CompositionContainer(catalog))
            {
                // MEF's GetExportedValue throws unless exactly one IDocumentModel export is found,
                // so the folder must hold exactly one matching implementation.
                IDocumentModel doc = container.GetExportedValue<IDocumentModel>();
                doc.LoadFromXML(File.ReadAllText(strPath));

                Console.WriteLine("Loaded {0}", strPath);
                Console.WriteLine("Start {0:yyyy-MM-dd}, life {1} years, {2} cycles, costs in {3}, repair times in {4}",
                    doc.SystemStartDate, doc.SystemLife, doc.NumCycles, doc.CurrencyUnits, doc.RepairDataUnits);
                // Taken before saving, so it is the baseline that the reloaded model is compared
                // against.
                string strCounts = Counts(doc);
                Console.WriteLine(strCounts);

                Console.WriteLine("Hierarchy:");
                PrintTree(doc.HierarchyRoot, "  ");

                Console.WriteLine("Resources:");
                // Cast turns the crews into an IEnumerable<IResourceItem>, so the spares, vessels,
                // accessories and safety items can be chained after them and listed in that order.
                foreach (IResourceItem r in doc.Crews.Cast<IResourceItem>().Concat(doc.Spares).Concat(doc.Vessels).Concat(doc.Accessories).Concat(doc.SafetyItems))
                {
                    // The cast throws InvalidCastException for any resource item that does not
                    // implement INotifyDataErrorInfo.
                    var errors = ((INotifyDataErrorInfo)r).HasErrors ? "errors" : "valid";
                    Console.WriteLine("  [{0}] {1}: shift {2}, seasonal {3}, under root {4}, {5}", r.Tag, r.Description,
                        r.Availability_HourlyShift_Defined, r.Availability_Seasonal_Defined, r.HasAncestor(doc.HierarchyRoot.Tag), errors);
                }
                foreach (ICrew crew in doc.Crews)
                {
                    Console.WriteLine("  {0} skills: {1}", crew.Description, string.Join(", ", crew.Skills.Select(s => s.Description + " x" + s.Count)));
                }
                foreach (IDistributionTable table in doc.DistributionTables)
                {
                    Console.WriteLine("  Table [{0}] {1}: {2} rows", table.Tag, doc.GetDistributionTableName(table.Tag), table.Rows.Count);
                }

                string strSaved = doc.SaveToXML();
                Console.WriteLine("Saved XML:");
                Console.WriteLine(strSaved);

                IDocumentModel reloaded = container.GetExportedValue<IDocumentModel>();
                reloaded.LoadFromXML(strSaved);
                // Only the summary string and the node count are compared, not field values; for
                // example, a tree of 7 nodes that reloads as 6 gives a nonzero exit code even if
                // the collection counts match.
                bool bSame = Counts(reloaded) == strCounts && TreeSize(reloaded.HierarchyRoot) == TreeSize(doc.HierarchyRoot);
                Console.WriteLine("Reloaded the saved XML: {0}", bSame ? "same counts and tree" : "DIFFERENT: " + Counts(reloaded));
                return bSame ? 0 : 1;
            }
        }

        /// <summary>
        /// Builds one line such as "3 categories, 5 nodes, ..., CAPEX True, project details False";
        /// each collection is read through the non-generic ICollection.Count, so this works for any
        /// element type.
        /// </summary>
        private static string Counts(IDocumentModel doc)
        {
            var collections = new (string, ICollection)[]
            {
                ("categories", doc.Categories), ("nodes", doc.Nodes), ("branches", doc.Branches),
                ("equipment items", doc.UnscheduledElements), ("failure modes", doc.FailureModes),
                ("scheduled elements", doc.ScheduledElements), ("scheduled activities", doc.ScheduledActivities),
                ("conditional events", doc.CondEvents), ("parallel blocks", doc.ParallelBlocks), ("parallel units", doc.ParallelUnits),
                ("locations", doc.Locations), ("crews", doc.Crews), ("spares", doc.Spares), ("vessels", doc.Vessels),
                ("accessories", doc.Accessories), ("safety items", doc.SafetyItems),
                ("maintenance profiles", doc.MaintenanceProfiles), ("distribution tables", doc.DistributionTables),
            };
            return string.Join(", ", collections.Select(c => c.Item2.Count + " " + c.Item1))
                + string.Format(", CAPEX {0}, project details {1}", doc.CapitalExpenditureData != null, doc.ProjectDetailsData != null);
        }

        /// <summary>
        /// Prints depth-first, each node before its children, adding two spaces of indent per
        /// level.
        /// </summary>
        private static void PrintTree(IHierObject item, string strIndent)
        {
            Console.WriteLine("{0}[{1}] {2} ({3})", strIndent, item.Tag, item.Description,
                Syvenor.DocumentModel.DocumentModel.GetHierTypeLabel(item.TypeID));
            foreach (IHierObject child in item.ChildCollection)
            {
                PrintTree(child, strIndent + "  ");
            }
        }

        private static int TreeSize(IHierObject item)
        {
            // Counts the node itself plus all its descendants; a leaf's empty ChildCollection sums
            // to 0, giving 1, so a root with two children, one of which has one child, gives 1 + 1
            // + (1 + 1) = 4.
            return 1 + item.ChildCollection.Sum(TreeSize);
        }
    }
}
