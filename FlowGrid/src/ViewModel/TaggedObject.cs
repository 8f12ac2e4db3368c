using FlowGrid.MVVMHelper;

namespace FlowGrid.ViewModel
{
    /// <summary>
    /// Base of the table rows (FlowRowVM). The rows use only what ViewModelBase gives them: change
    /// notification with its change GUID and the column error strings. A row keeps its own GUID and
    /// loads itself from its Row element.
    /// </summary>
    public class TaggedObject : ViewModelBase
    {
    }
}
