/*
 * Adds rail-trail fields to a scheduled activity: a stoppage flag, a responsibility and a train
 * operator, the last two kept both as display strings and as a numeric ID or tag. Rows arrive as
 * split column arrays through LoadFromXMLTrailSpecific, which turns the numbers into descriptions
 * using the owner collection's Responsibilities and TrainOperators lists; editing a string turns
 * it back into the number through the two Match methods. SaveToXML writes only the numbers. Delay
 * and the brush properties take their display from Stoppage and from the owner collection, so
 * changing Stoppage re-announces them too.
 */
using System;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using System.Windows;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Forms;

using OBBEBEX.Shared;
using static OBBEBEX.Shared.GUI32;


namespace ScheduledGrid.Model
{
    /// <summary>
    /// Represents one instance of a scheduled activity
    /// </summary>
    public class TrailScheduledActivity : ScheduledActivity
    {
        #region Trail XML Consts
        private const string DESCDATA_STOPATACTIVITY = "StopAtActivity";
        private const string DESCDATA_RESPONSIBILITY = "Responsibility";
        private const string DESCDATA_OPERATOR = "Operator";
        #endregion

        #region Protected Properties
        /// <summary>
        /// The ancestor type is set only by loading and drives SectionDescendent and
        /// PlatformDescendent; m_nResponsibility and m_tagTrainOperator are the saved numeric
        /// forms, with zero left when no match was found.
        /// </summary>
        protected bool m_bStoppage = false;
        protected int m_nResponsibility = 0;
        protected int m_tagTrainOperator = 0;
        protected bool m_bControllerDescendent = false;
        protected HierTypeConstants m_nTrailAncestorType = HierTypeConstants.kHIERTYPE_INVALID;
        #endregion

        #region Exposed Properties
        /// <summary>
        /// Notification names; the text of DelayProperty also serves as the caption for rows
        /// outside train editing.
        /// </summary>
        public const string DelayProperty = "Delay";
        public const string DelayCaptionProperty = "DelayCaption";
        public const string DelayStoppageBrushProperty = "DelayStoppageBrush";
        public const string DelayStoppageForegroundBrushProperty = "DelayStoppageForegroundBrush";
        public const string StoppageProperty = "Stoppage";
        public const string ResponsibilityProperty = "ResponsibilityString";
        public const string TrainOperatorProperty = "TrainOperatorString";

        [DisplayName("Delay")]
        public double Delay
        {
            // Delay shares its storage with the inherited m_fCapLoss, so the two always read the
            // same value.
            get { return m_fCapLoss; }
            set
            { 
                if (value != Delay)
                {
                    m_fCapLoss = value;
                    OnNotifyPropertyChanged(DelayProperty);
                }
            }
        }
        public string DelayCaption
        {
            get
            {
                // The caption follows the owner collection's editing mode rather than this row, so
                // every row shows the same caption at any one time.
                if (TrainDescendent)
                {
                    return "Slowdown";
                }
                else
                {
                    return DelayProperty;
                }
            }
        }

        [Browsable(false)]
        public Brush DelayStoppageBrush
        {
            get
            {
                // With a stoppage the background takes the owner's StoppageBrush while the
                // foreground below turns transparent, hiding the delay text; without one the
                // background is transparent and the text black.
                if (Stoppage)
                {
                    return m_ownerCollection.StoppageBrush;
                }
                else
                {
                    return Brushes.Transparent;
                }
            }
        }

        [Browsable(false)]
        public Brush DelayStoppageForegroundBrush
        {
            get
            {
                if (Stoppage)
                {
                    return Brushes.Transparent;
                }
                else
                {
                    return Brushes.Black;
                }
            }
        }
        [DisplayName("Stoppage")]
        public bool Stoppage
        {
            get { return m_bStoppage; }
            set
            { 
                if (value != Stoppage)
                {
                    m_bStoppage = value;
                    OnNotifyPropertyChanged(StoppageProperty);
                    // Delay and both brushes depend on Stoppage, so they are re-announced after
                    // the flag changes.
                    OnNotifyPropertyChanged(DelayProperty, false);
                    OnNotifyPropertyChanged(DelayStoppageBrushProperty, false);
                    OnNotifyPropertyChanged(DelayStoppageForegroundBrushProperty, false);
                }
            }
        }

        [DisplayName("Responsibility")]
        public string ResponsibilityString
        {
            get { return m_strResponsibility; }
            set
            {
                // Null is turned into empty so the comparison and the lookup by description never
                // see null.
                if (value == null) value = "";
                if (value != ResponsibilityString)
                {
                    m_strResponsibility = value;
                    // The ID is resolved before notifying, so listeners already see the matching
                    // ID; an unknown description leaves it at zero.
                    MatchResponsibilityToID();
                    OnNotifyPropertyChanged(ResponsibilityProperty);
                }
            }
        }

        [DisplayName("Train Operator")]
        public string TrainOperatorString
        {
            get { return m_strTrainOperator; }
            set
            {
                if (value == null) value = "";
                if (value != TrainOperatorString)
                {
                    m_strTrainOperator = value;
                    // Same order as for responsibility: the tag is looked up by description before
                    // notifying and becomes zero when no operator matches; the boolean result is
                    // not used here.
                    MatchTrainOperatorToTag();
                    OnNotifyPropertyChanged(TrainOperatorProperty);
                }
            }
        }
        [Browsable(false)]
        public bool ControllerDescendent
        {
            get { return m_bControllerDescendent; }
        }
        [Browsable(false)]
        public bool TrainDescendent
        {
            get { return m_ownerCollection.EditingTrainActivities; }
        }
        [Browsable(false)]
        public bool SectionDescendent
        {
            // Both checks compare the ancestor type read in LoadFromXMLTrailSpecific; a row that
            // keeps kHIERTYPE_INVALID reports false for both.
            get { return HierTypeConstants.kHIERTYPE_RAILSECTION == m_nTrailAncestorType; }
        }
        [Browsable(false)]
        public bool PlatformDescendent
        {
            get { return HierTypeConstants.kHIERTYPE_RAILPLATFORM == m_nTrailAncestorType; }
        }
        #endregion

