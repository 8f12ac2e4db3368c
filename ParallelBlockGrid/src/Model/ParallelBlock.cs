using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows;
using System.Diagnostics;
using static OBBEBEX.Shared.GUI32;

using ParallelBlockGrid.Model.FlowTable;

namespace ParallelBlockGrid.Model
{
    /// <summary>
    /// A parallel block shown as one row of the block grid: its units, the phase flow table its
    /// active capacity is checked against, and for a nested block the rates of the enclosing unit.
    /// </summary>
    public class ParallelBlock : HierObject
    {
        #region XML Description Keys

        public const string DESCDATA_PARALLELBLOCK = "ParallelBlock";
        public const string DESCDATA_PARALLELBLOCKUNIT = "ParallelBlockUnit";
        private const string DESCDATA_HIERARCHY = "Hierarchy";
        private const string DESCDATA_SUBSYSTEM = "SubSystem";
        private const string DESCDATA_VOLUMETRICCAPACITY = "VolumetricCapacity";
        private const string DESCDATA_PHASEFLOWTABLEREFCOL = "PhaseFlowTableRefCol";
        private const string DESCDATA_ISNESTED = "IsNested";
        private const string DESCDATA_ENCLOSINGUNIT = "EnclosingUnit";
        private const string DESCDATA_PHASEFLOWTABLE = "PhaseFlowTable/Table";
        private const string DESCDATA_ENCLOSINGUNITRATESTABLE = "EnclosingUnitRatesTable/Table";

        #endregion

        /// <summary>
        /// Relative margin granted to a block's active capacity before it counts as below the flow
        /// it must carry (0.01 %, the smallest unit rate allowed).
        /// </summary>
        public const double kfCapacityValidationTolerance = 0.0001;

        #region Ctor and Member Data

        protected ParallelBlockGridViewModel _ownerCollection;
        protected bool _bIsNewRow;
        protected string _strHierarchy = "";
        protected string _strSubSystem = "";
        protected double _fVolumetricCapacity;
        protected int _nPhaseFlowTableRefCol;
        protected bool _bIsNested;
        protected int _tagEnclosingUnit;
        protected FlowProductVM _phaseFlowTable = new FlowProductVM(null, "");
        protected FlowProductVM _enclosingUnitRatesTable;
        protected List<ParallelUnit> _listUnits = new List<ParallelUnit>();

        public ParallelBlock(ParallelBlockGridViewModel ownerCollection, bool bIsNewRow)
        {
            _ownerCollection = ownerCollection;
            _bIsNewRow = bIsNewRow;
            m_nTypeID = HierTypeConstants.kHIERTYPE_PBLOCK;
        }

        #endregion

        #region Properties

        public int ModelId { get { return m_tag; } }
        public string Hierarchy { get { return _strHierarchy; } }
        public string SubSystem { get { return _strSubSystem; } }
        public int NumUnits { get { return _listUnits.Count; } }
        public List<ParallelUnit> ParallelUnits { get { return _listUnits; } }
        public FlowProductVM PhaseFlowTable { get { return _phaseFlowTable; } }
        public FlowProductVM EnclosingUnitRatesTable { get { return _enclosingUnitRatesTable; } }
        public int PhaseFlowTableRefCol { get { return _nPhaseFlowTableRefCol; } }
        public bool IsNested { get { return _bIsNested; } }
        public double VolumetricCapacity { get { return _fVolumetricCapacity; } }
        public string VolumeUnits { get { return _phaseFlowTable.GetFlowStreamCapacityUnits(); } }
        public string TimeUnits { get { return _phaseFlowTable.GetFlowStreamTimeUnits(); } }

        /// <summary>
        /// The transient table last built for this block, set by the transient grid's model.
        /// </summary>
        public TransientGridViewModel TransientsModel { get; set; }

        /// <summary>
        /// The blocks of this grid nested in one of this block's units.
        /// </summary>
        public string ChildParallelBlocks
        {
            get
            {
                return string.Join(", ", _ownerCollection.Where(pb => pb.IsNested && _listUnits.Any(u => u.Tag == pb._tagEnclosingUnit)).Select(pb => pb.Description));
            }
        }

