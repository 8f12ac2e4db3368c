using System;
using System.Collections.Generic;
using System.IO;

namespace SimResultsMerge
{
    /// <summary>
    /// Passes a section of the first file through unchanged; the same section of later files is
    /// not merged into it. Lines whose prefix Import removed get it back on export.
    /// </summary>
    class ResultsFirstFileStream : BaseStream
    {
        protected List<String> strListStreamContent = new List<String>();
        protected int m_nStreamNum;
        protected bool m_bPrefixRemoved;

        public ResultsFirstFileStream(int nStreamNum, bool bPrefixRemoved) : base()
        {
            m_nStreamNum = nStreamNum;
            m_bPrefixRemoved = bPrefixRemoved;
        }

        public override bool ProcessLine(string strLine, Mode mode)
        {
            if (Mode.Load == mode)
            {
                strListStreamContent.Add(m_bPrefixRemoved ? string.Format("{0,4}:{1}", m_nStreamNum, strLine) : strLine);
            }
            return true;
        }

        public override void Export(StreamWriter swOutfile)
        {
            try
            {
                foreach (String strLine in strListStreamContent)
                {
                    swOutfile.WriteLine(strLine);
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }
    }

    /// <summary>Section 30, passed through from the first file.</summary>
    class ResultsBufferStatisticsDuration : ResultsFirstFileStream
    {
        public ResultsBufferStatisticsDuration() : base(30, true) { }
    }

    /// <summary>Section 34, passed through from the first file.</summary>
    class ResultsQuotaLosses : ResultsFirstFileStream
    {
        public ResultsQuotaLosses() : base(34, true) { }
    }

    /// <summary>Section 42, passed through from the first file.</summary>
    class ResultsOpex : ResultsFirstFileStream
    {
        public ResultsOpex() : base(42, true) { }
    }

    /// <summary>Section 107, passed through from the first file.</summary>
    class ResultsEventLog : ResultsFirstFileStream
    {
        public ResultsEventLog() : base(107, false) { }
    }

    /// <summary>Section 121, passed through from the first file.</summary>
    class ResultsPlannedMaint : ResultsFirstFileStream
    {
        public ResultsPlannedMaint() : base(121, false) { }
    }

    /// <summary>Section 123, passed through from the first file.</summary>
    class ResultsFlaringOperations : ResultsFirstFileStream
    {
        public ResultsFlaringOperations() : base(123, true) { }
    }

    /// <summary>Section 143, passed through from the first file.</summary>
    class ResultsProductionOpsRec : ResultsFirstFileStream
    {
        public ResultsProductionOpsRec() : base(143, false) { }
    }

    /// <summary>Section 300, passed through from the first file.</summary>
    class ResultsSparesConsumption : ResultsFirstFileStream
    {
        public ResultsSparesConsumption() : base(300, true) { }
    }

    /// <summary>Section 302, passed through from the first file.</summary>
    class ResultsAnnualResources : ResultsFirstFileStream
    {
        public ResultsAnnualResources() : base(302, true) { }
    }

    /// <summary>Section 303, passed through from the first file.</summary>
    class ResultsCrewMaintenanceStatistics : ResultsFirstFileStream
    {
        public ResultsCrewMaintenanceStatistics() : base(303, true) { }
    }

    /// <summary>Section 309, passed through from the first file.</summary>
    class ResultsLevelOnePriority : ResultsFirstFileStream
    {
        public ResultsLevelOnePriority() : base(309, true) { }
    }

    /// <summary>Section 350, passed through from the first file.</summary>
    class ResultsDistributionMaterialBalanceTable : ResultsFirstFileStream
    {
        public ResultsDistributionMaterialBalanceTable() : base(350, true) { }
    }

    /// <summary>Section 351, passed through from the first file.</summary>
    class ResultsSubnetworkOutageSummary : ResultsFirstFileStream
    {
        public ResultsSubnetworkOutageSummary() : base(351, true) { }
    }

    /// <summary>Section 352, passed through from the first file.</summary>
    class ResultsPlantPerformanceProfile : ResultsFirstFileStream
    {
        public ResultsPlantPerformanceProfile() : base(352, false) { }
    }
}
