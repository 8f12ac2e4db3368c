/*
 * Reads a text block of job counts and days per category, per year and per resource, merges the
 * blocks from several result files into one set of per-year values, and writes them back in the
 * same layout. ProcessLine takes one line per call, first in Mode.eLoadingIntialFile for the
 * initial file and then in merge mode for each further file. It relies on state kept between
 * calls: the current resource, the column offset of the current year-header block and the category
 * names taken from the first resource. PerfomPostFileLoadOperations, given a file number above 1,
 * folds a zero into every resource that file lacked and then clears the list of resources seen, so
 * it belongs after each file. Export writes the stored dictionary in the report layout.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

#endregion

namespace SimResultsMerge
{
    /// <summary>
    /// All parsed and merged values live in this instance's fields between ProcessLine calls.
    /// </summary>
    public class ResultsJobSummaryPerElementType : BaseStream
    {
        #region Member Variables

        /// <summary>
        /// Merged data keyed by the full text of a resource line, label included. Each value holds
        /// that resource's categories in column order, and each category maps a year number to a
        /// pair of job count and days.
        /// </summary>
        protected Dictionary<string, ResultsJobSummaryResource> m_dictResultsJobSummaryResource;

        protected List<string> m_strHeaders;

        /// <summary>
        /// Width of the current year-header block and number of category columns in earlier blocks
        /// of the same resource. Data column n of the block maps to category index
        /// m_nResourceColumnBaseIndex + n - 1. Both are reset to 0 at each resource line.
        /// </summary>
        protected int m_nNumColumnsInThisBlock;
        protected int m_nResourceColumnBaseIndex;

        /// <summary>
        /// Resource that later year-header and data lines write into. Only a resource line sets it,
        /// so a year-header line before any resource line throws on null and the call returns
        /// false.
        /// </summary>
        protected ResultsJobSummaryResource m_Resource;

        /// <summary>
        /// Highest year number seen in data lines while loading the initial file. Later loops run
        /// years 1 through this value and look up each of those years directly.
        /// </summary>
        protected int m_nNumYears;

        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eJobSummaryPerElement;

        /// <summary>
        /// Text of the last resource line, used as the dictionary key.
        /// </summary>
        protected string m_strResourceKey = "";

        /// <summary>
        /// Category names from the first resource of the initial file, in column order. They are
        /// copied into any resource that first appears in a merged file.
        /// </summary>
        protected List<string> m_listCategories = new List<string>();

        /// <summary>
        /// Cleared by the first resource line that arrives once m_listCategories has entries, which
        /// limits that list to the first resource's columns.
        /// </summary>
        protected bool m_bPrepareCategoryList = true;

        /// <summary>
        /// Resource keys seen in the file being merged. PerfomPostFileLoadOperations compares the
        /// dictionary against it and then replaces it with an empty list.
        /// </summary>
        protected List<string> m_listResourcesEncounteredInCurrentFile = new List<string>();

        #endregion

        #region Constructor

        /// <summary>
        /// Errors during setup are only traced, not rethrown.
        /// </summary>
        public ResultsJobSummaryPerElementType()
        {
            try
            {
                m_dictResultsJobSummaryResource = new Dictionary<string, ResultsJobSummaryResource>();
                m_strHeaders = new List<string>();
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch()
                            .TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
            }
        }

        #endregion

        #region Overriden Methods

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Classifies the line by substring tests in a fixed order: decoration and empty lines,
        /// resource lines, year-header lines, and then everything else as a data row. Returns false
        /// if any step throws (after tracing it), true otherwise. Changes made before the failure
        /// remain in place.
        /// </summary>
        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool bReturnValue = true;
            List<string> strTokens = null;
            List<string> strColumnTokens = null;

            // Run counts passed to MergeMethods.MeanCalculation. Example: if
            // Global_nCurrentMergedSimulations is 30 and this file has 10 runs, nCurrentPull is 20
            // and nTotalPulls is 10.
            int nCurrentPull = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nTotalPulls = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {
                // The resource test is checked before the year test, so a resource line that also
                // contains "Year " is still handled as a resource.
                bool bLineIsResource = (strLine.IndexOf("Resource : ") != -1);
                bool bLineIsYear = (strLine.IndexOf("Year ") != -1);

                // Lines like the ones below are skipped as they contains no relevant Merge-info:
                // ---------------
                // Job Summary per Element Type
                // ============================
                // Nr.Jobs     Days
                if (strLine.IndexOf("---------------") != -1 ||
                    strLine.IndexOf("Job Summary per Element Type") != -1 ||
                    strLine.IndexOf("============================") != -1 ||
                    strLine.IndexOf("Nr.Jobs     Days") != -1 ||
                    strLine.Length == 0)
                {
                }
                else if (bLineIsResource)
                {
                    strTokens = Utils.ExtractDelimitedStrings(strLine, ':', false, true);
                    // The whole line becomes the key, so resources from different files match only
                    // when their lines are identical text.
                    m_strResourceKey = strLine;

                    if (m_bPrepareCategoryList && m_listCategories.Count > 0)
                    {
                        m_bPrepareCategoryList = false;
                    }

                    // A new resource starts its column numbering at 0.
                    m_nResourceColumnBaseIndex = 0;
                    m_nNumColumnsInThisBlock = 0;

                    if (mode == Mode.eLoadingIntialFile)
                    {
                        // A duplicate resource line in the initial file makes the call return
                        // false, and the first entry is kept.
                        if (m_dictResultsJobSummaryResource.ContainsKey(m_strResourceKey))
                        {
                            throw new Exception(String.Format("Error in ResultsJobSummaryPerElementType::ProcessLine - Received duplicate resource key '{0}' when Loading initial file!",
                                                              m_strResourceKey));
                        }

                        m_Resource = new ResultsJobSummaryResource();

                        m_dictResultsJobSummaryResource.Add(m_strResourceKey, m_Resource);
                    }
                    else // We are now merging file(s) into the original data
                    {
                        // Recorded so PerfomPostFileLoadOperations can tell which stored resources
                        // this file lacked.
                        m_listResourcesEncounteredInCurrentFile.Add(m_strResourceKey);

                        // The standard case: The resource exist in the dictionary
                        if (m_dictResultsJobSummaryResource.ContainsKey(m_strResourceKey))
                        {
                            m_Resource = m_dictResultsJobSummaryResource[m_strResourceKey]; // Should never return null
                        }
                        // The exception: A resource doesn't exist in the dictionary => Must be created
                        else
                        {
                            // A resource absent from the initial file gets the first resource's
                            // categories, each with a newly constructed pair for years 1 to
                            // m_nNumYears. The index and year lookups of its following data lines
                            // then succeed, and its values are merged like the others.
                            m_Resource = new ResultsJobSummaryResource();

                            m_dictResultsJobSummaryResource.Add(m_strResourceKey, m_Resource);

                            foreach (string strCategory in m_listCategories)
                            {
                                ResultsJobSummaryResourceCategory Category = new ResultsJobSummaryResourceCategory();

                                Category.Category = strCategory;

                                for (int nYear = 1; nYear <= m_nNumYears; nYear++)
                                {
                                    ResultJobSummaryItemDataPair pair = new ResultJobSummaryItemDataPair();
                                    Category.m_dictResultsJobYearItem.Add(nYear, pair);
                                }

                                m_Resource.m_listResultsJobSummaryResourceCategory.Add(Category);
                            }
                        }
                    }
                }
                else if (bLineIsYear)
                {
                    // One resource's columns may be spread over several year-header blocks, so the
                    // previous block's width is added to the offset. Example: a 6-column block
                    // followed by a 3-column block gives offsets 0 and 6, so column 1 of the
                    // second block maps to category index 6.
                    m_nResourceColumnBaseIndex += m_nNumColumnsInThisBlock;
                    strTokens = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

                    // Token 0 is the year label; tokens 1 to Count-1 are category names.
                    m_nNumColumnsInThisBlock = strTokens.Count - 1;

                    for (int n = 1; n <= m_nNumColumnsInThisBlock; n++)
                    {
                        string strItemName = strTokens[n].Trim();

                        if (mode == Mode.eLoadingIntialFile)
                        {
                            // Categories are appended in the order their headers appear, which
                            // fixes the index that data columns resolve to.
                            m_Resource.m_listResultsJobSummaryResourceCategory.Add(new ResultsJobSummaryResourceCategory {Category = strItemName});

                            if(m_bPrepareCategoryList)
                            {
                                m_listCategories.Add(strItemName);
                            }
                        }
                        else // We are now merging file(s) into the original data
                        {
                            // In merge mode names are not compared. The header only has to fit
                            // within the categories already stored, e.g. a 7th column needs at
                            // least 7 categories.
                            if (m_Resource.m_listResultsJobSummaryResourceCategory.Count < (m_nResourceColumnBaseIndex + n))
                            {
                                throw new Exception(String.Format("Error in ResultsJobSummaryPerElementType::ProcessLine - In resource {0} item {1} was not found when Merging file!",
                                                                  m_strResourceKey, strItemName));
                            }
                        }
                    }
                }
                else
                {
                    strTokens = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

                    // A data row must have exactly one year token plus one token per column of the
                    // current block.
                    if (strTokens.Count != 1 + m_nNumColumnsInThisBlock)
                    {
                        throw new Exception(String.Format("Error in ResultsJobSummaryPerElementType::ProcessLine - Unexpected number of columns"));
                    }

                    int nYear = Utils.FastParseInt(strTokens[0]);

                    for (int n = 1; n <= m_nNumColumnsInThisBlock; n++)
                    {
                        // Each column holds two comma-separated numbers: job count first, then
                        // days.
                        strColumnTokens = Utils.ExtractDelimitedStrings(strTokens[n], ',', false, true);

                        if (strColumnTokens.Count != 2)
                        {
                            throw new Exception(String.Format("Error in ResultsJobSummaryPerElementType::ProcessLine - Unexpected number of subfields in year {0}",
                                                              nYear));
                        }

                        // In merge mode the year must already exist for that category. A year
                        // beyond those loaded throws KeyNotFoundException and the call returns
                        // false.
                        if (mode == Mode.eLoadingIntialFile)
                        {
                            ResultJobSummaryItemDataPair tempItem = new ResultJobSummaryItemDataPair();

                            tempItem.dNrJobs = Utils.FastParseDouble(strColumnTokens[0]);
                            tempItem.dDays = Utils.FastParseDouble(strColumnTokens[1]);

                            // Adding a year already stored for the category throws, so each year
                            // may appear only once per category in the initial file.
                            m_Resource.m_listResultsJobSummaryResourceCategory[m_nResourceColumnBaseIndex + n - 1].m_dictResultsJobYearItem.Add(nYear, tempItem);

                            if (nYear > m_nNumYears)
                            {
                                m_nNumYears = nYear;
                            }
                        }
                        else // We are now merging file(s) into the original data
                        {
                            // Read the previously stored value in the dictionary
                            ResultJobSummaryItemDataPair tempItem = m_Resource.m_listResultsJobSummaryResourceCategory[m_nResourceColumnBaseIndex + n - 1].m_dictResultsJobYearItem[nYear];

                            // Calculate the new average
                            tempItem.dNrJobs = MergeMethods.MeanCalculation(tempItem.dNrJobs, Utils.FastParseDouble(strColumnTokens[0]), nCurrentPull, nTotalPulls);
                            tempItem.dDays = MergeMethods.MeanCalculation(tempItem.dDays, Utils.FastParseDouble(strColumnTokens[1]), nCurrentPull, nTotalPulls);

                            // Store the new merged data
                            m_Resource.m_listResultsJobSummaryResourceCategory[m_nResourceColumnBaseIndex + n - 1].m_dictResultsJobYearItem[nYear] = tempItem;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch()
                            .TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }

                bReturnValue = false;
            }

            return bReturnValue;
        }


        /// <summary>
        /// For the second and later files, each stored resource missing from
        /// m_listResourcesEncounteredInCurrentFile has every year of every category combined with 0
        /// through MeanCalculation, using the caller's stored and current run counts. The first
        /// file's values are left as loaded. The finally block clears the encountered list on every
        /// call, even after an exception, so the next file starts with an empty list.
        /// </summary>
        public override void PerfomPostFileLoadOperations(int nFileNum, int nStoredSimulationRuns, int nThisSimulationRuns)
        {

            try
            {
                // If this is the first file containing the values, everything is fine
                // If this is not the first file, any values for the resource which are not part of the readlout should result in an averaging with 0

                if (nFileNum > 1)
                {
                    foreach (string strKey in m_dictResultsJobSummaryResource.Keys)
                    {
                        // If the dictionary has an item which has not been encountered in the current file
                        if (m_listResourcesEncounteredInCurrentFile.Contains(strKey) == false)
                        {
                            // Then average that item with a 0
                            ResultsJobSummaryResource Resource = null;

                            Resource = m_dictResultsJobSummaryResource[strKey];

                            if (Resource != null)
                            {
                                foreach (ResultsJobSummaryResourceCategory ResourceCategory in Resource.m_listResultsJobSummaryResourceCategory)
                                {
                                    // Looks up every year from 1 to m_nNumYears. A missing year
                                    // throws, is traced, and the resources not yet visited are
                                    // left unadjusted.
                                    for (int nYear = 1; nYear <= m_nNumYears; nYear++)
                                    {
                                        // Read the previously stored value in the dictionary
                                        ResultJobSummaryItemDataPair tempItem = ResourceCategory.m_dictResultsJobYearItem[nYear];

                                        // Calculate the new average
                                        tempItem.dNrJobs = MergeMethods.MeanCalculation(tempItem.dNrJobs, 0, nStoredSimulationRuns, nThisSimulationRuns);
                                        tempItem.dDays = MergeMethods.MeanCalculation(tempItem.dDays, 0, nStoredSimulationRuns, nThisSimulationRuns);

                                        // Store the new merged data
                                        ResourceCategory.m_dictResultsJobYearItem[nYear] = tempItem;
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch()
                            .TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
            }
            finally
            {
                // Reset the resource-collection after every file
                m_listResourcesEncounteredInCurrentFile = new List<string>();
            }

        }


        /// <summary>
        /// Writes each line with the " 114:" prefix: a title, then for each resource its key line
        /// and its categories in groups of up to six side by side, one row per year. An exception
        /// is traced and stops the output part-way; nothing is rethrown.
        /// </summary>
        public override void Export(StreamWriter swOutfile)
        {

            try
            {
                swOutfile.WriteLine(" 114:     Job Summary per Element Type");
                swOutfile.WriteLine(" 114:     ============================");
                swOutfile.WriteLine(" 114:");

                // Holds the categories of the group being printed. Unused slots stay null and are
                // skipped.
                ResultsJobSummaryResourceCategory[] CategoryArray = new ResultsJobSummaryResourceCategory[6];

                foreach (string strKey in m_dictResultsJobSummaryResource.Keys)
                {
                    ResultsJobSummaryResource Resource = m_dictResultsJobSummaryResource[strKey];

                    swOutfile.WriteLine(" 114:{0}", strKey);
                    swOutfile.WriteLine(" 114:     ------------------------------");
                    swOutfile.WriteLine(" 114:");

                    int nArrayCounter = 0;

                    int nCategoryCounter = 0;

                    for (int nCategory = 0; nCategory < Resource.m_listResultsJobSummaryResourceCategory.Count; nCategory++)
                    {
                        ResultsJobSummaryResourceCategory ResourceCategory = Resource.m_listResultsJobSummaryResourceCategory[nCategory];

                        CategoryArray[nArrayCounter++] = ResourceCategory;
                        // A group is printed once six categories are collected or the resource's
                        // last category is reached. Example: 8 categories print as a group of 6,
                        // then a group of 2. A resource with no categories prints only its title
                        // lines.
                        nCategoryCounter++;

                        // Print out a row if there are 6 columns in the array
                        if ((nCategoryCounter % 6) == 0 || nCategoryCounter == Resource.m_listResultsJobSummaryResourceCategory.Count)
                        {
                            string strYear = " 114:  Year ";
                            string strCategoryName = " 114:       ";
                            string strLine = " 114: ------";

                            for (int nCategoryCounter2 = 0; nCategoryCounter2 < 6; nCategoryCounter2++)
                            {
                                if (CategoryArray[nCategoryCounter2] != null)
                                {
                                    // Each category name is left-aligned in a 21-character field
                                    // after "| ".
                                    string strFormattedCategoryName = String.Format("| {0,-21}", CategoryArray[nCategoryCounter2].Category);

                                    strYear += strFormattedCategoryName;
                                    strCategoryName += "|   Nr.Jobs     Days   ";
                                    strLine += "|----------------------";
                                }
                            }

                            // TrimEnd drops the padding after the last column.
                            swOutfile.WriteLine(strYear.TrimEnd());
                            swOutfile.WriteLine(strCategoryName.TrimEnd());
                            swOutfile.WriteLine(strLine.TrimEnd());

                            // Year rows follow the keys of the group's first category. Every other
                            // category in the group must hold the same years, or the lookup throws
                            // and the export stops.
                            foreach (int nYear in CategoryArray[0].m_dictResultsJobYearItem.Keys)
                            {
                                // Year number right-aligned in five characters.
                                string strData = String.Format(" 114: {0,5} ", nYear);

                                for (int nCategoryCounter2 = 0; nCategoryCounter2 < 6; nCategoryCounter2++)
                                {
                                    if (CategoryArray[nCategoryCounter2] != null)
                                    {
                                        // Data models the stream results exactly
                                        string strNrJobsData = Utils.FormatWithScientificNotation(Utils.SafeString(CategoryArray[nCategoryCounter2].m_dictResultsJobYearItem[nYear].dNrJobs, 10, "E2"));
                                        string strDaysData = Utils.FormatWithScientificNotation(Utils.SafeString(CategoryArray[nCategoryCounter2].m_dictResultsJobYearItem[nYear].dDays, 10, "E2"));

                                        // Each column shows job count and days, each padded to 10
                                        // characters and separated by a comma.
                                        strData += String.Format("| {0,10}, {1,10} ", strNrJobsData, strDaysData);
                                    }
                                }

                                swOutfile.WriteLine(strData.TrimEnd());
                            }

                            swOutfile.WriteLine(" 114:");

                            // Kill any references to the created categories
                            nArrayCounter = 0;

                            // Clearing the slots keeps categories of the previous group out of a
                            // shorter final group.
                            for (int nArrayCounter2 = 0; nArrayCounter2 < 6; nArrayCounter2++)
                            {
                                CategoryArray[nArrayCounter2] = null;
                            }
                        }
                    }

                    swOutfile.WriteLine(" 114:");
                    swOutfile.WriteLine(" 114:");
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch()
                            .TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
            }

        }

        #endregion
    }
}