        /// <summary>
        /// The rate format all units share, or the indeterminate (blank) text when they differ;
        /// setting it gives every unit that format.
        /// </summary>
        public string CombinedUnitRateFormatProp
        {
            get
            {
                List<ParallelUnit.RateFormatType> listFormats = _listUnits.Select(u => u.RateFormat).Distinct().ToList();
                return ParallelUnit.GetRateFormatTypeText(listFormats.Count == 1 ? listFormats[0] : ParallelUnit.RateFormatType.eIndeterminate);
            }
            set
            {
                if (value != CombinedUnitRateFormatProp)
                {
                    foreach (ParallelUnit.RateFormatType rateFormat in new[] { ParallelUnit.RateFormatType.eVolume, ParallelUnit.RateFormatType.ePercentage })
                    {
                        if (ParallelUnit.GetRateFormatTypeText(rateFormat) == value)
                            _listUnits.ForEach(u => u.RateFormat = rateFormat);
                    }
                    OnNotifyPropertyChanged("CombinedUnitRateFormatProp", true);
                    OnNotifyPropertyChanged("ActiveRate", false);
                    OnNotifyPropertyChanged("ActivePer", false);
                }
            }
        }

        /// <summary>
        /// Total rate of the active units in volume units, percentage rates taken of the block's
        /// capacity.
        /// </summary>
        public string ActiveRate
        {
            get
            {
                return string.Format("{0} {1}/{2}", GetActiveVolumeRate().ToString("0.####"), VolumeUnits, TimeUnits);
            }
        }

        public string ActivePer
        {
            get
            {
                double fPercentage = (0.0 != _fVolumetricCapacity) ? GetActiveVolumeRate() * 100.0 / _fVolumetricCapacity : 0.0;
                return fPercentage.ToString("0.####") + "%";
            }
        }

        #endregion

        #region Public Functions

        public static double GetBlockCapacityWithValidationTolerance(double fCapacity)
        {
            return fCapacity * (1.0 + kfCapacityValidationTolerance);
        }

        /// <summary>
        /// The system start, then every later date on which a unit of this block changes, in order.
        /// </summary>
        public List<DateTime> GetDistinctTransientTimesAcrossAllUnits(DateTime dtSystemStartTime)
        {
            List<DateTime> listTimes = new List<DateTime> { dtSystemStartTime };
            listTimes.AddRange(_listUnits.SelectMany(u => u.Transients).Select(t => t.Date).Where(dt => dt > dtSystemStartTime).Distinct().OrderBy(dt => dt));
            return listTimes;
        }

        /// <summary>
        /// A nested block is checked against the rates of the unit that encloses it. When that unit
        /// belongs to a block of this grid, whose edits the host has been sent, its table is rebuilt
        /// from the unit's current transients: one row per change date, in volume units, 0 while
        /// passive. Otherwise the host's table stands.
        /// </summary>
        public void RefreshEnclosingUnitRatesTableIfAncestorPBInternal()
        {
            ParallelUnit unit = _bIsNested ? _ownerCollection.FindParallelUnit(_tagEnclosingUnit) : null;
            if (unit == null)
                return;

            unit.RequestTransientDataFromGUI();

            XmlDocument docXML = new XmlDocument();
            XmlNode nodeTable = docXML.AppendChild(docXML.CreateElement("Table"));
            XmlNode nodeColumn = nodeTable.AppendChild(docXML.CreateElement(FlowProductVM.DESCDATA_COLUMNS)).AppendChild(docXML.CreateElement(FlowProductVM.DESCDATA_COLUMN));
            XMLUtils.SetAttributeValue(nodeColumn, BranchColumn.DESCDATA_COLNAME, unit.Description);
            XmlNode nodeRows = nodeTable.AppendChild(docXML.CreateElement(FlowProductVM.DESCDATA_ROWS));

            DateTime dtStartTime = new DateTime(_ownerCollection.SystemStartYear, _ownerCollection.SystemStartMonth, _ownerCollection.SystemStartDay);
            foreach (DateTime dt in unit.Block.GetDistinctTransientTimesAcrossAllUnits(dtStartTime))
            {
                unit.GetStateAtTime(dt, dtStartTime, out double fRate, out ParallelUnit.UnitModeType mode, out ParallelUnitTransient.StatusType status);
                if (unit.RateFormat == ParallelUnit.RateFormatType.ePercentage)
                    fRate = fRate * unit.Block.VolumetricCapacity / 100.0;

                XmlNode nodeRow = nodeRows.AppendChild(docXML.CreateElement(FlowProductVM.DESCDATA_ROW));
                XMLUtils.SetAttributeValue(nodeRow, FlowRowVM.DESCDATA_ROW_YEAR, dt.Year);
                XMLUtils.SetAttributeValue(nodeRow, FlowRowVM.DESCDATA_ROW_MONTH, dt.Month);
                XMLUtils.SetAttributeValue(nodeRow, FlowRowVM.DESCDATA_ROW_DAY, dt.Day);
                XMLUtils.SetAttributeValue(nodeRow, FlowRowVM.DESCDATA_ROW_HOUR, dt.Hour);
                XmlNode nodeVal = nodeRow.AppendChild(docXML.CreateElement(FlowRowVM.DESCDATA_VALUES)).AppendChild(docXML.CreateElement(FlowRowVM.DESCDATA_VAL));
                XMLUtils.SetAttributeValue(nodeVal, FlowRowVM.DESCDATA_VAL_VALUE, mode == ParallelUnit.UnitModeType.eActive ? fRate : 0.0);
            }

            _enclosingUnitRatesTable = new FlowProductVM(nodeTable, "");
        }

