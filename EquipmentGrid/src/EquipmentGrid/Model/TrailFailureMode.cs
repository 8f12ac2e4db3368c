/*
 * Extends FailureMode with the columns a trail failure row needs: stop and abandon flags, the two
 * delay times, and three lookups for responsibility, train operator and quick fix. Each lookup is
 * held twice, as a display string bound to a grid combo and as a numeric ID or tag that is
 * persisted. The string setters resolve text to an ID by matching descriptions in the owner
 * collection's lists. LoadFromXMLTrailSpecific goes the other way, from the IDs in the columns
 * back to the text. The stop flags drive the cell brushes and relax the delay validation, and the
 * ancestor type limits which failure distributions GetColumnErrorString accepts.
 */
using OBBEBEX.Shared;
using OBBEBEX.Shared.EquipmentGrid;
using static OBBEBEX.Shared.GUI32;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;

namespace EquipmentGrid.Model
{
  public class TrailFailureMode : FailureMode
  {
    #region Constants for serializing to XML
    /// <summary>
    /// Attribute names written by SaveToXML; the numeric IDs and tags are written, not the display
    /// strings.
    /// </summary>
    private const string DESCDATA_STOPATFAILURE = "StopAtFailure";
    private const string DESCDATA_STOPATREPAIR = "StopAtRepair";
    private const string DESCDATA_ABANDONONFAIL = "AbandonOnFail";
    private const string DESCDATA_ABANDONONCEREPAIRED = "AbandonOnceRepaired";
    private const string DESCDATA_QUICKFIXTAG = "QuickFixTag";
    private const string DESCDATA_RESPONSIBILITY = "Responsibility";
    private const string DESCDATA_OPERATOR = "Operator";
    #endregion

    #region Properties
    protected bool m_bStoppageAtFailure;
    protected bool m_bStoppageAtRepair;
    /// <summary>
    /// Tag of the matched QuickFix, or 0 when the description matched nothing.
    /// </summary>
    protected int m_tagQuickFix; // Used for persistence
    protected QuickFix m_quickFix; // Actual object owned by view
    protected bool m_bAbandonOnFailure;
    protected bool m_bAbandonOnceRepaired;
    /// <summary>
    /// ID of the matched Responsibility, or 0 when no description matched.
    /// </summary>
    protected int m_nResponsibility;
    /// <summary>
    /// Holds the Tag of the matching TrainOperator; LoadFromXMLTrailSpecific and
    /// MatchTrainOperatorToTag set it, and it is 0 when none matched.
    /// </summary>
    protected int m_tagTrainOperator; // Only set when persisting
    protected bool m_bControllerDescendent;
    /// <summary>
    /// Read from column 32 as a raw integer; SectionDescendent and PlatformDescendent compare
    /// against it.
    /// </summary>
    protected HierTypeConstants m_nTrailAncestorType;

    // Properties for the GUI
    public const string DelayTimeAtFailureProperty = "DelayTimeAtFailure";
    [DisplayName("Delay Time At Failure")]
    public double DelayTimeAtFailure
    {
      // Backed by the inherited m_fCapLossFailure, so base-class code sees the same value.
      get { return m_fCapLossFailure; }
      set
      {
        // Notifies only on a real change, so writing back the same value raises no event.
        if (value != this.DelayTimeAtFailure) {
          m_fCapLossFailure = value;
          OnNotifyPropertyChanged(DelayTimeAtFailureProperty);
        }
      }
    }

    public const string DelayTimeAtFailureCaptionProperty = "DelayTimeAtFailureCaption";
    public string DelayTimeAtFailureCaption
    {
      get
      {
        // The caption depends on the owner collection's editing mode, not on this row's data.
        if (!TrainDescendent) return "Delay Time At Failure";
        return "Slowdown Factor at Failure";
      }
    }

