/*
 * Holds one graph display set: which subnet and set number it plots, whether it shows availability
 * or utilisation, its chart series and a total, and raises a change notification from each setter
 * only when the value really changes. A subnet number equal to DUMMY_EFFICIENCY_SUBNET_NO marks
 * the efficiency set, whose legend has no Avail./Util. suffix. The static helpers look at a whole
 * collection of sets together with the cycle count to decide whether confidence levels can be
 * offered and whether they start switched on.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;

namespace SimManager.Model
{
    public class GraphSet : SimManager.ViewModel.ViewModelBase, ICloneable
    {
        /// <summary>
        /// IsEfficiencySet compares SubnetNumber against this value, so a manifest Set whose
        /// SubnetNo attribute is -99 becomes the efficiency set.
        /// </summary>
        public const int DUMMY_EFFICIENCY_SUBNET_NO = -99;     // Use to identify the set representing the whole-model graph data

        #region Data members
        protected int _nSubnetNumber;
        protected int _nSetNumber;
        protected float _fTotal;
        protected System.Windows.Forms.DataVisualization.Charting.Series _series;
        protected string _strSubnetDescription = "";
        protected bool _bAvailability = true;
        #endregion

        #region Properties
        public string SubnetDescription
        {
            get { return _strSubnetDescription; }
            set
            {
                if (value != _strSubnetDescription)
                {
                    _strSubnetDescription = value;
                    OnNotifyPropertyChanged("SubnetDescription");
                }
            }
        }

        public int SubnetNumber
        {
            get { return _nSubnetNumber; }
            set
            {
                if (value != _nSubnetNumber)
                {
                    _nSubnetNumber = value;
                    OnNotifyPropertyChanged("SubnetNumber");
                }
            }
        }

        public int SetNumber
        {
            get { return _nSetNumber; }
            set
            {
                if (value != _nSetNumber)
                {
                    _nSetNumber = value;
                    OnNotifyPropertyChanged("SetNumber");
                }
            }
        }

        /// <summary>
        /// The != test compares Series references, so assigning the same Series instance again
        /// raises no notification.
        /// </summary>
        public Series GraphSeries
        {
            get { return _series; }
            set
            {
                if (value != _series)
                {
                    _series = value;
                    OnNotifyPropertyChanged("GraphSeries");
                }
            }
        }

        public bool Availability
        {
            get { return _bAvailability; }
            set
            {
                if (value != _bAvailability)
                {
                    _bAvailability = value;
                    OnNotifyPropertyChanged("Availability");
                }
            }
        }

        /// <summary>
        /// Exact float comparison: assigning NaN always raises a notification, because NaN != NaN
        /// is true.
        /// </summary>
        public float Total
        {
            get { return _fTotal; }
            set
            {
                if (value != _fTotal)
                {
                    _fTotal = value;
                    OnNotifyPropertyChanged("Total");
                }
            }
        }

        /// <summary>
        /// Computed on each read and never announced through its own change notification; its value
        /// follows SubnetDescription, Availability and SubnetNumber.
        /// </summary>
        public string Legend
        {
            get { return GetLegend(); }
        }

        public bool IsEfficiencySet
        {
            get { return (GraphSet.DUMMY_EFFICIENCY_SUBNET_NO == _nSubnetNumber); }
        }

        #endregion

        #region Construction
        public GraphSet()
        {
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Example: description "Pump A" with Availability true gives "Pump A Avail.", with
        /// Availability false gives "Pump A Util.", and for the efficiency set it stays "Pump A".
        /// </summary>
        protected string GetLegend()
        {
            string strLegend = _strSubnetDescription;

            if (!IsEfficiencySet)
                strLegend += _bAvailability ? " Avail." : " Util.";

            return strLegend;
        }
        #endregion

        #region ICloneable methods
        /// <summary>
        /// Shallow copy, so the clone refers to the same Series object as the original; changing
        /// that series through one set changes it for the other.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
        #endregion

        #region Public Static Methods
        /// <summary>
        /// True only when at least one set is the efficiency set and there are more than 10 cycles;
        /// for example, 10 cycles gives false and 11 gives true. A null list throws from
        /// FirstOrDefault.
        /// </summary>
        public static bool SupportsConfidenceLevels(ObservableCollection<GraphSet> listSets, int nNumCycles)
        {
            return (listSets.FirstOrDefault(s => s.IsEfficiencySet) != null && nNumCycles > 10);
        }

        /// <summary>
        /// Also requires exactly one set, which means that the single set must be the efficiency
        /// set.
        /// </summary>
        public static bool DefaultConfidenceLevelsOn(ObservableCollection<GraphSet> listSets, int nNumCycles)
        {
            return (GraphSet.SupportsConfidenceLevels(listSets, nNumCycles) && listSets.Count == 1);
        }
        #endregion
    }
}