        #endregion

        #region XML Data Functions

        public void LoadFromXML(XmlNamespaceManager nmXML, XmlNode nodeBlock)
        {
            try
            {
                base.LoadFromXML(nodeBlock);
                XMLUtils.GetAttributeValue(nodeBlock, DESCDATA_HIERARCHY, ref _strHierarchy, "");
                XMLUtils.GetAttributeValue(nodeBlock, DESCDATA_SUBSYSTEM, ref _strSubSystem, "");
                XMLUtils.GetAttributeValue(nodeBlock, DESCDATA_VOLUMETRICCAPACITY, ref _fVolumetricCapacity, 0.0);
                XMLUtils.GetAttributeValue(nodeBlock, DESCDATA_PHASEFLOWTABLEREFCOL, ref _nPhaseFlowTableRefCol, 0);
                XMLUtils.GetAttributeValue(nodeBlock, DESCDATA_ISNESTED, ref _bIsNested, false);
                XMLUtils.GetAttributeValue(nodeBlock, DESCDATA_ENCLOSINGUNIT, ref _tagEnclosingUnit, 0);

                _phaseFlowTable = new FlowProductVM(nodeBlock.SelectSingleNode(DESCDATA_PHASEFLOWTABLE), "");
                XmlNode nodeTable = nodeBlock.SelectSingleNode(DESCDATA_ENCLOSINGUNITRATESTABLE);
                _enclosingUnitRatesTable = (nodeTable != null) ? new FlowProductVM(nodeTable, "") : null;

                _listUnits.Clear();
                foreach (XmlNode nodeUnit in nodeBlock.SelectNodes(DESCDATA_PARALLELBLOCKUNIT, nmXML))
                {
                    ParallelUnit unit = new ParallelUnit(_ownerCollection, this);
                    unit.LoadFromXML(nmXML, nodeUnit);
                    _listUnits.Add(unit);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Writes what LoadFromXML reads, the flow tables aside (the host computes them), with one
        /// child node per unit.
        /// </summary>
        public void SaveToXML(XmlDocument docXML, ref XmlNode nodeBlock)
        {
            try
            {
                base.SaveToXML(ref nodeBlock);
                XMLUtils.SetAttributeValue(nodeBlock, DESCDATA_HIERARCHY, _strHierarchy);
                XMLUtils.SetAttributeValue(nodeBlock, DESCDATA_SUBSYSTEM, _strSubSystem);
                XMLUtils.SetAttributeValue(nodeBlock, DESCDATA_VOLUMETRICCAPACITY, _fVolumetricCapacity);
                XMLUtils.SetAttributeValue(nodeBlock, DESCDATA_PHASEFLOWTABLEREFCOL, _nPhaseFlowTableRefCol);
                XMLUtils.SetAttributeValue(nodeBlock, DESCDATA_ISNESTED, _bIsNested);
                XMLUtils.SetAttributeValue(nodeBlock, DESCDATA_ENCLOSINGUNIT, _tagEnclosingUnit);

                foreach (ParallelUnit unit in _listUnits)
                {
                    XmlNode nodeUnit = docXML.CreateElement(DESCDATA_PARALLELBLOCKUNIT);
                    unit.SaveToXML(docXML, ref nodeUnit);
                    nodeBlock.AppendChild(nodeUnit);
                }
            }
            catch (Exception ex)
            {
                // Passed on, so OnGridUpdated reports it and sends no partly written block.
                Trace.WriteLine(ex.Message + ex.StackTrace);
                throw;
            }
        }

        #endregion

        protected double GetActiveVolumeRate()
        {
            double fRate = 0.0;
            foreach (ParallelUnit unit in _listUnits.Where(u => u.ModeTypeInt == (int)ParallelUnit.UnitModeType.eActive))
            {
                fRate += (unit.RateFormat == ParallelUnit.RateFormatType.ePercentage) ? unit.Rate * _fVolumetricCapacity / 100.0 : unit.Rate;
            }
            return fRate;
        }
    }
}
