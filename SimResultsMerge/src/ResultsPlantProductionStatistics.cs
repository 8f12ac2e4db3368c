/*
 * Parses the plant production statistics section of simulation results into one entry per subnet,
 * each holding its stream rows and mass balance figures, and writes the merged section back out. A
 * "SubNet :" line selects the current subnet, and every later column header, stream row and mass
 * balance line is stored under it, so that line must open each block. In Process mode subnets and
 * stream rows are created. In any other mode the same subnet line and stream reference are looked
 * up, and each number is combined with the stored one through MergeMethods.MeanCalculation. Export
 * rebuilds the headers, one row per stream, and the mass balance lines that were seen, in a fixed
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SimResultsMerge
{
    /// <summary>
    /// One stream row of a subnet table. The stream reference is not a field here; it is the key of
    /// the dictionary that holds the row.
    /// </summary>
    public class ResultsPlantProductionStatisticsItem
    {
        /// <summary>
        /// Type text from the second column, taken from the first result set only.
        /// </summary>
        public string                               strType                         { get; set; } = "";
        /// <summary>
        /// Onstream factor from the third column. It is combined across result sets in merge mode,
        /// as are the other numbers below.
        /// </summary>
        public double                               dOnstreamFactor                 { get; set; }
        public double                               dUnitVolume                     { get; set; }
        public double                               dDisposedByPercentage           { get; set; }
        public double                               dDisposedUnits                  { get; set; }
    }

    /// <summary>
    /// Mass balance totals for one subnet. Each percentage and volume pair comes from one labelled
    /// line. The middle column of those lines is read past and not stored.
    /// </summary>
    public class ResultsPlantProductionStatisticsMassBalanceCheck
    {
        public double                               dSumOfFeedsPercentage           { get; set; }
        public double                               dSumOfFeeds                     { get; set; }
        public double                               dDeltaTankVolsPercentage        { get; set; }
        public double                               dDeltaTankVols                  { get; set; }
        public double                               dSumOfDisposalPercentage        { get; set; }
        public double                               dSumOfDisposal                  { get; set; }
        public double                               dSumOfExportsPercentage         { get; set; }
        public double                               dSumOfExports                   { get; set; }
        /// <summary>
        /// Percentage from the delta line, which carries no volume.
        /// </summary>
        public double                               dDeltaPercentage                { get; set; }
    }

    /// <summary>
    /// Everything parsed for one subnet block: units, which mass balance lines appeared, the stream
    /// rows and the balance totals.
    /// </summary>
    public class ResultsPlantProductionStatisticsSubnetItem
    {
        public string                               strCapacityAndUnits             { get; set; } = "";       // E.g.    Capacity :   190000.0 bpd
        public double                               dCapacity                       { get; set; } = 0;        // E.g.    Capacity :   190000.0 bpd, in this case 190000.0
        /// <summary>
        /// ProcessLine fills it from the fourth column of the table header. Export reuses it in the
        /// header and after each mass balance volume.
        /// </summary>
        public string                               strUnits                        { get; set; } = "";       // E.g.    Capacity :   190000.0 bpd, in this case bpd
        /// <summary>
        /// Each flag is set whenever its mass balance line is read, in any mode. Export writes only
        /// the lines whose flag is set.
        /// </summary>
        public bool                                 bContainsSumOfFeeds             { get; set; } = false;
        public bool                                 bContainsDeltaTankVols          { get; set; } = false;
        public bool                                 bContainsSumOfDisposal          { get; set; } = false;
        public bool                                 bContainsSumOfExports           { get; set; } = false;
        /// <summary>
        /// Set by the delta line, which Export writes in its own layout with the percentage only.
        /// </summary>
        public bool                                 bContainsDelta                  { get; set; } = false;

        /// <summary>
        /// Process mode adds rows to it and merge mode looks them up by the same key. A reference
        /// not seen in the first pass therefore makes its line fail.
        /// </summary>
        public Dictionary<string, ResultsPlantProductionStatisticsItem>
                                                    dictResultsItems                = null;      // Key is stream reference name
        /// <summary>
        /// Created in the constructor so that the mass balance branches can write into it without a
        /// null check.
        /// </summary>
        public ResultsPlantProductionStatisticsMassBalanceCheck
                                                    MassBalanceResults              = null;

        public ResultsPlantProductionStatisticsSubnetItem()
        {
            try
            {
                dictResultsItems = new Dictionary<string, ResultsPlantProductionStatisticsItem>();
                MassBalanceResults = new ResultsPlantProductionStatisticsMassBalanceCheck();
            }
            catch (System.Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }
    }

    /// <summary>
    /// Keeps the parsed statistics of every subnet between ProcessLine calls so that Export can
    /// write the merged result.
    /// </summary>
    public class ResultsPlantProductionStatistics : BaseStream
    {
        /// <summary>
        /// Subnets keyed by the whole "SubNet :" line. A later result set must repeat that line
        /// exactly to reach the same entry.
        /// </summary>
        protected Dictionary<string, ResultsPlantProductionStatisticsSubnetItem>
                                                    m_dictPlantProductionStatisticsSubnetItems  = null;
        /// <summary>
        /// Key of the subnet currently being filled. It is set by each subnet line in every mode
        /// and read by every other branch. Until a subnet line arrives it is empty, and lookups
        /// with it throw, which makes the line return false.
        /// </summary>
        protected string                            m_strUniqueSubnetNameKey         = "";
        protected bool                              m_bLoaded                        = false;
        protected bool                              m_bHeaderSaved                   = false;
        protected int                               m_nHeaderLineCount               = 0;
        /// <summary>
        /// Stream number passed along when a stream row has the wrong field count.
        /// </summary>
        protected SimStreams.Nums                   m_nStreamNum                     = SimStreams.Nums.eComplexCriticality;
        protected List<string>                      m_strListHeaders                 = new List<string>();

        public ResultsPlantProductionStatistics()
        {
            try
            {
                m_dictPlantProductionStatisticsSubnetItems = new Dictionary<string, ResultsPlantProductionStatisticsSubnetItem>();
            }
            catch(System.Exception e)
            {
                if(MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Simple utility method which takes a mass balance line of the form :
        /// 
        /// (+)sum of feeds   :  1.28599E+07   %   | 2.69942E+06 |	111289.0 	bbl
        /// 
        /// 1) The line is split at the colon and the part after it is kept.
        /// 2) That part is split at the %; the part before the % is returned as the first entry.
        /// 3) The part after the last | (or after the % when there is no |) is split at white space and its first entry is returned as the second entry.
        /// </summary>
        /// <param name="strLine"></param>
        /// <returns></returns>
        private string[] getBalanceData(string strLine)
        {
            string[]                    strReturnArray          = new string[2];
            List<string>                listEntries             = Utils.ExtractDelimitedStrings(strLine, ":", true, true);

            listEntries                                         = Utils.ExtractDelimitedStrings(listEntries[1], '%', true, true);
            strReturnArray[0]                                   = listEntries[0];
            // LastIndexOf returns -1 when there is no '|', so adding 1 starts the search at index
            // 0 and covers the whole remainder. Only the first word survives, so the middle column
            // and the trailing unit text are dropped.
            strReturnArray[1]                                   = Utils.ExtractDelimitedStringsFromWhiteSpace(listEntries[1].Substring(listEntries[1].LastIndexOf('|') + 1), true, true)[0];

            return strReturnArray;
        }

        /// <summary>
        /// Classifies each line by substring tests in order: the subnet line, the table header,
        /// then any line that is not a separator or blank, which is either a mass balance line or a
        /// stream row. Any exception is traced and turns the result into false.
        /// </summary>
        public override bool ProcessLine(string strLine, BaseStream.Mode mode)
        {
            // Runs merged before this chunk, for example 30 merged in total minus 10 in this chunk
            // gives 20. Every MeanCalculation call below receives this count together with the
            // chunk's own count.
            int                         nThisSetOfResultsAlreadyMergedSimulationRuns        = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int                         nNrSimulationResultsInCurrentDatafileChunkReady     = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            bool                        bReturn                                             = true;

            try
            {
                ResultsPlantProductionStatisticsItem        ThisRecord                      = null;
                List<string>                                Entries                         = null;
                string                                      strItem                         = "";
                // Holds the first-column reference so that the later cases of the field loop can
                // find the stored row.
                string                                      strStreamRef                    = "";

                if((strLine.IndexOf("SubNet :")) != -1)
                {
                    // Set before the mode test so that merge passes also switch subnet. Otherwise
                    // the following lines would update the previous subnet.
                    m_strUniqueSubnetNameKey = strLine;
                    if(mode == Mode.Process)
                    {
                        // The text after "SubNet :" is split again at "Capacity :". The second
                        // piece is kept as the capacity and units string.
                        Entries                                                 = Utils.ExtractDelimitedStrings(strLine, "SubNet :", true, true);
                        Entries                                                 = Utils.ExtractDelimitedStrings(Entries[0], "Capacity :", true, true);
                        // Dictionary.Add throws if the same subnet line appears twice in the first
                        // pass, and the line then returns false.
                        m_dictPlantProductionStatisticsSubnetItems.Add(m_strUniqueSubnetNameKey, new ResultsPlantProductionStatisticsSubnetItem());
                        m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].strCapacityAndUnits     = Entries[1];       // 190000.0 bpd
                    }
                }
                else if((strLine.IndexOf("Stream ref.           |")) != -1)
                {
                    // ************************************************* PLANT PRODUCTION STATISTICS ********************************************
                    // 
                    // SubNet : CDU = 190000.0bpd                                                             Capacity :   190000.0 bpd

                    //                                   |          | Onstream |             | Disposed | Disposed
                    //  Stream ref.                      |   Type   |  Factor  |    Bbl      |    by   % |    bbl
                    // ------------------------------------------------------------------------------------------------------

                    // We need the units from this field.
                    Entries                                                  = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    // Runs in every mode, so the units from the last result set read are kept.
                    // Index 3 is the fourth column, which carries the volume unit in its header.
                    m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].strUnits = Entries[3];          // Bbl
                }
                else if(((strLine.IndexOf(" ----------------------------------------|")) == -1) &&                         // We can't handle rolled up breakdown results, sorry
                        ((strLine.IndexOf("| Onstream |"))                           == -1) &&                         // First data bar
                        ((strLine.IndexOf("=============="))                        == -1) &&                         // Last data bar
                        (strLine != ""))
                {
                    //Feed_crude                             :   Tank  |   0.000  |  2.4380E+04 |  0.000  |  0.00
                    // FEED CRUDE                            :   Feed  |   1.000  |  1.9000E+05 |  0.000  |  0.00
                    // NAPH                                  :   Prod  |   0.969  |  1.8415E+05 |  0.000  |  0.00
                    // MIDDLE                                | 	0.0 	| 0.0000E+00 	| 0.000 | 	0.00
                    // HVY_GASOIL                              :   Prod  |   0.963  |  1.8280E+04 |  0.000  |  0.00
                    // RESIDUUM                              :   Prod  |   0.951  |  1.9000E+04 |  0.000  |  0.00
                    // STEAM_OUT                             |           |             |   5.211 |  0.42
                    // LOSSES                                :  Disp.  |   1.000  |  1.9000E+01 |  1.000  |  1.00

                    //                                                                  |          |          |             |          |
                    // (+)sum of feeds   :  1.28599E+07   %   | 2.69942E+06 |	111289.0 	bbl
                    // (+)delta tank vols:  3.17394E-11   %   | 6.66189E-12 |      6.66189E-12 bbl

                    // (-)sum of disposal:  6.14447E+06   %   | 1.29034E+06 |	32241.01 	bbl
                    // (-)sum of exports :  6.45270E+06   %   | 1.35407E+06 |	79048.03 	bbl
                    //                           delta   :     0.000 %

                    if((strLine.IndexOf("(+)sum of feeds   :"))  != -1)
                    {
                        // Set in every mode. If this line appears only in a later result set, it
                        // is still exported, having been combined with the default 0 stored value.
                        m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].bContainsSumOfFeeds = true;
                        // Holds the percentage and the volume word, parsed as getBalanceData
                        // describes.
                        string[]    strData = getBalanceData(strLine);
                        if(mode == Mode.Process)
                        {
                            // Index 0 is the percentage before '%' and index 1 is the first word
                            // after the last '|'. With the sample "(+)sum of feeds : 1.28599E+07 % |
                            // 2.69942E+06 | 111289.0 bbl", that word is the 111289.0 volume.
                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dSumOfFeedsPercentage = Utils.FastParseDouble(strData[0]);      // 1.28599E+07
                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dSumOfFeeds = Utils.FastParseDouble(strData[1]);                 // 111289.0
                        }
                        else
                        {
                            // The percentage and the volume are merged separately, each with the
                            // stored value as the first argument and the new parsed value as the
                            // second.
                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dSumOfFeedsPercentage = MergeMethods.MeanCalculation(m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dSumOfFeedsPercentage,
                                                                                                                                                                          Utils.FastParseDouble(strData[0]),
                                                                                                                                                                          nThisSetOfResultsAlreadyMergedSimulationRuns,
                                                                                                                                                                          nNrSimulationResultsInCurrentDatafileChunkReady);

                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dSumOfFeeds = MergeMethods.MeanCalculation(m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dSumOfFeeds,
                                                                                                                                                                          Utils.FastParseDouble(strData[1]),
                                                                                                                                                                          nThisSetOfResultsAlreadyMergedSimulationRuns,
                                                                                                                                                                          nNrSimulationResultsInCurrentDatafileChunkReady);
                        }
                    }
                    else if((strLine.IndexOf("(+)delta tank vols:"))  != -1)
                    {
                        // Same pattern as the sum of feeds line, applied to the delta tank volume
                        // totals.
                        m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].bContainsDeltaTankVols = true;
                        // The example in the getBalanceData summary applies here too: the first
                        // piece is the percentage and the second is the word after the last bar.
                        string[]    strData = getBalanceData(strLine);
                        if(mode == Mode.Process)
                        {
                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dDeltaTankVolsPercentage = Utils.FastParseDouble(strData[0]);             // 1.28599E+07
                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dDeltaTankVols = Utils.FastParseDouble(strData[1]);                        // 111289.0
                        }
                        else
                        {
                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dDeltaTankVolsPercentage = MergeMethods.MeanCalculation(m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dDeltaTankVolsPercentage,
                                                                                                                                                                                 Utils.FastParseDouble(strData[0]),
                                                                                                                                                                                 nThisSetOfResultsAlreadyMergedSimulationRuns,
                                                                                                                                                                                 nNrSimulationResultsInCurrentDatafileChunkReady);

                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dDeltaTankVols = MergeMethods.MeanCalculation(m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dDeltaTankVols,
                                                                                                                                                                 Utils.FastParseDouble(strData[1]),
                                                                                                                                                                 nThisSetOfResultsAlreadyMergedSimulationRuns,
                                                                                                                                                                 nNrSimulationResultsInCurrentDatafileChunkReady);
                        }
                    }
                    else if((strLine.IndexOf("(-)sum of disposal:"))  != -1)
                    {
                        // Same pattern as the sum of feeds line, applied to the disposal totals.
                        m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].bContainsSumOfDisposal = true;
                        string[]    strData = getBalanceData(strLine);
                        if(mode == Mode.Process)
                        {
                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dSumOfDisposalPercentage = Utils.FastParseDouble(strData[0]);      // 1.28599E+07
                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dSumOfDisposal = Utils.FastParseDouble(strData[1]);                 // 111289.0
                        }
                        else
                        {
                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dSumOfDisposalPercentage = MergeMethods.MeanCalculation(m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dSumOfDisposalPercentage,
                                                                                                                                                                            Utils.FastParseDouble(strData[0]),
                                                                                                                                                                            nThisSetOfResultsAlreadyMergedSimulationRuns,
                                                                                                                                                                            nNrSimulationResultsInCurrentDatafileChunkReady);

                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dSumOfDisposal = MergeMethods.MeanCalculation(m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dSumOfDisposal,
                                                                                                                                                                    Utils.FastParseDouble(strData[1]),
                                                                                                                                                                    nThisSetOfResultsAlreadyMergedSimulationRuns,
                                                                                                                                                                    nNrSimulationResultsInCurrentDatafileChunkReady);
                        }
                    }
                    else if((strLine.IndexOf("(-)sum of exports :"))  != -1)
                    {
                        // Same pattern as the sum of feeds line, applied to the export totals.
                        m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].bContainsSumOfExports = true;
                        string[]    strData = getBalanceData(strLine);
                        if(mode == Mode.Process)
                        {
                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dSumOfExportsPercentage = Utils.FastParseDouble(strData[0]);      // 1.28599E+07
                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dSumOfExports = Utils.FastParseDouble(strData[1]);                 // 111289.0
                        }
                        else
                        {
                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dSumOfExportsPercentage = MergeMethods.MeanCalculation(m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dSumOfExportsPercentage,
                                                                                                                                                             Utils.FastParseDouble(strData[0]),
                                                                                                                                                             nThisSetOfResultsAlreadyMergedSimulationRuns,
                                                                                                                                                             nNrSimulationResultsInCurrentDatafileChunkReady);

                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dSumOfExports = MergeMethods.MeanCalculation(m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dSumOfExports,
                                                                                                                                                     Utils.FastParseDouble(strData[1]),
                                                                                                                                                     nThisSetOfResultsAlreadyMergedSimulationRuns,
                                                                                                                                                     nNrSimulationResultsInCurrentDatafileChunkReady);
                        }
                    }
                    else if((strLine.IndexOf("delta   :"))  != -1)
                    {
                        // The delta line has only a percentage, so it is parsed here instead of
                        // through getBalanceData.
                        m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].bContainsDelta = true;
                        // The code uses the first piece returned as the text after the "delta   :"
                        // label, such as "     0.000 %".
                        Entries                                                  = Utils.ExtractDelimitedStrings(strLine, "delta   :", true, true);
                        // Only the text before '%' is kept, so "     0.000 %" yields "0.000".
                        List<string>    strDeltaPieces                            = Utils.ExtractDelimitedStrings(Entries[0], '%', true, true);
                        if(mode == Mode.Process)
                        {
                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dDeltaPercentage    = Utils.FastParseDouble(strDeltaPieces[0]);       // 1.28599E+07
                        }
                        else
                        {
                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dDeltaPercentage   = MergeMethods.MeanCalculation(m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].MassBalanceResults.dDeltaPercentage,
                                                                                                                                                            Utils.FastParseDouble(strDeltaPieces[0]),
                                                                                                                                                            nThisSetOfResultsAlreadyMergedSimulationRuns,
                                                                                                                                                            nNrSimulationResultsInCurrentDatafileChunkReady);
                        }
                    }
                    else
                    {
                        // Any other line is a stream row and must split on '|' into exactly six
                        // fields: reference, type, onstream factor, volume, disposed percentage
                        // and disposed volume.
                        Entries = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        if(Entries.Count != 6)
                        {
                            // A wrong count goes to CustomExceptions with the expected count, this
                            // stream's number and the line.
                            CustomExceptions.ThrowInvalidNumberOfFieldsException(6, (int)m_nStreamNum, strLine);
                        }
                        // A fresh record is built even in merge mode. There it receives only the
                        // type and is then dropped, while the merged numbers go straight into the
                        // stored row for this reference.
                        ThisRecord = new ResultsPlantProductionStatisticsItem();
                        for(int i = 0; i < Entries.Count; i++)
                        {
                            strItem = Entries[i];
                            // Field 0 is read first in the loop, so the key is in place before
                            // cases 2 to 5 use it for their lookups.
                            if(i == 0)
                            {
                                strStreamRef = strItem;
                            }
                            switch(i)
                            {
                            // The type goes only into the new record, so merge passes leave the
                            // stored row's type unchanged.
                            case 1:
                                ThisRecord . strType                = strItem;
                                break;

                            case 2:
                                if(mode == Mode.Process)
                                {
                                    ThisRecord . dOnstreamFactor    = Utils.FastParseDouble(strItem);
                                }
                                else
                                {
                                    // Looks up the stored row by subnet and reference. If the
                                    // reference was absent from the first pass, the lookup throws
                                    // KeyNotFoundException and the line returns false.
                                    m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].dictResultsItems[strStreamRef].dOnstreamFactor = MergeMethods.MeanCalculation(m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].dictResultsItems[strStreamRef].dOnstreamFactor,
                                                                                                                                                                                                                       Utils.FastParseDouble(strItem),
                                                                                                                                                                                                                       nThisSetOfResultsAlreadyMergedSimulationRuns,
                                                                                                                                                                                                                       nNrSimulationResultsInCurrentDatafileChunkReady);
                                }
                                break;

                            case 3:
                                if(mode == Mode.Process)
                                {
                                    // Volume column, which is combined the same way in merge mode.
                                    ThisRecord . dUnitVolume    = Utils.FastParseDouble(strItem);                           // 1.9000E+05
                                }
                                else
                                {
                                    m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].dictResultsItems[strStreamRef].dUnitVolume = MergeMethods.MeanCalculation(m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].dictResultsItems[strStreamRef].dUnitVolume,
                                                                                                                                                                                                             Utils.FastParseDouble(strItem),
                                                                                                                                                                                                             nThisSetOfResultsAlreadyMergedSimulationRuns,
                                                                                                                                                                                                             nNrSimulationResultsInCurrentDatafileChunkReady);
                                }
                                break;

                            case 4:
                                if(mode == Mode.Process)
                                {
                                    // Disposed percentage column, which is combined the same way
                                    // in merge mode.
                                    ThisRecord . dDisposedByPercentage  = Utils.FastParseDouble(strItem);                   // 0.000
                                }
                                else
                                {
                                    m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].dictResultsItems[strStreamRef].dDisposedByPercentage = MergeMethods.MeanCalculation(m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].dictResultsItems[strStreamRef].dDisposedByPercentage,
                                                                                                                                                                                                                         Utils.FastParseDouble(strItem),
                                                                                                                                                                                                                         nThisSetOfResultsAlreadyMergedSimulationRuns,
                                                                                                                                                                                                                         nNrSimulationResultsInCurrentDatafileChunkReady);
                                }
                                break;

                            case 5:
                                if(mode == Mode.Process)
                                {
                                    // Disposed volume column, the last of the six fields.
                                    ThisRecord . dDisposedUnits        = Utils.FastParseDouble(strItem);
                                }
                                else
                                {
                                    m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].dictResultsItems[strStreamRef].dDisposedUnits = MergeMethods.MeanCalculation(m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].dictResultsItems[strStreamRef].dDisposedUnits,
                                                                                                                                                                                                               Utils.FastParseDouble(strItem),
                                                                                                                                                                                                               nThisSetOfResultsAlreadyMergedSimulationRuns,
                                                                                                                                                                                                               nNrSimulationResultsInCurrentDatafileChunkReady);
                                }
                                break;
                            }
                        }

                        // Add to dictionary
                        if(m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].dictResultsItems == null)
                        {
                            // The constructor already creates this dictionary. This line only
                            // re-creates it if it has since been set to null.
                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].dictResultsItems = new Dictionary<string, ResultsPlantProductionStatisticsItem>();
                        }

                        if(mode == Mode.Process)
                        {
                            // Add throws on a reference repeated within one subnet, so that row is
                            // rejected with a false return.
                            m_dictPlantProductionStatisticsSubnetItems[m_strUniqueSubnetNameKey].dictResultsItems.Add(strStreamRef, ThisRecord);        // Add reference as a key
                        }
                    }
                }
            }
            catch(System.Exception e)
            {
                if(MainForm.GetTraceSwitch().TraceError)
                {
                    // The trace includes the stack, which shows which lookup or parse failed.
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// Writes each subnet block in the dictionary's enumeration order, each line prefixed with
        /// " 256:". An exception is traced and stops the rest of the output, and nothing reports it
        /// to the caller.
        /// </summary>
        public override void Export(StreamWriter swOutfile)
        {
            // True right after a table header is written. The first mass balance line of that
            // subnet then carries the MASS BALANCE CHECK label, and later lines get a blank spacer
            // of the same width.
            bool    bAddedTerminatorLine    = false;

            try
            {
                foreach(string strSubnetName in m_dictPlantProductionStatisticsSubnetItems.Keys)
                {
//                  
//                  ************************************************* PLANT PRODUCTION STATISTICS ********************************************
//                  
//                  SubNet : CDU = 190000.0bpd                                                             Capacity :   190000.0 bpd
//                  
//                                                    |          | Onstream |             | Disposed | Disposed
//                    Stream ref.                     |   Type   |  Factor  |    Bbl      |    by   % |    bbl
//                  ----------------------------------------------------------------------------------------------------------------------
//                  
//                   Feed_crude                       :   Tank  |   0.000  |  2.4380E+04 |  0.000   |  0.00
//                   FEED CRUDE                       :   Feed  |   1.000  |  1.9000E+05 |  0.000   |  0.00
//                   NAPH                             :   Prod  |   0.969  |  1.8415E+05 |  0.000   |  0.00
//                   MIDDLE                           :   Prod  |   0.000  |  0.0000E+00 |  0.000   |  0.00
//                   HVY_GASOIL                       :   Prod  |   0.963  |  1.8280E+04 |  0.000   |  0.00
//                   RESIDUUM                         :   Prod  |   0.951  |  1.9000E+04 |  0.000   |  0.00
//                   STEAM_OUT                        :   Disp. |           |             |   5.211  |  0.42
//                   LOSSES                           :  Disp.  |   1.000  |  1.9000E+01 |  1.000   |  1.00
//                  ----------------------------------------------------------------------------------------------------------------------
//                                                                               |          |          |          |
//                   (+)sum of feeds   :  1.28599E+07   %   | 2.69942E+06  |       111289.0            bbl
//                   (+)delta tank vols:  3.17394E-11   %   | 6.66189E-12  |      6.66189E-12          bbl
//                  
//                   (-)sum of disposal:  6.14447E+06   %   | 1.29034E+06  |     32241.01              bbl
//                   (-)sum of exports :  6.45270E+06   %   | 1.35407E+06  |     79048.03              bbl
//                                             delta   :     0.000 %
//                  

                    swOutfile.WriteLine(" 256:");
                    // The key is the original subnet line, so it is written back unchanged,
                    // capacity text included.
                    swOutfile.WriteLine(" 256:{0}", strSubnetName);

                    swOutfile.WriteLine(" 256:     ========================================================================================");
                    swOutfile.WriteLine(" 256:");
                    swOutfile.WriteLine(" 256:                                         |          | Onstream |             | Disposed | Disposed");
                    // The header uses the units read from the input. PadRight(9) keeps the volume
                    // column width, so "Bbl" becomes "Bbl" followed by six spaces.
                    swOutfile.WriteLine(" 256:                   Stream ref.           |   Type   |  Factor  |    " + m_dictPlantProductionStatisticsSubnetItems[strSubnetName].strUnits.PadRight(9) + "|  by  %   |  " + m_dictPlantProductionStatisticsSubnetItems[strSubnetName].strUnits);
                    swOutfile.WriteLine(" 256: ----------------------------------------|----------|----------|-------------|----------|-----------");
                    // Arms the label for the first mass balance line of this subnet.
                    bAddedTerminatorLine = true;

                    // Rows come out in the enumeration order of this subnet's dictionary.
                    foreach(string strStreamReference in m_dictPlantProductionStatisticsSubnetItems[strSubnetName].dictResultsItems.Keys)
                    {
                        // Centres the type in 10 characters. "Tank" has 4 characters, so
                        // PadLeft(4/2+5 = 7) gives "   Tank" and PadRight(10) adds three more
                        // spaces. For "Disp." the left pad width is 5/2+5 = 7, giving "  Disp.".
                        string              strType     = m_dictPlantProductionStatisticsSubnetItems[strSubnetName].dictResultsItems[strStreamReference].strType;
                        // The reference is left-aligned in 46 characters, the factor right-aligned
                        // in 8, the volume in scientific notation fitted to 11 characters and
                        // right-aligned in 13, the disposed percentage left-aligned in 7, and the
                        // disposed volume last.
                        swOutfile.WriteLine(" 256: {0,-46}|{1,10}|{2,8}  |{3,13} |   {4,-7}|  {5}",
                                            strStreamReference,
                                            strType.PadLeft(((strType.Length / 2) + 5)).PadRight(10),                                                                                           //     Tank
                                            Utils.SafeString(m_dictPlantProductionStatisticsSubnetItems[strSubnetName].dictResultsItems[strStreamReference].dOnstreamFactor, 4, "F3"),        //  0.000
                            Utils.FormatStrDoubleToNumOfChars(Utils.FormatWithScientificNotation(Utils.SafeString(m_dictPlantProductionStatisticsSubnetItems[strSubnetName].dictResultsItems[strStreamReference].dUnitVolume, 5, "E4")),11),                                // 2.4380E+04
                                            Utils.SafeString(m_dictPlantProductionStatisticsSubnetItems[strSubnetName].dictResultsItems[strStreamReference].dDisposedByPercentage, 4, "F3"), 
                                            Utils.FormatWithScientificNotation(Utils.SafeString(m_dictPlantProductionStatisticsSubnetItems[strSubnetName].dictResultsItems[strStreamReference].dDisposedUnits, 5, "E4")).PadLeft(4));     // 0.000
                    }

                    // +   (+)sum of feeds   :  1.28599E+07   %   | 2.69942E+06 |	111289.0 	bbl
                    if((m_dictPlantProductionStatisticsSubnetItems[strSubnetName].bContainsSumOfFeeds) ||
                       (m_dictPlantProductionStatisticsSubnetItems[strSubnetName].bContainsSumOfExports) ||
                       (m_dictPlantProductionStatisticsSubnetItems[strSubnetName].bContainsSumOfDisposal) ||
                       (m_dictPlantProductionStatisticsSubnetItems[strSubnetName].bContainsDeltaTankVols) ||
                       (m_dictPlantProductionStatisticsSubnetItems[strSubnetName].bContainsDelta))
                    {
                        // Twenty spaces, the same width as "MASS BALANCE CHECK  ", so the
                        // bracketed signs line up under the labelled first line.
                        string		    strInitialSpacer    = "                    ";
                        // Shared layout: label or spacer in 20, sign in brackets, name
                        // left-aligned in 15, percentage right-aligned in 7 before '%', volume
                        // right-aligned in 13, then units. "sum of feeds" pads to 15, giving
                        // "(+)sum of feeds   : ".
                        string          strOutputLine       = " 256:     {0, -20}({1}){2, -15}: {3,7} % {4,13} {5}";

                        // Lines are written in a fixed order (feeds, tank volumes, disposal,
                        // exports, delta), whatever their order in the input.
                        if(m_dictPlantProductionStatisticsSubnetItems[strSubnetName].bContainsSumOfFeeds)   
                        {
                            swOutfile.WriteLine(strOutputLine,
                                                bAddedTerminatorLine  ? "MASS BALANCE CHECK  " : strInitialSpacer,
                                                "+",
                                                "sum of feeds",
                                                Utils.SafeString(m_dictPlantProductionStatisticsSubnetItems[strSubnetName].MassBalanceResults.dSumOfFeedsPercentage, 4, "F3"),   // 1.28599E+07  %
                                                Utils.FormatStrDoubleToNumOfChars(Utils.FormatWithScientificNotation(Utils.SafeString(m_dictPlantProductionStatisticsSubnetItems[strSubnetName].MassBalanceResults.dSumOfFeeds, 5, "E4")), 12),    // 111289.0
                                                m_dictPlantProductionStatisticsSubnetItems[strSubnetName].strUnits);                                                    // bbl
                            // Cleared after the first line written, so only that line carries the
                            // label.
                            bAddedTerminatorLine  = false;
                        }
                        // The tank volume line takes the label only when no sum of feeds line came
                        // before it.
                        if(m_dictPlantProductionStatisticsSubnetItems[strSubnetName].bContainsDeltaTankVols)
                        {
                            swOutfile.WriteLine(strOutputLine,
                                                bAddedTerminatorLine  ? "MASS BALANCE CHECK  " : strInitialSpacer,
                                                "+",
                                                "delta tank vols",
                                                Utils.SafeString(m_dictPlantProductionStatisticsSubnetItems[strSubnetName].MassBalanceResults.dDeltaTankVolsPercentage, 4, "F3"),   // 1.28599E+07  %
                                                Utils.FormatStrDoubleToNumOfChars(Utils.FormatWithScientificNotation(Utils.SafeString(m_dictPlantProductionStatisticsSubnetItems[strSubnetName].MassBalanceResults.dDeltaTankVols, 5, "E4")), 12),    // 111289.0
                                                m_dictPlantProductionStatisticsSubnetItems[strSubnetName].strUnits);                                                    // bbl
                            bAddedTerminatorLine  = false;
                        }

                        // Disposal lines use the minus sign in brackets, as do exports.
                        if(m_dictPlantProductionStatisticsSubnetItems[strSubnetName].bContainsSumOfDisposal)
                        {
                            swOutfile.WriteLine(strOutputLine,
                                                bAddedTerminatorLine  ? "MASS BALANCE CHECK  " : strInitialSpacer,
                                                "-",
                                                "sum of disposal",
                                                Utils.SafeString(m_dictPlantProductionStatisticsSubnetItems[strSubnetName].MassBalanceResults.dSumOfDisposalPercentage, 4, "F3"),   // 1.28599E+07  %
                                                Utils.FormatStrDoubleToNumOfChars(Utils.FormatWithScientificNotation(Utils.SafeString(m_dictPlantProductionStatisticsSubnetItems[strSubnetName].MassBalanceResults.dSumOfDisposal, 5, "E4")), 12),    // 111289.0
                                                m_dictPlantProductionStatisticsSubnetItems[strSubnetName].strUnits);                                                    // bbl
                            bAddedTerminatorLine  = false;
                        }
                        // Same layout again, for the export totals.
                        if(m_dictPlantProductionStatisticsSubnetItems[strSubnetName].bContainsSumOfExports)
                        {
                            swOutfile.WriteLine(strOutputLine,
                                                bAddedTerminatorLine  ? "MASS BALANCE CHECK  " : strInitialSpacer,
                                                "-",
                                                "sum of exports",
                                                Utils.SafeString(m_dictPlantProductionStatisticsSubnetItems[strSubnetName].MassBalanceResults.dSumOfExportsPercentage, 4, "F3"),   // 1.28599E+07  %
                                                Utils.FormatStrDoubleToNumOfChars(Utils.FormatWithScientificNotation(Utils.SafeString(m_dictPlantProductionStatisticsSubnetItems[strSubnetName].MassBalanceResults.dSumOfExports, 5, "E4")), 12),    // 111289.0
                                                m_dictPlantProductionStatisticsSubnetItems[strSubnetName].strUnits);                                                    // bbl
                            bAddedTerminatorLine  = false;
                        }

                        // The delta line has its own layout with only a percentage, and it neither
                        // shows nor clears the label.
                        if(m_dictPlantProductionStatisticsSubnetItems[strSubnetName].bContainsDelta)
                        {
                            // The percentage is right-aligned in 7 characters under the balance
                            // lines.
                            swOutfile.WriteLine(" 256:                                   delta   : {0,7} %", Utils.SafeString(m_dictPlantProductionStatisticsSubnetItems[strSubnetName].MassBalanceResults.dDeltaPercentage, 4, "F3"));  // 0.000 %
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                if(MainForm.GetTraceSwitch().TraceError)
                {
                    // The trace includes the stack, which shows which subnet lookup or format call
                    // failed.
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }
    }
}