    public const string StopAtFailureBrushProperty = "StopAtFailureBrush";
    [Browsable(false)]
    public System.Windows.Media.Brush StopAtFailureBrush
    {
      get
      {
        // Unflagged cells stay clear; flagged cells use one brush shared by the owner collection.
        if (false == StoppageAtFailure) return System.Windows.Media.Brushes.Transparent;
        return m_ownerCollection.StoppageAtFailureBrush;
      }
    }
    public const string StopAtFailureForegroundBrushProperty = "StopAtFailureForegroundBrush";
    [Browsable(false)]
    public System.Windows.Media.Brush StopAtFailureForegroundBrush
    {
      get
      {
        // A flagged cell gets a transparent foreground, so its text is hidden on the stoppage
        // brush.
        if (false == StoppageAtFailure) return System.Windows.Media.Brushes.Black;
        return System.Windows.Media.Brushes.Transparent;
      }
    }
    public const string StoppageAtFailureProperty = "StoppageAtFailure";
    [DisplayName("Stop At Failure")]
    public bool StoppageAtFailure
    {
      get { return m_bStoppageAtFailure; }
      set
      {
        if (value != this.StoppageAtFailure) {
          m_bStoppageAtFailure = value;
          OnNotifyPropertyChanged(StoppageAtFailureProperty);
          // Other properties will have changed too, update them
          OnNotifyPropertyChanged(DelayTimeAtFailureProperty, false);
          OnNotifyPropertyChanged(StopAtFailureBrushProperty, false);
          OnNotifyPropertyChanged(StopAtFailureForegroundBrushProperty, false);
        }
      }
    }
    public const string StoppageAtFailureCaptionProperty = "StoppageAtFailureCaption";
    public string StoppageAtFailureCaption
    {
      get
      {
        if (!TrainDescendent) return "Stop At Failure";
        return "Stoppage";
      }
    }
    public const string AbandonOnFailureProperty = "AbandonOnFailure";
    [DisplayName("Abandon At Failure")]
    public bool AbandonOnFailure
    {
      get { return m_bAbandonOnFailure; }
      set
      {
        if (value != this.AbandonOnFailure) {
          m_bAbandonOnFailure = value;
          OnNotifyPropertyChanged(AbandonOnFailureProperty);
        }
      }
    }
    public const string AbandonOnceRepairedProperty = "AbandonOnceRepaired";
    [DisplayName("Abandon Once Repaired")]
    public bool AbandonOnceRepaired
    {
      get { return m_bAbandonOnceRepaired; }
      set
      {
        if (value != this.AbandonOnceRepaired) {
          m_bAbandonOnceRepaired = value;
          OnNotifyPropertyChanged(AbandonOnceRepairedProperty);
        }
      }
    }
    public const string DelayTimeAtRepairProperty = "DelayTimeAtRepair";
    [DisplayName("Delay Time At Repair")]
    public double DelayTimeAtRepair
    {
      get { return m_fCapLossRepair; }
      set
      {
        if (value != this.DelayTimeAtRepair) {
          m_fCapLossRepair = value;
          OnNotifyPropertyChanged(DelayTimeAtRepairProperty);
        }
      }
    }

    public const string StopAtRepairBrushProperty = "StopAtRepairBrush";
    [Browsable(false)]
    public System.Windows.Media.Brush StopAtRepairBrush
    {
      get
      {
        if (false == StoppageAtRepair) return System.Windows.Media.Brushes.Transparent;
        return m_ownerCollection.StoppageAtRepairBrush;
      }
    }
    public const string StopAtRepairForegroundBrushProperty = "StopAtRepairForegroundBrush";
    [Browsable(false)]
    public System.Windows.Media.Brush StopAtRepairForegroundBrush
    {
      get
      {
        if (false == StoppageAtRepair) return System.Windows.Media.Brushes.Black;
        return System.Windows.Media.Brushes.Transparent;
      }
    }
    public const string StoppageAtRepairProperty = "StoppageAtRepair";
    [DisplayName("Stop At Repair")]
    public bool StoppageAtRepair
    {
      get { return m_bStoppageAtRepair; }
      set
      {
        if (value != this.StoppageAtRepair) {
          m_bStoppageAtRepair = value;
          OnNotifyPropertyChanged(StoppageAtRepairProperty);
          // Other properties will have changed too, update them
          OnNotifyPropertyChanged(DelayTimeAtRepairProperty, false);
          OnNotifyPropertyChanged(StopAtRepairBrushProperty, false);
          OnNotifyPropertyChanged(StopAtRepairForegroundBrushProperty, false);
        }
      }
    }
    public const string ResponsibilityProperty = "ResponsibilityString";
    [DisplayName("Responsibility")]
    public string ResponsibilityString
    {
      get { return m_strResponsibility; }
      set
      {
        // Clearing a combo gives null, which is stored as "", so the lookup matches only a
        // responsibility whose description is empty.
        if (null == value) value = ""; // ID Combos
        if (value != this.ResponsibilityString) {
          m_strResponsibility = value;
          // The ID is resolved before listeners hear of the change, so they read a matching ID.
          MatchResponsibilityToID();
          OnNotifyPropertyChanged(ResponsibilityProperty);
        }
      }
    }
    protected string m_strResponsibility = "";

