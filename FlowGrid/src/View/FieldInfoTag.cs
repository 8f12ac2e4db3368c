/*
 * Exposes one grid column's node details for binding in a label. Each property reads through
 * ColumnVm on every get and falls back to false, zero, an empty string or null when no column is
 * set. Nothing is cached, and setting ColumnVm raises no event, so NotifyPropertyChanged must be
 * called for bindings to refresh.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FlowGrid.Annotations;
using FlowGrid.ViewModel;

namespace FlowGrid.View
{
    public class FieldInfoTag : System.ComponentModel.INotifyPropertyChanged
    {
        public int MaxCapRulesVal { get; set; } = 0;

        public BranchColumn ColumnVm { get; set; }

        public bool IsTaro => ColumnVm?.IsTaro ?? false;

        public int NodeTag => ColumnVm?.NodeTag ?? 0;

        public string NodeName => ColumnVm?.NodeName ?? "";

        public int NodeNum => ColumnVm?.NodeNum ?? 0;

        public bool NodeBoostRecoveryState => ColumnVm?.NodeBoostRecovery ?? false;

        public bool NodePhaseInDefined => ColumnVm?.NodePhaseInDefined ?? false;

        public bool NodePhaseOutDefined => ColumnVm?.NodePhaseOutDefined ?? false;

        public BranchColumn.VarRateDistributionKind? Distribution => ColumnVm?.DemandDistributionType;

        public string DistributionString => ColumnVm == null ? "" : ColumnVm.DemandDistributionString;

        /// <summary>
        /// True only for a column with IsTaro set whose distribution type is non-null; with no
        /// ColumnVm both parts are false.
        /// </summary>
        public bool ShowDistributionInLabelPresenter => IsTaro && Distribution.HasValue;

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The name is passed through explicitly, so CallerMemberName does not fill it in; calling
        /// with no argument raises the event with a null name.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName = null)
        {
            OnPropertyChanged(propertyName);
        }
    }
}
