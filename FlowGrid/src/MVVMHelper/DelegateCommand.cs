using System;

namespace FlowGrid.MVVMHelper
{
    /// <summary>
    /// The view models' command: the suite's one DelegateCommand (OBBEBEX.Shared.MVVMHelper, moved there
    /// from 014; 001's is the same), under the name FlowGrid's files use.
    /// </summary>
    public class DelegateCommand : OBBEBEX.Shared.MVVMHelper.DelegateCommand
    {
        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute)
            : base(execute, canExecute)
        {
        }

        public DelegateCommand(Action<object> execute)
            : base(execute)
        {
        }
    }
}