    public const string TrainOperatorProperty = "TrainOperatorString";
    [DisplayName("Train Operator")]
    public string TrainOperatorString
    {
      get { return m_strTrainOperator; }
      set
      {
        if (null == value) value = ""; // ID Combos
        if (value != this.TrainOperatorString) {
          m_strTrainOperator = value;
          MatchTrainOperatorToTag();
          OnNotifyPropertyChanged(TrainOperatorProperty);
        }
      }

    }
    protected string m_strTrainOperator = "";

    public const string QuickFixProperty = "QuickFixString";
    [DisplayName("Quick Fix")]
    public string QuickFixString
    {
      get { return m_strQuickFix; }
      set
      {
        if (null == value) value = ""; // ID Combos
        if (value != this.QuickFixString) {
          // Kept so that MatchQuickFixToObject can restore this value if the Create dialog is
          // cancelled.
          m_strOldQuickFix = m_strQuickFix; // Remember it in case we need to create one
          m_strQuickFix = value;
          // May set QuickFixString again from inside this setter when the Create entry is chosen.
          MatchQuickFixToObject();
          OnNotifyPropertyChanged(QuickFixProperty);
        }
      }
    }
    protected string m_strQuickFix = "";
    protected string m_strOldQuickFix = "";


    [Browsable(false)]
    public int QuickFixTag { get { return m_tagQuickFix; } set { m_tagQuickFix = value; } }
    [Browsable(false)]
    public QuickFix QuickFixProp
    {
      get { return m_quickFix; }
      set
      {
        // Changes only the object, not m_strQuickFix or m_tagQuickFix, yet it raises the
        // QuickFixString notification.
        if (value != this.QuickFixProp) {
          m_quickFix = value;
          OnNotifyPropertyChanged(QuickFixProperty);
        }
      }
    }
    [Browsable(false)]
    public bool ControllerDescendent { get { return m_bControllerDescendent; } }
    [Browsable(false)]
    public bool TrainDescendent { get { return m_ownerCollection.EditingTrainFailures; } }
    [Browsable(false)]
    public bool SectionDescendent { get { return HierTypeConstants.kHIERTYPE_RAILSECTION == m_nTrailAncestorType; } }
    [Browsable(false)]
    public bool PlatformDescendent { get { return HierTypeConstants.kHIERTYPE_RAILPLATFORM == m_nTrailAncestorType; } }
    #endregion

    #region Construction and deconstruction
    public TrailFailureMode(EquipmentGridViewModel ownerCollection, bool bIsNewRow)
      : base(ownerCollection, bIsNewRow)
    {
      
    }


    #endregion