        #region Protected Properties
        protected string m_strResponsibility = "";
        protected string m_strTrainOperator = "";
        #endregion

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="ownerCollection"></param>
        /// <param name="bIsNewRow"></param>
        public TrailScheduledActivity(ScheduledGridViewModel ownerCollection, bool bIsNewRow)
            : base(ownerCollection, bIsNewRow)
        {
        }

        /// <summary>
        /// performs Trail specific load of object
        /// </summary>
        /// <param name="strColumns">array from split return</param>
        /// <param name="nIndexOffset">number to add to column index</param>
        protected override void LoadFromXMLTrailSpecific(string[] strColumns, int nIndexOffset)
        {
            int nTempValue = 0;
            // The trail values sit at columns 25 to 29 past nIndexOffset, so the array needs at
            // least nIndexOffset + 30 entries; with an offset of 3 they are indexes 28 to 32.
            // TryParse yields 0 on bad text, so only a literal 1 sets the flag.
            Int32.TryParse(strColumns[nIndexOffset + 25], out nTempValue);
            m_bStoppage = nTempValue == 1;
            // The field is set directly, so no Stoppage notification is raised; only the brushes
            // are announced so the cell colours follow the loaded flag.
            OnNotifyPropertyChanged(DelayStoppageBrushProperty, false);
            OnNotifyPropertyChanged(DelayStoppageForegroundBrushProperty, false);
            Int32.TryParse(strColumns[nIndexOffset + 26], out nTempValue);
            m_bControllerDescendent = nTempValue == 1;
            Int32.TryParse(strColumns[nIndexOffset + 27], out nTempValue);
            // The raw integer is cast without a range check; a value other than the section or
            // platform types simply fails both descendent tests.
            m_nTrailAncestorType = (HierTypeConstants)nTempValue;
            // The activity type comes from the inherited m_nTypeID, so that field has to be loaded
            // before this method runs.
            m_strActivityType = ScheduledGridViewModel.GetActivityTypeFromHierType(m_nTypeID);
            Int32.TryParse(strColumns[nIndexOffset + 28], out m_nResponsibility);
            // The loaded ID is turned into its description through the owner's Responsibilities
            // list; an ID with no entry gives an empty string.
            Responsibility foundres = m_ownerCollection.Responsibilities.Find(delegate(Responsibility r) { return r.ID.Equals(m_nResponsibility); });
            if (foundres != null) { m_strResponsibility = foundres.Description; } else { m_strResponsibility = ""; };
            Int32.TryParse(strColumns[nIndexOffset + 29], out m_tagTrainOperator);
            // Train operators are matched by Tag in the same way, leaving the string empty when no
            // operator carries that tag.
            TrainOperator foundtrainoperator = m_ownerCollection.TrainOperators.Find(delegate(TrainOperator t) { return t.Tag.Equals(m_tagTrainOperator); });
            if (foundtrainoperator != null) { m_strTrainOperator = foundtrainoperator.Description; } else { m_strTrainOperator = ""; };
        }

        #region XML Load/Save functions

        /// <summary>
        /// set XML attributes from our local eqivilants
        /// </summary>
        /// <param name="node"></param>
        public override void SaveToXML(ref XmlNode node)
        {
            try
            {
                // Base attributes are written first; only the numeric responsibility ID and
                // operator tag are saved here, not their descriptions.
                base.SaveToXML(ref node);
                XMLUtils.SetAttributeValue(node, DESCDATA_STOPATACTIVITY, m_bStoppage);
                XMLUtils.SetAttributeValue(node, DESCDATA_RESPONSIBILITY, m_nResponsibility);
                XMLUtils.SetAttributeValue(node, DESCDATA_OPERATOR, m_tagTrainOperator);
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                // MessageBox is qualified because both System.Windows and System.Windows.Forms are
                // imported and each defines a MessageBox type.
                System.Windows.Forms.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// parses the string of ourresponsibilities value and updates the appropriate numeric value
        /// </summary>
        public void MatchResponsibilityToID()
        {
            // Matching is by exact, case-sensitive description and the first entry that matches
            // wins; no match resets the ID to 0.
            Responsibility foundValue = m_ownerCollection.Responsibilities.Find(delegate (Responsibility r) { return r.Description.Equals(m_strResponsibility); });
            if (foundValue != null) { m_nResponsibility = foundValue.ID; } else { m_nResponsibility = 0; };
        }

        /// <summary>
        /// Att Train Operator String sets nTrainOperator Tag
        /// </summary>
        public bool MatchTrainOperatorToTag()
        {
            TrainOperator foundValue = m_ownerCollection.TrainOperators.Find(delegate (TrainOperator t) { return t.Description.Equals(m_strTrainOperator); });
            if (foundValue != null) { m_tagTrainOperator = foundValue.Tag; } else { m_tagTrainOperator = 0; };
            // Returns true only when a match produced a non-zero tag, so an operator whose own tag
            // is 0 also reports false.
            return m_tagTrainOperator != 0;
        }
        #endregion
    }
}
