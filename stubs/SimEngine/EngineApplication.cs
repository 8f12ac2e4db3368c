/*
 * Stands in for the native simulation engine COM server (SIMENGINE.Application, the server
 * behind 005's ApplicationClass), which cannot be had here. It implements the engine's interface
 * through 005's SIMENGINELib.Application and carries the engine's ProgId, so that
 * SIMENGINELib.EngineActivator finds it where COM activation is missing.
 *
 * A model file is text holding KEY=value settings (separated by commas or new lines; other text is
 * ignored): NUMSIM cycles, INITSC first cycle number, RNDSEE seed, DOCID document id, START start
 * year, LIFE system life in years, SUBNETS sub-networks in the efficiency line. RunSimulator runs
 * the cycles on a worker thread, raising the count, phase, progress and efficiency events, then
 * writes <model>.jrf beside the model (section 96 header, 145 availability, 150 key results, each
 * line "NNNN:payload") and raises SimulatorFinished.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using SIMENGINELib;

namespace SimEngine
{
  [ProgId(EngineActivator.kstrProgId)]
  [ClassInterface(ClassInterfaceType.None)]
  public class EngineApplication : Application
  {
    protected static readonly CultureInfo s_culture = CultureInfo.InvariantCulture;

    protected List<KeyValuePair<string, string>> m_listProjects = new List<KeyValuePair<string, string>>();
    protected Thread m_threadRun = null;
    protected volatile bool m_bAbort = false;
    protected volatile bool m_bStopAfterNext = false;
    protected volatile int m_nCycle = 0;
    protected volatile int m_nPhase = 0;
    protected string m_strSimulatorPath = "";
    protected string m_strOutputExtensions = "";
    protected bool m_bVisible = false;
    protected bool m_bQuiet = false;

    public event _IApplicationEvents_SimulatorFinishedEventHandler SimulatorFinished;
#pragma warning disable 67
    public event _IApplicationEvents_SimulatorWarningEventHandler SimulatorWarning;
#pragma warning restore 67
    public event _IApplicationEvents_SimulatorCountEventHandler SimulatorCount;
    public event _IApplicationEvents_SimulatorEfficiencyEventHandler SimulatorEfficiency;
    public event _IApplicationEvents_EventAndPLCallbackEventHandler EventAndPLCallback;
    public event _IApplicationEvents_PhaseCallbackEventHandler PhaseCallback;
    public event _IApplicationEvents_InputScanCallbackEventHandler InputScanCallback;
    public event _IApplicationEvents_RecordAndPCCallbackEventHandler RecordAndPCCallback;
#pragma warning disable 67
    public event _IApplicationEvents_ExtensibleInfoCallbackEventHandler ExtensibleInfoCallback;
#pragma warning restore 67

    public void OpenFile(string strFile, string strRef)
    {
      ClearProjects();
      AddProject(strFile, strRef);
    }

    public void AddProject(string strFile, string strRef)
    {
      if (!File.Exists(strFile))
        throw new FileNotFoundException("Model file not found.", strFile);
      m_listProjects.Add(new KeyValuePair<string, string>(strFile, strRef));
    }

    public void ClearProjects()
    {
      m_listProjects.Clear();
    }

    public void RunSimulator()
    {
      m_bAbort = false;
      m_bStopAfterNext = false;
      m_threadRun = new Thread(RunProjects) { IsBackground = true };
      m_threadRun.Start();
    }

    public void Abort()
    {
      m_bAbort = true;
    }

    public void StopAfterNext()
    {
      m_bStopAfterNext = true;
    }

    public void SetVisible(bool bVisible)
    {
      m_bVisible = bVisible;
    }

    public void DeleteOutputFiles()
    {
      foreach (var project in m_listProjects)
        File.Delete(Path.ChangeExtension(project.Key, ".jrf"));
    }

    public void SetOutputFiles(string strExtList)
    {
      m_strOutputExtensions = strExtList;
    }

    public object GetOutputFile(string strRef, bool bZipped)
    {
      var project = m_listProjects.FirstOrDefault(p => p.Value == strRef);
      if (project.Key == null || bZipped)
        throw new NotSupportedException("The stand-in engine hands out its unzipped output file only.");
      return File.ReadAllBytes(Path.ChangeExtension(project.Key, ".jrf"));
    }

    public string GetVersion(string strName = "")
    {
      return typeof(EngineApplication).Assembly.GetName().Version.ToString();
    }

    public void GetStatus(ref int nParam1, ref int nParam2, ref int nParam3)
    {
      nParam1 = m_nCycle;
      nParam2 = m_nPhase;
      nParam3 = (m_threadRun != null && m_threadRun.IsAlive) ? 1 : 0;
    }

    public void GetNumExecutionCores(ref int pNumCores)
    {
      pNumCores = Environment.ProcessorCount;
    }

    public void SetSimulatorPath(string strSimulatorPath)
    {
      m_strSimulatorPath = strSimulatorPath;
    }

    public void PerformAction(string strAction, string strParam1, string strParam2, string strParam3)
    {
      if (strAction == "RunQuiet")
        m_bQuiet = true;
    }

    public void Open(string strRef, object vArray, bool bZipped)
    {
      throw new NotSupportedException("The stand-in engine opens model files only.");
    }

    public void SendFile(string strFileName, object vArray, bool bZipped)
    {
      throw new NotSupportedException("The stand-in engine opens model files only.");
    }

    public void SetAutoStopTime(object vDate)
    {
      throw new NotSupportedException("The stand-in engine has no auto stop time.");
    }

    protected void RunProjects()
    {
      foreach (var project in m_listProjects.ToList())
      {
        if (!m_bAbort)
          RunProject(project.Key, project.Value);
        SimulatorFinished?.Invoke(project.Value);
      }
    }

    /// <summary>
    /// Runs the cycles of one model. Each cycle draws its figures from a generator seeded with
    /// RNDSEE and the cycle number, so a cycle gives the same figures whichever batch runs it.
    /// </summary>
    protected void RunProject(string strModel, string strRef)
    {
      Dictionary<string, string> settings = ReadSettings(strModel);
      int nNumSims = GetSetting(settings, "NUMSIM", 1);
      int nInitsc = GetSetting(settings, "INITSC", 1);
      int nSeed = GetSetting(settings, "RNDSEE", 1);
      int nSubnets = GetSetting(settings, "SUBNETS", 1);
      DateTime dtStart = DateTime.Now;

      m_nPhase = 0;
      PhaseCallback?.Invoke(0);
      InputScanCallback?.Invoke("scanning input file " + Path.GetFileName(strModel));

      List<double> listEfficiencies = new List<double>();
      int nTotalEvents = 0;
      int nTotalOutages = 0;
      for (int nCount = 1; nCount <= nNumSims && !m_bAbort; nCount++)
      {
        m_nCycle = nCount;
        SimulatorCount?.Invoke(strRef, nCount);
        Random rnd = new Random(nSeed + nInitsc + nCount - 1);
        int nEvents = rnd.Next(50, 150);
        int nOutages = rnd.Next(0, 5);
        SetPhase(1);
        for (int nEvent = 1; nEvent <= nEvents; nEvent++)
          if (nEvent % 25 == 0)
            EventAndPLCallback?.Invoke(nEvent, nEvent * 100 / nEvents);
        SetPhase(2);
        SetPhase(3);
        RecordAndPCCallback?.Invoke(nEvents, 100);

        StringBuilder sbEfficiency = new StringBuilder();
        double dModelEfficiency = 0.0;
        for (int nSubnet = 1; nSubnet <= nSubnets; nSubnet++)
        {
          double dGood = 100.0 - rnd.NextDouble() * 2.0 * (nOutages + 1);
          double dFailed = dGood - rnd.NextDouble();
          dModelEfficiency += dGood / nSubnets;
          sbEfficiency.AppendFormat(s_culture, "{0},{1:F3},{2:F3};", nSubnet, dGood, dFailed);
        }
        SimulatorEfficiency?.Invoke(strRef, string.Format(s_culture, "-99,{0:F3},{0:F3};", dModelEfficiency) + sbEfficiency.ToString());

        listEfficiencies.Add(dModelEfficiency);
        nTotalEvents += nEvents;
        nTotalOutages += nOutages;
        if (m_bStopAfterNext)
          break;
      }

      if (!m_bAbort)
        WriteJRF(strModel, settings, nInitsc, listEfficiencies, nTotalEvents, nTotalOutages, dtStart);
    }

    protected void SetPhase(int nPhase)
    {
      m_nPhase = nPhase;
      PhaseCallback?.Invoke(nPhase);
    }

    protected void WriteJRF(string strModel, Dictionary<string, string> settings, int nInitsc, List<double> listEfficiencies,
      int nTotalEvents, int nTotalOutages, DateTime dtStart)
    {
      int nRuns = listEfficiencies.Count;
      double dLife = GetSetting(settings, "LIFE", 20);
      double dMean = nRuns > 0 ? listEfficiencies.Average() : 0.0;
      double dSigma = nRuns > 1 ? Math.Sqrt(listEfficiencies.Sum(d => (d - dMean) * (d - dMean)) / (nRuns - 1)) : 0.0;
      string strDocId = settings.ContainsKey("DOCID") ? settings["DOCID"] : Path.GetFileNameWithoutExtension(strModel);
      string strLine = "|" + new string('-', 132) + "|";

      List<string> listLines = new List<string>();
      Action<int, string> add = (nSection, strPayload) => listLines.Add(string.Format("{0,4}:{1}", nSection, strPayload));
      add(96, strLine);
      add(96, string.Format("| FILE    : {0} |", Path.GetFileName(Path.ChangeExtension(strModel, ".jrf"))));
      add(96, string.Format("| Document ID      : {0} |", strDocId));
      add(96, string.Format("| START YEAR      : {0} |", GetSetting(settings, "START", 2020)));
      add(96, string.Format(s_culture, "| SYSTEM LIFE     : {0:F1} years |", dLife));
      add(96, string.Format("| NUMBER of SIMULATIONS  : {0} |", nRuns));
      add(96, string.Format("| RNDSEE={0}, MLTSIM=1, INITSC={1} |", GetSetting(settings, "RNDSEE", 1), nInitsc));
      add(96, strLine);
      add(145, "  Production Availability");
      add(145, "       Interval    |  Life %   |  Transactions %");
      add(145, "  -----------------|-----------|----------------");
      add(145, string.Format(s_culture, "          Plant   |   {0:F2}   |     {0:F2}", dMean));
      add(150, " Key Simulation Results");
      add(150, " ======================");
      add(150, "");
      add(150, " Production Statistics");
      add(150, string.Format(s_culture, "     average efficiency              :  {0:F3} % +/-  {1:F3} %", dMean, dSigma));
      add(150, string.Format(s_culture, "     average nr. outages/annum      :  {0:F1}", nRuns > 0 ? nTotalOutages / (nRuns * dLife) : 0.0));
      add(150, "");
      add(150, " General");
      add(150, string.Format("     Total nr. of events  :       {0}", nTotalEvents));
      add(150, string.Format(s_culture, "     Computer usage       :      {0:F2} CPU seconds", (DateTime.Now - dtStart).TotalSeconds));
      add(150, "     Run started at       :   " + dtStart.ToString("dd-MMM-yyyy HH:mm:ss", s_culture));
      add(150, "     Run finished at      :   " + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss", s_culture));
      File.WriteAllLines(Path.ChangeExtension(strModel, ".jrf"), listLines);
    }

    protected static Dictionary<string, string> ReadSettings(string strModel)
    {
      Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
      foreach (string strItem in File.ReadAllText(strModel).Split(new[] { ',', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
      {
        int nEquals = strItem.IndexOf('=');
        if (nEquals > 0)
          settings[strItem.Substring(0, nEquals).Trim()] = strItem.Substring(nEquals + 1).Trim();
      }
      return settings;
    }

    protected static int GetSetting(Dictionary<string, string> settings, string strKey, int nDefault)
    {
      int nValue;
      return settings.ContainsKey(strKey) && int.TryParse(settings[strKey], NumberStyles.Integer, s_culture, out nValue) ? nValue : nDefault;
    }
  }
}