    #region Persistence
    /// <summary>
    /// Reads columns 25 to 33 of a split row, so the array needs at least 34 entries or an
    /// IndexOutOfRangeException is thrown. Each flag is true only for "1": "0", "2" or text that
    /// does not parse gives false, because TryParse leaves 0 on failure. Fields are written
    /// directly, bypassing the setters, so lookups do not run and only the listed notifications
    /// fire.
    /// </summary>
    protected override void LoadFromXMLTrailSpecific(string[] strColumns)
    {
      int nColumn = 0;

      int.TryParse(strColumns[25], out nColumn);
      m_bStoppageAtFailure = (1 == nColumn) ? true : false;
      // The setter is bypassed, so the brush bindings are notified here.
      OnNotifyPropertyChanged(StopAtFailureBrushProperty, false);
      OnNotifyPropertyChanged(StopAtFailureForegroundBrushProperty, false);
      int.TryParse(strColumns[26], out nColumn);
      m_bStoppageAtRepair = (1 == nColumn) ? true : false;
      OnNotifyPropertyChanged(StopAtRepairBrushProperty, false);
      OnNotifyPropertyChanged(StopAtRepairForegroundBrushProperty, false);
      int.TryParse(strColumns[27], out nColumn);
      m_bAbandonOnFailure = (1 == nColumn) ? true : false;
      int.TryParse(strColumns[28], out nColumn);
      m_bAbandonOnceRepaired = (1 == nColumn) ? true : false;
      // The ID is kept even when no responsibility matches, so it is saved unchanged while the
      // cell shows "".
      int.TryParse(strColumns[29], out m_nResponsibility);
      Responsibility foundResponsibility = m_ownerCollection.Responsibilities.Find(
        delegate(Responsibility r)
        { return r.ID.Equals(m_nResponsibility); }
        );
      if (null != foundResponsibility) {
        m_strResponsibility = foundResponsibility.Description;
      }
      else {
        m_strResponsibility = "";
      }
      // Same pattern as the responsibility: an unknown tag is kept but shows an empty operator.
      int.TryParse(strColumns[30], out m_tagTrainOperator);
      TrainOperator foundOperator = m_ownerCollection.TrainOperators.Find(
        delegate(TrainOperator t)
        { return t.Tag.Equals(m_tagTrainOperator); }
        );
      if (null != foundOperator) {
        m_strTrainOperator = foundOperator.Description;
      }
      else {
        m_strTrainOperator = "";
      }
      int.TryParse(strColumns[31], out nColumn);
      m_bControllerDescendent = (1 == nColumn) ? true : false;
      int.TryParse(strColumns[32], out nColumn);
      // The integer is cast without range checking; a value matching no constant makes both
      // Section and Platform descendant checks false.
      m_nTrailAncestorType = (HierTypeConstants)nColumn;
      // Only the tag and display string are set here; m_quickFix is assigned by
      // MatchQuickFixToObject.
      int.TryParse(strColumns[33], out m_tagQuickFix);
      QuickFix foundQuickFix = m_ownerCollection.QuickFixes.Find(
        delegate(QuickFix t)
        { return t.Tag.Equals(m_tagQuickFix); }
        );
      if (null != foundQuickFix) {
        m_strQuickFix = foundQuickFix.Description;
      }
      else {
        m_strQuickFix = "";
      }
    }
    /// <summary>
    /// Saves the base attributes, then the flags and the ID and tags. Errors are traced and shown,
    /// not rethrown, so the caller may get a partly filled node.
    /// </summary>
    public override void SaveToXML(ref XmlNode node)
    {
      try
      {
        base.SaveToXML(ref node);
        XMLUtils.SetAttributeValue(node, TrailFailureMode.DESCDATA_STOPATFAILURE, m_bStoppageAtFailure);
        XMLUtils.SetAttributeValue(node, TrailFailureMode.DESCDATA_STOPATREPAIR, m_bStoppageAtRepair);
        XMLUtils.SetAttributeValue(node, TrailFailureMode.DESCDATA_ABANDONONFAIL, m_bAbandonOnFailure);
        XMLUtils.SetAttributeValue(node, TrailFailureMode.DESCDATA_ABANDONONCEREPAIRED, m_bAbandonOnceRepaired);
        XMLUtils.SetAttributeValue(node, TrailFailureMode.DESCDATA_RESPONSIBILITY, m_nResponsibility);
        XMLUtils.SetAttributeValue(node, TrailFailureMode.DESCDATA_OPERATOR, m_tagTrainOperator);
        XMLUtils.SetAttributeValue(node, TrailFailureMode.DESCDATA_QUICKFIXTAG, m_tagQuickFix);
      }
      catch (System.Exception exc)
      {
        Trace.WriteLine(exc.Message + exc.StackTrace);
        System.Windows.MessageBox.Show(exc.Message, EquipmentGridCtrl.ProductName);
      }
    }
    #endregion

    /// <summary>
    /// A negative delay is an error only while the matching stop flag is off: DelayTimeAtFailure of
    /// -1 with StoppageAtFailure false gives the message, and with it true gives "". For the
    /// failure type column, the demand-based distributions are allowed only under the matching
    /// ancestor, judged by TrainDescendent, SectionDescendent or PlatformDescendent.
    /// </summary>
    public override string GetColumnErrorString(string strColumnName)
    {
      string strError = "";
      if (DelayTimeAtFailureProperty == strColumnName) {
        if (m_fCapLossFailure < 0.0 && !m_bStoppageAtFailure) {
          strError = "Must be greater or equal to 0";
        }
      }
      else if (DelayTimeAtRepairProperty == strColumnName) {
        if (m_fCapLossRepair < 0.0 && !m_bStoppageAtRepair) {
          strError = "Must be greater or equal to 0";
        }
      }
      else if (FailureTypeProperty == strColumnName) {
        // Types not named in this switch get no check here and go straight to the base check.
        switch (this.m_failureType) {
          case FailureType.eFailDistributionTable:
          case FailureType.eFailBufferLevelTrigger:
            break;
          case FailureType.eFailDemandAllStationsArrival:
          case FailureType.eFailDemandAllStationsDep:
          case FailureType.eFailDemandStartStations:
          case FailureType.eFailDemandEnRoute:
          case FailureType.eFailMeanMiles:
            if (!this.TrainDescendent) {
              strError = "This distribution is only valid for Train failures.";
            }
            break;
          case FailureType.eFailDemandLoad:
          case FailureType.eFailDemandOpChecks:
            if (!this.SectionDescendent) {
              strError = "This distribution is only valid for Section failures.";
            }
            break;
          case FailureType.eFailDemandPlatformArrival:
          case FailureType.eFailDemandPlatformDep:
            if (!this.PlatformDescendent) {
              strError = "This distribution is only valid for Platform failures.";
            }
            break;
        }
      }
      // The base check runs only when this class found nothing, so at most one message is
      // returned.
      if (string.IsNullOrWhiteSpace(strError)) {
        strError = base.GetColumnErrorString(strColumnName);
      }
      return strError;
    }

    /// <summary>
    /// Takes the first quick fix whose description equals the current string, and sets the tag from
    /// it or 0. Choosing the Create entry, which matches because its description is always
    /// "Create...", asks the owner collection to create one. Success sets the new description and
    /// failure restores the previous string, and either assignment runs this method again through
    /// the setter. The return value reflects the tag left by that nested call.
    /// </summary>
    public bool MatchQuickFixToObject()
    {
      // Looking for the one that matches this description
      m_quickFix = m_ownerCollection.QuickFixes.Find(
        delegate(QuickFix p)
          { return p.Description.Equals(m_strQuickFix); });

      if (null != m_quickFix) {
        m_tagQuickFix = m_quickFix.Tag;
      }
      else {
        m_tagQuickFix = 0; // Not found
      }

      // Some special checking for the Create entry
      if ((null != m_quickFix) && (QuickFix.EntryType.eCreateEntry == m_quickFix.EntryTypeProp)) {
        // Launch the dialog with this failure mode blank wait for completed
        QuickFix quickFixNew = null;
        if (m_ownerCollection.CreateQuickFixRequest(this, ref quickFixNew)) {
          this.QuickFixString = quickFixNew.Description;
        }
        else {
          this.QuickFixString = m_strOldQuickFix;
        }
      }
      // Compares against kNULLTAG, not the 0 used above, so the result depends on that constant's
      // value.
      return (GUI32.kNULLTAG != m_tagQuickFix);
    }

    /// <summary>
    /// Matching is exact and case-sensitive, and the first responsibility with that description
    /// wins; no match gives ID 0.
    /// </summary>
    public void MatchResponsibilityToID()
    {
      Responsibility foundResponsibility = m_ownerCollection.Responsibilities.Find(
        delegate(Responsibility r)
          { return r.Description.Equals(m_strResponsibility); });
      if (null != foundResponsibility) {
        m_nResponsibility = foundResponsibility.ID;
      }
      else {
        m_nResponsibility = 0;
      }
    }

    /// <summary>
    /// Same exact, first-match lookup as for responsibilities; returns whether the resulting tag
    /// differs from kNULLTAG.
    /// </summary>
    public bool MatchTrainOperatorToTag()
    {
      TrainOperator foundOperator = m_ownerCollection.TrainOperators.Find(
        delegate(TrainOperator t)
          { return t.Description.Equals(m_strTrainOperator); });
      if (null != foundOperator) {
        m_tagTrainOperator = foundOperator.Tag;
      }
      else {
        m_tagTrainOperator = 0;
      }
      return (GUI32.kNULLTAG != m_tagTrainOperator);
    }
  }
}
